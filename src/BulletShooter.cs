/*
 * Fires a character's skill projectiles. Awake and Start need BattleMgr.s_Instance; they build
 * this shooter's bullet pool, preload its effects and register the shooter with the parent
 * CharObj. A Shoot entry point then filters the targets and stores the attacker, skill, hit
 * callbacks and hit sizes in fields. It dispatches on bulletType or selectStrikeType to a helper,
 * which makes each bullet through InstanceBulletAndVFX from those fields. Bursts run as coroutines
 * that fire one bullet per fireDelay and swap dead targets for living ones; most of them stop once
 * StopContinueFire clears countinueFireFlag.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 스킬 시전시 사용할 총알들, 각각의 컨트롤을 담당하는 클래스.
/// </summary>
public partial class BulletShooter : MonoBehaviour
{
    /// <summary>
    /// Signatures for the toggle callbacks that ShootContinualBullet hands to ContinualBullet
    /// through toggleAction and toggleTheyAction; the single-target form adds an index that
    /// defaults to 0.
    /// </summary>
    public delegate void ToggleEventAction(CharObj target, ProtoSkill skillArg, bool isOn, int index = 0);
    public delegate void ToggleTheyEventAction(List<CharObj> target, ProtoSkill skillArg, bool isOn);
    /// <summary>
    /// Each Shoot overload sets only the callback field matching the delegate type it receives, and
    /// InstanceBulletAndVFX copies both into every bullet, so the other field keeps whatever an
    /// earlier shot stored.
    /// </summary>
    protected HitEventAction hitAction;
    protected HitTheyEventAction hitTheyAction;

    public ToggleEventAction toggleAction;
    public ToggleTheyEventAction toggleTheyAction;
    /// <summary>
    /// The bool these callbacks return is not read anywhere in this class.
    /// </summary>
    public delegate bool HitEventAction(CharObj target, ProtoSkill skillArg, int index = 0);
    public delegate bool HitTheyEventAction(List<CharObj> target, ProtoSkill skillArg);

    public delegate void NewInjectTargetAction(CharObj newTarget, BulletBase controllBullet);
    public delegate CharObj InjectShootTargetOne();
    /// <summary>
    /// Slot 0 is the bullet effect and slot 1 the secondary effect used by ContinualBullet and
    /// ContinualStrike; Awake pads the list to two entries so both indexes exist.
    /// </summary>
    [HideInInspector]
    public List<PathGameObject> bulletVFX_PathList = new List<PathGameObject>();

    public bool IsHitAction = true;
    public eBulletType bulletType = eBulletType.ContinualBullet;
    public eShooterType shooterType = eShooterType.Attack;
    /// <summary>
    /// When set, this takes precedence over slot 0, and the bulletDefaultVFX getter writes it into
    /// slot 0.
    /// </summary>
    public PathGameObject BulletVFXPath = null;
    /// <summary>
    /// Resolved path of slot 1, filled in Start only when slot 1 has a non-empty path;
    /// ContinualStrike fetches its floating effect with it.
    /// </summary>
    private string strSecondaryVFXPath;
    public PathGameObject hitVFXPath = null;
    /// <summary>
    /// Resolved in Start and reset to empty when the pool rejects the preload, so the bullets then
    /// receive an empty hit effect path.
    /// </summary>
    private string strHitVFXPath;
    public bool onlyShowHitVFXOnTarget = false;
    private float hitVFXRemoveTime = 1f;
    [SerializeField][HideInInspector] public ProtoSkill skill;

    public CharObj attacker = null;

    /// <summary>
    /// Also sets parabola gravity as bulletSpeed * 4, so the default of 20 gives g = 80.
    /// </summary>
    public float bulletSpeed = 20f;
    public float totTimeDuration = 0.5f;
    /// <summary>
    /// Splash size copied into bullets and overwritten per shot: the attacker's m_fSplashRange for
    /// ATTACK skills in ShootBulletBasic, skill.m_fBulletRange in ShootBulletByPOS.
    /// </summary>
    public float explosionAmount = 1.5f;
    /// <summary>
    /// Per-shot hit size copied to each bullet's boundDistance; ShootBulletBasic and
    /// ShootBulletByPOS choose it.
    /// </summary>
    private float hitBoundSize = 0.5f;
    /// <summary>
    /// Height above the impact point from which strikes and continual bullets are spawned.
    /// </summary>
    [HideInInspector] [SerializeField] public float shootHeight = 5f;
    [SerializeField, HideInInspector]
    public float fallingDuration = 0.3f;

    /// <summary>
    /// Picks the branch in ShootStrikeByPOS, and decides whether the position-list ShootBulletByPOS
    /// fires anything.
    /// </summary>
    [SerializeField][HideInInspector]
    public StrikeType selectStrikeType = StrikeType.TargetAirStrike;
    /// <summary>
    /// When true, target lists are repeated until they hold loopCount entries, in ShootMultiShot,
    /// ShootStrikeByPOS and the position-list ShootBulletByPOS.
    /// </summary>
    [SerializeField][HideInInspector]
    public bool isLooped = false;
    [SerializeField][HideInInspector]
    protected float removeStrikeVFXTime = 2f;
    [SerializeField][HideInInspector]
    public float fireDelay = 1f;
    [SerializeField][HideInInspector]
    public float SinFloat = 1;

    private GameObject SecondaryUseVFX;

    /// <summary>
    /// Resolved in Start into strGroundVFXPath and handed to bullets, usually together with
    /// groundDuration as the ground effect's lifetime.
    /// </summary>
    public PathGameObject groundVFXPath = null;
    private string strGroundVFXPath;
    [HideInInspector][SerializeField]
    public float groundDuration = 3f;
    [HideInInspector][SerializeField]
    public float floatingStrikeHeight = 0f;
    /// <summary>
    /// Backing field of loopCount: bullets per multishot, strikes per fixed-point burst, and the
    /// length that looped lists are padded to.
    /// </summary>
    [HideInInspector][SerializeField]
    private int bulletLoopCount = 1;
    [HideInInspector][SerializeField]
    public int attachBoneCount = 0;
    [SerializeField][HideInInspector]
    public float removeFloatingVFXSecond = 2f;
    /// <summary>
    /// Boomerang makes one bullet per bone, ContinualBullet attaches to the first bone, and Pierce
    /// and Wave assign the bones to the bullet's AttachWeaponBone.
    /// </summary>
    public List<Transform> attachBoneList = new List<Transform>();
    
    [SerializeField][HideInInspector]
    public bool autoRotation = true;

    /// <summary>
    /// Cached in Awake; stays null when Awake returned early, and InstanceBulletAndVFX then falls
    /// back to an identity rotation.
    /// </summary>
    private Transform myTransform;
    [SerializeField][HideInInspector]
    public eShootMoveType moveType = eShootMoveType.linearMove;
    /// <summary>
    /// Passed to ContinualBullet; in the position-list strike coroutine, false adds one second of
    /// waiting before the first strike.
    /// </summary>
    [HideInInspector][SerializeField]
    public bool isFirstTickHit = true;
    [SerializeField][HideInInspector]
    public float firstTickDelayTime = 0f;
    [HideInInspector][SerializeField]
    public bool isContinualShotType;

    [HideInInspector][SerializeField]
    public bool isBoomerangReturnHit = true;
    /// <summary>
    /// Passed to parabola bullets together with shootBone as their returnBone.
    /// </summary>
    [HideInInspector]
    public bool hasReturnMove = false;
    [SerializeField][HideInInspector]
    public bool randomBulletSpeed = false;
    [SerializeField][HideInInspector]
    public bool isFollowingBullet = false;

    [HideInInspector][SerializeField]
    public float continualDelay = 1f;

    [HideInInspector][SerializeField]
    public float shootTheta = 45f;

    /// <summary>
    /// When true, ShootStuck sets the stuck bullet's splash to zero.
    /// </summary>
    [HideInInspector]
    public bool hitAlone = true;
    public float removeDelayTime = 1f;
    [HideInInspector]
    private bool _injectAvailable = false;
    [SerializeField][HideInInspector]
    public bool freeFall = false;
    /// <summary>
    /// When false, the next ShootBulletBasic skips the mana tick and sets it back to true, so
    /// clearing it suppresses mana for one shot only.
    /// </summary>
    public bool ShowMark = false;
    public bool addManaActive = true;
    /// <summary>
    /// Start point in ShootBulletBasic, and aim point in the group-callback ShootBulletByPOS, when
    /// positioningType is WorldBase.
    /// </summary>
    [HideInInspector]
    public Vector3 startWorldPosition = Vector3.zero;
    /// <summary>
    /// Added to the attacker's position when there is no shootBone and positioningType is
    /// ShootBone.
    /// </summary>
    [HideInInspector]
    public Vector3 startPositionOffset = Vector3.zero;

    private BulletPool poolInstance;

    /// <summary>
    /// DestroyBullet of the latest bullet made by InstanceBulletAndVFX; entry points return it and
    /// StopContinueFire calls it.
    /// </summary>
    protected BulletBase.removeAction removeAction;
    public BulletBase.VoidDelegate OnDestroy;

    /// <summary>
    /// True only while ShootBulletInViewer runs, so only bullets made during that call, up to each
    /// coroutine's first yield, get inViwerScene set.
    /// </summary>
    [HideInInspector]
    public bool inViewScene = false;
    public Transform shootBone = null;
    public eBulletInitPositionType positioningType = eBulletInitPositionType.ShootBone;
    /// <summary>
    /// When false, stuck and parabola shots lower or raise the aim point to the start height.
    /// </summary>
    [HideInInspector]
    public bool freeAimPos = false;
    /// <summary>
    /// Set true by the entry points and cleared by StopContinueFire; burst coroutines test it
    /// before each bullet.
    /// </summary>
    private bool countinueFireFlag = true;
    private bool yPositionRevise = true;
    public Vector3 bulletScale = Vector3.one;


    public BulletShooter()
    {

    }

    /// <summary>
    /// Copies only shootBone; every other field keeps its default.
    /// </summary>
    public BulletShooter(BulletShooter orig)
    {
        this.shootBone = orig.shootBone;
    }

    /// <summary>
    /// Resource path of the main bullet effect, or an empty string when neither BulletVFXPath nor
    /// slot 0 has one; reading it overwrites slot 0 when BulletVFXPath is set, so the list must
    /// already hold an entry.
    /// </summary>
    public string bulletDefaultVFX
    {
        get
        {
            string ret = string.Empty;
            if (BulletVFXPath != null) {
                bulletVFX_PathList[0] = BulletVFXPath;
                ret = BulletVFXPath.ResourcePath;
            }
            else if (bulletVFX_PathList.Count >= 1 && bulletVFX_PathList[0] != null) {
                ret = bulletVFX_PathList[0].ResourcePath;
            }
            return ret;
        }
    }

    /// <summary>
    /// Exposes the serialized bulletLoopCount.
    /// </summary>
    public int loopCount
    {
        get
        {
            return bulletLoopCount;
        }

        set
        {
            bulletLoopCount = value;
        }
    }

    public bool InjectAvailable
    {
        get
        {
            return _injectAvailable;
        }

        set
        {
            _injectAvailable = value;
        }
    }

    private void Awake()
    {
        // Outside battle nothing is set up, so myTransform and poolInstance stay null.
        if (BattleMgr.s_Instance == null)
            return;

        myTransform = transform;

        // Pads to two slots so index 0 and 1 are valid later: an empty list becomes two new
        // entries, and a one-entry list gets one more.
        if (bulletVFX_PathList.Count == 0) {
            bulletVFX_PathList.Add(new PathGameObject());
            bulletVFX_PathList.Add(new PathGameObject());
        }
        else if (bulletVFX_PathList.Count == 1) {
            bulletVFX_PathList.Add(new PathGameObject());
        }

        if(bulletDefaultVFX == null)
        {
            bulletVFX_PathList.Add(BulletVFXPath);
        }
        
        // The pool is keyed by the resolved path of the main effect, and each bullet it hands out
        // carries one instance of that effect.
        if (bulletDefaultVFX != null)
            poolInstance = new BulletPool(PathObject<GameObject>.GetPathRelativeResource(bulletDefaultVFX));
        else
            DBG.LogError("not found default vfx/ shooter is "+myTransform.parent.name+"("+name+")");            
    }

    /// <summary>
    /// Does nothing outside battle, without a parent, or when the parent has no CharObj; otherwise
    /// it registers with the parent and preloads effects.
    /// </summary>
    private void Start()
    {
        if (BattleMgr.s_Instance == null)
            return;

        if (myTransform.parent != null)
        {
            GameObject parobj = myTransform.parent.gameObject;
            CharObj parCharObj = parobj.transform.GetComponent<CharObj>();

            if (parCharObj == null)
                return;

            parCharObj.SignInShooter(this);

            // Maps shooterType to a skill slot, with unknown values treated as ATTACK; a
            // non-ATTACK shooter whose skill is not learned stops after registering, so no effects
            // are preloaded and the resolved paths stay unset.
            eSkillType getSkilltype;
            switch (this.shooterType)
            {
                case eShooterType.Attack:
                    getSkilltype = eSkillType.ATTACK;
                    break;
                case eShooterType.Final:
                    getSkilltype = eSkillType.FINAL;
                    break;
                case eShooterType.Auto1:
                    getSkilltype = eSkillType.AUTO1;
                    break;
                case eShooterType.Auto2:
                    getSkilltype = eSkillType.AUTO2;
                    break;
                case eShooterType.Passive:
                    getSkilltype = eSkillType.PASSIVE;
                    break;
                default:
                    getSkilltype = eSkillType.ATTACK;
                    break;
            }

            if (getSkilltype != eSkillType.ATTACK && !parCharObj.baseObj.GetSkillLearned(getSkilltype))
                return;

            // Falls back to BulletVFXPath when slot 0 is null.
            if (bulletVFX_PathList[0] == null)
            {
                BattleMgr.s_Instance.pool.UseRequest(PathObject<GameObject>.GetPathRelativeResource(BulletVFXPath.ResourcePath));
            }
            else {
                BattleMgr.s_Instance.pool.UseRequest(PathObject<GameObject>.GetPathRelativeResource(bulletVFX_PathList[0].ResourcePath));
            }

            if (bulletVFX_PathList[1] != null && !string.IsNullOrEmpty(bulletVFX_PathList[1].ResourcePath))
            {
                strSecondaryVFXPath = PathObject<GameObject>.GetPathRelativeResource(bulletVFX_PathList[1].ResourcePath);
                BattleMgr.s_Instance.pool.UseRequest(strSecondaryVFXPath);
            }
            if (hitVFXPath != null && !string.IsNullOrEmpty(hitVFXPath.ResourcePath))
            {
                strHitVFXPath = PathObject<GameObject>.GetPathRelativeResource(hitVFXPath.ResourcePath);
                // A false result from UseRequest clears the hit path.
                if(!BattleMgr.s_Instance.pool.UseRequest(strHitVFXPath))
                {
                    strHitVFXPath = string.Empty;
                }
            }
            // Ground effects are preloaded only for a non-empty path; otherwise strGroundVFXPath
            // stays null and bullets get null.
            if (groundVFXPath != null && !string.IsNullOrEmpty(groundVFXPath.ResourcePath))
            {
                strGroundVFXPath = PathObject<GameObject>.GetPathRelativeResource(groundVFXPath.ResourcePath);
                BattleMgr.s_Instance.pool.UseRequest(strGroundVFXPath);
            }
        }
    }


    /// <summary>
    /// Preview firing: returns null and fires nothing while a SceneManager instance exists.
    /// Clearing skill means bullets get no line width or range, since InstanceBulletAndVFX reads
    /// them only from a non-null skill.
    /// </summary>
    public BulletBase.removeAction ShootBulletInViewer(CharObj shooter, GameObject charView = null)
    {
        if (SceneManager.s_Instance != null)
            return null;

        attacker = shooter;
        skill = null;

        inViewScene = true;

        var from = myTransform.position;
        // The start point goes through the attacker's ShakeTransByLocalPos: the shooter's local
        // position when shootBone is the shooter itself, the bone's world position for any other
        // bone, or the shooter's position when there is no bone.
        if (shootBone != null) {
            if (shootBone.transform.Equals(myTransform)) {
                from = attacker.ShakeTransByLocalPos(myTransform.localPosition);
            }
            else {
                from = attacker.ShakeTransByLocalPos(shootBone.position);
            }
        }
        else {
            from = attacker.ShakeTransByLocalPos(from);
        }

        // Aims 7 units along the shooter's forward axis.
        var lookAt = from + (myTransform.forward * 7f);
        // Parabola previews shift the aim sideways by up to one unit; a roll of -0.4 moves it 0.4
        // units against the shooter's right axis.
        if (bulletType == eBulletType.ParabolaBullet)
        {
            Vector3 dir = myTransform.right * Random.Range(-1f, 1f);
            lookAt += dir;
        }
        
        switch (bulletType)
        {
            case eBulletType.StuckBullet:
                ShootStuck(from, lookAt, null);
                break;
            case eBulletType.PierceBullet:
                ShootPierce(from, lookAt, null, true);
                break;
            case eBulletType.WaveBullet:
                ShootWave(from, lookAt, null);
                break;
            case eBulletType.ParabolaBullet:
                ShootParabola(from, lookAt, null);
                break;
            case eBulletType.Boomerang:
                ShootBoomerang(from, lookAt, null);
                break;
            case eBulletType.StrikeBullet:
                // Strike and continual previews use lookAt as the impact point and ignore from.
                ShootStrikeByPOS(lookAt, null);
                break;
            case eBulletType.MultiShot:
                ShootMultiShot(from, null);
                break;
            case eBulletType.ContinualBullet:
                ShootContinualBullet(lookAt, null);
                break;
        }
        inViewScene = false;
        return removeAction;
    }

    /// <summary>
    /// 탄 발사 함수
    /// </summary>
    /// <param name="attackChar"> 공격자</param>
    /// <param name="lookAt"> 공격자가 바라보고 있는 방향</param>
    /// <param name="hitTargetList"> 타겟 리스트</param>
    public BulletBase.removeAction ShootBullet(CharObj attackChar, Vector3 lookAt, List<CharObj> hitTargetList, ProtoSkill skillArg, HitEventAction hitEvent)
    {
        // Drops nulls, keeps summons only when summonData.bRangeTarget is set, and keeps other
        // characters unless invincible; e.g. [null, summon without bRangeTarget, invincible hero,
        // enemy] becomes [enemy]. A null list gives an empty list, not null.
        hitAction = hitEvent;
        List<CharObj> targetList = new List<CharObj>();
        if (hitTargetList != null) {
            for (int i = 0; i < hitTargetList.Count; i++) {
                if (hitTargetList[i] == null)
                    continue;

                if (hitTargetList[i].IsSummon()) {
                    if (hitTargetList[i].summonData.bRangeTarget) {
                        targetList.Add(hitTargetList[i]);
                    }
                }
                else if (!hitTargetList[i].invincible) {
                    targetList.Add(hitTargetList[i]);
                }
            }
        }

        return ShootBulletBasic(attackChar, lookAt, targetList, skillArg);
    }

    public BulletBase.removeAction ShootBullet(CharObj attackChar, Vector3 lookAt, List<CharObj> hitTargetList, ProtoSkill skillArg, HitTheyEventAction hitEvent)
    {
        // Same filter as the other overload; this one stores a callback that receives the whole
        // hit list.
        hitTheyAction = hitEvent;
        List<CharObj> targetList = new List<CharObj>();
        if (hitTargetList != null) {
            for (int i = 0; i < hitTargetList.Count; i++) {
                if (hitTargetList[i] == null)
                    continue;

                if (hitTargetList[i].IsSummon()) {
                    if (hitTargetList[i].summonData.bRangeTarget) {
                        targetList.Add(hitTargetList[i]);
                    }
                }
                else if (!hitTargetList[i].invincible) {
                    targetList.Add(hitTargetList[i]);
                }
            }
        }

        return ShootBulletBasic(attackChar, lookAt, targetList, skillArg);
    }

    /// <summary>
    /// Shared path of both ShootBullet overloads. It reads skillArg.m_eSkillType, so skillArg must
    /// not be null.
    /// </summary>
    private BulletBase.removeAction ShootBulletBasic(CharObj attackChar, Vector3 lookAt, List<CharObj> targetList, ProtoSkill skillArg)
    {
        attacker = attackChar;

        skill = skillArg;

        Vector3 from = Vector3.zero;
        // Without a shootBone, ShootBone positioning starts at the attacker's position plus
        // startPositionOffset and WorldBase starts at startWorldPosition; any other value leaves
        // the start at the world origin.
        if (shootBone == null) {
            if (positioningType == eBulletInitPositionType.ShootBone) {
                from = attackChar.transform.position;
                from += startPositionOffset;
            }
            else if (positioningType == eBulletInitPositionType.WorldBase) {
                from = startWorldPosition;
            }
        }
        else { 
            // A shootBone that is the shooter itself uses its local position through
            // ShakeTransByLocalPos.
            if (shootBone.transform.Equals(this.transform)) {
                from = attacker.ShakeTransByLocalPos(myTransform.localPosition);
            }
            else {
                from = shootBone.position;
            }
        }
        
        // ATTACK skills set only the splash and leave hitBoundSize from the previous shot. Other
        // skills with m_fBulletRange 0 use half the line width, e.g. 3 gives 1.5, or 0.5 when the
        // width is 0 too; a range of 2 gives 2.
        if (skillArg.m_eSkillType == eSkillType.ATTACK) {
            explosionAmount = attacker.baseObj.m_fSplashRange;
        }
        else if (skill.m_fBulletRange == 0) {
            if (skill.m_fLineWidth != 0) {
                hitBoundSize = skill.m_fLineWidth / 2;
            }
            else {
                hitBoundSize = 0.5f;
            }
        }
        else {
            hitBoundSize = skill.m_fBulletRange;
        }

        // Re-arms bursts stopped by an earlier StopContinueFire before any new coroutine starts.
        countinueFireFlag = true;
        switch (bulletType) {
            case eBulletType.StuckBullet:
                ShootStuck(from, lookAt, targetList);
                break;
            case eBulletType.PierceBullet:
                ShootPierce(from, lookAt, targetList);
                break;
            case eBulletType.WaveBullet:
                ShootWave(from, lookAt, targetList);
                break;
            case eBulletType.ParabolaBullet:
                ShootParabola(from, lookAt, targetList);
                break;
            case eBulletType.Boomerang:
                ShootBoomerang(from, lookAt, targetList);
                break;
            case eBulletType.StrikeBullet:
                ShootStrikeByPOS(lookAt, targetList);
                break;
            case eBulletType.MultiShot:
                ShootMultiShot(from, targetList);
                break;
            case eBulletType.ContinualBullet:
                ShootContinualBullet(lookAt, targetList);
                break;
        }
        // Only ATTACK shots from Long battle-type attackers add mana.
        if (addManaActive) {
            if (skillArg.m_eSkillType == eSkillType.ATTACK) {
                if (attacker.baseObj.m_eBattleType == eBattleType.Long) {
                    attacker.AddManaHitTick(eBattleType.Long);
                }
            }
        }
        else {
            addManaActive = true;
        }
        return removeAction;
    }
    /// <summary>
    /// Area shot at a position: hit and splash sizes both come from skill.m_fBulletRange. Only
    /// StrikeBullet and ContinualBullet types fire; for other types the returned removeAction is
    /// left from earlier bullets.
    /// </summary>
    public BulletBase.removeAction ShootBulletByPOS(CharObj attackChar, Vector3 lookAt, List<CharObj> dest, ProtoSkill skillArg
        , HitTheyEventAction hitEvent = null)
    {
        attacker = attackChar;
        skill = skillArg;

        explosionAmount = skill.m_fBulletRange;
        hitBoundSize = skill.m_fBulletRange;

        hitTheyAction = hitEvent;
        countinueFireFlag = true;

        // WorldBase positioning replaces the caller's aim with startWorldPosition.
        if (positioningType == eBulletInitPositionType.WorldBase) {
            lookAt = startWorldPosition;
        }

        List<CharObj> hitTargetList = new List<CharObj>();
        // dest is iterated directly, so it must not be null. Summons are kept only when
        // summonData.bRegion is set, unlike the bRangeTarget check in ShootBullet.
        for (int i = 0; i < dest.Count; i++)
        {
            if (dest[i] == null)
                continue;

            if (dest[i].IsSummon())
            {
                if (dest[i].summonData.bRegion)
                {
                    hitTargetList.Add(dest[i]);
                }
            }
            else if (!dest[i].invincible)
            {
                hitTargetList.Add(dest[i]);
            }
        }

        switch (bulletType)
        {
            case eBulletType.StrikeBullet:
                ShootStrikeByPOS(lookAt, hitTargetList);
                break;
            case eBulletType.ContinualBullet:
                ShootContinualBullet(lookAt, hitTargetList);
                break;
        }
        
        return removeAction;
    }

    /// <summary>
    /// Same as the overload above, with a single-target callback and no WorldBase override of
    /// lookAt.
    /// </summary>
    public BulletBase.removeAction ShootBulletByPOS(CharObj attackChar, Vector3 lookAt, List<CharObj> dest, ProtoSkill skillArg
        , HitEventAction hitEvent = null)
    {
        attacker = attackChar;
        skill = skillArg;

        explosionAmount = skill.m_fBulletRange;
        hitBoundSize = skill.m_fBulletRange;

        hitAction = hitEvent;
        countinueFireFlag = true;

        List<CharObj> hitTargetList = new List<CharObj>();
        for (int i = 0; i < dest.Count; i++)
        {
            if (dest[i] == null)
                continue;

            if (dest[i].IsSummon())
            {
                if (dest[i].summonData.bRegion)
                {
                    hitTargetList.Add(dest[i]);
                }
            }
            else if (!dest[i].invincible)
            {
                hitTargetList.Add(dest[i]);
            }
        }
        switch (bulletType)
        {
            case eBulletType.StrikeBullet:
                ShootStrikeByPOS(lookAt, hitTargetList);
                break;
            case eBulletType.ContinualBullet:
                ShootContinualBullet(lookAt, hitTargetList);
                break;
        }
        
        return removeAction;
    }

    /// <summary>
    /// Fires one strike per position, but only for StrikeBullet with CarpetBoombing. It returns a
    /// delegate bound to StopContinueFire, so the caller can end the burst.
    /// </summary>
    public BulletBase.removeAction ShootBulletByPOS(CharObj attackChar, List<Vector3> lookAtList, List<CharObj> dest, ProtoSkill skillArg
        , HitTheyEventAction hitEvent = null)
    {
        attacker = attackChar;
        skill = skillArg;

        explosionAmount = skill.m_fBulletRange;
        hitBoundSize = skill.m_fBulletRange;

        hitTheyAction = hitEvent;
        countinueFireFlag = true;

        List<CharObj> hitTargetList = new List<CharObj>();
        for (int i = 0; i < dest.Count; i++)
        {
            if (dest[i] == null)
                continue;

            if (dest[i].IsSummon())
            {
                if (dest[i].summonData.bRegion)
                {
                    hitTargetList.Add(dest[i]);
                }
            }
            else if (!dest[i].invincible)
            {
                hitTargetList.Add(dest[i]);
            }
        }
        
        // With loopCount 5 and targets [A, B], diff is 3 and idx wraps after B, giving [A, B, A,
        // B, A]; when loopCount is at most the target count, diff is zero or negative and the list
        // is unchanged.
        if (isLooped)
        {
            if (hitTargetList != null)
            {
                List<CharObj> loopTargetList = new List<CharObj>(hitTargetList);
                int diff = loopCount - loopTargetList.Count;
                int idx = 0;
                for (int i = 0; i < diff; i++)
                {
                    if (idx + 1 > hitTargetList.Count)
                        idx = 0;
                    loopTargetList.Add(hitTargetList[idx]);
                    idx++;
                }
                hitTargetList = loopTargetList;
            }
        }

        switch (bulletType)
        {
            case eBulletType.StrikeBullet:
                if (selectStrikeType == BulletShooter.StrikeType.CarpetBoombing)
                {
                    StartCoroutine(continuallyStrikeFire(lookAtList, hitTargetList, hitTargetList));
                }
                break;
        }
        
        return new BulletBase.removeAction(this.StopContinueFire);
    }

    /// <summary>
    /// 몬스터가 플레이어에게 DrainVFX 스킬을 사용할 때 파라미터를 세팅하여 ShootParabola 호출
    /// </summary>
    /// <param name="vfxPath"> DrainVFX PathGameObject </param>
    /// <param name="toChar"> Monster charobj이며 from을 몬스터의 헤드본으로 설정 </param>
    /// <param name="destChar"> Monster charobj이며 to을 플레이어의 위치로 설정 </param>
    public static ParabolaBullet ShootDrainVFX(string vfxPath, CharObj toChar, CharObj destChar)
    {
        // Uses a temporary BulletShooterGear made with new, with destChar as attacker and a 1
        // second duration. It starts at toChar's head bone or 1.5 units above toChar and ends at
        // destChar. The bullet is not handed back: the method always returns null.
        BulletShooterGear dynamicShooter = new BulletShooterGear();

        dynamicShooter.bulletDefaultVFXPath = vfxPath;

        dynamicShooter.attacker = destChar;

        dynamicShooter.totTimeDuration = 1f;

        Vector3 from;
        if (toChar.headBone != null)
        {
            from = toChar.headBone.position;
        }
        else
        {
            from = toChar.transform.position+new Vector3(0,1.5f,0);
        }
        
        Vector3 to = destChar.transform.position;

        List<CharObj> targetArray = new List<CharObj>();
        targetArray.Add(destChar);

        dynamicShooter.ShootParabola(from, to, targetArray, 20f);

        return null;
    }

    [HideInInspector]
  
    /// <summary>
    /// 전방의 정해진 방향으로 쏜다.
    /// </summary>
    private void ShootStuck(Vector3 from, Vector3 aimPos, List<CharObj> targetArray)
    {
        // With from.y 1.2 and aim (5, 0, 3), the aim becomes (5, 1.2, 3), so the bullet flies
        // level.
        if (!freeAimPos) {
            aimPos.y = from.y;
        }
        
        StuckBullet makedBullet = InstanceBulletAndVFX<StuckBullet>(from, aimPos, targetArray);
  
        if (hitAlone)
            makedBullet.explosionAmount = 0f;

        // InstanceBulletAndVFX has already copied the previous value into this bullet; later
        // bullets get false unless InjectAvailable is set again.
        InjectAvailable = false;

        makedBullet.groundVfxPath = strGroundVFXPath;
        makedBullet.groundDestroyTime = groundDuration;
    }

    private void ShootMultiShot(Vector3 from, List<CharObj> targetArray)
    {
        // Stays empty for a null target list, which makes the coroutines fire their untargeted
        // fallback.
        List<CharObj> loopTargetArray = new List<CharObj>();

        // Looped: e.g. loopCount 4 and [A, B, C] becomes [A, B, C, A].
        if (isLooped && targetArray != null && targetArray.Count > 0)
        {
            for (int i = 0; i < targetArray.Count; i++)
            {
                loopTargetArray.Add(targetArray[i]);
            }
            
            int diff = loopCount - targetArray.Count;
            int idx = 0;
            for (int i = 0; i < diff; i++)
            {
                if (idx + 1 > targetArray.Count)
                    idx = 0;
                loopTargetArray.Add(targetArray[idx]);
                idx++;
            }
            targetArray = loopTargetArray;
        }
        else if (!isLooped && targetArray != null)
        {
            if (loopCount < targetArray.Count)
            {
                for (int i = 0; i < loopCount; i++)
                {
                    loopTargetArray.Add(targetArray[i]);
                }
            }
            else
            {
                for (int i = 0; i < targetArray.Count; i++)
                {
                    loopTargetArray.Add(targetArray[i]);
                }
            }
        }

        if (moveType == eShootMoveType.linearMove)
        {
            StartCoroutine(continuallyStuckFire(from, loopTargetArray));
        }
        else if (moveType == eShootMoveType.ParabolicMove)
        {
            StartCoroutine(continuallyParabolaFire(from, loopTargetArray));
        }
    }

    /// <summary>
    /// 전방의 정해진 방향으로 관통되는 탄을 쏜다.
    /// </summary>
    private void ShootPierce(Vector3 from, Vector3 aimPos, List<CharObj> targetArray, bool inViwerScene = false)
    {
        // Each pass overwrites AttachWeaponBone, so the bullet keeps the last bone in the list.
        PiercingBullet makedBullet = InstanceBulletAndVFX<PiercingBullet>(from, aimPos, targetArray);
        if (attachBoneList.Count != 0)
        {
            for (int i = 0; i < attachBoneList.Count; i++)
            {
                makedBullet.AttachWeaponBone = attachBoneList[i];
            }
        }
        makedBullet.groundVfxPath = strGroundVFXPath;
        makedBullet.inViwerScene = inViwerScene;
    }

    private void ShootWave(Vector3 from, Vector3 aimPos, List<CharObj> targetArray)
    {
        // Same bone handling as ShootPierce: the last bone in attachBoneList stays on the bullet.
        FrontWaveBullet makedBullet = InstanceBulletAndVFX<FrontWaveBullet>(from, aimPos, targetArray);
        if (attachBoneList.Count != 0)
        {
            for (int i = 0; i < attachBoneList.Count; i++)
            {
                makedBullet.AttachWeaponBone = attachBoneList[i];
            }
        }
    }

    private void ShootParabola(Vector3 from, Vector3 aimPos, List<CharObj> targetArray)
    {
        if (!freeAimPos) {
            aimPos.y = from.y;
        }
        
        // Made without targets; the list is assigned right after, on the parabola bullet itself.
        ParabolaBullet makedBullet = InstanceBulletAndVFX<ParabolaBullet>(from, aimPos);

        makedBullet.constTheta = shootTheta;
        makedBullet.hitTargetList = targetArray;
        makedBullet.isAutoRotate = autoRotation;
        makedBullet.hasReturnMove = hasReturnMove;
        makedBullet.hitAlone = true;
        // Any splash above zero turns the bullet into an area hit.
        if (explosionAmount > 0f)
        {
            makedBullet.hitAlone = false;
        }
        makedBullet.freeFall = freeFall;

        makedBullet.groundVfxPath = strGroundVFXPath;
        makedBullet.groundDestroyTime = groundDuration;
        makedBullet.returnBone = shootBone;

        makedBullet.injectAvailable = true;
        makedBullet.g = bulletSpeed * 4;
        makedBullet.showMark = ShowMark;
    }

    private void ShootBoomerang(Vector3 from, Vector3 lookAt, List<CharObj> targetArray)
    {
        List<CharObj> cloneTargetArray = null;
        if (targetArray != null)
        {
            // With bones, all boomerangs share this one copy of the target list.
            cloneTargetArray = new List<CharObj>(targetArray);
        }
        
        if (attachBoneList.Count != 0)
        {
            for (int i = 0; i < attachBoneList.Count; i++)
            {
                BoomerangBullet makedBullet = InstanceBulletAndVFX<BoomerangBullet>(attachBoneList[i].position, lookAt);
                // Suffixes the name with the bone index, e.g. "_0", "_1".
                makedBullet.name += "_" + i;
                makedBullet.hitTargetList = cloneTargetArray;
                makedBullet.floatsin = SinFloat;
                makedBullet.AttachWeaponBone = attachBoneList[i];
                makedBullet.isReturnHit = isBoomerangReturnHit;
            }
        }
        else
        {
            // Without bones the single boomerang gets the caller's list itself, not the copy.
            BoomerangBullet makedBullet = InstanceBulletAndVFX<BoomerangBullet>(from, lookAt);
            makedBullet.hitTargetList = targetArray;
            makedBullet.floatsin = SinFloat;
            makedBullet.isReturnHit = isBoomerangReturnHit;
        }
    }

    private void ShootContinualBullet(Vector3 from, List<CharObj> destArray)
    {
        // from is the impact point; the bullet spawns shootHeight above it, e.g. (1, 0, 2) with
        // height 5 gives (1, 5, 2), and keeps the shooter's rotation.
        Vector3 to = new Vector3(from.x, from.y + shootHeight, from.z);
        ContinualBullet makedBullet = InstanceBulletAndVFX<ContinualBullet>(to, from, destArray, false);

        makedBullet.TimeDuration = totTimeDuration;
        makedBullet.loopCount = loopCount;
        makedBullet.explosionAmount = explosionAmount;

        // The secondary effect in slot 1 becomes the bullet's continual effect.
        if (bulletVFX_PathList[1] != null)
            makedBullet.continualVFX = bulletVFX_PathList[1].GetValue();
        
        makedBullet.isHitFirstTick = isFirstTickHit;
        makedBullet.isShootingType = isContinualShotType;
        makedBullet.firstTickDelay = firstTickDelayTime;
        makedBullet.DelayTime = continualDelay;
        makedBullet.isFollowing = isFollowingBullet;
        makedBullet.hitToggleHitAction = toggleAction;
        makedBullet.hitToggleArrayAction = toggleTheyAction;
        makedBullet.groundVfxPath = strGroundVFXPath;
        makedBullet.groundDestroyTime = groundDuration;
        if (attachBoneList.Count != 0)
        {
            makedBullet.attachTransform = attachBoneList[0];
        }
    }

    private void ShootStrikeByPOS( Vector3 lookAt, List<CharObj> destArray)
    {
        // Copy taken before looping pads destArray, so strikes that use it see each target once.
        List<CharObj> cloneTargetArray = null;
        if (destArray != null)
        {
            cloneTargetArray = new List<CharObj>(destArray);
        }
        
        if (isLooped)
        {
            if (destArray != null)
            {
                List<CharObj> loopTargetList = new List<CharObj>(destArray);
                int diff = loopCount - loopTargetList.Count;
                int idx = 0;
                for (int i = 0; i < diff; i++)
                {
                    if (idx + 1 > destArray.Count)
                        idx = 0;
                    loopTargetList.Add(destArray[idx]);
                    idx++;
                }
                destArray = loopTargetList;
            }
        }

        switch (selectStrikeType)
        {
            case BulletShooter.StrikeType.TargetAirStrike:
                {
                    // Spawns shootHeight above lookAt; its initial targets are the unpadded copy,
                    // then hitTargetList is replaced by the padded list.
                    Vector3 from = new Vector3(lookAt.x, lookAt.y + shootHeight, lookAt.z);
                    StrikeBullet makedBullet = InstanceBulletAndVFX<StrikeBullet>(from, lookAt, cloneTargetArray, false);
                    makedBullet.durationFallTime = fallingDuration;
                    makedBullet.removeTime = removeStrikeVFXTime;
                    makedBullet.hitTargetList = destArray;
                    makedBullet.explosionAmount = explosionAmount;
                    makedBullet.groundVfxPath = strGroundVFXPath;
                    makedBullet.groundDestroyTime = groundDuration;

                    // 몬스터의 스트라이크인 경우에는 180도 회전시킨다.
                    if (attacker.IsMonster())
                    {
                        makedBullet.transform.rotation = Quaternion.identity;
                        makedBullet.transform.Rotate(new Vector3(0, 180f, 0f));
                    }
                }
                break;
            case BulletShooter.StrikeType.CarpetBoombing:
                // CarpetBoombing passes the padded list as both strike and hit lists; a null list
                // means the five-strike fan.
                StartCoroutine(continuallyStrikeFire(destArray, destArray));
                break;

            case BulletShooter.StrikeType.ContinualStrike:
                // Spawns the secondary effect floatingStrikeHeight above lookAt, removed after
                // removeFloatingVFXSecond; it needs strSecondaryVFXPath, which Start fills.
                if (bulletVFX_PathList.Count > 1 && bulletVFX_PathList[1] != null)
                {
                    GameObject createEffectObject = BattleMgr.s_Instance.pool.Get(strSecondaryVFXPath, null, false, removeFloatingVFXSecond).gameObject;
                    Vector3 from = new Vector3(lookAt.x, lookAt.y + floatingStrikeHeight, lookAt.z);
                    createEffectObject.transform.position = from;
                }

                StartCoroutine(continuallyStrikeFire(destArray, cloneTargetArray));
                break;
        }
    }

    /// <summary>
    /// Strikes either a fixed fan or each listed target in turn, waiting fireDelay after each.
    /// </summary>
    private System.Collections.IEnumerator continuallyStrikeFire(List<CharObj> strikeTargetArray, List<CharObj> hitAvailCharacters)
    {
        // Waits firstTickDelayTime, or one second when it is zero or negative, before the first
        // strike.
        if (firstTickDelayTime > 0f) {
            yield return new WaitForSeconds(firstTickDelayTime);
        }
        else {
            yield return new WaitForSeconds(1.0f);
        }

        // CarpetBoombing execute when strikeTargetArray is null
        if (strikeTargetArray == null)
        {
            // Five strikes along x at -6, -3, 0, 3 and 6 with z = 5, keeping the shooter's height.
            for (int i = 0; i < 5; i++)
            {
                var targetPosition = this.transform.position;
                targetPosition.x = -6f + (3 * i);
                targetPosition.z = 5f;
                var fallingPos = new Vector3(targetPosition.x, targetPosition.y + shootHeight, targetPosition.z);
                StrikeBullet makedBullet = InstanceBulletAndVFX<StrikeBullet>(fallingPos, targetPosition, hitAvailCharacters, false);
                makedBullet.removeTime = removeStrikeVFXTime;
                makedBullet.shootCount = i;
                makedBullet.durationFallTime = fallingDuration;
                makedBullet.groundVfxPath = strGroundVFXPath;

                // 몬스터의 스트라이크인 경우에는 180도 회전시킨다.
                if (attacker.IsMonster())
                {
                    makedBullet.transform.rotation = Quaternion.identity;
                    makedBullet.transform.Rotate(new Vector3(0, 180f, 0f));
                }

                yield return new WaitForSeconds(fireDelay);
            }
        }
        else //ContinualStrike execute when strikeTargetArray is not null
        {
            // One strike per listed target, so a padded list strikes repeated targets again.
            for (int i = 0; i < strikeTargetArray.Count; i++)
            {
                if (countinueFireFlag == false) {
                    break;
                }

                // Waits frame by frame while the attacker is stopped.
                while (attacker.m_bStateStop)
                {
                    yield return null;
                }
                
                CharObj itrt = strikeTargetArray[i];
                // A dead target is replaced by the first living one in the list; if none lives,
                // the burst ends.
                if (itrt.IsDead())
                {
                    itrt = GetAliveCharacter(strikeTargetArray, itrt);
                    if (itrt == null)
                    {
                        yield break;
                    }
                }
                var strikePosition = itrt.transform.position;
                var fallingPos = new Vector3(strikePosition.x, strikePosition.y + shootHeight, strikePosition.z);
                StrikeBullet makedBullet = InstanceBulletAndVFX<StrikeBullet>(fallingPos, itrt.transform.position, hitAvailCharacters, false);
                makedBullet.hitTargetList = hitAvailCharacters;
                makedBullet.removeTime = removeStrikeVFXTime;
                makedBullet.explosionAmount = explosionAmount;
                makedBullet.shootCount = i;
                makedBullet.durationFallTime = fallingDuration;
                makedBullet.groundVfxPath = strGroundVFXPath;
                makedBullet.groundDestroyTime = groundDuration;

                // 몬스터의 스트라이크인 경우에는 180도 회전시킨다.
                if (attacker.IsMonster())
                {
                    makedBullet.transform.rotation = Quaternion.identity;
                    makedBullet.transform.Rotate(new Vector3(0, 180f, 0f));
                }
                yield return new WaitForSeconds(fireDelay);
            }
        }
    }

    /// <summary>
    /// Drops up to loopCount strikes on one fixed point: loopCount 3 with two listed targets gives
    /// two strikes; an empty list ends at once.
    /// </summary>
    private System.Collections.IEnumerator continuallyStrikeFire(Vector3 strikePos, List<CharObj> strikeTargetArray, List<CharObj> targetArray)
    {
        if(strikeTargetArray != null && strikeTargetArray.Count == 0)
        {
            yield break;
        }

        for (int i = 0; i < loopCount; i++)
        {
            if (countinueFireFlag == false || strikeTargetArray.Count <= i) {
                break;
            }

            while (attacker.m_bStateStop)
            {
                yield return null;
            }

            // The target is used only to check that someone is still alive; every strike lands on
            // strikePos.
            CharObj itrt = strikeTargetArray[i];
            if (itrt.IsDead())
            {
                itrt = GetAliveCharacter(strikeTargetArray, itrt);
                if (itrt == null)
                {
                    yield break;
                }
            }

            var fallingPos = new Vector3(strikePos.x, strikePos.y + shootHeight, strikePos.z);
            StrikeBullet makedBullet = InstanceBulletAndVFX<StrikeBullet>(fallingPos, strikePos, targetArray, false);
            makedBullet.hitTargetList = targetArray;
            makedBullet.removeTime = removeStrikeVFXTime;
            makedBullet.explosionAmount = explosionAmount;
            makedBullet.shootCount = i;
            makedBullet.durationFallTime = fallingDuration;
            makedBullet.groundVfxPath = strGroundVFXPath;
            makedBullet.groundDestroyTime = groundDuration;

            yield return new WaitForSeconds(fireDelay);
        }
    }

    private System.Collections.IEnumerator continuallyStrikeFire(List<Vector3> strikePosList, List<CharObj> strikeTargetArray, List<CharObj> targetArray)
    {
        // Nothing fires when strikeTargetArray is null; otherwise one strike per position, all
        // hitting targetArray.
        if (strikeTargetArray != null)
        {
            if (!isFirstTickHit)
                yield return new WaitForSeconds(1.0f);

            for (int i = 0; i < strikePosList.Count; i++)
            {
                // The burst ends when the attacker dies, and stops early when StopContinueFire
                // cleared the flag.
                if (attacker.IsDead())
                {
                    yield break;
                }

                if (countinueFireFlag == false)
                {
                    break;
                }

                while (attacker.m_bStateStop)
                {
                    yield return null;
                }

                var fallingPos = new Vector3(strikePosList[i].x, strikePosList[i].y + shootHeight, strikePosList[i].z);
                StrikeBullet makedBullet = InstanceBulletAndVFX<StrikeBullet>(fallingPos, strikePosList[i], targetArray, false);
                makedBullet.aimPosition = strikePosList[i];
                makedBullet.durationFallTime = fallingDuration;
                makedBullet.hitTargetList = targetArray;
                makedBullet.removeTime = removeStrikeVFXTime;
                makedBullet.explosionAmount = explosionAmount;
                makedBullet.groundVfxPath = strGroundVFXPath;
                makedBullet.shootCount = i;

                yield return new WaitForSeconds(fireDelay);
            }
        }
    }

    private System.Collections.IEnumerator continuallyStuckFire(Vector3 from, List<CharObj> targetArray)
    {
        // targetArray must not be null; the loop count comes from this copy, while the loop reads
        // targets from targetArray itself.
        List<CharObj> loopList = new List<CharObj>(targetArray);

        // Without targets it fires loopCount bullets from from toward points at x = -6 + 3i, z =
        // 10, e.g. -6, -3, 0 for loopCount 3.
        if (targetArray.Count == 0)
        {
            for (int i = 0; i < loopCount; i++)
            {
                var targetPosition = myTransform.position;
                targetPosition.x = -6f + (3 * i);
                targetPosition.z = 10f;
                StuckBullet makedBullet = InstanceBulletAndVFX<StuckBullet>(from, targetPosition);
                
                makedBullet.shootCount = i;
                yield return new WaitForSeconds(fireDelay);
            }
        }
        else
        {
            for (int i = 0; i < loopList.Count; i++)
            {
                if (countinueFireFlag == false) {
                    break;
                }

                while (attacker.m_bStateStop)
                {
                    yield return null;
                }

                CharObj itrt = targetArray[i];
                if (itrt.IsDead())
                {
                    itrt = GetAliveCharacter(targetArray, itrt);
                    if (itrt == null)
                    {
                        yield break;
                    }
                }
                var targetPosition = itrt.transform.position;
                // Aim height is flattened to the start height unless freeAimPos is set.
                if (yPositionRevise && !freeAimPos) {
                    targetPosition.y = from.y;
                }              

                // Each stuck bullet gets only its own target as hit list.
                List<CharObj> targetList = new List<CharObj>();
                targetList.Add(itrt);

                StuckBullet makedBullet = InstanceBulletAndVFX<StuckBullet>(from, targetPosition, targetList);

                makedBullet.shootCount = i;
                yield return new WaitForSeconds(fireDelay);
            }
        }
    }

    private System.Collections.IEnumerator continuallyParabolaFire(Vector3 from, List<CharObj> targetArray)
    {
        // Without targets, five parabolas drop from shootHeight above points at x = -6 + 3i, z =
        // 10.
        if (targetArray.Count == 0)
        {
            for (int i = 0; i < 5; i++)
            {
                var targetPosition = myTransform.position;
                targetPosition.x = -6f + (3 * i);
                targetPosition.z = 10f;
                var lookAt = new Vector3(targetPosition.z, targetPosition.y, targetPosition.x);
                var fallingPos = new Vector3(targetPosition.x, targetPosition.y + shootHeight, targetPosition.z);
                ParabolaBullet makedBullet = InstanceBulletAndVFX<ParabolaBullet>(fallingPos, targetPosition);
                makedBullet.aimPosition = lookAt;
                makedBullet.injectAvailable = true;
                makedBullet.isAutoRotate = autoRotation;
                makedBullet.shootCount = i;
                makedBullet.hasReturnMove = hasReturnMove;
                makedBullet.returnBone = shootBone;
                yield return new WaitForSeconds(fireDelay);
            }
        }
        else
        {
            // Each parabola aims at one target but gets the whole list as hit targets; g follows
            // bulletSpeed * 4 as in ShootParabola.
            for (int i = 0; i < targetArray.Count; i++)
            {
                while (attacker.m_bStateStop)
                {
                    yield return null;
                }

                CharObj itrt = targetArray[i];
                if (itrt.IsDead())
                {
                    itrt = GetAliveCharacter(targetArray, itrt);
                    if (itrt == null)
                    {
                        yield break;
                    }
                }
                ParabolaBullet makedBullet = InstanceBulletAndVFX<ParabolaBullet>(from, itrt.transform.position);
                makedBullet.isAutoRotate = autoRotation;
                makedBullet.shootCount = i;
                makedBullet.hitTargetList = targetArray;
                makedBullet.hasReturnMove = hasReturnMove;
                makedBullet.returnBone = shootBone;
                makedBullet.constTheta = shootTheta;

                makedBullet.freeFall = freeFall;
                makedBullet.groundVfxPath = strGroundVFXPath;
                makedBullet.groundDestroyTime = groundDuration;
                makedBullet.injectAvailable = true;
                makedBullet.g = bulletSpeed * 4;
                yield return new WaitForSeconds(fireDelay);
            }
        }
    }

    /// <summary>
    /// Takes a bullet of type T from this shooter's pool (with the shooter's effect attached), puts
    /// it at from and hands it the shot: aim point, targets, attacker, skill, speed, hit and splash
    /// sizes, hit callbacks and effects. With lookAtAim it faces the aim point (the bullets move
    /// along their forward axis); without it, it keeps the shooter's rotation, as falling strikes
    /// do. removeAction then ends this bullet. A bullet reused from the pool does not get Start
    /// again, so it is set up anew at the end of the frame, after the caller has set its fields.
    /// </summary>
    private T InstanceBulletAndVFX<T>(Vector3 from, Vector3 to, List<CharObj> targetArray = null, bool lookAtAim = true) where T : BulletBase
    {
        T bullet = poolInstance.GetBullet<T>();
        bool reused = !bullet.isRunning;

        Transform bulletTransform = bullet.gameObject.transform;
        bulletTransform.position = from;
        // The inequality check keeps LookRotation away from a zero direction when start and aim
        // coincide.
        if (lookAtAim && to != from)
            bulletTransform.rotation = Quaternion.LookRotation(to - from);
        else
            bulletTransform.rotation = myTransform != null ? myTransform.rotation : Quaternion.identity;
        bulletTransform.localScale = bulletScale;

        bullet.shootStartPos = from;
        bullet.aimPosition = to;
        bullet.hitTargetList = targetArray;
        bullet.attacker = attacker;
        bullet.skillArg = skill;
        // A random speed varies by up to a fifth either way.
        bullet.bulletSpeed = randomBulletSpeed ? Random.Range(bulletSpeed * 0.8f, bulletSpeed * 1.2f) : bulletSpeed;
        bullet.boundDistance = hitBoundSize;
        if (skill != null)
        {
            bullet.boundWidth = skill.m_fLineWidth;
            bullet.boundHeight = skill.m_fLineRange;
        }
        bullet.explosionAmount = explosionAmount;
        bullet.hitEventAction = hitAction;
        bullet.hitArrayEventAction = hitTheyAction;
        bullet.isHitActive = IsHitAction;
        bullet.HitVFXPath = strHitVFXPath;
        bullet.hitVFXRemoveTime = hitVFXRemoveTime;
        bullet.onlyShowHitVFXOnTarget = onlyShowHitVFXOnTarget;
        bullet.removeDelay = removeDelayTime;
        bullet.OnDestroy = OnDestroy;
        bullet.inViwerScene = inViewScene;
        bullet.injectAvailable = InjectAvailable;

        if (reused)
        {
            // Marked running at once, so this bullet counts as reused only on a later call after
            // it stops running.
            bullet.isRunning = true;
            StartCoroutine(InitReusedBullet(bullet));
        }
        bullet.gameObject.SetActive(true);

        // Overwritten on each bullet, so after a burst it ends only the latest one.
        removeAction = bullet.DestroyBullet;
        return bullet;
    }

    /// <summary>
    /// Runs InitBullet at the end of the frame for a pooled bullet that is shot again (Start, which
    /// does it for a new one, runs only once per bullet).
    /// </summary>
    internal static System.Collections.IEnumerator InitReusedBullet(BulletBase bullet)
    {
        yield return new WaitForEndOfFrame();
        // Skips the setup when the bullet was destroyed or deactivated before the frame ended.
        if (bullet != null && bullet.gameObject.activeInHierarchy)
            bullet.InitBullet();
    }

    /// <summary>
    /// Returns the first non-null living character after removing the first occurrence of
    /// currentTarget from a copy; it scans from the start of the list, so [A dead, B dead, C] with
    /// current A gives C. It returns null when none is alive.
    /// </summary>
    private CharObj GetAliveCharacter(List<CharObj> targetArray, CharObj currentTarget)
    {
        CharObj ret = null;

        int index = targetArray.IndexOf(currentTarget);
        List<CharObj> cloneArray = new List<CharObj>(targetArray);
        cloneArray.Remove(currentTarget);

        for (int i = 0; i < cloneArray.Count; i++)
        {
            if(cloneArray[i] == null)
            {
                continue;
            }

            if (!cloneArray[i].IsDead()) {
                ret = cloneArray[i];
                break;
            }
        }

        return ret;
    }

    /// <summary>
    /// True only when an Fx_Base is found that is not a PointSpawner: on the target itself while it
    /// has children, or else on its first child. A childless target gives false even when it
    /// carries an Fx_Base.
    /// </summary>
    public bool RemovedFXContoll(GameObject target) {
        Fx_Base bulletFXcheck = target.GetComponent<Fx_Base>();
        if (bulletFXcheck == null && target.transform.childCount > 0) {
            bulletFXcheck = target.transform.GetChild(0).GetComponent<Fx_Base>();
            if (bulletFXcheck == null) {
                return false;
            }
        }
        else if (target.transform.childCount == 0) {
            return false;
        }
        PointSpawner pointSpawner = bulletFXcheck as PointSpawner;
        if(pointSpawner != null) {
            return false;
        }

        return true;
        
    }

    protected void StopContinueFire() {
        // Ends the latest bullet first, then clears the flag so running bursts stop before their
        // next bullet.
        removeAction();
        countinueFireFlag = false;
    }

    public void ReleasePool() {
        // Destroys only bullets currently waiting in the pool, not those in flight.
        poolInstance.Destroy();
    }

    public class BulletPool
    {
        /// <summary>
        /// Counts bullets ever allocated by Alloc; releasing does not decrease it.
        /// </summary>
        private short count;
        private Stack<BulletBase> pool;
        private BulletShooter shooter;
        private GameObject vfxResource;
        private string vfxPath;

        public BulletPool(string _vfxPath)
        {
            pool = new Stack<BulletBase>();
            count = 0;
            vfxPath = _vfxPath;
        }

        public void SetChangeVFXResource(GameObject changeResource)
        {
        }

        /// <summary>
        /// Creates an inactive bare GameObject named after the effect path, hooks its release back
        /// to this pool and pushes it, so GetBullet pops it straight away.
        /// </summary>
        private void Alloc<T>() where T : BulletBase
        {
            GameObject emptyObj = new GameObject("__" + vfxPath + "_Bullet");
            T bullet = emptyObj.AddComponent<T>();
            bullet.OnRelease = this.ReleaseBullet;
            bullet.gameObject.SetActive(false);
            pool.Push(bullet);
            bullet.ID = emptyObj.GetInstanceID();
            count++;
        }

        /// <summary>
        /// Takes one effect instance from the battle pool and parents it to the bullet at zero
        /// local position and rotation and unit scale.
        /// </summary>
        private void InjectVFX(BulletBase bullet)
        {
            ReUseVFX effectInstance = BattleMgr.s_Instance.pool.Get(vfxPath, null, false);
            effectInstance.transform.SetParent(bullet.transform);
            effectInstance.transform.localPosition = Vector3.zero;
            effectInstance.transform.localScale = Vector3.one;
            effectInstance.transform.localRotation = Quaternion.identity;
            bullet.fxChildObj = effectInstance;
        }

        /// <summary>
        /// Pops until a bullet of type T comes out; a popped bullet of another type is left out of
        /// the stack, and an empty stack allocates a new T. Every call attaches a fresh effect.
        /// </summary>
        public T GetBullet<T>() where T : BulletBase
        {
            T bullet = null;

            while (bullet == null)
            {
                if (pool.Count == 0)
                    Alloc<T>();

                bullet = pool.Pop() as T;
            }

            InjectVFX(bullet);

            return bullet;
        }

        public void ReleaseBullet(BulletBase finishObject)
        {
            // A bullet with no child is left as it is, neither deactivated nor pooled.
            if (finishObject.transform.childCount <= 0)
                return;
            
            // Detaches the effect and returns it to the battle pool before the bullet is hidden.
            finishObject.fxChildObj.transform.SetParent(null);
            finishObject.fxChildObj.Release();
            finishObject.gameObject.SetActive(false);
            // The check keeps a bullet that is released twice from entering the stack twice.
            if (!pool.Contains(finishObject))
            {
                pool.Push(finishObject);
            }
        }
        
        /// <summary>
        /// Same test as the public RemovedFXContoll of the shooter.
        /// </summary>
        private bool RemovedFXContoll(GameObject target)
        {
            Fx_Base bulletFXcheck = target.GetComponent<Fx_Base>();
            if(bulletFXcheck ==null && target.transform.childCount > 0)
            {
                bulletFXcheck = target.transform.GetChild(0).GetComponent<Fx_Base>();
                if(bulletFXcheck == null)
                {
                    return false;
                }
            }else if(target.transform.childCount == 0)
            {
                return false;
            }
            PointSpawner pointSpawner = bulletFXcheck as PointSpawner;
            if(pointSpawner != null)
            {
                return false;
            }

            return true;
        }

        public void Destroy()
        {
            while (pool.Count > 0)
            {
                BulletBase bullet = pool.Pop();
                // Clears the release callback and removal delay of each popped bullet before
                // passing it to DestroyObject.
                bullet.OnRelease = null;
                bullet.removeDelay = 0;
                GameObject.DestroyObject(bullet);
            }
        }
    }

    /// <summary>
    /// Selects the branch taken in ShootStrikeByPOS.
    /// </summary>
    public enum StrikeType
    {
        TargetAirStrike,
        CarpetBoombing,
        ContinualStrike,
    }

    /// <summary>
    /// Selects the burst coroutine in ShootMultiShot: stuck bullets for linearMove, parabolas for
    /// ParabolicMove.
    /// </summary>
    public enum eShootMoveType
    {
        linearMove,
        ParabolicMove,
    }
}
