/*
 * Flies a non-targeting projectile along a ballistic arc from its launch point toward aimPosition,
 * and decides when it hits, lands or returns. InitBullet solves the launch speed for a fixed
 * launch angle from the horizontal x distance. It stores the horizontal and vertical speeds in
 * shotVelocity and the z-per-x slope in its z. Each step, BulletTransformUpdate runs whichever
 * move method bulletMoveUpdate holds, and CheckDistAndTrigger runs whichever check
 * CheckDestDeleagte holds. A hit on a bullet with hasReturnMove starts ReturnBullet, which after a
 * short wait swaps both delegates for a reverse arc or a straight flight back. IsTargetPassBy and
 * OnTargetPassed snap the bullet onto the aim point when one step skips past it.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

// 포물선 이동 탄.
public class ParabolaBullet : NonTargetingBullet
{

    #region Instance Fields

    /// <summary>
    /// Flight time of the return leg, written only by ReturnBullet as the straight XZ distance
    /// divided by bulletSpeed.
    /// </summary>
    private float durationTime = 1f;
    /// <summary>
    /// When set, the move methods turn the bullet each step to face along its path.
    /// </summary>
    public bool isAutoRotate = true;
    // 돌아가는 탄환의 복귀 지점.
    public Transform returnBone;
    /// <summary>
    /// Chooses the return mode in ReturnBullet: true flies a mirrored arc toward returnBone, false
    /// flies straight back to the launch point.
    /// </summary>
    private bool isReturnMoveParabolic = true;
    /// <summary>
    /// Signature shared by the hit checks that CheckDestDeleagte can hold.
    /// </summary>
    private delegate bool checkDelegate();
    /// <summary>
    /// Signature of the move steps held in bulletMoveUpdate.
    /// </summary>
    private delegate void TransformUpdateDelegate();

    /// <summary>
    /// Level-ground range from the range formula; it is set only outside freeFall and read only by
    /// OnDrawGizmos.
    /// </summary>
    private float r;
    private float durationhY;       // y 의 최고 도달 시간.
    private float xDir;             // x 리턴 방향.
    /// <summary>
    /// Position at which the straight return began; MoveForwardDir measures all of its travel from
    /// here.
    /// </summary>
    protected Vector3 returnFromPos;
    public float destDistance;       // 목적지에 해당하는 거리.
    private float vx;
    /// <summary>
    /// Gravity in world units per second squared, used by every arc formula here; with the default
    /// 85 and 45 degrees, a 10-unit throw needs a launch speed of about 29.2.
    /// </summary>
    public float g = 85f;
    /// <summary>
    /// Launch angle in degrees for the normal arc and for the parabolic return; freeFall overrides
    /// it with 10 degrees.
    /// </summary>
    public float constTheta = 45f;
    /// <summary>
    /// Makes a hit start ReturnBullet instead of destroying the bullet.
    /// </summary>
    public bool hasReturnMove = false;
    /// <summary>
    /// x and y hold the horizontal and vertical launch speeds. z is not a speed but the change in z
    /// per unit of x, so the flight follows a straight line in the XZ plane.
    /// </summary>
    public Vector3 shotVelocity;		// 던지는 궤적.
    /// <summary>
    /// Switches to the shallow 10 degree launch, turns the child at index 0 instead of the root,
    /// and puts the gizmo landing point at y = 0.
    /// </summary>
    public bool freeFall = false;

    /// <summary>
    /// Selects OnHitOneCheck, which hits only the target nearest the aim point, instead of
    /// OnHitArealCheck, which hits everyone in range.
    /// </summary>
    public bool hitAlone = false;
    /// <summary>
    /// Spawns a ground ring at the predicted landing point in InitBullet.
    /// </summary>
    public bool showMark = false;
    private GameObject hitMark;
    /// <summary>
    /// Current hit check; InitBullet sets it from hitAlone and ReturnBullet replaces it with a
    /// return check.
    /// </summary>
    private checkDelegate CheckDestDeleagte;

    /// <summary>
    /// Current move step; it starts as MoveParabolic and ReturnBullet replaces it.
    /// </summary>
    private TransformUpdateDelegate bulletMoveUpdate;
    #endregion // Instance Fields

    #region Methods

    /// <summary>
    /// Keeps ReturnBullet from being started more than once when later checks hit again.
    /// </summary>
    private bool isAlreadyTrigger = false;
    //목표 지점에 위치했는지여부 
    private bool intoAimPos = false;
    /// <summary>
    /// Set after OnHitOneCheck destroys the bullet, so DestroyBullet runs its body only once.
    /// </summary>
    private bool isDestroy = false;
    /// <summary>
    /// Resets per-shot state, then derives the arc from the current position to aimPosition. It
    /// must run before the first move step, because every move and check reads from, xDir,
    /// shotVelocity and the chosen delegates.
    /// </summary>
    public override void InitBullet()
    {
        base.InitBullet();
        characterBound = 0.5f;
        isDestroy = false;
        intoAimPos = false;
        // 시작지점과 끝지점의 수평거리.
        // 기본설정은 시작지점 현재 위치.

        from = transform.position;
        // Only the x gap counts as the throw distance, and it is shortened to 95%, so the arc from
        // the range formula lands a little short of the aim; an aim 10.53 units away in x gives a
        // 10-unit throw.
        destDistance = Mathf.Abs(aimPosition.x - from.x);
        destDistance *= 0.95f;

        if (hitAlone)
        {
            CheckDestDeleagte = OnHitOneCheck;
        }
        else
        {
            CheckDestDeleagte = OnHitArealCheck;
        }
        bulletMoveUpdate = MoveParabolic;
        // 우선 45도를 기준으로 방차를 계산.
        // 수평속도는 totalDuration 중에 수평거리를 이동해야하므로.
        // f(t) = destDistance / totalDuration.
        // 수직초기속도는 공기중에 있는 시간동안 상승과 하강이 동일하므로.
        // t/2 * gravity = speedY 이다.
        float radian = constTheta * Mathf.Deg2Rad;
        // xDir carries the direction so that shotVelocity.x stays positive; an aim level with the
        // launch in x counts as the positive direction.
        if (aimPosition.x - from.x < 0)
        {
            xDir = -1f;
        }
        else
        {
            xDir = 1f;
        }
        // Both branches use the level-ground range formula speed = sqrt(d * g / sin 2θ) and split
        // the speed into horizontal and vertical parts. durationhY = vy / g is the time to the
        // top, so the whole flight back to launch height takes twice that.
        if (freeFall)
        {
            // At 10 degrees sin 2θ is about 0.342, so the same distance needs a faster, flatter
            // throw: d = 10 with g = 85 gives a speed of about 49.9.
            radian = 0.17453292f;			// 10도.
            // 무제한 던지기라서 수학식 바꿈.
            bulletSpeed = Mathf.Sqrt(destDistance * g / Mathf.Sin(2f * radian));

            // y가 최고에 도달하는 시간.
            durationhY = bulletSpeed * Mathf.Sin(radian) / g;

            shotVelocity.x = bulletSpeed * Mathf.Cos(radian);
            shotVelocity.y = bulletSpeed * Mathf.Sin(radian);
        }
        else
        {
            // Example at 45 degrees with d = 10 and g = 85: speed = sqrt(850) ≈ 29.15, each
            // component ≈ 20.6, durationhY ≈ 0.243 s, and 20.6 * 0.486 ≈ 10 units of x travel.
            bulletSpeed = Mathf.Sqrt(destDistance * g / Mathf.Sin(2f * radian));
            // 수평 도달 거리.
            r = ((bulletSpeed * bulletSpeed) * Mathf.Sin(2f * radian)) / g;

            // y가 최고에 도달하는 시간.
            durationhY = bulletSpeed * Mathf.Sin(radian) / g;

            shotVelocity.x = bulletSpeed * Mathf.Cos(radian);
            shotVelocity.y = bulletSpeed * Mathf.Sin(radian);
        }

        // Slope dz/dx between launch and aim; every later x offset is multiplied by it, so z moves
        // in proportion to x.
        shotVelocity.z = (aimPosition.z - from.z) / (aimPosition.x - from.x);
        // Any infinity or NaN from this division is reset.
        if (float.IsInfinity(shotVelocity.z) || float.IsNaN(shotVelocity.z))
        {
            // With no x gap the division yields infinity or NaN; zero keeps z fixed at the launch
            // z.
            shotVelocity.z = 0f;
        }

        Vector3 arriveTargetPos = from;

        // Predicted landing point: x after the full flight time 2 * durationhY, with that sum
        // multiplied by 1.1, at ground height y = 0, and z taken from the slope.
        arriveTargetPos.x = (from.x + xDir * shotVelocity.x * (durationhY * 2f)) * 1.1f;
        arriveTargetPos.y = 0;
        arriveTargetPos.z = from.z + shotVelocity.z * (arriveTargetPos.x - from.x);
        if (showMark)
        {
            // The ring is optional: if the prefab cannot be loaded, no mark is made and hitMark
            // stays null, which FixedUpdate checks for.
            GameObject prefabObj = Resources.Load<GameObject>("Prefabs/Effect/Common/Ground_test_Ring");
            if (prefabObj != null)
            {
                hitMark = Instantiate(prefabObj, Vector3.zero, Quaternion.identity) as GameObject;
                // RemoveVFX destroys the ring three seconds after its Start; DestroyBullet removes
                // it sooner if the bullet ends first.
                RemoveVFX remove = hitMark.AddComponent<RemoveVFX>();
                remove.removeTime = 3.0f;
                hitMark.transform.position = arriveTargetPos;
            }
        }

    }
    /// <summary>
    /// For FINAL skills, keeps the landing ring on the render layer that matches the attacker's
    /// presentation: Special when m_bShowEffect is set, Highlight when m_bHighlight is set,
    /// otherwise Default. A ring already on the Billboard layer is left alone.
    /// </summary>
    protected override void FixedUpdate()
    {
        base.FixedUpdate();
        if (skillArg != null && skillArg.m_eSkillType == eSkillType.FINAL)
        {
            string layerName = "Default";
            if (BattleMgr.s_Instance != null)
            {
                if (attacker.m_bShowEffect)
                {
                    layerName = "Special";
                }
                else if (attacker.m_bHighlight)
                {
                    layerName = "Highlight";
                }

                if (showMark && hitMark != null && hitMark.gameObject.layer != LayerMask.NameToLayer("Billboard"))
                {
                    hitMark.gameObject.layer = LayerMask.NameToLayer(layerName);
                }
            }
            else if (showMark && hitMark != null && hitMark.gameObject.layer != LayerMask.NameToLayer("Billboard"))
            {
                hitMark.gameObject.layer = LayerMask.NameToLayer(layerName);
            }
        }
    }
    /// <summary>
    /// Calls whichever step method ReturnBullet may have swapped in, so one update path drives both
    /// the throw and the return.
    /// </summary>
    protected override void BulletTransformUpdate()
    {
        //이동방식에 따른 Update()사용.
        bulletMoveUpdate();
    }
    /// <summary>
    /// 포물선 운동.
    /// </summary>
    private void MoveParabolic()
    {
        // Evaluates the arc in closed form at the elapsed time totDeltaTime instead of
        // integrating, so the position never drifts: x = from.x + xDir * vx * t, y = from.y + vy *
        // t - g * t² / 2, and z follows x through the slope. Nothing stops y below the ground; the
        // hit checks end the flight.
        Vector3 pos;
        pos = new Vector3();
        Vector3 currentAimVel = aimPosition - from;
        pos.x = from.x + (xDir * (shotVelocity.x * totDeltaTime));
        pos.y = from.y + ((shotVelocity.y * totDeltaTime) - (0.5f * g * (totDeltaTime * totDeltaTime))); ;
        pos.z = from.z + shotVelocity.z * (pos.x - from.x);
        transform.position = pos;

        //  회전.
        if (isAutoRotate == true)
        {
            // Looking at the arc point one frame ahead makes the bullet face its direction of
            // travel; freeFall turns only the first child, so the bullet needs one.
            float currentDeltaTime = totDeltaTime + Time.deltaTime;
            if (freeFall)
            {
                float tmpX = from.x + (xDir * (shotVelocity.x * currentDeltaTime));
                float tmpY = from.y + ((shotVelocity.y * currentDeltaTime) - (g * (currentDeltaTime * currentDeltaTime) / 2f));
                float tmpZ = from.z + shotVelocity.z * (tmpX - from.x);

                transform.GetChild(0).LookAt(new Vector3(tmpX, tmpY, tmpZ));
            }
            else
            {
                float tmpX = from.x + (xDir * (shotVelocity.x * currentDeltaTime));
                float tmpY = from.y + ((shotVelocity.y * currentDeltaTime) - (g * (currentDeltaTime * currentDeltaTime) / 2f));
                float tmpZ = from.z + shotVelocity.z * (tmpX - from.x);
                transform.LookAt(new Vector3(tmpX, tmpY, tmpZ));
            }
        }
    }
    /// <summary>
    /// 포물선 역 운동.
    /// </summary>
    private void MoveReverseParabolic()
    {
        // Uses the same closed-form arc as MoveParabolic, with the xDir, from and time reset by
        // ReturnBullet; shotVelocity still holds the values from InitBullet.
        Vector3 pos;
        pos = new Vector3();
        Vector3 currentAimVel = aimPosition - from;
        pos.x = from.x + (xDir * (shotVelocity.x * totDeltaTime));
        pos.y = from.y + ((shotVelocity.y * totDeltaTime) - (0.5f * g * (totDeltaTime * totDeltaTime))); ;
        pos.z = from.z + shotVelocity.z * (pos.x - from.x);
        transform.position = pos;

        //  회전.
        if (isAutoRotate == true)
        {
            // Looks at the point one frame back instead of ahead, so the bullet faces the opposite
            // way along its path.
            float currentDeltaTime = totDeltaTime - Time.deltaTime;
            if (freeFall)
            {
                float tmpX = from.x + (xDir * (shotVelocity.x * currentDeltaTime));
                float tmpY = from.y + ((shotVelocity.y * currentDeltaTime) - (g * (currentDeltaTime * currentDeltaTime) / 2f));
                float tmpZ = from.z + shotVelocity.z * (tmpX - from.x);

                transform.GetChild(0).LookAt(new Vector3(tmpX, tmpY, tmpZ));
            }
            else
            {
                float tmpX = from.x + (xDir * (shotVelocity.x * currentDeltaTime));
                float tmpY = from.y + ((shotVelocity.y * currentDeltaTime) - (g * (currentDeltaTime * currentDeltaTime) / 2f));
                float tmpZ = from.z + shotVelocity.z * (tmpX - from.x);
                transform.LookAt(new Vector3(tmpX, tmpY, tmpZ));
            }
        }
    }
    /// <summary>
    ///  직선적 복귀 운동 .
    /// </summary>
    private void MoveForwardDir()
    {
        // Flies straight from returnFromPos toward the launch point at bulletSpeed, with distance
        // growing linearly in totDeltaTime. It does not stop at from, so ReturnmoveCheck must
        // catch it within 1 unit.
        Vector3 dir = from - returnFromPos;
        Vector3 nextPos = returnFromPos + (dir.normalized * bulletSpeed * totDeltaTime);
        if (isAutoRotate == true)
        {
            // Only the first child is turned, so the bullet needs a child here too.
            transform.GetChild(0).LookAt(from);
        }
        transform.position = nextPos;

    }
    /// <summary>
    /// 현재 상태의 체크 함수를 호출.
    /// </summary>
    /// <returns><c>true</c>, if dist and trigger was checked, <c>false</c> otherwise.</returns>
    public override bool CheckDistAndTrigger()
    {
        // Returns what the current check returns; which check that is depends on hitAlone and on
        // whether ReturnBullet has run.
        return CheckDestDeleagte();
    }
    /// <summary>
    /// 범위 충돌 체크.
    /// </summary>
    /// <returns><c>true</c>, if arealcheck was ond hitted, <c>false</c> otherwise.</returns>
    private bool OnHitArealCheck()
    {

        // Works over two calls. First it waits until the bullet is within max(1, 10% of
        // destDistance) of the aim point and no higher than it. On later calls it hits every
        // active target whose XZ distance from the aim point is at most boundDistance +
        // explosionAmount + characterBound. With destDistance 20 the arrival radius is 2; below 10
        // it stays 1.
        Vector3 trPos = transform.position;

        if (intoAimPos == false)
        {
            float dist = Vector3.Distance(trPos, aimPosition);
            if (dist <= Mathf.Max(1f, (destDistance * 0.10f)) && trPos.y <= aimPosition.y)
            {
                intoAimPos = true;
            }
        }
        else if (intoAimPos == true)
        {
            // An empty or missing target list ends an exploding bullet once it reaches ground
            // level; a list with no one in range falls through to the ground check.
            if (hitTargetList != null && hitTargetList.Count != 0)
            {
                List<CharObj> targetList = new List<CharObj>();
                for (int i = 0; i < hitTargetList.Count; i++)
                {
                    if (CharObj.IsActiveChar(hitTargetList[i]) == false)
                    {
                        continue;
                    }

                    float dist = 0f;
                    dist = Vector2.Distance(new Vector2(aimPosition.x, aimPosition.z), new Vector2(hitTargetList[i].transform.position.x, hitTargetList[i].transform.position.z));
                    if (dist <= (boundDistance + explosionAmount + characterBound))
                    {
                        targetList.Add(hitTargetList[i]);
                    }
                }

                if (targetList.Count > 0)
                {
                    OnTrigger(targetList);

                    // A returning bullet is not destroyed: the coroutine starts only once, and
                    // returning true reports the hit.
                    if (hasReturnMove)
                    {
                        if (isAlreadyTrigger == false)
                        {
                            StartCoroutine(ReturnBullet());
                            isAlreadyTrigger = true;
                        }
                    }
                    else
                    {
                        DestroyBullet();
                    }

                    return true;
                }
            }
            else
            {
                if (explosionAmount > 0
                    && trPos.y <= 0)
                {
                    DestroyBullet();
                }
            }

        }

        // Reaching 0.1 or lower in either phase ends the bullet with ground effects and a
        // half-second delayed removal, so an arc that lands short of the aim zone still ends.
        if (trPos.y <= 0.1) // 땅에닿음.
        {
            DestroyBulletStucked(0.5f);
            return false;
        }

        return false;
    }
    /// <summary>
    /// 충돌 체크.
    /// </summary>
    /// <returns><c>true</c>, if one hit check was oned, <c>false</c> otherwise.</returns>
    private bool OnHitOneCheck()
    {

        // Same two-call pattern as OnHitArealCheck, with two differences. Arrival is a full 3D
        // distance of max(1, boundDistance) with no height test. Only the single target nearest
        // the aim point in XZ, within boundDistance + characterBound, is hit.
        Vector3 trPos = transform.position;

        if (intoAimPos == false)
        {
            float dist = Vector3.Distance(trPos, aimPosition);
            if (dist <= Mathf.Max(1f, (boundDistance)))
            {
                intoAimPos = true;
            }
        }
        else if (intoAimPos == true)
        {
            if (hitTargetList != null && hitTargetList.Count != 0)
            {
                List<CharObj> targetList = new List<CharObj>();
                // 999 serves as the first best distance, so any target inside the bound replaces
                // it; ties keep the earlier list entry.
                float pickJuDist = 999f;
                CharObj pickJuChar = null;
                for (int i = 0; i < hitTargetList.Count; i++)
                {
                    // Only null entries are skipped here; dead characters are not filtered.
                    if (hitTargetList[i] == null)
                    {
                        continue;
                    }
                    float dist = 0f;
                    dist = Vector2.Distance(new Vector2(aimPosition.x, aimPosition.z), new Vector2(hitTargetList[i].transform.position.x, hitTargetList[i].transform.position.z));
                    if (dist <= (boundDistance + characterBound))
                    {
                        if (dist < pickJuDist)
                        {
                            pickJuDist = dist;
                            pickJuChar = hitTargetList[i];
                        }
                    }
                }

                if (pickJuChar != null)
                {
                    targetList.Add(pickJuChar);
                }

                if (targetList.Count > 0)
                {
                    OnTrigger(targetList);
                    if (hasReturnMove)
                    {
                        if (isAlreadyTrigger == false)
                        {
                            StartCoroutine(ReturnBullet());
                            isAlreadyTrigger = true;
                        }
                    }
                    else
                    {
                        DestroyBullet();
                        // Marks the bullet destroyed so that a later DestroyBullet call does
                        // nothing.
                        isDestroy = true;
                    }

                    return true;
                }
            }
            else
            {
                if (explosionAmount > 0
                    && trPos.y <= 0)
                {
                    DestroyBullet();
                }
            }

        }

        // Touching the ground does not end this bullet; it forces the aim phase, so the next call
        // scans for a target instead.
        if (trPos.y <= 0.1) // 땅에닿음.
        {
            intoAimPos = true;
            return false;
        }

        return false;
    }
    /// <summary>
    /// 팅겨져 돌아오는 탄환 체크.
    /// </summary>
    /// <returns><c>true</c>, if paralobic move check was returned, <c>false</c> otherwise.</returns>
    private bool ReturnParalobicMoveCheck()
    {
        // A return succeeds when the bullet is within boundDistance of returnBone in XZ, whatever
        // its height; falling to y = -3 ends it without success.
        Vector3 trPos = transform.position;
        // 제자리로 Return 했는지 체크.
        float distRurn = Vector2.Distance(new Vector2(trPos.x, trPos.z), new Vector2(returnBone.position.x, returnBone.position.z));

        if (distRurn <= boundDistance)
        {// 복귀 성공.
            DestroyBullet();
            return true;
        }
        //바닥까지 떨어졌다면.
        if (trPos.y <= -3) // 땅에닿음.
        {
            DestroyBullet();
            return false;
        }
        return false;
    }
    /// <summary>
    /// 리턴되는 길이를 일직선으로 날아가서 돌아오는 것을 체크.
    /// </summary>
    /// <returns><c>true</c>, if moveCheck was returned, <c>false</c> otherwise.</returns>
    private bool ReturnmoveCheck()
    {
        // Ends the straight return once the bullet is within 1 unit of its launch point.
        Vector3 trPos = transform.position;
        float dist = Vector3.Distance(from, trPos);
        //space 자릿수때문에 1f 하면 오차 생기므로 조금 여유를 둠.
        if (dist < 1f)
        {
            DestroyBullet();
            return true;
        }
        return false;
    }
    /// <summary>
    /// 필살기 연출상 탄환을 발사하지 못하는 상황 체크.
    /// </summary>
    /// <returns><c>true</c>, if finishing was ised, <c>false</c> otherwise.</returns>
    protected override bool IsFinishing()
    {
        // Returns false when no battle manager exists or no final-skill time is running. Otherwise
        // a stopped attacker always counts as finishing. A running attacker counts as finishing
        // unless this bullet belongs to a FINAL skill, and a missing skillArg counts as finishing.
        if (BattleMgr.s_Instance == null)
        {
            return false;
        }
        if (BattleMgr.s_Instance.m_iFinalSkillTime <= 0f)
        {
            return false;
        }
        if (attacker.m_bStateStop == false)
        {
            if (skillArg == null)
            {
                return true;
            }
            return skillArg.m_eSkillType != eSkillType.FINAL;
        }
        return true;
    }
    /// <summary>
    /// Scene-view marks: green for the launch point, red for the apex, cyan for the level-ground
    /// landing from r, yellow for the aim, magenta for the landing after the full flight time, and
    /// white for the arc at t = 2 * (from.y + vy) / g. The red, cyan and white points add their x
    /// offsets without xDir, so they sit on the +x side.
    /// </summary>
    protected override void OnDrawGizmos()
    {
        Vector3 pos;
        pos = new Vector3();

        pos = from;
        Gizmos.color = Color.green;
        Gizmos.DrawSphere(pos, 0.1f);

        pos.x = from.x + (r / 2);
        pos.y = from.y + ((shotVelocity.y * durationhY) - ((g * (durationhY * durationhY) / 2)));
        pos.z = from.z + shotVelocity.z * (pos.x - from.x);
        Gizmos.color = Color.red;
        Gizmos.DrawSphere(pos, 0.1f);

        pos.x = from.x + (r);
        pos.y = from.y;
        pos.z = from.z + shotVelocity.z * (pos.x - from.x);
        Gizmos.color = Color.cyan;
        Gizmos.DrawSphere(pos, 0.1f);

        Gizmos.color = Color.yellow;
        Gizmos.DrawSphere(aimPosition, 0.25f);

        pos.x = from.x + (xDir * shotVelocity.x * (durationhY * 2f));
        // 자유낙하는 y=0지점으로 낙하.
        if (freeFall)
        {
            pos.y = 0f;
        }
        else
        {
            pos.y = from.y;
        }
        pos.z = from.z + shotVelocity.z * (pos.x - from.x);
        Gizmos.color = Color.magenta;
        Gizmos.DrawSphere(pos, 0.1f);

        float tall = (2 * (from.y + shotVelocity.y) / g);

        pos.x = from.x + (shotVelocity.x * tall);
        pos.y = from.y + ((shotVelocity.y * tall) - (g * (tall * tall) / 2));
        pos.z = from.z + shotVelocity.z * (pos.x - from.x);
        Gizmos.color = Color.white;
        Gizmos.DrawSphere(pos, 0.1f);

    }
    /// <summary>
    /// 돌아오는 타이밍 체크.
    /// </summary>
    /// <returns>The bullet.</returns>
    private IEnumerator ReturnBullet()
    {
        // Waits 0.2 s, then rebuilds the flight for the way back and swaps in the matching move
        // and check; every later frame uses the new delegates.
        yield return new WaitForSeconds(0.2f);
        {
            if (isReturnMoveParabolic)
            {
                // The new arc starts where the bullet is and aims at returnBone, with destDistance
                // now the XZ distance instead of the x gap.
                from = transform.position;
                aimPosition = returnBone.position;
                destDistance = Mathf.Abs(Vector2.Distance(new Vector2(from.x, from.z), new Vector2(aimPosition.x, aimPosition.z)));
                durationTime = Mathf.Abs(destDistance / bulletSpeed);
                float Deg45Rad = constTheta * Mathf.Deg2Rad;
                // durationhY is taken from the bullet's speed before the next line recomputes the
                // speed for the return distance.
                durationhY = bulletSpeed * Mathf.Sin(Deg45Rad) / g;
                // 각도값 만큼 도달시간으로 고정!.	
                bulletSpeed = Mathf.Sqrt(destDistance * g / (Mathf.Sin(2 * Deg45Rad)));
                //  최초 이동단계.
                totDeltaTime = 0f;

                // 방향 전환.
                xDir = -1f * xDir;
                CheckDestDeleagte = ReturnParalobicMoveCheck;
                bulletMoveUpdate = MoveReverseParabolic;
            }
            else
            {
                // The straight return keeps from as the launch point and starts its clock here, at
                // the bullet's current position.
                totDeltaTime = 0f;
                returnFromPos = transform.position;
                CheckDestDeleagte = ReturnmoveCheck;
                bulletMoveUpdate = MoveForwardDir;
            }
        }
    }
    /// <summary>
    /// TargetPosition을 지났음을 체크.
    /// </summary>
    /// <returns><c>true</c>, if target pass by was ised, <c>false</c> otherwise.</returns>
    protected override bool IsTargetPassBy()
    {
        // Computes x at the previous and the current elapsed time, and reports a pass when
        // aimPosition.x lies strictly between them in either direction. Example: from.x 0, vx 20,
        // xDir 1 and times 0.49 and 0.51 give 9.8 and 10.2, so an aim at x 10 was passed; an aim
        // exactly on either value is not.
        float bx = from.x + (xDir * (shotVelocity.x * beforeDeltaTime));
        float ax = from.x + (xDir * (shotVelocity.x * totDeltaTime));
        if (aimPosition.x > bx && aimPosition.x < ax)
        {// 앞으로 이동일 경우.
            return true;
        }

        if (aimPosition.x < bx && aimPosition.x > ax)
        {// 뒤로 이동일 경우.
            return true;
        }
        return false;
    }
    /// <summary>
    /// 타켓을 지나치는 일이 발생했을 경우.
    /// </summary>
    /// <returns><c>true</c>, if target passed was oned, <c>false</c> otherwise.</returns>
    protected override bool OnTargetPassed()
    {
        // Puts the bullet on the aim point and forces the aim phase so the check can hit at once.
        // A miss destroys the bullet, and the result is true in every case.
        transform.position = aimPosition;
        // 강제로 목표 포지션 이동.
        intoAimPos = true;
        if (CheckDestDeleagte())
        {
            if (isRunning == true)
            {
                return true;
            }
            isRunning = false;
        }
        else
        {
            DestroyBullet();
        }
        return true;
    }
    /// <summary>
    /// 탄환 파괴.
    /// </summary>
    public override void DestroyBullet()
    {
        // isDestroy guards against a second teardown after OnHitOneCheck; the landing ring is
        // removed together with the bullet.
        if (isDestroy == false)
        {
            if (showMark)
            {
                DestroyObject(hitMark, 0f);
            }
            base.DestroyBullet();
        }
    }
    /// <summary>
    /// 바닥에 박혀버릴 경우.
    /// </summary>
    /// <param name="destroyTime">Destroy time.</param>
    protected void DestroyBulletStucked(float destroyTime)
    {
        // Ends the bullet on the ground: effects at the current position, the OnDestroy event, the
        // running flag cleared, then the timed DestroyBullet(float) overload instead of the
        // immediate override.
        ShowHitVFX(transform.position);
        ShowGroundVFX();

        if (OnDestroy != null) OnDestroy();    // 이벤트.

        // 종료.
        isRunning = false;

        if (this != null && gameObject != null)
        {
            DestroyBullet(destroyTime);
        }
    }
    /// <summary>
    /// 조준지점과 대상의 거리를 가져온다.
    /// </summary>
    /// <returns>The targat position to targat distance.</returns>
    /// <param name="targetPosition">Target position.</param>
    protected override float DistanceFromAimPosToTarget(Vector3 targetPosition)
    {
        // XZ distance from the aim point to a position, rounded to the nearest whole unit: 1.4
        // gives 1, 1.6 gives 2, and Mathf.Round sends 2.5 to 2.
        float distance = Vector2.Distance(new Vector2(aimPosition.x, aimPosition.z), new Vector2(targetPosition.x, targetPosition.z));
        return Mathf.Round(distance);
    }
    #endregion // Methods
}//end of class ParabolaBullet
