/*
 * Base behaviour for pooled projectile effects. Each fixed step it moves the bullet along its
 * forward axis from the launch point, adds newly eligible characters to its target list, and lets
 * a subclass test for hits through CheckDistAndTrigger. It also pauses or resumes child effects
 * while the subclass reports a finishing state. InitBullet, called from Start, resets the timers
 * and collects the child components once; DestroyBullet ends the bullet. Hits go to the array
 * callback first, then the per-target callback, then the attacker's own SetAttackHit. Destruction
 * spawns hit and ground effects, raises OnDestroy, then either hands the bullet to OnRelease and
 * deactivates it or returns fxChildObj to the battle pool.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public abstract class BulletBase : MonoBehaviour
{
    public delegate void VoidDelegate();
    /// <summary>
    /// Receives the bullet being released, so the owner of OnRelease can reclaim this exact
    /// instance.
    /// </summary>
    public delegate void ReleaseDelegate(BulletBase _bullet);
    public delegate void removeAction();

    /// <summary>
    /// Filled in Awake; DestroyBullet does nothing while this is still null.
    /// </summary>
    public Transform transform;
    public int ID = 0;
    public CharObj attacker;
    /// <summary>
    /// Start compares these characters' sides with the attacker to choose the enemy or ally list,
    /// and NewInjectTargets appends to it each step; when it is null, injection and the pass-by
    /// test both do nothing.
    /// </summary>
    public List<CharObj> hitTargetList = new List<CharObj>();
    /// <summary>
    /// Scratch buffer that NewInjectTargets fills and empties within a single call.
    /// </summary>
    protected List<CharObj> splashAvailCharList = new List<CharObj>();
    /// <summary>
    /// Flags that CheckOnTargeting compares one by one against a summon's data.
    /// </summary>
    public onBulletTargetInfo bulletTargetInfo = new onBulletTargetInfo();

    /// <summary>
    /// Setting a positive TimeDuration sets this object's Time to -1; DestroyBullet hands this
    /// object back to the pool when no OnRelease handler is set.
    /// </summary>
    public ReUseVFX fxChildObj;

    public ProtoSkill skillArg;
    ///<summary>총알의 활성화 상태</summary>
    public bool isRunning = true;

    ///<summary>총알 재생시간</summary>
    float playingTime = 0.0f;
    /// <summary>총알의 시간제한 기본값은 = 0.0f</summary>
    protected float timeDuration;
    /// <summary>
    /// Copied back into timeDuration just before OnRelease, so a reused bullet starts with this
    /// limit again.
    /// </summary>
    protected float _initTimeDuration;

    ///<summary>총알 거리 체크범위</summary>
    public float boundDistance = 0.5f;
    ///<summary>총알 이동속도 </summary>
    public float bulletSpeed;
    protected float characterBound;

    public float boundWidth;         //스킬용 총알의 바운드 설정
    public float boundHeight;

    ///<summary>이펙트 스폰지점 </summary>
    private Vector3 _from;
    ///<summary>예상 타격 위치 </summary>
    public Vector3 aimPosition = Vector3.zero;
    public float maxMoveDistance = 30;

    ///<summary>총알 파괴 이벤트</summary>
    public VoidDelegate OnDestroy;
    /// <summary>
    /// When set, DestroyBullet deactivates the bullet and passes it here instead of releasing
    /// fxChildObj to the pool.
    /// </summary>
    public ReleaseDelegate OnRelease;

    public GameObject HitVFX;
    public string HitVFXPath;
    public bool onlyShowHitVFXOnTarget = false;
    /// <summary>
    /// Passed to the pool as the hit effect's lifetime.
    /// </summary>
    public float hitVFXRemoveTime;

    /// <summary>
    /// Used here only as the radius of the yellow editor gizmo.
    /// </summary>
    public float explosionAmount = 0;
    /// <summary>
    /// Forwarded unchanged with every per-target hit callback.
    /// </summary>
    public int shootCount;
    /// <summary>
    /// Used only when hitArrayEventAction is null.
    /// </summary>
    public BulletShooter.HitEventAction hitEventAction;
    public BulletShooter.HitTheyEventAction hitArrayEventAction;

    public List<ParticleSystem> particleList = new List<ParticleSystem>();
    public List<PointSpawner> pointSpawnerList = new List<PointSpawner>();
    public List<Fx_Base> fxBaseList = new List<Fx_Base>();
    public List<Animator> animatorList = new List<Animator>();
    public List<Animation> animationList = new List<Animation>();
    public List<MeshRenderer> rendererList = new List<MeshRenderer>();
    public List<TrailRenderer> trailRendererList = new List<TrailRenderer>();
    /// <summary>
    /// Set while IsFinishing is true, so that FixedUpdate runs OnBulletAnimResume only once, on the
    /// first step after finishing ends.
    /// </summary>
    protected bool inPauseState = false;

    [HideInInspector]
    public float groundDestroyTime = 5.0f;
    /// <summary>
    /// When true, the attacker's death does not end the bullet at the start of FixedUpdate.
    /// </summary>
    public bool inViwerScene;

    //targetAlive
    protected abstract bool IsFinishing();                            //파괴해야할 상태
    protected abstract bool IsTargetAlive();

    /// <summary>
    /// Can only be written, through injectAvailable; when false, FixedUpdate stops calling
    /// NewInjectTargets.
    /// </summary>
    bool _injectAvailable = true;

    //ground
    [HideInInspector]
    public GameObject groundVFX;
    protected GameObject groundInstanceVFX;
    public string groundVfxPath;
    /// <summary>
    /// Time accumulated since InitBullet; BulletTransformUpdate multiplies it by speed, so each
    /// position is computed from the launch point rather than added to the last one.
    /// </summary>
    protected float totDeltaTime = 0;
    protected float beforeDeltaTime = 0;
    /// <summary>
    /// Reset in InitBullet and increased by one fixed step at the end of every FixedUpdate that
    /// reaches the end.
    /// </summary>
    protected float beforeToTTime = 0;
    /// <summary>
    /// Limits the ground effect to one per InitBullet cycle.
    /// </summary>
    private bool alreadyShowGround = false;

    /// <summary>
    /// Chooses whether NewInjectTargets reads the attacker's enemy list or its ally list.
    /// </summary>
    private bool targetingOnEnemy = true;
    /// <summary>
    /// Delay passed to DestroyBullet(float) once the bullet has passed its aim point.
    /// </summary>
    public float removeDelay = 0.5f;
    /// <summary>
    /// When false, both HitAction overloads skip every callback but still return true.
    /// </summary>
    public bool isHitActive = true;

    public class onBulletTargetInfo
    {
        public onBulletTargetInfo() { }
        public bool onRangeTarget = true;
        public bool onSplash = true;
        public bool onSkillTarget = true;
        public bool onBuff = true;
        public bool onHeal = true;
        public bool onDebuff = true;
        public bool onDOT = true;
        public bool onAoE = true;

        /// <summary>
        /// Inactive, not yet initialised or invincible characters are rejected, and any non-summon
        /// passes. A summon must match all eight flags exactly, not just the enabled ones. With
        /// every flag at its default of true, a summon whose bHeal is false is rejected, even
        /// though heals are allowed.
        /// </summary>
        public bool CheckOnTargeting(CharObj summonTarget)
        {
            if (!summonTarget.gameObject.activeInHierarchy)
                return false;
            if (!summonTarget.IsInitDone)
                return false;
            if (summonTarget.invincible)
                return false;
            if (!summonTarget.IsSummon())
                return true;

            SummonData sd = summonTarget.summonData;
            if (sd.bLongTarget != onRangeTarget)
                return false;

            if (sd.bRangeTarget != onSplash)
                return false;

            if (sd.bSkillTarget != onSkillTarget)
                return false;
            
            if (sd.bGoodEffect != onBuff)
                return false;
            
            if (sd.bHeal != onHeal)
                return false;
            
            if (sd.bBadEffect != onDebuff)
                return false;

            if (sd.bContinueDamage != onDOT)
                return false;

            if (sd.bRegion != onAoE)
                return false;

            return true;
        }
    }

    /// <summary>총알의 시간제한 기본값은 = 0.0f</summary>
    public float TimeDuration
    {
        get { return timeDuration; ; }
        // Zero or negative values are ignored, so this setter cannot clear a limit. Example: after
        // setting 2, setting 0 leaves 2. A positive value also writes fxChildObj.Time, so
        // fxChildObj must be assigned first.
        set
        {
            if (value > 0)
            {
                if (value != 0)
                    fxChildObj.Time = -1;

                timeDuration = value;
            }
        }
    }

    /// <summary>
    /// Launch point. Movement, the pass-by test and RemoveDistance all measure from it;
    /// shootStartPos exposes it publicly.
    /// </summary>
    protected Vector3 from { get { return _from; } set { _from = value; } }
    public Vector3 shootStartPos { get { return from; } set { from = value; } }

    public bool injectAvailable { set { _injectAvailable = value; } }

    // Use this for initialization
    private void Awake()
    {
        // Stores the component in the public field so that every member reads this cached
        // reference.
        transform = GetComponent<Transform>();
    }
    protected virtual void Start()
    {
        InitBullet();
        // A null list also skips the ally inversion below, leaving targetingOnEnemy at its
        // previous value.
        if (hitTargetList == null)
            return;
        // The scan stops at the first target on the other side from the attacker and sets enemy
        // targeting; if every target is on the attacker's side, the result is false. Example: a
        // player attacker with targets [player unit, monster] gets false, then true, then breaks.
        // An empty list keeps the previous value.
        if (hitTargetList.Count > 0)
        {
            for (int i = 0; i < hitTargetList.Count; i++)
            {
                if (attacker.IsPlayer() == hitTargetList[i].IsPlayer())
                {
                    targetingOnEnemy = false;
                }
                else
                {
                    targetingOnEnemy = true;
                    break;
                }
            }
        }
        // Ally skills invert the side found above; in the example, a player attacker would then
        // read its ally list.
        if (skillArg != null && skillArg.isTargetAlly)
            targetingOnEnemy = !targetingOnEnemy;
    }
    /// <summary>
    /// Resets the timers and the running flag, so a pooled bullet can be started again.
    /// </summary>
    public virtual void InitBullet()
    {
        isRunning = true;
        playingTime = 0.0f;
        totDeltaTime = 0.0f;
        beforeToTTime = 0.0f;

        // Each list is collected only when it is empty, because GetChildObjList appends; filling
        // an already filled list on reuse would add every component twice.
        if (particleList == null || particleList.Count == 0)
            GetChildObjList<ParticleSystem>(transform, ref particleList);        //파티클얻기
        if (pointSpawnerList == null || pointSpawnerList.Count == 0)
            GetChildObjList<PointSpawner>(transform, ref pointSpawnerList);        //포인터얻기
        if (fxBaseList == null || fxBaseList.Count == 0)
            GetChildObjList<Fx_Base>(transform, ref fxBaseList);            //fxBase얻기
        if (animatorList == null || animatorList.Count == 0)
            GetChildObjList<Animator>(transform, ref animatorList);          //애니메이터 얻기
        if (animationList == null || animationList.Count == 0)
            GetChildObjList<Animation>(transform, ref animationList);          //애니메이션 얻기

        if (rendererList == null || rendererList.Count == 0)
            GetChildObjList<MeshRenderer>(transform, ref rendererList);            //메시랜더러얻기

        if (trailRendererList == null || trailRendererList.Count == 0)
            GetChildObjList<TrailRenderer>(transform, ref trailRendererList);            //트레일랜더러얻기

        if (trailRendererList == null || trailRendererList.Count == 0)
            GetChildObjList<TrailRenderer>(transform, ref trailRendererList);            //트레일랜더러얻기

        //각종 파티클 재생
        for (int i = 0; i < particleList.Count; i++)
            particleList[i].Play();

        // Clearing the trails stops a reused bullet from drawing a streak back to where it last
        // was.
        for (int i = 0; i < trailRendererList.Count; i++)
            trailRendererList[i].Clear();

        // Final skills move every collected object, except those on the Billboard layer, to
        // Special when the attacker shows the effect, otherwise to Highlight, otherwise to
        // Default. Without a battle manager, the layer stays Default.
        if (skillArg != null && skillArg.m_eSkillType == eSkillType.FINAL)
        {
            string strLayerName = "Default";
            if (BattleMgr.s_Instance != null)
            {
                if (attacker.m_bShowEffect)
                    strLayerName = "Special";
                else if (attacker.m_bHighlight)
                    strLayerName = "Highlight";

                if(particleList != null)
                foreach (ParticleSystem mesh in particleList)
                {
                    if (mesh != null)
                        if (mesh.gameObject.layer != LayerMask.NameToLayer("Billboard"))
                            mesh.gameObject.layer = LayerMask.NameToLayer(strLayerName);
                }

                if (rendererList != null)
                foreach (MeshRenderer mesh in rendererList)
                {
                    if (mesh != null)
                        if (mesh.gameObject.layer != LayerMask.NameToLayer("Billboard"))
                            mesh.gameObject.layer = LayerMask.NameToLayer(strLayerName);
                }

                if (trailRendererList != null)
                foreach (TrailRenderer mesh in trailRendererList)
                {
                    if (mesh != null)
                        if (mesh.gameObject.layer != LayerMask.NameToLayer("Billboard"))
                            mesh.gameObject.layer = LayerMask.NameToLayer(strLayerName);
                }
            }
            else
            {
                if (particleList != null)
                    foreach (ParticleSystem mesh in particleList)
                    {
                        if (mesh != null)
                            if (mesh.gameObject.layer != LayerMask.NameToLayer("Billboard"))
                                mesh.gameObject.layer = LayerMask.NameToLayer(strLayerName);
                    }

                if (rendererList != null)
                    foreach (MeshRenderer mesh in rendererList)
                    {
                        if (mesh != null)
                            if (mesh.gameObject.layer != LayerMask.NameToLayer("Billboard"))
                                mesh.gameObject.layer = LayerMask.NameToLayer(strLayerName);
                    }

                if (trailRendererList != null)
                    foreach (TrailRenderer mesh in trailRendererList)
                    {
                        if (mesh != null)
                            if (mesh.gameObject.layer != LayerMask.NameToLayer("Billboard"))
                                mesh.gameObject.layer = LayerMask.NameToLayer(strLayerName);
                    }
            }
        }

        alreadyShowGround = false;
    }

    /// <summary>
    /// Depth-first walk that adds a T from this transform and from every descendant to the list. It
    /// never clears the list.
    /// </summary>
    protected void GetChildObjList<T>(Transform child, ref List<T> list) where T : UnityEngine.Object
    {
        if (child.childCount == 0)
        {
            T find = child.GetComponent(typeof(T)) as T;
            if (find != null)
            {
                list.Add(find);
            }
            return;
        }
        else
        {
            T find = child.GetComponent(typeof(T)) as T;
            if (find != null)
            {
                list.Add(find);
            }
            for (int i = 0; i < child.childCount; i++)
            {
                GetChildObjList(child.GetChild(i), ref list);
            }
        }
    }

    protected virtual void FixedUpdate()
    {
        DrawBoundGizmo();

        // Checked first, so a dead attacker ends the bullet before any pause or movement logic
        // runs.
        if (attacker.IsDead() && !inViwerScene)
        {
            // Processing stops after DestroyBullet, so the rest of this tick does not run on a
            // released object.
            DestroyBullet();
            return;
        }

        //불렛 finishing
        if (IsFinishing())
        {
            // Nothing below runs while finishing, so neither the time limit nor movement advances
            // during a pause.
            OnBulletAnimPaused();
            inPauseState = true;
            return;
        }
        else
        {
            if (inPauseState)
                OnBulletAnimResume();
        }

        if (isRunning)
        {
            if (!IsFinishing())
            {
                float deltaTime = Time.fixedDeltaTime;
                totDeltaTime += deltaTime;
                // A bullet with no positive limit never expires by time while running.
                if (timeDuration > 0.0f)                              //총알의 재생시간이 설정되있을때만
                {
                    playingTime += deltaTime;
                    if (playingTime > timeDuration)                   //재생시간을 넘으면 파괴
                        DestroyBullet();
                }

                // Once the aim point is passed, this step returns before injecting targets or
                // moving.
                if (IsTargetPassBy())
                {
                    OnTargetPassed();
                    return;
                }

                if (_injectAvailable)
                    NewInjectTargets();                 //타겟정보 원할때마다 업데이트

                // Movement runs before the hit check, so the subclass tests against this step's
                // position.
                BulletTransformUpdate();            //총알의 이동
                CheckDistAndTrigger();              //이펙트를 타겟위치로 이동시킨다. 
            }
            else
            {
                if (attacker.IsDead())
                {
                    totDeltaTime = Time.fixedDeltaTime;
                    if (_injectAvailable)
                        NewInjectTargets();                 //타겟정보 원할때마다 업데이트

                    BulletTransformUpdate();            //총알의 이동
                    CheckDistAndTrigger();              //이펙트를 타겟위치로 이동시킨다. 
                }
            }
        }

        else
        {
            // This branch counts down the delay set by DestroyBullet(float), DestroyBulletStucked
            // or StopTimerOnSec. With no positive duration, the bullet is destroyed on the next
            // step.
            float deltaTime = Time.fixedDeltaTime;
            if (timeDuration > 0.0f)                              //총알의 재생시간이 설정되있을때만
            {
                playingTime += deltaTime;
                if (playingTime > timeDuration)                   //재생시간을 넘으면 파괴
                    DestroyBullet();
            }
            else
            {
                DestroyBullet();
            }
        }

        // Layers are applied again every step because pausing and resuming put the renderers back
        // on Default.
        if (skillArg != null && skillArg.m_eSkillType == eSkillType.FINAL)
        {
            string strLayerName = "Default";
            if (BattleMgr.s_Instance != null)
            {
                if (attacker.m_bShowEffect)
                    strLayerName = "Special";
                else if (attacker.m_bHighlight)
                    strLayerName = "Highlight";

                    if (particleList != null)
                        foreach (ParticleSystem mesh in particleList)
                        {
                            if (mesh != null)
                                if (mesh.gameObject.layer != LayerMask.NameToLayer("Billboard"))
                                    mesh.gameObject.layer = LayerMask.NameToLayer(strLayerName);
                        }

                    if (rendererList != null)
                        foreach (MeshRenderer mesh in rendererList)
                        {
                            if (mesh != null)
                                if (mesh.gameObject.layer != LayerMask.NameToLayer("Billboard"))
                                    mesh.gameObject.layer = LayerMask.NameToLayer(strLayerName);
                        }

                    if (trailRendererList != null)
                        foreach (TrailRenderer mesh in trailRendererList)
                        {
                            if (mesh != null)
                                if (mesh.gameObject.layer != LayerMask.NameToLayer("Billboard"))
                                    mesh.gameObject.layer = LayerMask.NameToLayer(strLayerName);
                        }
            }
            else
            {
                if (particleList != null)
                    foreach (ParticleSystem mesh in particleList)
                    {
                        if (mesh != null)
                            if (mesh.gameObject.layer != LayerMask.NameToLayer("Billboard"))
                                mesh.gameObject.layer = LayerMask.NameToLayer(strLayerName);
                    }

                if (rendererList != null)
                    foreach (MeshRenderer mesh in rendererList)
                    {
                        if (mesh != null)
                            if (mesh.gameObject.layer != LayerMask.NameToLayer("Billboard"))
                                mesh.gameObject.layer = LayerMask.NameToLayer(strLayerName);
                    }

                if (trailRendererList != null)
                    foreach (TrailRenderer mesh in trailRendererList)
                    {
                        if (mesh != null)
                            if (mesh.gameObject.layer != LayerMask.NameToLayer("Billboard"))
                                mesh.gameObject.layer = LayerMask.NameToLayer(strLayerName);
                    }
            }
        }


        // Reached only on steps that did not return early above.
        beforeDeltaTime = Time.fixedDeltaTime;
        beforeToTTime += Time.fixedDeltaTime;
    }

    /// <summary>
    /// Puts particles and renderers outside the Billboard layer on Default and plays paused
    /// particles. It restarts spawners and effects and sets every animator whose speed is 0 back to
    /// 1, including one that was already stopped before the pause.
    /// </summary>
    protected virtual void OnBulletAnimResume()
    {
        if (particleList != null)
            for (int i = 0; i < particleList.Count; i++)
            {
                if (particleList[i] != null)
                {
                    if (particleList[i].gameObject.layer != LayerMask.NameToLayer("Billboard"))
                        particleList[i].gameObject.layer = LayerMask.NameToLayer("Default");

                    if (particleList[i].isPaused)
                        particleList[i].Play();
                }
            }

        if (rendererList != null)
            for (int i = 0; i < rendererList.Count; i++)
            {
                if (rendererList[i] != null)
                    if (rendererList[i].gameObject.layer != LayerMask.NameToLayer("Billboard"))
                        rendererList[i].gameObject.layer = LayerMask.NameToLayer("Default");
            }

        if (trailRendererList != null)
            for (int i = 0; i < trailRendererList.Count; i++)
            {
                if (trailRendererList[i] != null)
                    if (trailRendererList[i].gameObject.layer != LayerMask.NameToLayer("Billboard"))
                        trailRendererList[i].gameObject.layer = LayerMask.NameToLayer("Default");
            }
        // Every animation that is not playing is started, so stopped clips start again from the
        // beginning.
        for (int i = 0; i < pointSpawnerList.Count; i++)
        {
            pointSpawnerList[i].isRunning = true;
        }
        for (int i = 0; i < fxBaseList.Count; i++)
        {
            fxBaseList[i].isRunning = true;
        }
        for (int i = 0; i < animatorList.Count; i++)
        {
            if (animatorList[i].speed == 0.0f)
            {
                animatorList[i].speed = 1.0f;
            }
        }
        for (int i = 0; i < animationList.Count; i++)
        {
            if (!animationList[i].isPlaying)
            {
                animationList[i].Play();
            }
        }
        inPauseState = false;
    }

    /// <summary>
    /// Only animators running at exactly speed 1 are frozen; one at 1.5 keeps animating. Animations
    /// are stopped rather than paused, so they are rewound.
    /// </summary>
    protected virtual void OnBulletAnimPaused()
    {
        if (particleList != null)
        {
            for (int i = 0; i < particleList.Count; i++)
            {
                if (particleList[i] != null)
                {
                    if (particleList[i].gameObject.layer != LayerMask.NameToLayer("Billboard"))
                        particleList[i].gameObject.layer = LayerMask.NameToLayer("Default");

                    if (particleList[i].isPlaying)
                        particleList[i].Pause();
                }
            }
            for (int i = 0; i < pointSpawnerList.Count; i++)
            {
                pointSpawnerList[i].isRunning = false;
            }
        }

        if (rendererList != null)
        {
            for (int i = 0; i < rendererList.Count; i++)
            {
                if (rendererList[i] != null)
                    if (rendererList[i].gameObject.layer != LayerMask.NameToLayer("Billboard"))
                        rendererList[i].gameObject.layer = LayerMask.NameToLayer("Default");
            }
        }

        if (trailRendererList != null)
        {
            for (int i = 0; i < trailRendererList.Count; i++)
            {
                if (trailRendererList[i] != null)
                    if (trailRendererList[i].gameObject.layer != LayerMask.NameToLayer("Billboard"))
                        trailRendererList[i].gameObject.layer = LayerMask.NameToLayer("Default");
            }
        }
        for (int i = 0; i < fxBaseList.Count; i++)
        {
            Fx_Base fx_Base = fxBaseList[i];
            fx_Base.isRunning = false;
        }
        for (int i = 0; i < animatorList.Count; i++)
        {
            if (animatorList[i].speed == 1.0f)
            {
                animatorList[i].speed = 0.0f;
            }
        }
        for (int i = 0; i < animationList.Count; i++)
        {
            if (animationList[i].isPlaying)
            {
                animationList[i].Stop();
            }
        }
        inPauseState = true;
    }

    /// <summary>
    /// 총알의 이동
    /// </summary>
    protected virtual void BulletTransformUpdate()
    {
        // Example: with from (0,0,0), forward +Z, speed 10 and totDeltaTime 0.3, the bullet is
        // placed at (0,0,3). Rotating the bullet mid-flight re-aims the whole path from the launch
        // point.
        Vector3 forward = transform.forward;

        Vector3 position = from + forward * bulletSpeed * totDeltaTime;

        transform.position = position;
    }

    protected virtual void DrawBoundGizmo()
    {
    }

    /// <summary>
    /// 총알 파괴
    /// </summary>
    public virtual void DestroyBullet()
    {
        if (transform == null)
            return;

        ShowHitVFX(transform.position);
        ShowGroundVFX();

        if (OnDestroy != null)
            OnDestroy();

        // Unity's overloaded equality makes this false once the object has been destroyed.
        if (this != null)
        {
            if (gameObject != null)
            {
                if (OnRelease != null)
                {
                    // The time limit is restored and particle time rewound before deactivation, so
                    // the next use starts from its initial state.
                    timeDuration = _initTimeDuration;
                    OnRelease(this);
                    isRunning = false;
                    for (int i = 0; i < particleList.Count; i++)
                        particleList[i].time = 0;

                    gameObject.SetActive(false);
                }
                else
                {
                    // This path uses the battle manager's pool and needs an existing instance.
                    BattleMgr.s_Instance.pool.ReleaseObject(fxChildObj);
                }
            }
        }
    }

    /// <summary>
    /// Does not destroy now. It stops running and resets playingTime, so FixedUpdate's not-running
    /// branch calls DestroyBullet once the delay passes; at a step of 0.02, a delay of 0.5 takes
    /// about 25 steps. A delay of 0 destroys the bullet on the next step.
    /// </summary>
    public virtual void DestroyBullet(float delayTime)
    {
        isRunning = false;
        playingTime = 0.0f;
        timeDuration = delayTime;
    }

    protected virtual void ShowGroundVFX()
    {
        // Placed at the aim position flattened to y = 0; if the pool returns nothing, the flag
        // stays false, so a later call can try again.
        if (!string.IsNullOrEmpty(groundVfxPath))
        {
            if (!alreadyShowGround)
            {
                ReUseVFX vfx = BattleMgr.s_Instance.pool.Get(groundVfxPath, null, false, this.groundDestroyTime);
                if (vfx == null)
                    return;
                Vector3 effectPosition = aimPosition;
                effectPosition.y = 0;

                vfx.transform.position = effectPosition;
                alreadyShowGround = true;
            }
        }
    }

    /// <summary>
    /// Shows the effects and raises OnDestroy at once, then sets a 0.5 second delay, after which
    /// FixedUpdate's not-running branch calls DestroyBullet.
    /// </summary>
    protected virtual void DestroyBulletStucked()
    {
        ShowHitVFX(transform.position);
        ShowGroundVFX();

        if (OnDestroy != null)
            OnDestroy();

        if (this != null)
        {
            if (gameObject != null)
            {
                isRunning = false;
                timeDuration = 0.5f;
            }
        }
    }

    /// <summary>
    /// Called after each running step's move; subclasses override it to detect hits, and this base
    /// version detects nothing.
    /// </summary>
    public virtual bool CheckDistAndTrigger()
    {
        return false;
    }

    /// <summary>
    /// Priority is the array callback, with the target wrapped in a one-element list, then the
    /// per-target callback, then the attacker. The result is always true, even when hits are
    /// inactive or the target is null.
    /// </summary>
    public virtual bool HitAction(CharObj target, bool showHitVFX = true, bool surroundEffect = false)
    {
        if (isHitActive)
            if (target != null)
            {
                if (hitArrayEventAction != null)
                {
                    List<CharObj> targetList = new List<CharObj>();
                    targetList.Add(target);
                    hitArrayEventAction(targetList, skillArg);
                }
                else
                {
                    if (hitEventAction != null)
                        hitEventAction(target, skillArg, shootCount);
                    else
                    {
                        List<CharObj> targetList = new List<CharObj>();
                        targetList.Add(target);
                        attacker.SetAttackHit(targetList, skillArg);
                    }
                }
            }
        return true;
    }

    /// <summary>
    /// When only the per-target callback is set, it runs once for each target in list order, each
    /// time with the same shootCount.
    /// </summary>
    public virtual bool HitAction(List<CharObj> targetlist, bool showHitVFX = true, bool surroundEffect = false)
    {
        if (isHitActive)
        {
            if (hitArrayEventAction != null)
            {
                hitArrayEventAction(targetlist, skillArg);
                return true;
            }
            else
            {
                if (hitEventAction != null)
                {
                    for (int i = 0; i < targetlist.Count; i++)
                        hitEventAction(targetlist[i], skillArg, shootCount);
                }
                else
                {
                    attacker.SetAttackHit(targetlist, skillArg);
                }
            }
        }
        return true;
    }

    /// <summary>
    /// Loops until the coroutine is stopped; deactivating the GameObject in DestroyBullet stops
    /// coroutines started on it. While finishing, a tick is skipped rather than delayed.
    /// </summary>
    protected IEnumerator RemoveTimerOneSec()
    {
        while (true)
        {
            yield return new WaitForSeconds(1.0f);
            if (!IsFinishing())
            {
                DestroyBullet();
            }
        }

    }

    /// <summary>
    /// Same as the one-second version, with a caller-chosen interval.
    /// </summary>
    protected IEnumerator RemoveTimerOneSec(float removeTime)
    {
        while (true)
        {
            yield return new WaitForSeconds(removeTime);
            if (!IsFinishing())
            {
                DestroyBullet();
            }
        }
    }

    protected IEnumerator RemoveDistance(float distance)
    {
        while (true)
        {
            // Measured in full 3D before the yield and compared after it, so the check sees the
            // previous frame's position.
            float curDist = Vector3.Distance(transform.position, from);
            yield return null;

            if (curDist > distance)
            {
                DestroyBullet();
            }
        }
    }

    /// <summary>
    /// Each second outside the finishing state it clears isRunning, which sends FixedUpdate into
    /// the countdown branch; with no positive limit, that branch destroys the bullet on the next
    /// step.
    /// </summary>
    protected IEnumerator StopTimerOnSec()
    {

        while (true)
        {
            yield return new WaitForSeconds(1.0f);
            if (!IsFinishing())
            {
                isRunning = false;
            }
        }

    }

    protected virtual void ShowHitVFX(Vector3 hitVfxPosition)
    {
        // Without a battle manager the prefab is instantiated directly; otherwise the pool
        // supplies it with hitVFXRemoveTime as its lifetime.
        if (!string.IsNullOrEmpty(HitVFXPath))
        {
            GameObject vfx = null;
            if (BattleMgr.s_Instance == null)
                vfx = Instantiate(HitVFX, Vector3.zero, Quaternion.identity) as GameObject;
            else
                vfx = BattleMgr.s_Instance.pool.Get(HitVFXPath, null, false, hitVFXRemoveTime).gameObject;
            
            vfx.transform.position = hitVfxPosition;
        }
    }

    protected virtual void OnDrawGizmos()
    {
        //bounds 그리기
        Gizmos.color = Color.green;
        // Green shows the hit range and yellow the explosion radius.
        Gizmos.DrawWireSphere(transform.position, boundDistance);
        Gizmos.color = Color.yellow;
        Gizmos.DrawWireSphere(transform.position, explosionAmount);
    }

    protected virtual void NewInjectTargets()
    {
        if (hitTargetList == null || skillArg == null || attacker == null)
            return;

        List<CharObj> entirChar = new List<CharObj>();
        // Characters already in hitTargetList are skipped, so an existing entry is not added
        // twice.
        if (targetingOnEnemy)
            entirChar = attacker.GetEnemyCharList();
        else
            entirChar = attacker.GetAllyCharList();

        for (int i = 0; i < entirChar.Count; i++)
        {
            if (!hitTargetList.Contains(entirChar[i]))
            {
                if (bulletTargetInfo.CheckOnTargeting(entirChar[i]))
                    splashAvailCharList.Add(entirChar[i]);
            }
        }

        // 리스트를 다시 만들어야 을 생성함 기존에 사용 중이던 변수를 제거 및 생성함, 
        // 업데이트 마다 리스트를 생성 하기 때문에 cpu, mem 사용 증가
        hitTargetList = new List<CharObj>(hitTargetList);

        for (int i = 0; i < splashAvailCharList.Count; i++)
            hitTargetList.Add(splashAvailCharList[i]);

        splashAvailCharList.Clear();
    }


    /// <summary>
    /// 발사체로부터 타겟까지 남은 길이를 구한다.
    /// </summary>
    /// <param name="targetPosition">타겟의 위치</param>
    /// <returns></returns>
    protected virtual float DistanceFromAimPosToTarget(Vector3 targetPosition)
    {
        // Distance on the XZ plane, with height ignored. Example: aim (0,5,0) and target (3,0,4)
        // give 5.
        float value = Vector2.Distance(new Vector2(aimPosition.x, aimPosition.z), new Vector2(targetPosition.x, targetPosition.z));
        return value;
    }

    protected float DistanceCurrentToTarget(Vector3 targetPosition)
    {
        Vector3 curPos = transform.position;
        return DistanceToTarget(curPos, targetPosition);
    }

    protected float DistanceToTarget(Vector3 atPos, Vector3 targetPosition)
    {
        // Also measured on the XZ plane only, so a target directly above or below is at distance
        // 0.
        return Vector2.Distance(new Vector2(atPos.x, atPos.z), new Vector2(targetPosition.x, targetPosition.z));
    }

    protected virtual bool IsTargetPassBy()
    {
        // True once the bullet is farther from the launch point than the aim point is, measured on
        // the XZ plane. Example: from origin with aim at z=10, a bullet at z=10.2 gives 10.2 > 10.
        bool result = false;
        if (hitTargetList != null)
        {
            float bulletDist = Vector2.Distance(new Vector2(from.x, from.z), new Vector2(transform.position.x, transform.position.z));
            float aimDist = Vector2.Distance(new Vector2(from.x, from.z), new Vector2(aimPosition.x, aimPosition.z));
            if (bulletDist > aimDist)
            {
                result = true;
            }
        }
        return result;
    }

    protected virtual bool OnTargetPassed()
    {
        // FixedUpdate returns right after this call; on later steps, isRunning is false, so
        // removeDelay counts down before DestroyBullet runs.
        DestroyBullet(removeDelay);
        return true;
    }
}
