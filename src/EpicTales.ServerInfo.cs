/*
 * Copies server-sent records into the client state held on this EpicTales MonoBehaviour:
 * production, coin exchange, achievement, quest, dungeon, stage, shop, lord, party, equipment,
 * soul stone and hero data. Each Set method takes one server message and writes its fields into
 * fields of this partial class or into entries of the m_protoDataMgr dictionaries. Remaining times
 * from the server are mostly turned into absolute deadlines by adding
 * TimeManager.realtimeSinceStartup. SetLordInfo is the broad reload: it sets the lord fields, then
 * calls the shop setters, DelBannerKey and InitAchievement, rebuilds items and equipment, runs the
 * Sync methods and adopts partyDic, which the party helpers below read and edit.
 */
using System;
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.UI;


using Locus;


public partial class EpicTales : MonoBehaviour
{
    /// <summary>
    /// Replaces the production port snapshot. Point and open count are overwritten, then the three
    /// parallel lists are rebuilt so that element i of each list describes the same item. The loop
    /// is bounded by ItemVnum's count, so SoldOut and ItemCount in the message must be at least
    /// that long.
    /// </summary>
    public void SetProductionInfo(SvrProductionPort port)
    {
        m_ProductionPort.mi_Point = port.Point;
        m_ProductionPort.mi_OpenCount = port.OpenCount;
        // Clearing first keeps entries from an earlier message from lingering when the new message
        // carries fewer items.
        m_ProductionPort.mlst_ItemVnum.Clear();
        m_ProductionPort.mlst_SoldOut.Clear();
        m_ProductionPort.mlst_ItemCount.Clear();
        for (int i = 0; i < port.ItemVnum.Count; i++)
        {
            m_ProductionPort.mlst_ItemVnum.Add(port.ItemVnum[i]);
            m_ProductionPort.mlst_SoldOut.Add(port.SoldOut[i]);
            m_ProductionPort.mlst_ItemCount.Add(port.ItemCount[i]);
        }
    }

    /// <summary>
    /// Fusion overload: only the message's Point is stored, as the fusion attribute point state;
    /// nothing else about fusion is touched.
    /// </summary>
    public void SetProductionInfo(SvrProductionFusion fusion)
    {
        m_ProductionFusion.mlst_AttributePoint = fusion.Point;
    }

    /// <summary>
    /// Inserts or updates the training record for training.Slot. An existing ProductionTraining is
    /// edited in place, so other holders of that object see the new values; a missing slot gets a
    /// new object. ProductTime is written only when the slot is created, so later messages for an
    /// existing slot leave it unchanged.
    /// </summary>
    public void SetProductionTrainingInfo(SvrProductionTraining training)
    {
        if (trainingProductionDic.ContainsKey(training.Slot))
        {
            trainingProductionDic[training.Slot].Slot = training.Slot;
            trainingProductionDic[training.Slot].Grade = training.Grade;
            trainingProductionDic[training.Slot].HeroID = training.HeroId;
            trainingProductionDic[training.Slot].Point = training.Point;
            trainingProductionDic[training.Slot].UsePoint = training.UsePoint;
            trainingProductionDic[training.Slot].Status = training.Status;
            trainingProductionDic[training.Slot].LockOpen = training.LockOpen;

            // A positive remaining time becomes an absolute deadline on the client clock:
            // RemainTime 300 received when realtimeSinceStartup is 1000 stores 1300, and the time
            // left at any later moment is that value minus the current clock. Zero or negative
            // values are stored as received, so they never read as a future deadline.
            if (training.RemainTime > 0)
            {
                trainingProductionDic[training.Slot].RemainTime = training.RemainTime + TimeManager.realtimeSinceStartup;
            }
            else
            {
                trainingProductionDic[training.Slot].RemainTime = training.RemainTime;
            }
        }
        else
        {
            var productionData = new ProductionTraining();

            productionData.Slot = training.Slot;
            productionData.Grade = training.Grade;
            productionData.HeroID = training.HeroId;
            productionData.Point = training.Point;
            productionData.UsePoint = training.UsePoint;
            productionData.Status = training.Status;
            productionData.LockOpen = training.LockOpen;

            // Same deadline conversion as the update branch above, applied to the newly created
            // slot.
            if (training.RemainTime > 0)
            {
                productionData.RemainTime = training.RemainTime + TimeManager.realtimeSinceStartup;
            }
            else
            {
                productionData.RemainTime = training.RemainTime;
            }
            productionData.ProductTime = training.ProductionTime;

            trainingProductionDic.Add(training.Slot, productionData);
        }
    }

    /// <summary>
    /// Builds one exchange group from the parallel arrays Vnum, Cnt, Coin and Reward, where index i
    /// of each array describes one exchange entry, and files it under ExchangeType. The group is
    /// added with Add rather than the indexer, so a repeated ExchangeType is never merged into the
    /// existing group; with a standard Dictionary a duplicate key throws.
    /// </summary>
    public void SetCoinExchangeInfo(SvrCoinExchange coinExchange)
    {
        CoinExchangeElement coinExchangeElement = new CoinExchangeElement();

        coinExchangeElement.ExchangeCoin = coinExchange.ExchangeCoin;
        coinExchangeElement.ChargeCount = coinExchange.ChargeCount;

        for (int i = 0; i < coinExchange.Vnum.Count; i++)
        {
            CoinExchangeData data = new CoinExchangeData();

            data.Vnum = coinExchange.Vnum[i];
            data.Cnt = coinExchange.Cnt[i];
            data.Coin = coinExchange.Coin[i];
            data.Reward = coinExchange.Reward[i];

            coinExchangeElement.exchangeDataList.Add(data);
        }

        coinExchangeDic.Add(coinExchange.ExchangeType, coinExchangeElement);
    }

