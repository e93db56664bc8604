/*
 * Makes a bullet that stays put, or follows the attach transform or first target in x and z, and
 * strikes in repeated ticks. Each call of CheckDistAndTrigger drops dead or unsearchable targets
 * and adds time to an accumulator. When the accumulator reaches delayTime, one tick fires: the
 * shooting type points a pooled continual effect at a random living target and hits it, while the
 * area type hits every target inside a circle or rectangle. After loopCount ticks the bullet
 * destroys itself. FixedUpdate also reports, every step, which targets are inside explosionAmount
 * through the toggle callbacks. The pause and resume hooks drive the particle, spawner and Fx_Base
 * children collected from the continual effect.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;


public class ContinualBullet : BulletBase
{
    /// <summary>
    /// Number of ticks before the bullet removes itself; it is compared with currentLoopIndex each
    /// time the timer fills.
    /// </summary>
    public int loopCount;
    public int currentLoopIndex;
    public bool isFollowing;
    public BulletShooter.ToggleEventAction hitToggleHitAction;
    public BulletShooter.ToggleTheyEventAction hitToggleArrayAction;
    /// <summary>
    /// Tick timer: it grows between ticks and is reset to 0 as soon as it reaches delayTime.
    /// </summary>
    private float hitAfterDeltaTime;
    public Transform attachTransform;
    public GameObject continualVFX;
    private ReUseVFX instanceVFX;
    /// <summary>
    /// When set, the first tick comes after firstTickDelay instead of a full delayTime.
    /// </summary>
    public bool isHitFirstTick;
    public float firstTickDelay;
    private bool isBeforePaused;
    public bool isShootingType = true;
    /// <summary>
    /// Seconds between ticks, one by default.
    /// </summary>
    private float delayTime = 1f;
    /// <summary>
    /// Filled from the continual effect's children on the first shooting tick and used to play,
    /// pause or stop them together.
    /// </summary>
    public List<ParticleSystem> hitVFXparticleList = new List<ParticleSystem>();
    public List<PointSpawner> hitVFXpointSpawnerList = new List<PointSpawner>();
    public List<Fx_Base> hitVFXfxBaseList = new List<Fx_Base>();

    public float DelayTime
    {
        get {
            return delayTime;
        }
        set {
            delayTime = value;
        }
    }

    #region override
    public override void InitBullet ()
    {
        base.InitBullet();

        if(isHitFirstTick) {
            // With delayTime 1 and firstTickDelay 0.2 the timer starts at 0.8, so the first tick
            // fires after 0.2 seconds of counted time.
            hitAfterDeltaTime = delayTime - firstTickDelay;
        } else {
            hitAfterDeltaTime = 0f;
        }

        // Reset here so that a pooled bullet starts its tick count again from zero.
        currentLoopIndex = 0;

        // Removes any ground effect left over from the bullet's previous run.
        Destroy(groundInstanceVFX);
    }

    protected override void BulletTransformUpdate()
    {
        // Without a target list the bullet does not move at all.
        if(hitTargetList == null) {
            return;
        }

        // Only x and z follow, so the bullet keeps its height. attachTransform takes precedence
        // over the first target.
        if(isFollowing) {
            if(attachTransform != null) {
                Vector3 temporalPos = transform.position;

                temporalPos.x = attachTransform.transform.position.x;
                temporalPos.z = attachTransform.transform.position.z;
                transform.position = temporalPos;
            } else {
                if(hitTargetList.Count > 0 && hitTargetList[0] != null) {
                    Vector3 temporalPos = transform.position;

                    temporalPos.x = hitTargetList[0].transform.position.x;
                    temporalPos.z = hitTargetList[0].transform.position.z;
                    transform.position = temporalPos;
                }
            }
        }
    }

    protected override void FixedUpdate()
    {
        base.FixedUpdate();
        // Toggle reporting runs only while the bullet is active and IsFinishing reports false.
        if(isRunning) {
            if(IsFinishing() == false) {
                CheckToggleEventAtFrame();
            }
        }
    }

    public void CheckToggleEventAtFrame ()
    {
        // Nothing is computed when neither toggle callback is set.
        if(hitToggleArrayAction == null && hitToggleHitAction == null) {
            return;
        }

        List<CharObj> activeArray = new List<CharObj>();
        List<CharObj> deactiveArray = new List<CharObj>();

        if(hitTargetList.Count == 0) {
            return;
        }

        // Each usable target is reported in range or out of range of explosionAmount. Null and
        // unsearchable entries appear in neither list, and the list callback receives both lists
        // every step, even when they are empty.
        for(int i  = 0; i < hitTargetList.Count; ++i) {
            if(hitTargetList[i] == null) {
                continue;
            }

            if(hitTargetList[i].NonSearchTarget()) {
                continue;
            }

            if(RangeUtility.GetRangeContains(explosionAmount, transform, hitTargetList[i].transform) == true) {
                if(hitToggleHitAction != null) {
                    hitToggleHitAction(hitTargetList[i], skillArg, true, 0);
                }
                activeArray.Add(hitTargetList[i]);

            } else {
                if(hitToggleHitAction != null) {
                    hitToggleHitAction(hitTargetList[i], skillArg, false, 0);
                }
                deactiveArray.Add(hitTargetList[i]);
            }
        }

        if(hitToggleArrayAction != null) {
            hitToggleArrayAction(activeArray, skillArg, true);
            hitToggleArrayAction(deactiveArray, skillArg, false);
        }
    }

    public override bool CheckDistAndTrigger ()
    {
        if(hitTargetList != null) {
            // Dead or unsearchable targets are gathered first and removed afterwards, so the list
            // is not changed while it is being walked.
            List<CharObj> removeCharList = new List<CharObj>();
            for(int i = 0; i < hitTargetList.Count; ++i) {
                if(hitTargetList[i].IsDead() || hitTargetList[i].NonSearchTarget()) {
                    removeCharList.Add(hitTargetList[i]);
                }
            }

            for(int i = 0; i < removeCharList.Count; ++i) {
                hitTargetList.Remove(removeCharList[i]);
            }
        }

        // A tick fires only once the accumulated time reaches the interval.
        if(hitAfterDeltaTime >= delayTime) {
            hitAfterDeltaTime = 0f;



            // A loopCount of -1 counts as 1, so the next check destroys the bullet as soon as the
            // first tick has fired.
            int effectiveLoopCount = loopCount;
            if(loopCount == -1) {
                effectiveLoopCount = 1;
            }

            // With loopCount 3, ticks fire at indices 0, 1 and 2; when the timer fills a fourth
            // time, 3 <= 3 destroys the bullet. Removal therefore comes one interval after the
            // last tick.
            if(effectiveLoopCount <= currentLoopIndex) {
                DestroyBullet();
                return true;
            }

            if(isShootingType) {
                // The effect is taken from the pool on the first shooting tick and parented to the
                // bullet. Without a continualVFX the tick is abandoned uncounted; the timer is
                // already zero, so the next attempt comes one interval later.
                if(instanceVFX == null)
                {
                    if (continualVFX != null)
                    {
                        instanceVFX = BattleMgr.s_Instance.pool.Get(continualVFX, null, this.transform);
                        instanceVFX.transform.SetParent(this.transform);
                        GetChildObjList<ParticleSystem>(instanceVFX.transform, ref hitVFXparticleList);
                        GetChildObjList<PointSpawner>(instanceVFX.transform, ref hitVFXpointSpawnerList);
                        GetChildObjList<Fx_Base>(instanceVFX.transform, ref hitVFXfxBaseList);
                    }
                    else
                    {
                        DBG.LogError("Not found continual VFX");
                        return false;
                    }
                }

                // With no targets the effect only faces a ground-level point beside the bullet,
                // shifted between 8 units left and 5 right, and nothing is hit.
                if(hitTargetList == null || hitTargetList.Count == 0) {
                    Vector3 emptyFrontTarget = transform.position;
                    emptyFrontTarget.y = 0f;
                    Vector3 rangeVec = transform.right * UnityEngine.Random.Range(-8f, 5f);

                    emptyFrontTarget += rangeVec;
                    instanceVFX.transform.LookAt(emptyFrontTarget);

                } else {
                    // A random start index spreads hits across targets; findAliveTarget moves
                    // forward from it to the next living one.
                    int selectIdx = UnityEngine.Random.Range(0, hitTargetList.Count);
                    CharObj selectTarget = findAliveTarget(hitTargetList, selectIdx, 0);
                    // When no living target is found, the effect faces aimPosition and HitAction
                    // gets null with both extra flags set.
                    if(selectTarget == null) {
                        instanceVFX.transform.LookAt(aimPosition);
                        HitAction(selectTarget, true, true);
                        ShowGroundVFX();
                    }
                    else {
                        instanceVFX.transform.LookAt(selectTarget.transform.position);
                        HitAction(selectTarget);
                        ShowGroundVFX();

                        // The hit effect lands near the head, jittered by up to ±0.8 in x and ±0.5
                        // in y.
                        Vector3 calcedPos = selectTarget.headBone.position;
                        float calcX = UnityEngine.Random.Range(-0.8f, 0.8f);
                        float calcY = UnityEngine.Random.Range(-0.5f, 0.5f);

                        calcedPos.x += calcX;
                        calcedPos.y += calcY;
                        ShowHitVFX(calcedPos);
                    }

                }
            } else {
                // Targets are collected here when only the list callback is set, so they all go to
                // it in one batch after the loop.
                List<CharObj> hitStackList = new List<CharObj>();
                if(hitTargetList != null && hitTargetList.Count != 0) {
                    for(int i = 0; i < hitTargetList.Count; ++i) {
                        if(hitTargetList[i] == null) {
                            HitAction(hitTargetList[i]);
                            continue;
                        }
                        // A positive boundDistance selects a circular check; otherwise the
                        // boundWidth by boundHeight rectangle is tested in both forms of
                        // GetRectContains.
                        if(boundDistance > 0) {
                            if(RangeUtility.GetRangeContains(boundDistance, transform, hitTargetList[i].transform)) {
                                ShowHitVFX(hitTargetList[i].transform.position);
                                ShowGroundVFX();


                                if(hitArrayEventAction != null && hitEventAction == null) {
                                    hitStackList.Add(hitTargetList[i]);
                                } else {
                                    HitAction(hitTargetList[i]);
                                }
                            }
                        } else {
                            if(RangeUtility.GetRectContains(boundWidth, boundHeight, transform, hitTargetList[i].transform) ||
                                RangeUtility.GetRectContains(boundWidth, boundHeight, transform, hitTargetList[i].transform, true)) {
                                ShowHitVFX(hitTargetList[i].transform.position);
                                ShowGroundVFX();


                                if(hitArrayEventAction != null && hitEventAction == null) {
                                    hitStackList.Add(hitTargetList[i]);
                                } else {
                                    HitAction(hitTargetList[i]);
                                }
                            }
                        }
                    }

                    if(hitArrayEventAction != null && hitEventAction == null) {
                        HitAction(hitStackList);
                    }

                }
            }

            // Every tick that gets this far shows the child effects again.
            ChildParticleVFXPlay(true);

            shootCount++;
            currentLoopIndex++;
            return true;
        } else {
            // Between ticks time only counts while the attacker is not state-stopped, and false
            // reports that no tick fired.
            if(attacker.m_bStateStop == false) {
                hitAfterDeltaTime += Time.deltaTime;
            }
            return false;
        }
    }

    bool ContainsRect(Vector3 targetPos)
    {
        Rect rect = new Rect((transform.position + Vector3.right * boundWidth * -0.5f).x, transform.position.z, boundWidth, boundHeight);
        // Square Calc
        Quaternion currentRot = Quaternion.identity;
        Vector3 oldRelative = targetPos - transform.position;
        Vector3 newRelative = transform.position + currentRot * oldRelative;

        return rect.Contains(new Vector2(newRelative.x, newRelative.z));
    }

    protected override bool IsTargetPassBy ()
    {
        return false;
    }

    #endregion

    #region method
    /// <summary>
    /// Searches recursively from selectIdx, wrapping to 0 at the end, and gives up with null once
    /// recursiveIdx passes the count. Example with three targets [alive, dead, dead] and start 2:
    /// index 2 is dead, index 3 wraps to 0, and target 0 is returned.
    /// </summary>
    CharObj findAliveTarget (List<CharObj> array, int selectIdx, int recursiveIdx)
    {
        if(recursiveIdx > array.Count) {
            return null;
        }

        if(selectIdx < array.Count) {
            if(array[selectIdx].IsDead()) {
                return findAliveTarget(array, selectIdx = selectIdx + 1, recursiveIdx = recursiveIdx + 1);
            }
            return array[selectIdx];
        } else {
            return findAliveTarget(array, 0, recursiveIdx = recursiveIdx + 1);
        }
    }

    /// <summary>
    /// False hides the effect and stops all collected children; true shows and replays them when an
    /// instance exists. Both are skipped when no continual prefab is assigned.
    /// </summary>
    void ChildParticleVFXPlay (bool isDoPlay)
    {
        if(continualVFX != null) {
            if(isDoPlay == false) {
                instanceVFX.gameObject.SetActive(false);
                for(int i = 0; i < hitVFXparticleList.Count; ++i) {
                    if(hitVFXparticleList[i] != null) {
                        hitVFXparticleList[i].Stop();
                    }
                }


                for(int i = 0; i < hitVFXpointSpawnerList.Count; ++i) {
                    hitVFXpointSpawnerList[i].isRunning = false;
                }


                for(int i = 0; i < hitVFXfxBaseList.Count; ++i) {
                    hitVFXfxBaseList[i].isRunning = false;
                }



            } else {

                if (instanceVFX != null)
                {
                    instanceVFX.gameObject.SetActive(true);
                    for (int i = 0; i < hitVFXparticleList.Count; ++i)
                    {
                        if (hitVFXparticleList[i] != null)
                        {
                            hitVFXparticleList[i].Play();
                        }
                    }
                    for (int i = 0; i < hitVFXpointSpawnerList.Count; ++i)
                    {
                        hitVFXpointSpawnerList[i].isRunning = true;
                    }
                    for (int i = 0; i < hitVFXfxBaseList.Count; ++i)
                    {
                        hitVFXfxBaseList[i].isRunning = true;
                    }
                }

            }
        }
    }

    /// <summary>
    /// Unlike stopping, Pause keeps the effect visible so the particles can resume where they
    /// halted.
    /// </summary>
    void ChildVFXPaused ()
    {
        if(continualVFX != null) {
            for(int i = 0; i < hitVFXparticleList.Count; ++i) {
                if(hitVFXparticleList[i] != null) {
                    hitVFXparticleList[i].Pause();
                }
            }

            for(int i = 0; i < hitVFXpointSpawnerList.Count; ++i) {
                hitVFXpointSpawnerList[i].isRunning = false;
            }

            for(int i = 0; i < hitVFXfxBaseList.Count; ++i) {
                hitVFXfxBaseList[i].isRunning = false;
            }
        }
    }
    /// <summary>
    /// Hides and stops the effect, and switches each spawner's enabled and each Fx_Base's isRunning
    /// off and on again.
    /// </summary>
    void ChildVFXRewind ()
    {
        if(continualVFX != null) {
            instanceVFX.gameObject.SetActive(false);
            for(int i = 0; i < hitVFXparticleList.Count; ++i) {
                if(hitVFXparticleList[i] != null) {
                    hitVFXparticleList[i].Stop();
                }
            }

            for(int i = 0; i < hitVFXpointSpawnerList.Count; ++i) {
                hitVFXpointSpawnerList[i].enabled = false;
                hitVFXpointSpawnerList[i].enabled = true;
            }

            for(int i = 0; i < hitVFXfxBaseList.Count; ++i) {
                hitVFXfxBaseList[i].isRunning = false;
                hitVFXfxBaseList[i].isRunning = true;
            }
        }
    }

    /// <summary>
    /// False without a battle manager or when the final-skill timer is not positive. While the
    /// timer runs, a stopped attacker always finishes, and a running one finishes unless its skill
    /// is FINAL.
    /// </summary>
    protected override bool IsFinishing ()
    {
        if (BattleMgr.s_Instance == null)
            return false;
        if(BattleMgr.s_Instance.m_iFinalSkillTime <= 0) {
            return false;
        }

        if(attacker.m_bStateStop == false) {
            return skillArg.m_eSkillType != eSkillType.FINAL;
        } else {
            return true;
        }
    }

    /// <summary>
    /// A null or empty list counts as dead. Otherwise the result is true if any target is not dead.
    /// </summary>
    protected override bool IsTargetAlive ()
    {
        if(hitTargetList == null || hitTargetList.Count == 0) {
            return false;
        }

        // alive(not dead) check
        bool isAlive = false;
        for(int i = 0; i < hitTargetList.Count; ++i) {
            isAlive |= hitTargetList[i].IsDead() == false;
        }
        return isAlive;
    }

    #endregion

    /// <summary>
    /// Waits one second before replaying the child effects.
    /// </summary>
    protected IEnumerator ReplayChildVFX ()
    {
        yield return new WaitForSeconds(1);

        ChildParticleVFXPlay(true);
    }

    protected override void OnBulletAnimResume ()
    {
        base.OnBulletAnimResume();
        ChildParticleVFXPlay(true);
    }

    protected override void OnBulletAnimPaused ()
    {
        base.OnBulletAnimPaused();

        ChildVFXPaused();
    }

    /// <summary>
    /// Each call creates a new ground effect at aimPosition, moved to height 0, and RemoveVFX
    /// deletes it after groundDestroyTime. Ticks that hit therefore each leave their own effect.
    /// </summary>
    protected override void ShowGroundVFX ()
    {
        if(groundVFX != null) {
            // calc height
            groundInstanceVFX = Instantiate(groundVFX, aimPosition, Quaternion.identity) as GameObject;
            Vector3 tempPos = aimPosition;
            tempPos.y = 0f;
            groundInstanceVFX.transform.position = tempPos;

            RemoveVFX removeComponent = groundInstanceVFX.AddComponent<RemoveVFX>();
            removeComponent.removeTime = groundDestroyTime;
        }
    }


    /// <summary>
    /// After the ground effect and OnDestroy, a pooled bullet is handed to OnRelease, hidden and
    /// marked not running, which pool callers such as InstanceBulletAndVFX treat as recycled.
    /// Without OnRelease the object is destroyed after removeDelay.
    /// </summary>
    public override void DestroyBullet ()
    {
        if(transform == null) {
            return;
        }
        ShowGroundVFX();

        if(OnDestroy != null) {
            OnDestroy();
        }

        if(this != null && this.gameObject != null) {
            if(OnRelease != null) {
                OnRelease(this);
                this.gameObject.SetActive(false);
                isRunning = false;
            }
            else {
                DestroyBullet(removeDelay);
            }
        }
    }

    /// <summary>
    /// Draws the explosion radius, plus the hit rectangle under the same condition that selects the
    /// rectangular check: centred across boundWidth and reaching forward by boundHeight.
    /// </summary>
    protected override void OnDrawGizmos ()
    {
        Gizmos.color = Color.green;
        Gizmos.DrawWireSphere(transform.position, explosionAmount);
        if(boundWidth > 0 && boundDistance <= 0) {
            Gizmos.DrawLine(transform.position + transform.right * boundWidth * 0.5f, transform.position + transform.right * boundWidth * -0.5f);

            Gizmos.DrawLine(transform.position + transform.right * boundWidth * 0.5f, transform.position + transform.right * boundWidth * 0.5f + transform.forward * boundHeight);
            Gizmos.DrawLine(transform.position + transform.right * boundWidth * -0.5f, transform.position + transform.right * boundWidth * -0.5f + transform.forward * boundHeight);
            Gizmos.DrawLine(transform.position + transform.right * boundWidth * 0.5f + transform.forward * boundHeight, transform.position + transform.right * boundWidth * -0.5f + transform.forward * boundHeight);
        }
    }
}
