/*
 * Flies toward aimPosition and hits on arrival. CheckDistAndTrigger fires when the bullet comes
 * within characterBound + boundDistance of the aim point, or of any active object in the skill's
 * object list. IsTargetPassBy fires once the flight time to the aim point has run out. Either path
 * triggers targets from hitTargetList, may add an explosion list, and schedules removal after
 * removeDelay.
 */
using UnityEngine;
using System.Collections.Generic;

public class StuckBullet : NonTargetingBullet
{

    #region Instance Fields
    private float destTime;     // 도달 시간.
    #endregion // Instance Fields

    #region Methods
    //스스로 초기화
    public override void InitBullet()
    {

        base.InitBullet();
        // 강제 적 Update() 호출.
        // NonTargetingBullet (OnEnable() 에 InitBullet()이 없고, TargetingBullet 에는 OnEnable() 에서 InitBullet()을 호출함

        base.enabled = true;


        float dist = Vector3.Distance(from, aimPosition);
        // Flight time to the aim at the current speed: 12 units at speed 6 gives 2 s, after which
        // IsTargetPassBy forces the impact.
        destTime = dist / bulletSpeed;  // 도달 시간.
        // Coroutines can only start on an active object, so the distance limit is skipped while
        // the bullet is inactive.
        if (base.gameObject.activeInHierarchy)
        {
            StartCoroutine(RemoveDistance(maxMoveDistance));
        }

        if (boundDistance <= 0f)
        {
            DBG.LogError(boundDistance + "value is lower 0");
        }
    }

    /// <summary>
    /// 타겟을 지나가던 타겟에게 닿던지 하는 기능을 매순간 체크함.
    /// </summary>
    /// <returns>The dist and trigger was checked.</returns>
    public override bool CheckDistAndTrigger() // 타겟의 현재위치를 보지 않음.
    {
        if (hitTargetList == null)
            return false;

        Vector3 pos = transform.position;
        float distanceCurrentToAim = DistanceCurrentToTarget(aimPosition);
        bool isHitTarget = false; // 타겟 위치에 도달하면 

        // 원래 타겟 위치에서 Update()를 호출해야 하지만 지나칠 경우가 생겨서 범위에 원래 타겟 위치를 만족하지 않는 적을 처리하지 않음.
        if (distanceCurrentToAim <= characterBound + boundDistance)
        {
            isHitTarget = true;
        }
        else
        {
            // 원래 타겟 위치에 적이 없을 경우 범위내 적을 검사함.
            for (int i = 0; i < skillArg.objList.Count; i++)
            {
                // Null or inactive objects are skipped, and the first object found in range is
                // enough.
                if (skillArg.objList[i] != null && CharObj.IsActiveChar(skillArg.objList[i]) == true)
                {
                    distanceCurrentToAim = DistanceCurrentToTarget(skillArg.objList[i].transform.position);
                    if (distanceCurrentToAim <= characterBound + boundDistance)
                    {
                        isHitTarget = true;
                        break;
                    }
                }
            }
        }

        if (isHitTarget == true)
        {
            // With boundDistance above zero, the first live entry of hitTargetList is triggered
            // whatever its own distance, and the method returns right after it, so at most one
            // direct target is hit per call.
            for (int i = 0; i < hitTargetList.Count; ++i)
            {
                CharObj charObj = hitTargetList[i];
                if (charObj == null)
                    continue;
                if (charObj.IsDead()) continue;

                float distance = DistanceCurrentToTarget(charObj.transform.position);
                // Rounding turns the rectangle branch's test distance < 1 into a raw distance of
                // at most 0.5: 0.4 rounds to 0 and passes, 0.6 rounds to 1 and fails.
                distance = Mathf.Round(distance);

                if (boundDistance > 0.0f)
                {
                    OnTrigger(charObj); // 대상, 폭발 구역.
                    if (explosionAmount > 0.0f)
                    {
                        // The splash list holds every other non-null entry within explosionAmount
                        // in XZ, measured from the bullet and not from the aim point.
                        List<CharObj> explosiveList = new List<CharObj>();
                        for (int explosionCount = 0; explosionCount < hitTargetList.Count; explosionCount++)
                        {
                            if (hitTargetList[explosionCount] == null || hitTargetList[i] == hitTargetList[explosionCount])
                            {
                                continue;
                            }
                            float dist = Vector2.Distance(new Vector2(pos.x, pos.z), new Vector2(hitTargetList[explosionCount].transform.position.x, hitTargetList[explosionCount].transform.position.z));

                            if (dist <= explosionAmount)
                            {
                                explosiveList.Add(hitTargetList[explosionCount]);
                            }
                        }
                        OnTrigger(explosiveList);
                    }
                    DestroyBullet(removeDelay);
                    return true;
                }
                else if (RangeUtility.GetRectContains(boundWidth, boundHeight, this, charObj) && distance < 1f)
                {
                    OnTrigger(charObj);
                    // 누적, 폭발,.
                    if (explosionAmount > 0.0f)
                    {
                        List<CharObj> explosiveList = new List<CharObj>();
                        for (int explosionCount = 0; explosionCount < hitTargetList.Count; explosionCount++)
                        {
                            if (hitTargetList[explosionCount] == null || hitTargetList[i] == hitTargetList[explosionCount])
                            {
                                continue;
                            }

                            float dist = Vector2.Distance(new Vector2(pos.x, pos.z), new Vector2(hitTargetList[explosionCount].transform.position.x, hitTargetList[explosionCount].transform.position.z));
                            if (dist <= explosionAmount)
                            {
                                explosiveList.Add(hitTargetList[explosionCount]);
                            }
                        }
                        OnTrigger(explosiveList);
                    }
                    DestroyBullet(removeDelay);
                    return true;
                }
            }
        }
        return false;
    }

    /// <summary>
    /// 예상 착탄점을 표시.
    /// </summary>
	protected virtual void OnDrawGizmos()
    {
        // Draws the expected impact at from plus forward times speed times destTime, which is the
        // aim distance along the current facing.
        base.OnDrawGizmos();
        Vector3 pos = transform.position;
        pos = from + transform.forward * bulletSpeed * destTime;
        Gizmos.color = Color.magenta;
        Gizmos.DrawSphere(pos, 0.1f);
    }


    protected override bool IsTargetPassBy()
    {
        if (hitTargetList == null)
        {
            return false;
        }

        // Once the elapsed time exceeds destTime, the bullet counts as arrived. In the radius
        // case, every live target within boundDistance or explosionAmount of the aim point is
        // gathered and triggered together, even if the list is empty. In the rectangle case, the
        // first matching target is triggered alone.
        if (destTime < totDeltaTime)
        {
            List<CharObj> explosiveList = new List<CharObj>();
            for (int i = 0; i < hitTargetList.Count; ++i)
            {
                CharObj charObj = hitTargetList[i];
                if (charObj == null)
                    continue;
                if (charObj.IsDead()) continue;

                float distance = DistanceFromAimPosToTarget(charObj.transform.position);
                if (boundDistance > 0.0f)
                {

                    bool isExplosion = distance <= boundDistance || distance <= explosionAmount;
                    if (isExplosion == true)
                    {
                        explosiveList.Add(charObj);
                    }
                }
                else if (RangeUtility.GetRectContains(boundWidth, boundHeight, this, charObj) && distance < 1f)
                {
                    OnTrigger(charObj);
                    DestroyBullet(removeDelay);
                    return true;
                }
            }
            OnTrigger(explosiveList);
            DestroyBullet(removeDelay);
            return true;
        }
        return false;

    }

    #endregion // Methods
}//end of class StuckBullet
