/*
 * Makes a wave bullet that hits each listed target once, when the bullet's x comes within
 * boundDistance of the target's x, regardless of y and z. InitBullet starts RemoveDistance with
 * maxMoveDistance to end the bullet.
 */
using UnityEngine;

public class FrontWaveBullet : NonTargetingBullet
{
    #region override
    public override void InitBullet ()
    {
        base.InitBullet();
        StartCoroutine(RemoveDistance(maxMoveDistance));
    }

    public override bool CheckDistAndTrigger ()
    {
        Vector3 bulletNowPos = transform.position;
        if(hitTargetList == null || hitCheckDictionary == null) {
            return false;
        }

        for(int i = 0; i < hitTargetList.Count; ++i) {
            if(hitTargetList[i] == null || hitCheckDictionary.ContainsKey(hitTargetList[i]) == false) {
                continue;
            }
            // A false flag marks a target already hit this shot, so OnTrigger fires at most once
            // per target.
            if(hitTargetList[i].IsDead() || hitCheckDictionary[hitTargetList[i]] == false) {
                continue;
            }
            float distX = bulletNowPos.x - hitTargetList[i].transform.position.x;

            if(Mathf.Abs(distX) < boundDistance) {
                OnTrigger(hitTargetList[i]);
                continue;
            }
        }
        return false;
    }

    protected override bool IsTargetPassBy ()
    {
        return false;
    }
    #endregion
}
