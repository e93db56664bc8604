/*
 * Serves as the base for bullets that hit what they reach rather than one chosen target.
 * hitCheckDictionary keeps a flag for each target that starts true and is set false when OnTrigger
 * hits it, so a target is hit at most once per shot. InitBullet rebuilds the flags from
 * hitTargetList, and NewInjectTargets adds targets injected later. Setting AttachWeaponBone makes
 * the bullet ride that bone, facing the attacker's forward, instead of using the base movement.
 */
using System.Collections.Generic;
using UnityEngine;

public class NonTargetingBullet : BulletBase
{
    protected Dictionary<CharObj, bool> hitCheckDictionary;
    protected Transform weaponBone;
    protected bool IsAttachedWeapon;

    public Transform AttachWeaponBone
    {
        get {
            return weaponBone;
        }
        set {
            if(value != null) {
                weaponBone = value;
                IsAttachedWeapon = true;
            }
            else {
                weaponBone = null;
                IsAttachedWeapon = false;
            }
        }
    }

    #region override 
    public override void InitBullet ()
    {
        base.InitBullet();
        // The dictionary is reused across pooled runs; clearing it and re-adding every target as
        // true makes all of them hittable again.
        if(hitCheckDictionary != null) {
            hitCheckDictionary.Clear();
        }
        else {
            hitCheckDictionary = new Dictionary<CharObj, bool>();
        }

        if(hitTargetList != null && hitTargetList.Count > 0) {
            for(int i = 0; i < hitTargetList.Count; ++i) {
                if(hitCheckDictionary.ContainsKey(hitTargetList[i]) == false) {
                    hitCheckDictionary.Add(hitTargetList[i], true);
                }
                else {
                    hitCheckDictionary[hitTargetList[i]] = true;
                }
            }
        }
    }
    
    protected override void BulletTransformUpdate()
    {
        if(IsAttachedWeapon) {
            if(transform != null) {
                transform.position = weaponBone.position;
                // Looking at a point 2 units along the attacker's forward makes the bullet face
                // where the attacker faces, whatever the bone's own rotation.
                transform.LookAt(transform.position + attacker.transform.forward * 2f);
            }
        }
        else {
            base.BulletTransformUpdate();
        }
    }

    /// <summary>
    /// hitTarget must already be a key, since the indexer throws otherwise. Inactive or
    /// uninitialised targets are skipped without using up their hit.
    /// </summary>
    protected virtual void OnTrigger(CharObj hitTarget)
    {
        if(hitCheckDictionary == null) {
            return;
        }
        if(hitTarget.gameObject.activeInHierarchy == false 
            || hitTarget.IsInitDone == false) {
            return;
        }

        if(hitCheckDictionary[hitTarget] == true) {
            // The list callback takes precedence and receives a one-element list.
            if(hitArrayEventAction != null) {
                List<CharObj> temporalOneList = new List<CharObj>();
                temporalOneList.Add(hitTarget);
                HitAction(temporalOneList);
            }
            else {
                HitAction(hitTarget);
            }
            hitCheckDictionary[hitTarget] = false;
        }
    }

    protected virtual void OnTrigger(List<CharObj> hitTargetList)
    {
        if(hitCheckDictionary == null) {
            return;
        }

        // Every listed key that is active and initialised is marked hit and collected. The list
        // callback then gets the whole batch once, even when it is empty.
        List<CharObj> temporalArray = new List<CharObj>();
        for(int i = 0; i < hitTargetList.Count; ++i) {
            if(hitCheckDictionary.ContainsKey(hitTargetList[i])) {
                if(hitTargetList[i].gameObject.activeInHierarchy == false
                    || hitTargetList[i].IsInitDone == false) {
                    continue;
                }
                hitCheckDictionary[hitTargetList[i]] = false;
                temporalArray.Add(hitTargetList[i]);

                if(hitArrayEventAction == null && hitEventAction != null)
                {
                    HitAction(hitTargetList[i]);
                }
            }
        }
        if(hitArrayEventAction != null)
        {
            HitAction(temporalArray);
        }
    }
    protected override bool IsFinishing ()
    {
        if (BattleMgr.s_Instance == null)
            return false;
        if(BattleMgr.s_Instance.m_iFinalSkillTime <= 0) {
            return false;
        }

        if(attacker.m_bStateStop == false) {
            return skillArg.m_eSkillType != eSkillType.FINAL;
        }
        else {
            return true;
        }
    }
    protected override bool IsTargetAlive ()
    {
        // A missing or empty list, or a null first entry, counts as alive, so a lack of targets
        // does not end the bullet here.
        if(hitTargetList == null || hitTargetList.Count <= 0 || hitTargetList[0] == null) {
            return true;
        }

        bool isAlive = hitTargetList[0].IsDead() == false;
        for(int i = 0; i< hitTargetList.Count; ++i) {
            if(hitTargetList[i] == null) {
                continue;
            }

            CharObj currentTarget = hitTargetList[i];
            isAlive |= currentTarget.IsDead() == false;
        }
        return isAlive;
    }

    protected override void NewInjectTargets()
    {
        base.NewInjectTargets();

        if(hitTargetList == null || hitCheckDictionary == null) {
            return;
        }

        // Only missing keys are added, so targets that were already hit keep their false flag.
        if(hitTargetList.Count != hitCheckDictionary.Count) {
            for(int i = 0; i < hitTargetList.Count; ++i) {
                if(hitCheckDictionary.ContainsKey(hitTargetList[i]) == false) {
                    hitCheckDictionary.Add(hitTargetList[i], true);
                }
            }
        }
    }

    #endregion
}