    /// <summary>
    /// Only achievements already present in achievementElementDic are updated; an unknown Vnum is
    /// ignored without error. Count goes to iValue, Step to iRewardStep and Reward to bReward.
    /// </summary>
    public void SetAchievementInfo(SvrAchievement achievement)
    {
        if (m_protoDataMgr.achievementElementDic.ContainsKey(achievement.Vnum))
        {
            m_protoDataMgr.achievementElementDic[achievement.Vnum].iValue = achievement.Count;
            m_protoDataMgr.achievementElementDic[achievement.Vnum].iRewardStep = achievement.Step;
            m_protoDataMgr.achievementElementDic[achievement.Vnum].bReward = achievement.Reward;
        }
    }

    /// <summary>
    /// Copies Count into iValue for a quest that is already known; messages for unknown quest vnums
    /// are dropped.
    /// </summary>
    public void SetQuestInfo(SvrQuest quest)
    {
        if (m_protoDataMgr.questElementDic.ContainsKey(quest.Vnum))
        {
            m_protoDataMgr.questElementDic[quest.Vnum].iValue = quest.Count;
        }
    }

    /// <summary>
    /// When bFirst is true, which is the default, the dungeon's remaining time becomes a deadline:
    /// 120 received at clock 400 stores 520. With bFirst false the method changes nothing, so the
    /// deadline already stored is kept.
    /// </summary>
    public void SetDungeonInfo(SvrDungeon dungeon, bool bFirst = true)
    {
        if (m_protoDataMgr.dungeonElementDic.ContainsKey(dungeon.Map))
        {
            if (bFirst)
                m_protoDataMgr.dungeonElementDic[dungeon.Map].remainTime = dungeon.DungeonRemainTime + TimeManager.realtimeSinceStartup;
        }
    }

    /// <summary>
    /// enterTime and ClearStep are refreshed on every call, while remainTime is replaced only when
    /// bFirst is true. For example, AbyssEnterTime 60 received at clock 500 stores 560. Maps that
    /// are not in abyssElementDic are ignored.
    /// </summary>
    public void SetAbyssInfo(SvrAbyss abyss, bool bFirst = true)
    {
        if (m_protoDataMgr.abyssElementDic.ContainsKey(abyss.Map))
        {
            m_protoDataMgr.abyssElementDic[abyss.Map].enterTime = abyss.AbyssEnterTime + TimeManager.realtimeSinceStartup;
            if (bFirst)
                m_protoDataMgr.abyssElementDic[abyss.Map].remainTime = abyss.AbyssRemainTime + TimeManager.realtimeSinceStartup;
            m_protoDataMgr.abyssElementDic[abyss.Map].ClearStep = abyss.ClearStep;
        }
    }

    /// <summary>
    /// Each server stage record updates the client StageElement returned by GetStageElement in
    /// place. The map is read with the indexer and is not checked with ContainsKey first, so every
    /// Map in the message must already exist in adventureElementDic.
    /// </summary>
    public void SetAdventrueInfo(DicAdventure adventure)
    {
        List<SvrAdventure> stageList = new List<SvrAdventure>(adventure.stageInfo.Values);

        for (int i = 0; i < stageList.Count; i++)
        {
            SvrAdventure serStageInfo = stageList[i];

            StageElement clientStageInfo = s_Instance.m_protoDataMgr.adventureElementDic[serStageInfo.Map].GetStageElement(serStageInfo.Stage);
            clientStageInfo.TotalCnt = serStageInfo.TotalCount;
            clientStageInfo.ChallengeCount = serStageInfo.Count;
            clientStageInfo.ClearStar = serStageInfo.Star;
            clientStageInfo.ClearCount = serStageInfo.ClearCount;
            clientStageInfo.ChargeCnt = serStageInfo.ChargeCount;
        }
    }

    /// <summary>
    /// Same update pattern as the adventure setter, against treasureElementDic. Here Reward sets
    /// NeedGetReward, and there are no challenge or charge counts.
    /// </summary>
    public void SetTreasureInfo(DicTreasure treasure)
    {
        List<SvrTreasure> stageList = new List<SvrTreasure>(treasure.stageInfo.Values);

        for (int i = 0; i < stageList.Count; i++)
        {
            SvrTreasure serStageInfo = stageList[i];

            StageElement clientStageInfo = s_Instance.m_protoDataMgr.treasureElementDic[serStageInfo.Map].GetStageElement(serStageInfo.Stage);
            clientStageInfo.TotalCnt = serStageInfo.TotalCount;
            clientStageInfo.ClearStar = serStageInfo.Star;
            clientStageInfo.ClearCount = serStageInfo.ClearCount;
            clientStageInfo.NeedGetReward = serStageInfo.Reward;
        }
    }
    /// <summary>
    /// Same pattern as the treasure setter, applied to pointExchangeElementDic.
    /// </summary>
    public void SetPointExchangeInfo(DicPointExchange pointExchange)
    {
        List<SvrPointExchange> stageList = new List<SvrPointExchange>(pointExchange.stageInfo.Values);

        for (int i = 0; i < stageList.Count; i++)
        {
            SvrPointExchange serStageInfo = stageList[i];

            StageElement clientStageInfo = s_Instance.m_protoDataMgr.pointExchangeElementDic[serStageInfo.Map].GetStageElement(serStageInfo.Stage);
            clientStageInfo.TotalCnt = serStageInfo.TotalCount;
            clientStageInfo.ClearStar = serStageInfo.Star;
            clientStageInfo.ClearCount = serStageInfo.ClearCount;
            clientStageInfo.NeedGetReward = serStageInfo.Reward;
        }
    }

