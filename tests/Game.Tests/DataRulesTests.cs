/*
 * Checks game table and player data rules against the booted game, which the GameTest base starts
 * and resets around each test. Each test drives the shared EpicTales singleton or its ProtoDataMgr
 * tables directly and reads back stats, list orders, credited rewards, UI slot states or saved
 * settings. Tests that change shared state (gold, an inventory count, an achievement row, notices)
 * put it back at the end, because later tests read the same singleton.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// Rules on the game's tables and player data: hero stats with equipment, hero list orders, reward
/// slots by vnum kind, name and word checks, and the saved settings a new account drops.
/// </summary>
public class DataRulesTests : GameTest
{
    [Fact]
    public void HeroStatsGrowByLevelAndAddEquipmentFromGradeOne()
    {
        BaseObj hero = new BaseObj(14001);
        // Growth row 1 holds the per-level gain that the level-10 check multiplies.
        StatData grow = hero.heroElement.heroGrowData[1];
        hero.m_iGrade = 1;
        hero.m_iHeroLevel = 1;
        // At level 1 no growth applies, so the status equals the hero's initial data.
        Assert.Equal(hero.heroElement.heroInitData.AttackDamage, hero.heroStatus.AttackDamage, 3);
        hero.m_iHeroLevel = 10;
        float bare = hero.heroStatus.AttackDamage;
        float bareCrit = hero.heroStatus.CriticalChance;
        // Level 10 adds nine growth steps (level minus one) to the initial attack.
        Assert.Equal(hero.heroElement.heroInitData.AttackDamage + 9 * grow.AttackDamage, bare, 3);

        // Worn Blade (30101): attack 15 + 3 per reinforcement, critical 2; options 1 (attack +10)
        // and 4 (critical +2).
        ProtoEquip blade = new ProtoEquip(30101);
        // Three reinforcements at 3 each add 9 to the blade's base attack of 15.
        blade.totalUpgrade = 3;
        blade.optionEquipInfo[0] = 1;
        // Options sit in slots 0 and 2; slot 1 is left at its default.
        blade.optionEquipInfo[2] = 4;
        hero.equipSlot[0] = blade;
        hero.m_iHeroLevel = 10;
        // Expected attack is bare + 15 + 9 + 10 = bare + 34; expected critical is bareCrit + 2
        // from the blade and + 2 from option 4.
        Assert.Equal(bare + 15f + 9f + 10f, hero.heroStatus.AttackDamage, 3);
        Assert.Equal(bareCrit + 2f + 2f, hero.heroStatus.CriticalChance, 3);
        // The origin status keeps the equipment-free value, so the two statuses differ only by the
        // equipment.
        Assert.Equal(bare, hero.heroOriginStatus.AttackDamage, 3);

        // An unowned hero (grade 0) counts no equipment.
        hero.m_iGrade = 0;
        Assert.Equal(hero.heroOriginStatus.AttackDamage, hero.heroStatus.AttackDamage, 3);
    }

    /// <summary>The stage rows and rounds anywhere in the tables (every stage table: adventure, dungeon, abyss, hero story, islands, events).</summary>
    static IEnumerable<object> StageRows(object o)
    {
        // A stage or round is yielded and then still walked, so rounds nested inside a stage are
        // found too.
        if (o is StageElement || o is RoundElement)
            yield return o;
        // Walking stops at null, strings, primitives and engine objects.
        if (o == null || o is string || o.GetType().IsPrimitive || o is Object)
            yield break;
        // Dictionaries contribute their values; other collections contribute their items.
        IEnumerable items = o is IDictionary d ? d.Values : o as IEnumerable;
        // Other objects are walked through their public instance fields only when their type comes
        // from the tables' assembly; any other type yields nothing.
        IEnumerable<object> inner = items != null ? items.Cast<object>()
            : o.GetType().Assembly != typeof(ProtoDataMgr).Assembly ? Enumerable.Empty<object>()
            : o.GetType().GetFields(System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public).Select(f => f.GetValue(o));
        foreach (object child in inner)
            foreach (object row in StageRows(child))
                yield return row;
    }

    [Fact]
    public void EveryMonsterLevelTheStageTablesReachHasItsStatsRow()
    {
        ProtoDataMgr data = GameWorld.Data;
        // Only fields declared on ProtoDataMgr itself are searched.
        List<object> rows = typeof(ProtoDataMgr).GetFields().Where(f => f.DeclaringType == typeof(ProtoDataMgr))
            .SelectMany(f => StageRows(f.GetValue(data))).ToList();
        // Levels of zero or below are dropped before the lookup.
        HashSet<int> levels = new HashSet<int>(rows.OfType<RoundElement>().SelectMany(r => r.EnemyLevelList)
            .Concat(rows.OfType<StageElement>().SelectMany(s => s.ShowEnemyLevelList)).Where(l => l > 0));
        Assert.Contains(61, levels);   // the last round of act 7's last stage
        // A hero story stage's monsters stand at the lord's level plus the stage's, capped at the top lord level.
        foreach (StageElement stage in data.heroStoryElementDic.Values.SelectMany(a => a.stageElement))
            levels.UnionWith(Enumerable.Range(1 + stage.herostoryReward.Level, Const.c_iMaxLordLevel - stage.herostoryReward.Level).Select(l => System.Math.Min(l, Const.c_iMaxLordLevel)));
        // A golden island wave's monsters stand ten levels higher per depth, five depths.
        foreach (GoldenIslandElement island in data.goldenIslandElementDic.Values)
            levels.UnionWith(island.StartLvList.Concat(island.PointMobStartLvList).SelectMany(l => Enumerable.Range(1, 5).Select(depth => l + depth * 10)));

        // Missing levels are sorted so a failure lists them in order.
        Assert.Empty(levels.Where(l => !data.monsterElementDic.ContainsKey(l)).OrderBy(l => l));
    }

    [Fact]
    public void HeroListsPutOwnedHeroesFirstThenTheirKey()
    {
        using (Roster.Own(14001, 13001, 12001))
        {
            GameWorld.Tales.baseObjDic[14001].m_iHeroLevel = 5;
            GameWorld.Tales.baseObjDic[13001].m_iHeroLevel = 9;
            GameWorld.Tales.baseObjDic[12001].m_iHeroLevel = 5;

            // 13001 (level 9) comes first, then the level-5 tie between 12001 and 14001 broken by
            // key ascending, then every unowned hero by key ascending.
            GameWorld.Tales.SortSelectHeroBaseObjList(HeroSelectSort_E.Level);
            Assert.Equal(new[] { 13001, 12001, 14001, 10004, 11001, 14011, 14015, 14021, 15001, 15020, 15031 },
                GameWorld.Tales.mlst_BaseObj.Select(b => b.m_iVnum).ToArray());

            // The default order: rank, highest first.
            GameWorld.Tales.setGradeSortBaseObjList();
            Assert.Equal(new[] { 14001, 13001, 12001, 15001, 15020, 15031, 14011, 14015, 14021, 10004, 11001 },
                GameWorld.Tales.mlst_BaseObj.Select(b => b.m_iVnum).ToArray());
        }
    }

    [Fact]
    public void RewardsAreCreditedByKindAndDuplicateHeroesBecomeSoulStones()
    {
        EpicTales tales = GameWorld.Tales;
        int gold = tales.m_iGold;
        int items = tales.GetInvenItemCount(60101);
        using (Roster.Own())
        {
            // Rewards are queued and only take effect on SetApplyAddReward.
            tales.SetAddRewardItem(new SvrRewardItem(9999, 100));
            tales.SetAddRewardItem(new SvrRewardItem(9999, 50));        // merged with the 100
            tales.SetAddRewardItem(new SvrRewardItem(60101, 3));
            tales.SetAddRewardItem(new SvrRewardItem(14011, 0));        // a new hero, at least its start grade
            tales.SetApplyAddReward();
            // Gold rises by 100 + 50 = 150.
            Assert.Equal(gold + 150, tales.m_iGold);
            Assert.Equal(items + 3, tales.GetInvenItemCount(60101));
            BaseObj valka = tales.baseObjDic[14011];
            Assert.Equal(valka.heroElement.startGrade, valka.m_iGrade);
            Assert.Equal(1, valka.m_iHeroLevel);
            Assert.True(valka.heroStatus.AttackDamage > 0f);

            // The same hero at no higher grade pays out its grade's seeds; seeds add up as stones.
            int seeds = tales.GetRankEvolutionDic(valka.heroElement.heroRank)[valka.m_iGrade].Seed;
            Assert.True(seeds > 0);
            // A grade-1 copy of an owned hero, followed by five stones under the negative vnum.
            tales.SetAddRewardItem(new SvrRewardItem(14011, 1));
            tales.SetAddRewardItem(new SvrRewardItem(-14011, 5));
            tales.SetApplyAddReward();
            // The payout equals the grade's seeds plus the 5 stones, and the grade stays 1.
            Assert.Equal(seeds + 5, valka.m_iSoulStone);
            Assert.Equal(1, valka.m_iGrade);

            // An unowned hero's seeds are kept without making it owned.
            tales.SetAddRewardItem(new SvrRewardItem(-15001, 4));
            tales.SetApplyAddReward();
            // Seeds alone leave grade 0, so the hero stays unowned.
            Assert.Equal(0, tales.baseObjDic[15001].m_iGrade);
            Assert.Equal(4, tales.baseObjDic[15001].m_iSoulStone);
        }
        // Gold and the item count are shared singleton state and are put back for later tests.
        tales.m_iGold = gold;
        tales.itemInven[60101].Count = items;
    }

    [Fact]
    public void AchievementProgressIsCappedAndNotifiesOncePerGain()
    {
        EpicTales tales = GameWorld.Tales;
        AchievementElement mission = GameWorld.Data.achievementElementDic[2];    // every 5, 4 steps, up to 20
        int saved = mission.iValue;
        tales.achievementNoticeList.Clear();
        try
        {
            // Starting from 0 makes the threshold crossings predictable.
            mission.iValue = 0;
            tales.AchievementUpdate(2, 3);
            Assert.Equal(3, mission.iValue);
            // 3 has not reached the first step of 5.
            Assert.Empty(tales.achievementNoticeList);
            tales.AchievementUpdate(2, 4);                  // 7: crosses 5
            Assert.Equal(new[] { 2 }, tales.achievementNoticeList);
            tales.AchievementUpdate(2, 50);                 // capped at 20, crossing 10, 15, 20: one notice
            // 7 + 50 = 57 is cut to the cap of 20.
            Assert.Equal(20, mission.iValue);
            Assert.Equal(new[] { 2, 2 }, tales.achievementNoticeList);
            // A negative gain and an unknown id leave both the value and the notices as they were.
            tales.AchievementUpdate(2, -5);
            tales.AchievementUpdate(12345, 1);
            Assert.Equal(20, mission.iValue);
            Assert.Equal(2, tales.achievementNoticeList.Count);
        }
        finally
        {
            // The row belongs to the shared tables, so it is restored even when an assertion
            // fails.
            mission.iValue = saved;
            tales.achievementNoticeList.Clear();
        }
    }

    [Fact]
    public void RewardSlotShowsEachVnumByItsKind()
    {
        Image icon = NewUi<Image>("Icon"), frame = NewUi<Image>("Frame"), empty = NewUi<Image>("Empty");
        Image star = NewUi<Image>("Star"), seed = NewUi<Image>("Seed");
        Text count = NewUi<Text>("Count");

        // A hero shows its icon and grade star and hides the count.
        GameWorld.Tales.SetRewardSetting(icon, frame, empty, star, seed, count, 14001, 0);        // hero
        Assert.Same(GameWorld.Tales.getHeroIcon(100), icon.sprite);
        Assert.False(count.gameObject.activeSelf);
        Assert.True(star.gameObject.activeSelf);
        Assert.False(seed.gameObject.activeSelf);

        GameWorld.Tales.SetRewardSetting(icon, frame, empty, star, seed, count, -14001, 3);       // its seed
        // A negative vnum shows the same hero's icon with the seed mark and an "x" count.
        Assert.Same(GameWorld.Tales.getHeroIcon(100), icon.sprite);
        Assert.True(seed.gameObject.activeSelf);
        Assert.False(star.gameObject.activeSelf);
        Assert.Equal("x3", count.text);

        GameWorld.Tales.SetRewardSetting(icon, frame, empty, star, seed, count, 9999, 12345);     // gold
        // Gold uses a sprite named by its vnum, hides the frame and formats the count with
        // thousands separators.
        Assert.Equal("9999", icon.sprite.name);
        Assert.False(frame.gameObject.activeSelf);
        Assert.Equal("12,345", count.text);

        GameWorld.Tales.SetRewardSetting(icon, frame, empty, star, seed, count, 60101, 4);        // item
        Assert.Same(GameWorld.Tales.getItemIcon(101), icon.sprite);
        Assert.Equal("x4", count.text);

        GameWorld.Tales.SetRewardSetting(icon, frame, empty, star, seed, count, 70011, 2);        // soul stone
        // A soul stone hides the count and shows the star like a hero.
        Assert.Same(GameWorld.Tales.getSoulStoneIcon(11), icon.sprite);
        Assert.False(count.gameObject.activeSelf);
        Assert.True(star.gameObject.activeSelf);

        Assert.Equal(eItemKind.Equip, TYPE_COMMON.FindType(30101));
        Assert.Equal(eItemKind.Monster, TYPE_COMMON.FindType(3001));
        // A negative vnum or an unknown vnum has no kind here.
        Assert.Equal(eItemKind.None, TYPE_COMMON.FindType(-3001));
        Assert.Equal(eItemKind.None, TYPE_COMMON.FindType(77777));
    }

    static T NewUi<T>(string name) where T : Component
    {
        // Each call makes a new GameObject so the slot's parts are separate objects.
        return new GameObject(name).AddComponent<T>();
    }

    [Fact]
    public void LordNameIsCheckedForLengthLettersAndBannedWords()
    {
        ServerSelectManager select = new GameObject("ServerSelect").AddComponent<ServerSelectManager>();
        // Korean is set so the name checks run under Korean letter rules.
        Translation.s_Instance.m_LocalizationType = eLocalizationType.KOREAN_0;

        // An empty name gets message 6073.
        select.CreateUser(string.Empty);
        Assert.Equal(Translation.GetStr(6073), select.mt_ErrorMsg.text);
        Assert.Equal("Enter a name.", select.mt_ErrorMsg.text);
        // One letter and thirteen letters are both rejected with message 6074.
        foreach (string name in new[] { "a", "abcdefghijklm" })
        {
            select.CreateUser(name);
            Assert.Equal(Translation.GetStr(6074), select.mt_ErrorMsg.text);
        }
        // These inputs contain a space, punctuation, kana under Korean rules, a banned word in
        // mixed case inside other letters, and a banned word with digits; each gets message 6075.
        foreach (string name in new[] { "ab cd", "hero!", "ゆうしゃ", "xAdMinx", "Blast99" })
        {
            // The message is cleared first, so each assertion sees only this call's result.
            select.mt_ErrorMsg.text = string.Empty;
            select.CreateUser(name);
            Assert.Equal(Translation.GetStr(6075), select.mt_ErrorMsg.text);
        }

        // Kana pass in Japanese, Hangul in Korean; chat text gets the banned words masked.
        Assert.False(NameChecker.HasSpecialChar("ゆうしゃ", (int)eLocalizationType.JAPANESE_JP_2));
        Assert.False(NameChecker.HasSpecialChar("용사12", (int)eLocalizationType.KOREAN_0));
        // Each banned word, matched regardless of case, becomes one asterisk per letter: five for
        // "BLAST" and six for "darnit".
        Assert.Equal("What a *****, ******!", GameWorld.Tales.slang.filter("What a BLAST, darnit!"));
    }

    [Fact]
    public void NewAccountDropsItsSavedSettingsButKeepsTheDevicesOwn()
    {
        PlayerPrefsMgr.SaveValue("AutoBattle", 1);
        PlayerPrefsMgr.SaveValue("SelectTab", "heroes");
        // This key is written straight to PlayerPrefs rather than through PlayerPrefsMgr.
        PlayerPrefs.SetInt("BgmSound", 0);
        PlayerPrefs.Save();

        // With false, PlayerPrefsMgr's keys go, but the directly written BgmSound keeps its 0.
        PlayerPrefsMgr.DeleteAll(false);
        Assert.False(PlayerPrefsMgr.HasKey("AutoBattle"));
        Assert.False(PlayerPrefsMgr.HasKey("SelectTab"));
        Assert.Equal(0, PlayerPrefs.GetInt("BgmSound", 1));

        // Deleting the account clears the device's settings too.
        PlayerPrefsMgr.DeleteAll(true);
        Assert.False(PlayerPrefs.HasKey("BgmSound"));
    }
}
