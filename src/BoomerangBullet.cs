/*
 * Moves a bullet out from its start point and, by default, back again along a sine curve,
 * triggering every listed target within reach. A copy of the target list taken at init lets
 * ResetTargetArray re-arm those targets for the return pass, while BulletTransformUpdate places
 * the bullet and CheckDistAndTrigger tests hits.
 */
using System.Collections.Generic;
using UnityEngine;

public class BoomerangBullet : NonTargetingBullet
{
	public Vector3 beforePos = Vector3.zero;

	public bool isReturn;

	public bool isReturnHit;

	public List<CharObj> basicDestArr;

	public float retDist;

	public bool useSin = true;

	public float floatsin = 1f;

	public override void InitBullet()
	{
		base.InitBullet();
		if (hitTargetList != null)
		{
			// Snapshot taken before any hits, since ResetTargetArray later refills hitTargetList
			// from it.
			basicDestArr = new List<CharObj>(hitTargetList);
		}
		if (inViwerScene)
		{
			timeDuration = 3f;
		}
	}

	protected override bool IsTargetAlive()
	{
		bool result = true;
		if (basicDestArr != null)
		{
			for (int i = 0; i < basicDestArr.Count; i++)
			{
				if (!(basicDestArr[i] == null))
				{
					CharObj charObj = basicDestArr[i];
					result |= !charObj.IsDead();
				}
			}
		}
		return result;
	}

	protected override void BulletTransformUpdate()
	{
		if (IsAttachedWeapon)
		{
			if (transform != null)
			{
				transform.position = weaponBone.position;
			}
		}
		else if (useSin)
		{
			// Distance from start is bulletSpeed*sin(t/floatsin): with floatsin 1 and speed 10 it
			// peaks at 10 units near t=1.57 and is back at the start near t=3.14.
			Vector3 position = from + transform.forward * bulletSpeed * Mathf.Sin(totDeltaTime / floatsin);
			transform.position = position;
		}
		else
		{
			Vector3 b = transform.forward;
			Vector3 position2 = from + b * bulletSpeed * totDeltaTime;
			transform.position = position2;
		}
	}

	public override bool CheckDistAndTrigger()
	{
		Vector3 position = transform.position;
		if (hitTargetList == null)
		{
			return false;
		}
		for (int i = 0; i < hitTargetList.Count; i++)
		{
			CharObj charObj = hitTargetList[i];
			// Only targets whose hitCheckDictionary entry is true are tested, and the method
			// always returns false.
			if (charObj == null || !hitCheckDictionary.ContainsKey(charObj) || !hitCheckDictionary[charObj])
			{
				continue;
			}
			float num = DistanceCurrentToTarget(charObj.transform.position);
			if (num <= boundDistance + characterBound)
			{
				OnTrigger(charObj);
			}
		}
		beforePos = transform.position;
		return false;
	}

	public void ResetTargetArray()
	{
		// Toggles the leg flag, moves each stored target into hitTargetList while emptying its
		// snapshot slot, and marks each one hittable again.
		isReturn = !isReturn;
		hitTargetList.Clear();
		for (int i = 0; i < basicDestArr.Count; i++)
		{
			hitTargetList.Add(basicDestArr[i]);
			basicDestArr[i] = null;
		}
		for (int j = 0; j < hitTargetList.Count; j++)
		{
			hitCheckDictionary.Add(hitTargetList[j], true);
		}
	}

	protected override bool IsTargetPassBy()
	{
		return false;
	}

	protected override bool IsFinishing()
	{
		// Finishes early only while final-skill time is running, and then only if the attacker is
		// stopped or this skill is not FINAL.
		if (BattleMgr.s_Instance == null)
		{
			return false;
		}
		if (BattleMgr.s_Instance.m_iFinalSkillTime <= 0f)
		{
			return false;
		}
		if (attacker.m_bStateStop)
		{
			return true;
		}
		return skillArg.m_eSkillType != eSkillType.FINAL;
	}
}