    /// <summary>
    /// Stage numbers in the message are 1-based, so Stage 1 reads stageElement[0]. The HP list is
    /// emptied first and refilled at the end, so afterwards it holds exactly the values in MonHp.
    /// </summary>
    public void SetHeroStoryInfo(SvrHeroStory storyInfo)
    {
        StageElement stageInfo = s_Instance.m_protoDataMgr.heroStoryElementDic[4001].stageElement[storyInfo.Stage - 1];
        stageInfo.ClearCount = storyInfo.ClearCount;
        stageInfo.NeedGetReward = storyInfo.Reward;
        stageInfo.HeroStoryMonsterHpList.Clear();

        if (m_protoDataMgr.heroStoryMonsterElementDic.ContainsKey(storyInfo.GroupNo))
        {
            // When the monster group is known, round 0 takes the group's enemy ids, and the level
            // and grade lists are rebuilt with one entry per enemy.
            stageInfo.roundElement[0].EnemyIDList = m_protoDataMgr.heroStoryMonsterElementDic[storyInfo.GroupNo].EnemyIDList;
            stageInfo.roundElement[0].EnemyLevelList.Clear();
            stageInfo.roundElement[0].EnemyGradeList.Clear();
            for (int i = 0; i < stageInfo.roundElement[0].EnemyIDList.Count; i++)
            {
                // Enemy level is the lord level plus the stage reward level, capped at
                // Const.c_iMaxLordLevel. Grade then follows from bands: 1 to 19 gives 1, 20 to 30
                // gives 2, 31 to 45 gives 3, 46 to 60 gives 4, 61 to 79 gives 5, and anything else
                // gives 6, including 80 and above or values below 1. For example, lord level 40
                // plus reward level 10 gives 50, which falls in grade 4.
                int iCurrentPc = storyInfo.LordLevel + stageInfo.herostoryReward.Level;
                if (iCurrentPc > Const.c_iMaxLordLevel)
                    iCurrentPc = Const.c_iMaxLordLevel;
                stageInfo.roundElement[0].EnemyLevelList.Add(iCurrentPc);
                if (iCurrentPc >= 1 && iCurrentPc <= 19)
                {
                    stageInfo.roundElement[0].EnemyGradeList.Add(1);
                }
                else if (iCurrentPc >= 20 && iCurrentPc <= 30)
                {
                    stageInfo.roundElement[0].EnemyGradeList.Add(2);
                }
                else if (iCurrentPc >= 31 && iCurrentPc <= 45)
                {
                    stageInfo.roundElement[0].EnemyGradeList.Add(3);
                }
                else if (iCurrentPc >= 46 && iCurrentPc <= 60)
                {
                    stageInfo.roundElement[0].EnemyGradeList.Add(4);
                }
                else if (iCurrentPc >= 61 && iCurrentPc <= 79)
                {
                    stageInfo.roundElement[0].EnemyGradeList.Add(5);
                }
                else
                {
                    stageInfo.roundElement[0].EnemyGradeList.Add(6);
                }
                stageInfo.roundElement[0].EnemyBigList.Add(1f);
                stageInfo.roundElement[0].EnemyHpList.Add(1f);
            }
            // Stage name ids and the icon come from the monster group. The icon is taken from its
            // HeroIcon.
            stageInfo.StageName = m_protoDataMgr.heroStoryMonsterElementDic[storyInfo.GroupNo].StageName;
            stageInfo.StageNameID = m_protoDataMgr.heroStoryMonsterElementDic[storyInfo.GroupNo].StageNameID;
            stageInfo.StageDescID = m_protoDataMgr.heroStoryMonsterElementDic[storyInfo.GroupNo].StageDescID;
            stageInfo.StageIcon = m_protoDataMgr.heroStoryMonsterElementDic[storyInfo.GroupNo].HeroIcon;
        }

        // GroupNo and the monster HP values are written even when the group is missing from
        // heroStoryMonsterElementDic; only the enemy setup above depends on that lookup.
        stageInfo.GroupNo = storyInfo.GroupNo;
        for (int i = 0; i < storyInfo.MonHp.Count; i++)
        {
            stageInfo.HeroStoryMonsterHpList.Add(storyInfo.MonHp[i]);
        }
    }

    /// <summary>
    /// Copies the package purchase state and turns StartPackRemainTime into a deadline the same way
    /// as the other remaining times.
    /// </summary>
    public void SetPackageShop(SvrPackageShop pack)
    {
        m_PackageShop.SeedPackBuyCount = pack.SeedPackBuyCount;
        m_PackageShop.SeedPackDay = pack.SeedPackDay;
        m_PackageShop.StartPackBuy = pack.StartPackBuy;
        m_PackageShop.StartPackRemainTime = pack.StartPackRemainTime + TimeManager.realtimeSinceStartup;
        m_PackageShop.Growth1thPackBuy = pack.Growth1thPackBuy;
        m_PackageShop.Growth2thPackBuy = pack.Growth2thPackBuy;
        m_PackageShop.LevelPackBuyStep = pack.LevelPackBuyStep;
        m_PackageShop.GrowthPackBuyCount = pack.GrowthPackBuyCount;
        m_PackageShop.PackCountIdxList = pack.PackageCountIdx;
        m_PackageShop.PackBuyCountList = pack.PackageBuyCount;

        // Brings the count index of each package in line with the package definitions. Package No
        // is 1-based: package 3 uses list position 2. If its stored index is 2 and the
        // definition's CntIdx is now 3, position 2 becomes 3 and its buy count is reset to 0. Both
        // lists therefore need at least as many entries as the largest No.
        if (RootSingleTone.s_Instance != null)
        {
            List<ProtoPackageList> protoPackageList = new List<ProtoPackageList>(RootSingleTone.s_Instance.packageList);
            for (int i = 0; i < protoPackageList.Count; i++)
            {
                ProtoPackageList protoData = protoPackageList[i];
                if (m_PackageShop.PackCountIdxList[protoData.No - 1] != protoData.CntIdx)
                {
                    m_PackageShop.PackCountIdxList[protoData.No - 1] = protoData.CntIdx;
                    m_PackageShop.PackBuyCountList[protoData.No - 1] = 0;
                }
            }
        }
    }

    /// <summary>
    /// Copies the event shop state. BeginnerRemainTime becomes a deadline, and the box item lists
    /// are assigned as received.
    /// </summary>
    public void SetEventShop(SvrEventShop eventShop)
    {
        m_EventShop.BeginnerBuy = eventShop.BeginnerBuy;
        m_EventShop.BeginnerRemainTime = eventShop.BeginnerRemainTime + TimeManager.realtimeSinceStartup;
        m_EventShop.BonusBuyCount = eventShop.BonusBuyCount;
        m_EventShop.BoxItemIdList = eventShop.BoxItemId;
        m_EventShop.BoxItemCountList = eventShop.BoxItemCount;
    }

