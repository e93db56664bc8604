using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Mario fights with Emily (summon 1207) at his side: his party skill raises the armour of Devil
/// allies, his passive strengthens Emily's attack and his own armour, and when Emily falls while
/// the round still runs, his second passive heals him (PASSIVE2 Value1 percent of his max HP).
/// finalEmily is the Emily model shown during his final skill cut-in.
/// </summary>
public class MarioObj : CharObj
{
	public GameObject finalEmily;

	public override void Start()
	{
		base.Start();
		if (finalEmily != null)
		{
			finalEmily.SetActive(false);
		}
		if (BattleMgr.s_Instance == null)
		{
			return;
		}
		MarioLeader();
		MarioPassive();
	}

	private void MarioLeader()
	{
		ProtoSkill skill = baseObj.GetSkill(eSkillType.PARTY);
		if (skill == null || !skill.learnSkill)
		{
			return;
		}
		List<CharObj> allyList = GetAllyPlayerList();
		for (int i = 0; i < allyList.Count; i++)
		{
			if (allyList[i] != null && !allyList[i].IsDead())
			{
				MarioPartyBuff.CastBuffTo(skill, this, allyList[i]);
			}
		}
	}

	private void MarioPassive()
	{
		ProtoSkill skill = baseObj.GetSkill(eSkillType.PASSIVE);
		if (skill == null || !skill.learnSkill)
		{
			return;
		}
		MarioPassiveBuff.CastBuffTo(skill, this, this);
		for (int i = 0; i < summonList.Count; i++)
		{
			if (summonList[i] != null && summonList[i].m_iVnum == 1207)
			{
				MarioPassiveBuff.CastBuffTo(skill, this, summonList[i]);
			}
		}
	}

	/// <summary>
	/// Emily fell: Mario heals PASSIVE2 Value1 percent of his max HP.
	/// </summary>
	public void MarioPassive2()
	{
		ProtoSkill skill = baseObj.GetSkill(eSkillType.PASSIVE2);
		if (skill == null || !skill.learnSkill || IsDead())
		{
			return;
		}
		float heal = MaxHp * (skill.skillinfo.val[0] / 100f);
		if (heal > 0f)
		{
			AddHp(this, heal);
		}
	}
}
