using System.Globalization;
using System.Net;
using System.Net.Sockets;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>The start: lord creation on a new device and its opening story, lord loading on a known one, and a refused connection.</summary>
[Collection(JobWorld.Collection + ".Start")]
public class StartupTests
{
    readonly JobWorld w;

    public StartupTests(JobWorld world)
    {
        w = world;
    }

    [Fact]
    public void NewDeviceCreatesTheLordAndGoesToTheTutorial()
    {
        // JobWorld's start played it: terms, Start, lord creation with the typed name, then the story and the tutorial.
        Assert.Equal(JobWorld.LordName, w.OnServer(a => a.Lord.PlayerName));
        Assert.Equal("TutorialScene", w.NewLordScene);
    }

    [Fact]
    public void OpeningStoryNarratesTheAfterStoryOnceTheStoryNarrationHasEnded()
    {
        // The opening story as lord creation shows it; the listener waits on its last line until the narration
        // (one second of real time) has ended, as it does at the game's real speed.
        GameObject story = Object.Instantiate(Resources.Load<GameObject>("Prefabs/GameStory/GameStory"));
        try
        {
            story.GetComponent<GameStory>().SettingStart();
            w.Until(() => story.transform.Find("Story/Text").GetComponent<Text>().color.a > 0.5f, "the story's line");
            System.Threading.Thread.Sleep(1200);
            Text after = story.transform.Find("OtherStory/Text").GetComponent<Text>();
            w.Until(() => after.gameObject.activeInHierarchy && after.color.a > 0f && after.color.a < 1f, "the after-story's first line fading in");

            AudioSource narration = story.GetComponent<AudioSource>();
            Assert.True(narration.isPlaying);
            Assert.Contains("AfterNarration_1", narration.clip.name);
        }
        finally
        {
            Object.Destroy(story);
            w.Relaunch();
        }
    }

    [Fact]
    public void OpeningStorySkippedAtOnceKeepsTheAfterStoryOnScreenToItsEnd()
    {
        // The opening story as lord creation shows it, and the skip tapped while its black cover is still up.
        GameObject story = Object.Instantiate(Resources.Load<GameObject>("Prefabs/GameStory/GameStory"));
        try
        {
            story.GetComponent<GameStory>().SettingStart();
            w.Execute("call GameStory.ClickAllSkip");
            GameObject after = story.transform.Find("OtherStory").gameObject;
            bool shown = false, hidden = false;
            w.Until(() =>
            {
                if (story == null)
                    return true;    // the story has ended: the scene changed
                shown |= after.activeInHierarchy;
                hidden |= shown && !after.activeInHierarchy;
                return false;
            }, "the story's end");
            Assert.True(shown && !hidden);
        }
        finally
        {
            if (story != null)
                Object.Destroy(story);
            w.Relaunch();
        }
    }

    [Fact]
    public void KnownDeviceLoadsTheLordIntoTheMainScreen()
    {
        w.Home();
        w.Restart();    // the game's own restart: the same device signs in again and the lord is loaded

        Assert.Equal("MainScene", w.Scene());
        (string name, int level, int gold, int gem, int stamina, int maxStamina) = w.OnServer(a => (a.Lord.PlayerName, a.Lord.LordLevel, a.Lord.Gold, a.Lord.Gem, a.Lord.BlackStone, a.Lord.MaxBlackStone));
        Assert.Equal(name, w.Text("UserInfo/Name"));
        Assert.Equal(level.ToString(CultureInfo.InvariantCulture), w.Text("UserInfo/Level"));
        Assert.Equal(gold.ToString("N0", CultureInfo.InvariantCulture), w.Text("Goods/Gold"));
        Assert.Equal(gem.ToString("N0", CultureInfo.InvariantCulture), w.Text("Goods/Gem"));
        Assert.Equal(stamina + "/" + maxStamina, w.Text("Goods/BlackStone/Value"));
    }

    [Fact]
    public void RefusedConnectionShowsTheConnectFailurePopup()
    {
        TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
        probe.Start();
        int closedPort = ((IPEndPoint)probe.LocalEndpoint).Port;
        probe.Stop();
        try
        {
            w.Relaunch("127.0.0.1:" + closedPort);
            w.Until(() => w.Active<ConnectWarningPopup>() != null, "the connect-failure popup");
            Assert.Contains(w.Show(), t => t.Path.EndsWith("WarningPopup/Btn1/Text"));
        }
        finally
        {
            w.Relaunch();
        }
    }
}