    /// <summary>
    /// m_iTrophyShopFirstBuy holds one bit per trophy shop entry, set once that entry has been
    /// bought: true while the next purchase of entry idx is its first.
    /// </summary>
    public bool IsTrophyShopFirstBuy(int idx)
    {
        // Worked case: with a mask of 5 (bits 0 and 2 set), idx 1 tests 5 & 2 = 0, so it returns
        // true, while idx 2 tests 5 & 4 = 4 and returns false. 1 << idx is an int shift, and C#
        // masks the shift count to five bits, so idx must stay in 0..31; idx 32 would test the
        // same bit as idx 0.
        return (m_iTrophyShopFirstBuy & (1 << idx)) == 0;
    }

    /// <summary>
    /// Records that trophy shop entry idx has had its first purchase.
    /// </summary>
    public void SetTrophyShopFirstBuy(int idx)
    {
        // Setting a bit that is already set changes nothing, so repeated calls for the same idx
        // are harmless. The same 0..31 range applies as for IsTrophyShopFirstBuy.
        m_iTrophyShopFirstBuy |= 1 << idx;
    }

    /// <summary>
    /// Records the first purchase of gem product idx in m_iGemFirstBuy, one bit per product.
    /// </summary>
    public void SetGemFirstBuy(int idx)
    {
        // One bit per product, OR-ed in so repeats have no further effect; idx must be in 0..31.
        // SetLordInfo overwrites the whole mask with the server value.
        m_iGemFirstBuy |= 1 << idx;
    }

    /// <summary>
    /// Opens the shop on its package page and asks to confirm buying package idx: Special
    /// packages are shop box 0, the others box 1 (ShopMenu.BuyShop).
    /// </summary>
    public void BuyPackage(PackageType packageType, byte idx)
    {
        UIManager.s_Instance.ShowMenu(MENUNAME_E.ShopMenu);
        UIManager.s_Instance.m_ShopMenu.shopType = ShopType.Package;
        UIManager.s_Instance.m_ShopMenu.SettingMenu();
        UIManager.s_Instance.m_ShopMenu.BuyConfirm(ShopType.Package, packageType == PackageType.Special ? 0 : 1, idx);
    }

    /// <summary>
    /// Resets progress for every known achievement: key 1 gets iValue 1, every other key gets 0,
    /// and every iRewardStep becomes 0. bReward is left unchanged. The pending notice list is
    /// emptied as well.
    /// </summary>
    public void InitAchievement()
    {
        List<int> achKeyList = new List<int>(m_protoDataMgr.achievementElementDic.Keys);
        for (int i = 0; i < achKeyList.Count; i++)
        {
            if (achKeyList[i] == 1)
            {
                m_protoDataMgr.achievementElementDic[achKeyList[i]].iValue = 1;
            }
            else
            {
                m_protoDataMgr.achievementElementDic[achKeyList[i]].iValue = 0;
            }
            m_protoDataMgr.achievementElementDic[achKeyList[i]].iRewardStep = 0;
        }

        achievementNoticeList.Clear();
    }

