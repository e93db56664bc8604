/*
 * Drops a bullet straight down onto the aim point. Each step lowers its y from the launch height
 * under a constant acceleration chosen to cover the drop in durationFallTime, keeping x and z
 * unchanged. The first step at or below the ground collects the targets around the aim point,
 * triggers them together and schedules removal.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// 위에서 찍히는 타입.
/// </summary>
public class StrikeBullet : NonTargetingBullet
{

    #region Instance Variables
    public float removeTime = 2f;
    // 미사일의 착탄력, 착탄지의 곡면에 따라, 정확하지는 않다.
    // 때문에 보너스 타임을 넉넉하게 준다.
    public float durationFallTime = 0.2f;
    private float highY;            // 초기 높이값.
    private float destY;            // 목적지 높이값.
    private bool onTriggered;       // 이미 코루틴을 했을경우.
    #endregion // Instance Variables

    #region Methods
    public override void InitBullet()
    {
        base.InitBullet();
        onTriggered = false;
        highY = transform.position.y;
        destY = aimPosition.y;
        timeDuration = removeTime;
        characterBound = 0.5f;

    }
    /// <summary>
    /// 업데이트.
    /// </summary>
    protected override void BulletTransformUpdate()
    {
        // 개체가 비활성화 되어 있을 때.
        if (attacker.IsDead() && inViwerScene == false)
        {
            isRunning = false;
        }

        float height = Mathf.Abs(highY - destY);    // 떨어지는 높이.
        // a = 2h / T² makes a fall from rest cover h in T: h = 10 and T = 0.2 give a = 500, and
        // 0.5 * 500 * 0.04 = 10.
        float a = 2 * height / (durationFallTime * durationFallTime); //가속도.

        if (height == 0) // 위치 높이가 없으면.
        {
            a = 0f;
        }

        // The height comes from from.y and the elapsed time and is clamped at 0, so
        // CheckDistAndTrigger sees y = 0 on landing.
        float by = from.y + 0.5f * (-a) * (totDeltaTime * totDeltaTime);
        if (by < 0)
        {
            by = 0;
        }

        float x = transform.position.x;
        float z = transform.position.z;

        transform.position = new Vector3(x, by, z);
    }
    /// <summary>
    /// 타격체크.
    /// </summary>
    /// <returns>The dist and trigger was checked.</returns>
    public override bool CheckDistAndTrigger()
    {
        Vector3 pos = transform.position;
        // onTriggered makes the impact happen once. Targets count if their XZ distance to the aim
        // point is within characterBound plus the larger of boundDistance and explosionAmount, and
        // OnTrigger runs even when none do.
        if (pos.y <= 0.0f && isRunning == true && onTriggered == false)
        {
            List<CharObj> targetList = new List<CharObj>();
            if (hitTargetList != null)
            {
                for (int i = 0; i < hitTargetList.Count; i++)
                {
                    if (hitTargetList[i] == null || hitTargetList[i].IsDead())
                    {
                        continue;
                    }

                    float distance = Vector2.Distance(new Vector2(hitTargetList[i].transform.position.x, hitTargetList[i].transform.position.z), new Vector2(aimPosition.x, aimPosition.z));
                    if (characterBound + boundDistance >= distance || explosionAmount + characterBound >= distance)
                    {
                        targetList.Add(hitTargetList[i]);
                    }
                }
            }

            OnTrigger(targetList);
            ShowHitVFX(pos);
            ShowGroundVFX();
            DestroyBullet(removeDelay);
            onTriggered = true;
            return false;
        }
        return false;

    }

    protected override void OnDrawGizmos()
    {
        Vector3 currentPos = transform.position;
        currentPos.y = 0;
        Gizmos.color = Color.red;
        Gizmos.DrawWireSphere(currentPos, explosionAmount);
    }

    protected override bool IsTargetPassBy()
    {
        return false;
    }

    #endregion // Methods
}
