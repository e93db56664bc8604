/*
 * Holds a hero's stored stats and a skill list that is read and written through five slot
 * properties, where a missing slot reads as 1 and writes pad the list. It copies identity and
 * progression fields onto an arena hero and reports whether the arena copy needs updating. It
 * applies experience gains, carrying over through several levels, using a level table chosen by
 * the hero's rank. Heroes compare equal by Id and HeroId together, and the level cap comes from
 * HeroGrade.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Locus.NetMessage;
using ArenaSystem ;



public class HeroInfo : BaseDBInfo,IArenaHeroUser
{
    /// <summary>
    /// HeroSkill is left null here, so every skill slot reads as 1 until one is written.
    /// </summary>
    public HeroInfo()
    {
		HeroHp = 100; HeroMp = 0; HeroTraining = 0; TrainingPt = 0;
    }

    public HeroInfo(long Id, short HeroId, byte HeroGrade, byte HeroUpGrade, short HeroLevel, int HeroExp, byte Absorption, byte Transcendence, int SoulStone, int TranscendenceStone)
    {
        this.Id = Id;
        this.HeroId = HeroId;
        this.HeroGrade = HeroGrade;
        this.HeroUpGrade = HeroUpGrade;
        this.HeroLevel = HeroLevel;
        this.HeroExp = HeroExp;
        this.Absorption = Absorption;
        this.Transcendence = Transcendence;
        this.SoulStone = SoulStone;
        this.TranscendenceStone = TranscendenceStone;
        // Assignment runs right to left, so HeroSkill4 is set first. It creates the list, pads
        // slots 0 to 3 with 1 and appends 1, which gives five 1s. The other four writes then
        // overwrite existing slots in place.
        this.HeroSkill4 = this.HeroSkill3 = this.HeroSkill2 = this.HeroSkill1 = this.HeroSkill0 = 1;
		HeroHp = 100; HeroMp = 0; HeroTraining = 0; TrainingPt = 0;
        UseGoldenIsland = false;
    }

    [LidParam]
    public virtual Int64 Id { get; set; }
    [LidParam]
    public virtual Int16 HeroId { get; set; }
    [LidParam]
    public virtual Byte HeroGrade { get; set; }
    [LidParam]
    public virtual Byte HeroUpGrade { get; set; }
    [LidParam]
    public virtual Int16 HeroLevel { get; set; }
    [LidParam]
    public virtual Int32 HeroExp { get; set; }
    [LidParam]
    public virtual Byte Absorption { get; set; }            
    [LidParam]
    public virtual Byte Transcendence { get; set; }
    [LidParam]
    public virtual List<Int16> HeroSkill { get; set; }
    [LidParam]
    public virtual Int16 HeroHp { get; set; }
    [LidParam]
    public virtual Int16 HeroMp { get; set; }
    [LidParam]
    public virtual Int32 SoulStone { get; set; }
    [LidParam]
    public virtual Int32 TranscendenceStone { get; set; }
    [LidParam]
    public virtual Int16 HeroTraining { get; set; }
    [LidParam]
    public virtual Int16 TrainingPt { get; set; }
    [LidParam]
    public virtual bool UseGoldenIsland { get; set; }

    public virtual Int16 HeroSkill0
    {
        get
        {
            return GetData(0);
        }
        set
        {
            SetData(0, value);
        }
    }

    public virtual Int16 HeroSkill1
    {
        get
        {
            return GetData(1);
        }
        set
        {
            SetData(1, value);
        }
    }

    public virtual Int16 HeroSkill2
    {
        get
        {
            return GetData(2);
        }
        set
        {
            SetData(2, value);

        }
    }

    public virtual Int16 HeroSkill3
    {
        get
        {
            return GetData(3);
        }
        set
        {
            SetData(3, value);
        }
    }

    public virtual Int16 HeroSkill4
    {
        get
        {
            return GetData(4);
        }
        set
        {
            SetData(4, value);
        }
    }

    /// <summary>
    /// A null list, or an index at or past Count, yields 1 rather than throwing, so a short stored
    /// list behaves like one padded with 1s.
    /// </summary>
    private short GetData(int idx)
    {
        if (HeroSkill != null && HeroSkill.Count > idx)
        {
            return HeroSkill[idx];
        }
        return 1;
    }

    private void SetData(int idx, short val)
    {
        if (HeroSkill == null)
        {
            HeroSkill = new List<short>();
        }

        if (HeroSkill.Count <= idx)
        {
            // A zero written past the end leaves the list unchanged, so reading that slot still
            // gives 1.
            if (val == 0) return;

            // Pads with 1 up to index idx-1 so that val lands exactly at idx. For example, with
            // Count 2 and idx 4, two 1s are added at indices 2 and 3, then val at 4.
            while (HeroSkill.Count <= (idx -1))
            {
                HeroSkill.Add(1);
            }
            HeroSkill.Add(val);
        }else
        {
            HeroSkill[idx] = val;
        }
    }

	/// <summary>
	/// Copies only Id, HeroId, grade, upgrade and level. The result is true if any of them
	/// differed, or if the arena hero's BattlePower is 0 even when nothing changed.
	/// </summary>
	public virtual bool SyncMyInfoToArenaHero(ArenaHero user)
	{
		bool ResultSync = false;
		
		if (user.Id != this.Id)
		{
			user.Id = this.Id;
			ResultSync = true;
		}
		if (user.HeroId != this.HeroId)
		{
			user.HeroId = this.HeroId;
			ResultSync = true;
		}
		if (user.HeroGrade != this.HeroGrade)
		{
			user.HeroGrade = this.HeroGrade;
			ResultSync = true;
		}
		if (user.HeroUpGrade != this.HeroUpGrade)
		{
			user.HeroUpGrade = this.HeroUpGrade;
			ResultSync = true;
		}
		if (user.HeroLevel != this.HeroLevel)
		{
			user.HeroLevel = this.HeroLevel;
			ResultSync = true;
		}
		if(user.BattlePower == 0)
		{
			ResultSync = true;
		}
		return ResultSync;
	}
	
	public virtual void PrintHeroInfo()
	{
		DBG.Log(" --- HeroInfo --- ");
		DBG.Log("id :"+Id);
		DBG.Log("HeroId :"+HeroId);
		DBG.Log("HeroGrade :"+HeroGrade);
		DBG.Log("HeroUpGrade :"+HeroUpGrade);
		DBG.Log("HeroLevel :"+HeroLevel);
		DBG.Log("HeroExp :"+HeroExp);
		DBG.Log("Absorption :"+Absorption);
		DBG.Log("Transcendence :"+Transcendence);
		DBG.Log("SoulStone :"+SoulStone);
		DBG.Log("TranscendenceStone :"+TranscendenceStone);
		DBG.Log("HeroTraining :"+ HeroTraining);
		DBG.Log("TrainingPt :"+ TrainingPt);
        DBG.Log("HeroHp :" + HeroHp);
        DBG.Log("HeroMp :" + HeroMp);
	}

    /// <summary>
    /// Identity is the pair Id and HeroId; stats are ignored.
    /// </summary>
    public override bool Equals(object obj)
    {
        if (obj == null)
        {
            return false;
        }

        HeroInfo Other = obj as HeroInfo;
        if (Other == null)
        {
            return false;
        }

        if (this.Id == Other.Id && this.HeroId == Other.HeroId)
        {
            return true;
        }
        return false;
    }
    public override int GetHashCode()
    {
        // Hashes the "Id|HeroId" string so that equal heroes hash alike.
        return (this.Id + "|" + this.HeroId).GetHashCode();
    }

    /// <summary>
    /// Returns whether at least one level was gained. For example, at level 5 with 0 exp, adding
    /// 250 with table entries [6]=100 and [7]=120 gives level 7 with 30 exp, which is then checked
    /// against entry [8].
    /// </summary>
    public virtual bool AddHeroExp(Int32 AddExp)
    {
        int Exp = AddExp;
        int NextLevelExp = 0;
        this.HeroExp += Exp;
        eRankType myRankType = EpicTales.s_Instance.m_protoDataMgr.heroElementDic[this.HeroId].heroRank;
        // The table is picked by rank value plus 2 and copied into a new list.
        List<int> levelList = new List<int>(EpicTales.s_Instance.m_protoDataMgr.levelElementDic[(int)myRankType + 2].level);
        bool IsLevelUp = false;

        //여러레벨을 한방에 올릴수 있도록 루프
        for (;;)
        {
            // At the cap, any leftover experience is discarded and the method returns.
            if (this.HeroLevel == this.GetRealMaxLevel())
            {
                this.HeroExp = 0;
                return IsLevelUp;
            }
            // The table entry for the next level is the amount needed to reach it, and it is
            // subtracted when the hero levels up.
            NextLevelExp = levelList[this.HeroLevel + 1];
            if (this.HeroExp >= NextLevelExp)
            {
                ++this.HeroLevel;
                IsLevelUp = true;

                this.HeroExp -= NextLevelExp;
            }
            else
            {
                break;
            }
        }

        return IsLevelUp;
    }

    public virtual int GetRealMaxLevel()
    {
        // Grade 0 caps at level 10, grade 2 at 30.
        return HeroGrade * 10 + 10;
    }

    //초월 최대 레벨을 리턴함
    public virtual int GetTranscendencMaxLevel()
    {
        // Each transcendence step adds 4 levels above the base constant, so 3 steps add 12.
        int ResultMaxLevel = Const.c_iMaxHeroLevel + (this.Transcendence * 4);
        return ResultMaxLevel;
    }
}