    /// <summary>
    /// Full reload of the lord from a LordInfo message. Scalar fields are set first, then the
    /// shops, then banner pruning and the achievement reset. After that the item inventory and
    /// equipment are rebuilt, the Sync methods run, and the party data is adopted last.
    /// </summary>
    public void SetLordInfo(LordInfo lordInfo)
    {
        m_Id = lordInfo.Id;
        m_playerName = lordInfo.PlayerName;
        m_iLordLevel = lordInfo.LordLevel;
        m_iLordExp = lordInfo.LordExp;
        m_iGem = lordInfo.Gem;
        m_iGold = lordInfo.Gold;
        m_iFriendShip = lordInfo.FriendShip;
        mi_iEventCoin = lordInfo.EventCoin;
        mi_iShoesTicket = lordInfo.ShoesTicket;
        m_iLordIcon = lordInfo.LordIcon;
        m_iCoinExchangeCnt = lordInfo.CoinExchangeCnt;
        m_iBlackStoneExchangeCnt = lordInfo.BlackStoneExchangeCnt;
        m_iSkillGemExchangeCnt = lordInfo.SkillGemExchangeCnt;
        // Both summon buy times become deadlines on the client clock.
        m_fSummonBuyTime1 = lordInfo.SummonBuyTime1 + TimeManager.realtimeSinceStartup;
        m_fSummonBuyTime5 = lordInfo.SummonBuyTime5 + TimeManager.realtimeSinceStartup;
        m_iGoldBuyCount5 = lordInfo.GoldBuyCount5;
        m_iShoesBuyCount5 = lordInfo.ShoesBuyCount5;
        m_iHeroStoryTicket = lordInfo.HeroStoryTicket;
        m_iHeroStoryResetCnt = lordInfo.HeroStoryResetCnt;
        m_iHeroStoryPage = lordInfo.HeroStoryPage;
        m_iHeroStorySubPage = lordInfo.HeroStorySubPage;
        m_iAbyssTicket = lordInfo.AbyssTicket;
        m_iGemBagCount = lordInfo.GemBagCount;
        m_tutoClear = lordInfo.Tuto;
        m_heroStoryTutoClear = lordInfo.HeroStoryTuto;
        m_abyssTutoClear = lordInfo.AbyssTuto;
        m_ArenaResetCnt = lordInfo.ArenaResetCnt;
        m_AttendReward = lordInfo.AttendReward;
        m_AttendCount = lordInfo.AttendCount;
        m_AttendMonth = lordInfo.AttendMonth;
        m_BeginnerLoginReward = lordInfo.BeginnerLoginReward;
        m_BeginnerLoginCount = lordInfo.BeginnerLoginCount;
        m_ShopMainHero = lordInfo.ShopMainHero;
        m_iAchievementScore = lordInfo.AchievementScore;
        // The first-buy bitmasks are replaced wholesale from the server, dropping any bits set
        // locally through SetGemFirstBuy or SetTrophyShopFirstBuy.
        m_iGemFirstBuy = lordInfo.GemFirstBuy;
        m_iTrophyShopItem1Count = lordInfo.TrophyShopItem1Count;
        // Unlike the summon times above, the trophy buy times are stored as received, without
        // adding realtimeSinceStartup.
        m_fTrophyBuyTime3 = lordInfo.TrophyBuyTime3;
        m_fTrophyBuyTime4 = lordInfo.TrophyBuyTime4;
        m_iTrophyShoesBagCount = lordInfo.TrophyShoesBagCount;
        m_iTrophyShopFirstBuy = lordInfo.TrophyShopFirstBuy;
        m_fTrophyBuyTime5 = lordInfo.TrophyBuyTime5;

        m_iAdventureHeroStep = lordInfo.AdventureHeroStep;
        m_iAdventureCrownRewardRecv1 = lordInfo.AdventureCrownRewardRecv1;
        m_iAdventureCrownRewardRecv2 = lordInfo.AdventureCrownRewardRecv2;
        m_iAdventureCrownRewardRecv3 = lordInfo.AdventureCrownRewardRecv3;
        m_iAdventureActCrownRewardRecv1 = lordInfo.AdventureActCrownRewardRecv1;
        m_iAdventureActCrownRewardRecv2 = lordInfo.AdventureActCrownRewardRecv2;
        m_iAdventureActCrownRewardRecv3 = lordInfo.AdventureActCrownRewardRecv3;

        m_iBlueIslandTicket = lordInfo.BlueIslandTicket;
        m_iRedIslandTicket = lordInfo.RedIslandTicket;

        SetPackageShop(lordInfo.PackageShop);
        SetEventShop(lordInfo.EventShop);

        m_iEventType = lordInfo.EventType;
        isResetMarathon = lordInfo.ResetMarathon;

        m_iQuestStep = lordInfo.QuestStep;
        m_iAgeType = lordInfo.AgeType;

        m_iTotalPurchase = lordInfo.TotalPurchase;

        // Expired banner keys in PlayerPrefs are pruned every time the lord is loaded.
        DelBannerKey();

        // Achievement values are reset so that nothing from an earlier load carries over into this
        // one.
        InitAchievement();

        // The item inventory is emptied and refilled through SetInvenItem. A null itemInven leaves
        // it empty.
        itemInven.Clear();
        if (lordInfo.itemInven != null)
        {
            foreach (KeyValuePair<int, SvrItemInven> pair in lordInfo.itemInven)
            {
                SetInvenItem(pair.Key, pair.Value.Cnt);
            }
        }

        // Only heroes already in baseObjDic are looked up. Their int keys are cast to short to
        // match the key type of equipedInven. A hero missing from equipedInven keeps whatever
        // equipment it had before.
        if (lordInfo.equipedInven != null)
        {
            List<int> keyList = new List<int>(baseObjDic.Keys);
            for (int i = 0; i < keyList.Count; i++)
            {
                if (lordInfo.equipedInven.ContainsKey((short)keyList[i]))
                {
                    SetHeroEquip(lordInfo.equipedInven[(short)keyList[i]].equipInfo, (short)keyList[i]);
                }
            }
        }

        SyncBlackStoneFromServer(lordInfo);
        SyncSkillGemFromServer(lordInfo);

        SyncAbyssFromServer(lordInfo);

        SyncDungeonGoldFromServer(lordInfo);
        SyncDungeonGiantFromServer(lordInfo);
        SyncDungeonWeekFromServer(lordInfo);

        // Party data is adopted only when IsTutorial(0) is false. partyDic is assigned the
        // message's partyInven, so later party edits act on that same object.
        if (lordInfo.partyInven != null)
        {
            if (IsTutorial(0) == false)
            {
                partyDic = lordInfo.partyInven;
                // The main-menu characters come from slot key 0 of the party under
                // eStageType.None. Count > 0 only shows that some slot exists.
                if (lordInfo.partyInven.ContainsKey((byte)eStageType.None) && lordInfo.partyInven[(byte)eStageType.None].partyInfo.Count > 0)
                {
                    for (int i = 0; i < lordInfo.partyInven[(byte)eStageType.None].partyInfo[0].HeroId.Count; i++)
                    {
                        // Indices 6 and above are skipped, so at most six main characters are
                        // written. Entries of m_mainCharVnum beyond the party's length keep their
                        // previous values.
                        if (i >= 6)
                        {
                            continue;
                        }

                        m_mainCharVnum[i] = lordInfo.partyInven[(byte)eStageType.None].partyInfo[0].HeroId[i];
                    }
                }
            }
        }
    }

