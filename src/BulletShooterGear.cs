using UnityEngine;
using System.Collections.Generic;

public partial class BulletShooterGear
{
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

    protected BulletBase.removeAction removeAction;
    public BulletBase.VoidDelegate  OnDestroy;

    public bool hasReturnMove;

    public bool freeFall;

    public static BulletShooter.BulletPool poolInstance;

    #region 360 parabola

    /// <summary>
    /// Spawns one arcing bullet per call, and its tilt is taken from shootTheta. The caller's list
    /// is assigned rather than copied, so the bullet prunes the same list the caller holds.
    /// </summary>
    public void ShootParabola(Vector3 from, Vector3 lookAt, List<CharObj> targetArray, float speed)
    {
        ParabolaBullet bullet = InstanceBulletAndVFX<ParabolaBullet>(from, lookAt, null, true);

        bullet.constTheta = this.shootTheta;
        bullet.hitTargetList = targetArray;
        bullet.isAutoRotate = autoRotation;

        bullet.hasReturnMove = this.hasReturnMove;
        bullet.freeFall = freeFall;
        bullet.groundVFX = this.groundVFX;
        bullet.groundVfxPath = this.groundVFXPath;
        bullet.groundDestroyTime = this.groundDuration;

        bullet.returnBone = this.shootBone;
        // Gravity scales with speed. For example, a speed of 20 gives g = 80, so a faster shot
        // also falls harder.
        bullet.g = speed * 4f;
    }
    #endregion
}
