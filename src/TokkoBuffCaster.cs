/*
 * Applies bonus values configured per character id in EpicTales.tokkoDic, each only ever raising a
 * stat through CompareAfterApply. CastBuff(ref allys, caster) applies the caster's active entry
 * and stores the resulting team attack and armor values in a static cache, which the single-target
 * CastBuff copies onto another character; Init empties that cache. DrawVFX and DrawAtkDownVFX
 * spawn a 4-second effect for each positive bonus, loading each prefab once on first need.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class TokkoBuffCaster
{
	private const float drawTime = 4f;

	private static GameObject atkUpVFX;

	private static GameObject defUpVFX;

	private static GameObject manaGainVFX;

	private static GameObject pointUpVFX;

	private static GameObject atkDownVFX;

	/// <summary>
	/// Holds the last ally's resulting AttackUpAll and ArmorUpAll values and keeps them across
	/// calls until Init clears it.
	/// </summary>
	private static Dictionary<eTokkoType, float> cache = new Dictionary<eTokkoType, float>();

	public static void Init()
	{
		cache.Clear();
	}

	public static bool CastBuff(ref CharObj[] allys, CharObj caster)
	{
		int id = caster.baseObj.m_iVnum;
		if (BattleMgr.s_Instance == null)
		{
			return false;
		}
		if (!EpicTales.s_Instance.tokkoDic.ContainsKey(id))
		{
			return false;
		}
		// The entry applies only while the local clock lies within startDate..endDate inclusive
		// and the current stage type is flagged true; otherwise nothing changes and false is
		// returned.
		if (EpicTales.s_Instance.tokkoDic[id].startDate <= DateTime.Now && EpicTales.s_Instance.tokkoDic[id].endDate >= DateTime.Now)
		{
			if (!EpicTales.s_Instance.tokkoDic[id].tokkoRangeDic.ContainsKey(EpicTales.s_Instance.stageInfo.stageType))
			{
				return false;
			}
			if (!EpicTales.s_Instance.tokkoDic[id].tokkoRangeDic[EpicTales.s_Instance.stageInfo.stageType])
			{
				return false;
			}
			// Each tokkoVal index is a fixed slot: 0 caster attack, 1 allies' attack, 2 caster
			// armor, 3 allies' armor, 4 damage reduction, 5 caster mana gain, 6 allies' mana gain,
			// 7 caster point; values at or below zero and indices past 7 are skipped.
			for (int i = 0; i < EpicTales.s_Instance.tokkoDic[id].tokkoVal.Count; i++)
			{
				float num = EpicTales.s_Instance.tokkoDic[id].tokkoVal[i];
				if (num <= 0f)
				{
					continue;
				}
				if (i == 0)
				{
					CompareAfterApply(num, ref caster.fAttackByTokko);
					continue;
				}
				if (i == 1)
				{
					for (int j = 0; j < allys.Length; j++)
					{
						if (!(allys[j] == null))
						{
							CompareAfterApply(num, ref allys[j].fAttackByTokko);
							if (!cache.ContainsKey(eTokkoType.AttackUpAll))
							{
								cache.Add(eTokkoType.AttackUpAll, 0f);
							}
							// Stores the value after the max, so an ally already above num leaves
							// that higher value in the cache; the last non-null ally wins.
							cache[eTokkoType.AttackUpAll] = allys[j].fAttackByTokko;
						}
					}
					continue;
				}
				if (i == 2)
				{
					CompareAfterApply(num, ref caster.fArmorByTokko);
					continue;
				}
				if (i == 3)
				{
					for (int k = 0; k < allys.Length; k++)
					{
						if (!(allys[k] == null))
						{
							CompareAfterApply(num, ref allys[k].fArmorByTokko);
							if (!cache.ContainsKey(eTokkoType.ArmorUpAll))
							{
								cache.Add(eTokkoType.ArmorUpAll, 0f);
							}
							cache[eTokkoType.ArmorUpAll] = allys[k].fArmorByTokko;
						}
					}
					continue;
				}
				if (i == 4)
				{
					// A player caster raises enemyDamageDec, any other caster raises
					// allyDamageDec.
					if (caster.IsPlayer())
					{
						CompareAfterApply(num, ref BattleMgr.s_Instance.enemyDamageDec);
					}
					else
					{
						CompareAfterApply(num, ref BattleMgr.s_Instance.allyDamageDec);
					}
					continue;
				}
				if (i == 5)
				{
					CompareAfterApply(num, ref caster.fManaGainIncByTokko);
					continue;
				}
				if (i == 6)
				{
					for (int l = 0; l < allys.Length; l++)
					{
						if (!(allys[l] == null))
						{
							CompareAfterApply(num, ref allys[l].fManaGainIncByTokko);
						}
					}
					continue;
				}
				if (i == 7)
				{
					CompareAfterApply(num, ref caster.fPointByTokko);
				}
			}
			return true;
		}
		return false;
	}

	public static bool CastBuff(CharObj target)
	{
		if (cache.ContainsKey(eTokkoType.AttackUpAll))
		{
			CompareAfterApply(cache[eTokkoType.AttackUpAll], ref target.fAttackByTokko);
		}
		if (cache.ContainsKey(eTokkoType.ArmorUpAll))
		{
			CompareAfterApply(cache[eTokkoType.ArmorUpAll], ref target.fArmorByTokko);
		}
		return true;
	}

	public static void CompareAfterApply(float arg, ref float effectStatus)
	{
		// Keeps the larger value: current 0.1 with arg 0.2 becomes 0.2, while current 0.3 stays
		// 0.3.
		if (!(effectStatus > arg))
		{
			effectStatus = arg;
		}
	}

	public static void DrawVFX(CharObj checkObj)
	{
		if (checkObj.fAttackByTokko > 0f)
		{
			if (atkUpVFX == null)
			{
				atkUpVFX = Resources.Load("Prefabs/Effect/DeBuff/Fx_Player_Start_Buff_Red") as GameObject;
			}
			checkObj.CreateVFX(atkUpVFX, 4f);
		}
		if (checkObj.fArmorByTokko > 0f)
		{
			if (defUpVFX == null)
			{
				defUpVFX = Resources.Load("Prefabs/Effect/DeBuff/Fx_Player_Start_Buff_Blue") as GameObject;
			}
			checkObj.CreateVFX(defUpVFX, 4f);
		}
		if (checkObj.fManaGainIncByTokko > 0f)
		{
			if (manaGainVFX == null)
			{
				manaGainVFX = Resources.Load("Prefabs/Effect/DeBuff/Fx_Player_Start_Buff_Yel") as GameObject;
			}
			checkObj.CreateVFX(manaGainVFX, 4f);
		}
		if (checkObj.fPointByTokko > 0f)
		{
			if (pointUpVFX == null)
			{
				pointUpVFX = Resources.Load("Prefabs/Effect/DeBuff/Fx_Player_Start_Buff_Green") as GameObject;
			}
			checkObj.CreateVFX(pointUpVFX, 4f);
		}
	}

	public static void DrawAtkDownVFX(CharObj checkObj)
	{
		// Dummy and abyss-boss monsters never show the attack-down effect, even when the reduction
		// is positive.
		if (checkObj.fAttackDecByTokko > 0f && !checkObj.bDummyMon && !checkObj.bAbyssBoss)
		{
			if (atkDownVFX == null)
			{
				atkDownVFX = Resources.Load("Prefabs/Effect/DeBuff/Fx_Player_Start_Buff_Purple") as GameObject;
			}
			checkObj.CreateVFX(atkDownVFX, 4f);
		}
	}
}