    /// <summary>
    /// Deletes PlayerPrefs banner keys whose stored value is empty or whose stored date has passed.
    /// Each value is parsed with Convert.ToDateTime under the current culture and compared with
    /// DateTime.Now. A key is deleted only when now is strictly later; a value that cannot be
    /// parsed makes Convert.ToDateTime throw a FormatException.
    /// </summary>
    public void DelBannerKey()
    {
        //NPackage
        if (RootSingleTone.s_Instance != null)
        {
            // One key per package index, from BannerPackage0 up to the package count minus one.
            // With three packages only BannerPackage0 to BannerPackage2 are visited.
            for (int i = 0; i < RootSingleTone.s_Instance.packageList.Count; ++i)
            {
                if (PlayerPrefsMgr.HasKey("BannerPackage" + i))
                {
                    string banner = PlayerPrefsMgr.LoadValueString("BannerPackage" + i, string.Empty);
                    if (string.IsNullOrEmpty(banner))
                    {
                        PlayerPrefsMgr.DeleteKey("BannerPackage" + i);
                    }
                    else
                    {
                        DateTime preTime = Convert.ToDateTime(banner);
                        if (DateTime.Now > preTime)
                        {
                            PlayerPrefsMgr.DeleteKey("BannerPackage" + i);
                        }
                    }
                }
            }
        }

        //성장팩
        if (PlayerPrefsMgr.HasKey("BannerGrowthPack"))
        {
            string banner1 = PlayerPrefsMgr.LoadValueString("BannerGrowthPack", string.Empty);
            if (string.IsNullOrEmpty(banner1))
            {
                PlayerPrefsMgr.DeleteKey("BannerGrowthPack");
            }
            else
            {
                DateTime preTime = Convert.ToDateTime(banner1);
                if (DateTime.Now > preTime)
                {
                    PlayerPrefsMgr.DeleteKey("BannerGrowthPack");
                }
            }
        }

        //초보자팩
        if (PlayerPrefsMgr.HasKey("BannerStartPack"))
        {
            string banner2 = PlayerPrefsMgr.LoadValueString("BannerStartPack", string.Empty);
            if (string.IsNullOrEmpty(banner2))
            {
                PlayerPrefsMgr.DeleteKey("BannerStartPack");
            }
            else
            {
                DateTime preTime = Convert.ToDateTime(banner2);
                if (DateTime.Now > preTime)
                {
                    PlayerPrefsMgr.DeleteKey("BannerStartPack");
                }
            }
        }

        //성장팩1차
        if (PlayerPrefsMgr.HasKey("BannerGrowth1thPack"))
        {
            string banner3 = PlayerPrefsMgr.LoadValueString("BannerGrowth1thPack", string.Empty);
            if (string.IsNullOrEmpty(banner3))
            {
                PlayerPrefsMgr.DeleteKey("BannerGrowth1thPack");
            }
            else
            {
                DateTime preTime = Convert.ToDateTime(banner3);
                if (DateTime.Now > preTime)
                {
                    PlayerPrefsMgr.DeleteKey("BannerGrowth1thPack");
                }
            }
        }

        //성장팩2차
        if (PlayerPrefsMgr.HasKey("BannerGrowth2thPack"))
        {
            string banner4 = PlayerPrefsMgr.LoadValueString("BannerGrowth2thPack", string.Empty);
            if (string.IsNullOrEmpty(banner4))
            {
                PlayerPrefsMgr.DeleteKey("BannerGrowth2thPack");
            }
            else
            {
                DateTime preTime = Convert.ToDateTime(banner4);
                if (DateTime.Now > preTime)
                {
                    PlayerPrefsMgr.DeleteKey("BannerGrowth2thPack");
                }
            }
        }
    }

    /// <summary>
    /// Loads the hero ids of one stage party into m_heroVnum. Every path first zeroes the array. A
    /// matching slot then copies its ids in order and leaves trailing zeros: a length of 5 with
    /// party ids a, b, c gives a, b, c, 0, 0. The slot's HeroId count must not exceed
    /// m_heroVnum.Length.
    /// </summary>
    public void SetStageParty(byte stageType, byte slotNum = 0)
    {
        if (partyDic.ContainsKey(stageType))
        {
            for (int i = 0; i < m_heroVnum.Length; ++i)
            {
                m_heroVnum[i] = 0;
            }

            if (partyDic[stageType].partyInfo.ContainsKey(slotNum))
            {
                for (int i = 0; i < partyDic[stageType].partyInfo[slotNum].HeroId.Count; ++i)
                {
                    m_heroVnum[i] = partyDic[stageType].partyInfo[slotNum].HeroId[i];
                }
            }
            else
            {
                for (int i = 0; i < m_heroVnum.Length; ++i)
                {
                    m_heroVnum[i] = 0;
                }
            }
        }
        else
        {
            for (int i = 0; i < m_heroVnum.Length; ++i)
            {
                m_heroVnum[i] = 0;
            }
        }
    }

    /// <summary>
    /// Removes two hero vnums from every saved party by setting matching ids to 0. SvrParty objects
    /// are edited in place inside partyDic.
    /// </summary>
    public void DelStageParty(int vnum1, int vnum2)
    {
        List<short> tempList = new List<short>();
        List<byte> stageKeyList = new List<byte>(partyDic.Keys);
        for (int i = 0; i < stageKeyList.Count; i++)
        {
            DicParty partyInfo = partyDic[stageKeyList[i]];

            List<SvrParty> slotPartyList = new List<SvrParty>(partyInfo.partyInfo.Values);
            for (int j = 0; j < slotPartyList.Count; j++)
            {
                SvrParty party = slotPartyList[j];

                bool isChange = false;
                for (int k = 0; k < party.HeroId.Count; k++)
                {
                    if (party.HeroId[k] == vnum1 || party.HeroId[k] == vnum2)
                    {
                        party.HeroId[k] = 0;
                        isChange = true;
                    }
                }

                // For the main party (stage type None), any remaining ids are moved to the front.
                // For example, 5, 7, 9, 0 with 7 removed becomes 5, 9, 0, 0. The same order is
                // then mirrored into m_mainCharVnum, and CreateChar rebuilds the main-menu
                // characters.
                if (isChange && stageKeyList[i] == (byte)eStageType.None)
                {
                    for (int k = 0; k < party.HeroId.Count; k++)
                    {
                        if (party.HeroId[k] > 0)
                        {
                            tempList.Add(party.HeroId[k]);
                        }
                    }

                    for(int k = 0; k < party.HeroId.Count; k++)
                    {
                        if (tempList.Count > k)
                        {
                            party.HeroId[k] = tempList[k];
                        }
                        else
                        {
                            party.HeroId[k] = 0;
                        }
                    }

                    // Padding with zeros lets the copy below overwrite every slot of
                    // m_mainCharVnum, so a removed hero does not remain in a trailing position.
                    for(int k = tempList.Count; k < s_Instance.m_mainCharVnum.Length; k++)
                    {
                        tempList.Add(0);
                    }

                    for (int k = 0; k < tempList.Count; k++)
                    {
                        s_Instance.m_mainCharVnum[k] = tempList[k];
                    }

                    MainMenuCharManager.sInstance.CreateChar();
                }
            }
        }
    }

    public void DelParty(byte stageType)
    {
        if (partyDic.ContainsKey(stageType))
        {
            partyDic.Remove(stageType);
        }
    }

