using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Xunit;

/// <summary>Opening story and tutorial of a new lord, and the guides after it.</summary>
[Collection(JobWorld.Collection + ".Tutorial")]
public class JobsTutorialTests
{
    readonly JobWorld w;

    public JobsTutorialTests(JobWorld world)
    {
        w = world;
    }

    [Fact]
    public void NewLordPlaysTheTutorialBattleThroughToMainScene()
    {
        OnNewDevice("tutorial_device", "Tutor", () =>
        {
            // The main screen of the new lord, running at normal speed, with the tutorial's first touch target up.
            Assert.Equal("Tutor", w.Text("UserInfo/Name"));
            Assert.Equal(1f, Time.timeScale);
            w.Until(() => w.Active<TutorialTouchInfo>() != null, "the tutorial's touch target in MainScene");
            Assert.Equal("Tutor", w.OnServer(a => a.Lord.PlayerName));
        });
    }

    [Fact]
    public void NewLordFollowsTheGuidesToTheEndOfTheTutorial()
    {
        OnNewDevice("guide_device", "Guided", () =>
        {
            List<string> taps = w.FollowTheGuides();
            Func<bool> done = () => w.OnServer(a => (a.Lord.Tuto & 0x3FF) == 0x3FF);
            Assert.True(done(), string.Join(", ", taps));

            // The tutorial's end: its popup, then the news banner, the beginner calendar and the daily reward, whose rewards are taken.
            w.Until(() => w.Active<TutorialEndPopup>() != null, "the tutorial's end popup");
            Assert.Equal(0x3FF, EpicTales.m_tutoClear & 0x3FF);
            w.Call("TutorialEndPopup.HidePopup");
            int count = w.OnServer(a => a.Lord.BeginnerLoginCount);
            w.Until(() => w.Active<WebPopup>() != null, "the news banner");
            w.Call("WebPopup.HidePopup");
            w.Until(() => EpicTales.s_Instance.m_BeginnerLoginReward, "the beginner login reward");
            Assert.Equal(count + 1, w.OnServer(a => a.Lord.BeginnerLoginCount));
            w.Until(() => w.OnServer(a => a.Lord.AttendReward), "the daily reward");

            // After a restart the finished guides stay finished (no guide dialogue or touch target) and MainScene opens the banners.
            w.Restart();
            Assert.Equal(0x3FF, EpicTales.m_tutoClear & 0x3FF);
            w.Until(() => w.Active<WebPopup>() != null, "the news banner after the restart");
            Assert.Null(w.Active<TutorialTouchInfo>());
            Assert.Null(w.Active<TutorialPanelMgr>());
        });
    }

    /// <summary>
    /// A new device: its own data folder and PlayerPrefs; the program starts on it and the player plays the start,
    /// the opening story and the tutorial battle up to MainScene, then <paramref name="play"/>; back to the shared device after.
    /// </summary>
    void OnNewDevice(string folder, string lord, Action play)
    {
        string device = EngineLoop.PersistentDataPath;
        string prefs = EngineLoop.PlayerPrefsPath;
        try
        {
            // Relaunch with another host leaves the start to the caller; the setting points at this run's server
            // again before the version check reads it.
            string fresh = Path.Combine(Path.GetDirectoryName(device), folder);
            Directory.CreateDirectory(fresh);
            EngineLoop.PersistentDataPath = fresh;
            EngineLoop.PlayerPrefsPath = Path.Combine(fresh, "PlayerPrefs.json");
            w.Relaunch("127.0.0.1:1");
            System.Environment.SetEnvironmentVariable("HERO_SERVER_HOST", w.Host);
            w.Until(() => w.Active<TermsManager>() != null, "the terms");
            w.Call("TermsManager.ClickAgree");
            w.Until(() => w.Active<ServerSelectManager>() != null && w.Active<ServerSelectManager>().mt_ServerName.text.Length > 0, "the server list");
            w.Call("ServerSelectManager.ClickStart");
            w.Until(() => w.Active<CreateUserPopup>() != null, "lord creation");
            w.Type("CreateUserPopup", lord);
            w.Call("CreateUserPopup.Click");

            // Opening story, then the scripted battle; its end plays the prologue, where a tap skips each line.
            w.Until(() => w.Scene() == "TutorialScene", "the tutorial battle", 60f);
            w.Until(() => w.Active<DeSpawnTimer>() != null, "the prologue after the tutorial battle", 60f);
            w.Run(3f);
            w.Call("DeSpawnTimer.PrologueClick");
            w.Until(() => w.Scene() == "MainScene" && w.Active<UIManager>() != null && !w.SceneLoading, "MainScene after the tutorial", 60f);
            w.Settle();
            play();
        }
        finally
        {
            // Back to the shared device as the known lord, for the other job tests.
            EngineLoop.PersistentDataPath = device;
            EngineLoop.PlayerPrefsPath = prefs;
            w.Relaunch();
        }
    }
}
