using System.Globalization;
using Xunit;

/// <summary>Boss fight jobs: the event boss raid and the blue island's guild boss raid.</summary>
[Collection(JobWorld.Collection + ".Boss")]
public class JobsBossTests
{
    readonly JobWorld w;

    public JobsBossTests(JobWorld world)
    {
        w = world;
        w.Home();
    }

    [Fact]
    public void EventBossRaidFightDamagesTheBossAndRanksTheDamage()
    {
        w.Call("MainMenuLowBtnManager.ClickAdmissionMenu");
        w.Call("AdmissionAdventureMenu.ClickEventBoss");
        w.Call("EventBossMenu.ClickBoss 0");
        w.Call("EventBossDetailMenu.ClickStart");
        long total = w.OnServer(a => a.EventBossDamage);

        w.StartBattle("AbyssScene");
        // The dragon lands, the party fights it until it falls (or the party does); then the raid result.
        w.Until(() => w.Active<EventBossRaidResult>() != null, "the raid result", 60f);
        EventBossRaidResult result = w.Active<EventBossRaidResult>();
        bool won = result.win.activeSelf;
        long dealt = long.Parse((won ? result.winGainDmg : result.loseGainDmg).text, CultureInfo.InvariantCulture);
        Assert.True(dealt > 0, "no damage dealt; log " + w.LogPath);
        Assert.Equal(total + dealt, w.OnServer(a => a.EventBossDamage));
        Assert.Equal((total + dealt).ToString(CultureInfo.InvariantCulture), (won ? result.winTotDmg : result.loseTotDmg).text);

        w.Until(() => w.Active<RewardEndBtn>() != null, "the result screen's buttons");
        w.Call("RewardEndBtn[0].OnClick");
        w.Until(() => w.Scene() == "MainScene" && w.Active<UIManager>() != null && !w.SceneLoading, "the lobby");
        w.Settle();
        w.Call("MainMenuLowBtnManager.ClickAdmissionMenu");
        w.Call("AdmissionAdventureMenu.ClickEventBoss");
        w.Call("EventBossMenu.ClickBoss 0");
        w.Call("EventBossDetailMenu.ClickRanking");
        Assert.Equal("Dmgmy tot dmg: " + (total + dealt), w.Text("DamagePanel/MyDamage"));
    }

    /// <summary>
    /// Leaves the first tutorial as a player does (it ends when the first adventure battle starts) and starts the
    /// program again; then opens the islands (adventure cleared to act 7 stage 6, through the GM panel) and joins a guild.
    /// </summary>
    void OpenIslands()
    {
        w.Call("MainMenuLowBtnManager.ClickAdmissionMenu");
        w.Call("AdmissionAdventureMenu.ClickAdventure");
        w.Call("AdventureMenu.ClickStage 100101");
        w.StartBattle();
        w.Until(() => w.Active<RewardWin>() != null, "the battle's end", 120f);
        w.Relaunch();   // the restarted lobby has no first-tutorial intro to wait for
        w.GmOpenStage(7, 6);
        w.Home();
        w.JoinGuild();
        w.Call("MainMenuLowBtnManager.ClickChallengeMenu");
        w.Call("ChallengeMenuBtnManager.ClickBlueIslandBtn");
    }

    [Fact]
    public void IslandBossRaidFightDefeatsTheGuildBossAndItsRewardIsClaimed()
    {
        OpenIslands();
        w.Call("BlueIslandMenu.ClickEncounterBoss");
        Assert.Equal("10000 / 10000", w.Text("BlueIslandMenu(Clone)/Boss/Hp"));
        int tickets = w.OnServer(a => a.Lord.RedIslandTicket);
        int mails = w.OnServer(a => a.Posts.Count);

        w.Call("BlueIslandMenu.ClickBossRaid");
        w.StartBattle("AbyssScene");
        // The dragon lands and the party fights it down; the result shows the clear layout.
        w.Until(() => w.Active<RewardBossRaid>() != null, "the raid result", 60f);
        Assert.True(w.Active<RewardBossRaid>().clearBossLayout.activeSelf, "the boss still stands; log " + w.LogPath);
        Assert.Equal(tickets - 1, w.OnServer(a => a.Lord.RedIslandTicket));

        w.Until(() => w.Active<RewardEndBtn>() != null, "the result screen's buttons");
        w.Call("RewardBossRaid.ClickCheckReward");   // back to the blue island
        w.Until(() => w.Active<BlueIslandMenu>() != null && !w.SceneLoading, "the blue island");
        w.Settle();
        w.Call("BlueIslandMenu.ClickClaimReward");
        Assert.Equal("1. Island Wyrm 1-2 (10,000/10,000)", w.Text("BossRaidClaimPopup(Clone)/mt_RaidList"));
        Assert.Equal(mails + 1, w.OnServer(a => a.Posts.Count));   // the reward is in the mailbox
    }
}

[CollectionDefinition(JobWorld.Collection + ".Boss")] public class BossJobs : ICollectionFixture<JobWorld> { }