    /// <summary>
    /// Returns the first stage type whose party contains vnum. The main party, the multi, PVP and
    /// revenge types, and key 13 are never searched. Which match comes first follows partyDic's key
    /// enumeration order. When nothing matches, the result is eStageType.None.
    /// </summary>
    public eStageType FindStageParty(int vnum)
    {
        eStageType stageType = eStageType.None;

        List<byte> stageKeyList = new List<byte>(partyDic.Keys);
        for (int i = 0; i < stageKeyList.Count; i++)
        {
            if (stageKeyList[i] == (byte)eStageType.None)
            {
                continue;
            }

            if (stageKeyList[i] == (byte)eStageType.MULTI || stageKeyList[i] == (byte)eStageType.MULTIDEFENDPVP || stageKeyList[i] == (byte)eStageType.MULTIATTACKPVP
                || stageKeyList[i] == (byte)eStageType.MULTIDEFENDREVENGE || stageKeyList[i] == (byte)eStageType.MULTIATTACKREVENGE || stageKeyList[i] == 13)
            {
                continue;
            }

            DicParty partyInfo = partyDic[stageKeyList[i]];

            List<SvrParty> slotPartyList = new List<SvrParty>(partyInfo.partyInfo.Values);
            for (int j = 0; j < slotPartyList.Count; j++)
            {
                SvrParty party = slotPartyList[j];

                for (int k = 0; k < party.HeroId.Count; k++)
                {
                    if (party.HeroId[k] == vnum)
                    {
                        return (eStageType)stageKeyList[i];
                    }
                }
            }
        }

        return stageType;
    }

    /// <summary>
    /// Stores the party under its StageType and Slot. Both branches for an existing stage store it
    /// under party.Slot, and a stage type with no entry yet gets a new DicParty holding just this
    /// slot.
    /// </summary>
    public void SetBattleParty(SvrParty party)
    {
        if (partyDic.ContainsKey(party.StageType))
        {
            if (partyDic[party.StageType].partyInfo.Count > 0)
            {
                partyDic[party.StageType].partyInfo[party.Slot] = party;
            }
            else
            {
                partyDic[party.StageType].partyInfo.Add(party.Slot, party);
            }
        }
        else
        {
            DicParty temp = new DicParty();
            temp.partyInfo.Add(party.Slot, party);
            partyDic.Add(party.StageType, temp);
        }
    }

    /// <summary>
    /// When no previous menu is recorded, mb_setSaveData is turned off. Otherwise it is turned on,
    /// and when the previous menu was HeroSelectCanvas or HeroPlaceMenu the last material item vnum
    /// is also reset to 0.
    /// </summary>
    public void SetNavigationStage()
    {
        if (s_Instance.m_SaveMenuInfo.m_BeforeMenu == MENUNAME_E.NONE)
        {
            s_Instance.m_SaveMenuInfo.mb_setSaveData = false;
        }
        else
        {
            if (s_Instance.m_SaveMenuInfo.m_BeforeMenu == MENUNAME_E.HeroSelectCanvas
                || s_Instance.m_SaveMenuInfo.m_BeforeMenu == MENUNAME_E.HeroPlaceMenu)
            {
                s_Instance.m_SaveMenuInfo.mi_LastMaterialItemVnum = 0;
            }

            s_Instance.m_SaveMenuInfo.mb_setSaveData = true;
        }
    }

    /// <summary>
    /// Rebuilds the equipment of one hero from the server. A null inventory or a heroId of zero or
    /// less is ignored, and otherwise baseObjDic must contain the hero. Each part index from 0 up
    /// to eCharPartsType.MAX that is present in inven gets a new ProtoEquip in the same equipSlot
    /// index. Parts absent from inven keep their previous item.
    /// </summary>
    public void SetHeroEquip(Dictionary<byte, SvrEquipInven> inven, short heroId)
    {
        if (inven == null || heroId <= 0)
        {
            return;
        }

        BaseObj obj = baseObjDic[heroId];
        for (byte i = 0; i < (byte)eCharPartsType.MAX; ++i)
        {
            if (inven.ContainsKey(i))
            {
                ProtoEquip item = new ProtoEquip(inven[i].Vnum);
                if (inven[i] != null)
                {
                    item.equipExp = inven[i].Exp;
                    item.totalUpgrade = inven[i].TotalGrade;
                    // Options are copied index by index, so the new item's optionEquipInfo must be
                    // at least as long as the server list.
                    for(int k = 0; k < inven[i].optionEquipInfo.Count; ++k)
                    {
                        item.optionEquipInfo[k] = inven[i].optionEquipInfo[k];
                    }
                }
                item.SetUpdateEquipStat();
                item.EquipSlotKey = inven[i].EqSer;
                obj.equipSlot[(int)i] = item;
            }
        }
        // Hero stats are recomputed once, after all slots are replaced.
        obj.SetUpdateCharStat();
    }

