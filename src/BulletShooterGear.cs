/*
 * Turns this gear's shot settings into pooled bullets. InstanceBulletAndVFX takes a bullet from a
 * static pool that every gear shares, copies the gear's fields onto it, and restarts recycled
 * bullets through a coroutine hosted by the battle manager. It also stores that bullet's
 * DestroyBullet in removeAction. ShootParabola builds on it to fire a ParabolaBullet and adds the
 * arc, ground-effect and return settings. The pool is built once, from the bulletDefaultVFXPath of
 * whichever gear shoots first.
 */
using UnityEngine;
using System.Collections.Generic;

public partial class BulletShooterGear
{
    /// <summary>
    /// Copied onto every bullet made here, as its single-target and list hit callbacks.
    /// </summary>
    protected BulletShooter.HitEventAction hitAction;
    protected BulletShooter.HitTheyEventAction hitTheyAction;
    public BulletShooter.InjectShootTargetOne elseTargetOnAction;

    public BulletShooter.ToggleEventAction toggleAction;
    public BulletShooter.ToggleTheyEventAction toggleTheyAction;

    public bool IsHitAction = true;

    // reviseYAxis: bullet Y axis is same as owner's Y axis.
    public bool reviseYAxis = true;
    public float maximumMoveDist = 50f;

    public float bulletSpeed = 20f;

    /// <summary>
    /// Fixed at 0.5 and handed to each bullet as boundDistance, so it cannot be set from outside.
    /// </summary>
    private float hitBoundSize = 0.5f;

    public float hitVFXRemoveTime = 2f;
    public bool injectAvailable = true;

    public bool autoRotation = true;
    public float shootTheta = 50f;

    public BulletShooterGear()
    {

    }

    public GameObject bulletDefaultVFX;
    public string bulletDefaultVFXPath;

    public ProtoSkill skill;
    public CharObj attacker;

    public Transform shootBone;
    public Transform targetTransform;

    public bool randomBulletSpeed;
    public float shootHeight;
    public bool notRotationLocalVFX;
    public float totTimeDuration;
    public float explosionAmount;
    public GameObject hitVFX;
    public bool onlyShowHitVFXOnTarget;
    public bool inViewScene;
    public float removeDelayTime;

    public GameObject groundVFX;

    public string groundVFXPath;
    public float groundDuration;

    /// <summary>
    /// Overwritten on each shot, so it only ever refers to the most recently made bullet.
    /// </summary>
    protected BulletBase.removeAction removeAction;
    public BulletBase.VoidDelegate  OnDestroy;

    public bool hasReturnMove;

    public bool freeFall;

    /// <summary>
    /// Static, so a gear's own bulletDefaultVFXPath is ignored once any gear has created the pool.
    /// </summary>
    public static BulletShooter.BulletPool poolInstance;

    /// <summary>
    /// Same as BulletShooter's: takes a bullet of type T from the shared gear pool (made for
    /// bulletDefaultVFXPath on first use), puts it at from, facing the aim point when lookAtAim is
    /// set, and hands it this gear's shot settings. With reviseYAxis the aim keeps the start height.
    /// </summary>
    private T InstanceBulletAndVFX<T>(Vector3 from, Vector3 to, List<CharObj> targetArray, bool lookAtAim) where T : BulletBase
    {
        if (poolInstance == null)
            poolInstance = new BulletShooter.BulletPool(bulletDefaultVFXPath);

        T bullet = poolInstance.GetBullet<T>();
        // Read before any field is set: a bullet that comes back not running counts as recycled
        // and is restarted further down.
        bool reused = !bullet.isRunning;

        if (reviseYAxis)
            to.y = from.y;

        Transform bulletTransform = bullet.gameObject.transform;
        bulletTransform.position = from;
        // Skipped when aim and start coincide, because a zero look direction gives no defined
        // rotation and the bullet keeps its old facing.
        if (lookAtAim && to != from)
            bulletTransform.rotation = Quaternion.LookRotation(to - from);

        bullet.shootStartPos = from;
        bullet.aimPosition = to;
        bullet.hitTargetList = targetArray;
        bullet.attacker = attacker;
        bullet.skillArg = skill;
        // With bulletSpeed 20 and randomBulletSpeed set, each bullet gets a speed between 16 and
        // 24.
        bullet.bulletSpeed = randomBulletSpeed ? Random.Range(bulletSpeed * 0.8f, bulletSpeed * 1.2f) : bulletSpeed;
        bullet.boundDistance = hitBoundSize;
        bullet.maxMoveDistance = maximumMoveDist;
        bullet.explosionAmount = explosionAmount;
        bullet.hitEventAction = hitAction;
        bullet.hitArrayEventAction = hitTheyAction;
        bullet.isHitActive = IsHitAction;
        bullet.HitVFX = hitVFX;
        bullet.hitVFXRemoveTime = hitVFXRemoveTime;
        bullet.onlyShowHitVFXOnTarget = onlyShowHitVFXOnTarget;
        bullet.removeDelay = removeDelayTime;
        bullet.OnDestroy = OnDestroy;
        bullet.inViwerScene = inViewScene;
        bullet.injectAvailable = injectAvailable;

        // Only recycled bullets are flagged running and re-initialised. The flag is set first, so
        // the same bullet is not treated as recycled again.
        if (reused)
        {
            bullet.isRunning = true;
            BattleMgr.s_Instance.StartCoroutine(BulletShooter.InitReusedBullet(bullet));
        }
        bullet.gameObject.SetActive(true);
        // The duration is set once the bullet holds its effect, since it also sets the effect's time.
        bullet.TimeDuration = totTimeDuration;

        removeAction = bullet.DestroyBullet;
        return bullet;
    }

    #region 360 parabola

    public void ShootParabola(Vector3 from, Vector3 lookAt, List<CharObj> targetArray, float speed)
    {
        // Targets are passed as null and assigned just below, after the shared setup, so the
        // parabola bullet gets the list together with its arc settings.
        ParabolaBullet bullet = InstanceBulletAndVFX<ParabolaBullet>(from, lookAt, null, true);

        bullet.constTheta = this.shootTheta;
        bullet.hitTargetList = targetArray;
        bullet.isAutoRotate = autoRotation;

        bullet.hasReturnMove = this.hasReturnMove;
        bullet.freeFall = freeFall;
        bullet.groundVFX = this.groundVFX;
        bullet.groundVfxPath = this.groundVFXPath;
        bullet.groundDestroyTime = this.groundDuration;

        // The shoot bone is what a bullet with hasReturnMove is given as its return point.
        bullet.returnBone = this.shootBone;
        // Scaled from the speed argument, for example a speed of 5 gives 20.
        bullet.g = speed * 4f;
    }
    #endregion
}