    /// <summary>
    /// Rebuilds both soul stone collections from scratch. Stones whose Vnum is unknown are skipped.
    /// A sub option with an unknown id becomes eAbilityType.None with value 0, so the sub option
    /// positions stay aligned with the server list. Stones worn by a hero go into equipedSoulStone
    /// under that hero, and the rest go into soulStoneInven keyed by serial number.
    /// </summary>
    public void SetSoulStoneInfo(List<SvrSoulStone> soulStoneInfoList)
    {
        soulStoneInven.Clear();
        equipedSoulStone.Clear();

        for (int i = 0; i < soulStoneInfoList.Count; i++)
        {
            SvrSoulStone soulStone = soulStoneInfoList[i];

            if (m_protoDataMgr.soulStoneElementDic.ContainsKey(soulStone.Vnum) == false)
            {
                continue;
            }

            ProtoSoulStone info = new ProtoSoulStone(soulStone.Vnum, (int)soulStone.MainOptionID);
            info.slotKey = soulStone.SerNum;
            info.grade = soulStone.Grade;
            info.totalReinforce = soulStone.Reinforce;

            for (int j = 0; j < soulStone.SubOptionID.Count; j++)
            {
                if (m_protoDataMgr.soulStoneSubOptionDataElementDic.ContainsKey(soulStone.SubOptionID[j]))
                {
                    info.subOption[j].abilityType = m_protoDataMgr.soulStoneSubOptionDataElementDic[soulStone.SubOptionID[j]].AbilityType;
                    info.subOption[j].Value = soulStone.SubValue[j];
                }
                else
                {
                    info.subOption[j].abilityType = eAbilityType.None;
                    info.subOption[j].Value = 0;
                }
            }

            info.SetUpdateSoulStoneStat();

            // Equipped stones are keyed by the slot of their element data. A second stone for the
            // same hero and slot replaces the first, and the hero's stats are recomputed after
            // each equipped stone.
            if (soulStone.HeroId > 0)
            {
                if (equipedSoulStone.ContainsKey(soulStone.HeroId))
                {
                    if (equipedSoulStone[soulStone.HeroId].ContainsKey(info.soulStoneElement.SoulStoneSlot))
                    {
                        equipedSoulStone[soulStone.HeroId].Remove(info.soulStoneElement.SoulStoneSlot);
                    }

                    equipedSoulStone[soulStone.HeroId].Add(info.soulStoneElement.SoulStoneSlot, info);
                }
                else
                {
                    equipedSoulStone.Add(soulStone.HeroId, new SoulStoneElementDic());
                    equipedSoulStone[soulStone.HeroId].Add(info.soulStoneElement.SoulStoneSlot, info);
                }

                baseObjDic[soulStone.HeroId].SetUpdateCharStat();
            }
            else
            {
                soulStoneInven.Add(info.slotKey, info);
            }
        }
    }

    /// <summary>
    /// slotKey 0 means unequip: a new ProtoSoulStone built from the stone in that slot goes back
    /// into soulStoneInven under its own slotKey, and nothing happens when the hero or slot is
    /// absent. A nonzero slotKey moves that inventory stone into the slot. When the slot is
    /// occupied, its stone is removed from equipedSoulStone, and this method does not add it back
    /// to soulStoneInven.
    /// </summary>
    public void SetEquipedSoulStone(short heroId, long slot, long slotKey = 0)
    {
        if (slotKey == 0)
        {
            if (equipedSoulStone.ContainsKey(heroId) && equipedSoulStone[heroId].ContainsKey(slot))
            {
                ProtoSoulStone temp = new ProtoSoulStone(equipedSoulStone[heroId][slot]);
                equipedSoulStone[heroId].Remove(slot);
                soulStoneInven.Add(temp.slotKey, temp);
            }
        }
        else
        {
            if (equipedSoulStone.ContainsKey(heroId))
            {
                if (equipedSoulStone[heroId].ContainsKey(slot))
                {
                    equipedSoulStone[heroId].Remove(slot);
                    ProtoSoulStone temp = new ProtoSoulStone(soulStoneInven[slotKey]);
                    soulStoneInven.Remove(slotKey);
                    equipedSoulStone[heroId].Add(slot, temp);
                }
                else
                {
                    ProtoSoulStone temp = new ProtoSoulStone(soulStoneInven[slotKey]);
                    equipedSoulStone[heroId].Add(slot, temp);
                    s_Instance.soulStoneInven.Remove(slotKey);
                }
            }
            else
            {
                equipedSoulStone.Add(heroId, new SoulStoneElementDic());
                ProtoSoulStone temp = new ProtoSoulStone(soulStoneInven[slotKey]);
                equipedSoulStone[heroId].Add(slot, temp);
                s_Instance.soulStoneInven.Remove(slotKey);
            }
        }

        // Stats are recomputed on every path, so baseObjDic must contain heroId even when nothing
        // moved.
        baseObjDic[heroId].SetUpdateCharStat();
    }

    /// <summary>
    /// Copies the server hero record onto its BaseObj. A null record or a HeroId of zero or less is
    /// ignored, and otherwise baseObjDic must contain the hero.
    /// </summary>
    public void SetHerosInfo(HeroInfo heroInfo)
    {
        if (heroInfo == null || heroInfo.HeroId <= 0)
        {
            return;
        }

        BaseObj obj = baseObjDic[heroInfo.HeroId];
        obj.m_iGrade = heroInfo.HeroGrade;
        obj.m_iUpgrade = heroInfo.HeroUpGrade;
        obj.m_iHeroLevel = heroInfo.HeroLevel;
        obj.m_iHeroExp = heroInfo.HeroExp;
        obj.m_iAbsorption = heroInfo.Absorption;
        obj.m_iTranscendence = heroInfo.Transcendence;
        obj.m_iSoulStone = heroInfo.SoulStone;
        obj.m_iTranscendenceStone = heroInfo.TranscendenceStone;
        obj.m_iTraining = heroInfo.HeroTraining;
        obj.m_iTrainingPt = heroInfo.TrainingPt;

        obj.m_HeroStoryHp = heroInfo.HeroHp;
        obj.m_HeroStoryMp = heroInfo.HeroMp;

        // While IsTutorial(0) holds, hero 10004 has grade, upgrade and level forced to 0 and its
        // soul stone count set to 20, whatever the server sent.
        if (IsTutorial(0) && heroInfo.HeroId == 10004)
        {
            obj.m_iGrade = 0;
            obj.m_iUpgrade = 0;
            obj.m_iHeroLevel = 0;
            obj.m_iSoulStone = 20;
        }

        obj.skillSlot[0].m_iLevel = heroInfo.HeroSkill0;
        obj.skillSlot[1].m_iLevel = heroInfo.HeroSkill1;
        obj.skillSlot[2].m_iLevel = heroInfo.HeroSkill2;
        obj.skillSlot[3].m_iLevel = heroInfo.HeroSkill3;
        obj.skillSlot[4].m_iLevel = heroInfo.HeroSkill4;

        obj.mb_useGoldenIsland = heroInfo.UseGoldenIsland;

        // Stats are recomputed last, so they reflect the tutorial override and all five skill
        // levels.
        obj.SetUpdateCharStat();
    }
}
