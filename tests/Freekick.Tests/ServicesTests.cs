using System;
using System.Threading;
using FreekickServer;
using UnityEngine;
using Xunit;

// The services around the game, run from the player's own scene (JOBS.md 24, 31-35): daily event,
// analytics, news banner and live widget, the T-Store licence scene, sequences and sound option,
// the costume build.
[Collection("Engine")]
public class ServicesTests
{
    static int Count(string name)
    {
        int n = 0;
        foreach (Transform t in UnityEngine.Object.FindObjectsOfType(typeof(Transform))) if (t.name == name) n++;
        return n;
    }

    // steps the test clock a frame at a time while the HTTP side answers in real time
    static void Until(PlayerSession p, Func<bool> done)
    {
        for (int i = 0; i < 200 && !done(); i++) { Thread.Sleep(20); p.Run("wait 0.03"); }
        Assert.True(done());
    }

    static PlayerSession ToMainPanel()
    {
        PlayerSession p = new PlayerSession();
        p.Run("wait 3", "tap Start", "wait 3", "tap Cancel");
        return p;
    }

    // 34: the title's looping logo sequence, the menus' camera sequences with their effects, a slow
    // motion ended early; each ends, leaves nothing behind and gives back the time scale it found
    [Fact]
    public void SequencesRunEndAndRestoreTheTimeScale()
    {
        using (PlayerSession p = new PlayerSession())
        {
            p.Run("wait 12");
            Assert.Equal(1, Count("Seq_Logo(Clone)"));
            Assert.Equal(1, Count("TitleLogo(Clone)"));
            string o = p.Run("tap Start", "wait 0.5");
            Assert.Equal(0, Count("Seq_Logo(Clone)") + Count("TitleLogo(Clone)"));
            Assert.Equal(1, Count("Seq_Start(Clone)"));
            Assert.Equal(1, Count("Effect_Flash(Clone)"));
            p.Run("wait 2");
            Assert.Equal(0, Count("Seq_Start(Clone)") + Count("Effect_Flash(Clone)"));
            Assert.Equal(1f, Time.timeScale);
            Assert.DoesNotContain("Exception", o + p.Run("tap Cancel", "tap OptionTab", "wait 2.5"));

            GameManager.instance.BeginSequence(Constants.instance._goalSucceedSequences[0]);
            p.Run("wait 0.1");
            Assert.True(Time.timeScale < 0.5f);
            GameManager.instance.BeginSequence(Constants.instance._profileSequencePrefab);
            p.Run("wait 0.1");
            Assert.Equal(1f, Time.timeScale);
        }
    }

    // 34: sound calls play only while the option is on
    [Fact]
    public void SoundOptionSilencesMusicAndEffects()
    {
        using (PlayerSession p = ToMainPanel())
        {
            SoundManager sm = SoundManager.instance;
            Assert.True(sm._bgmAudioObj.isPlaying);
            p.Run("tap OptionTab", "tap Sound");
            Assert.False(sm._bgmAudioObj.isPlaying);
            sm.PlaySound((int)SoundManager.SET1.AUDIO, (int)SoundManager.SET1.GOAL_SUCCESS);
            Assert.False(sm._audioObjs[0].isPlaying);
            p.Run("tap Sound");
            Assert.True(sm._bgmAudioObj.isPlaying);
            sm.PlaySound((int)SoundManager.SET1.AUDIO, (int)SoundManager.SET1.GOAL_SUCCESS);
            Assert.True(sm._audioObjs[0].isPlaying);
        }
    }

    // 32: the news banner shows on the title and hides when the menus come; the live widget shows
    // on the main panel without a popup and hides elsewhere
    [Fact]
    public void NewsBannerAndLiveWidgetFollowTheMainPanel()
    {
        using (PlayerSession p = new PlayerSession())
        {
            Assert.Contains("[device] showNewsBanner()", p.Run("wait 3"));
            string o = p.Run("tap Start", "wait 1");
            Assert.Contains("[device] hideNewsBanner()", o);
            Assert.DoesNotContain("showRalratiaLive", o);
            Assert.Contains("[device] showRalratiaLive()", p.Run("tap Cancel", "wait 0.1"));
            Assert.Contains("[device] hideRalratiaLive()", p.Run("tap OptionTab", "wait 0.1"));
            Assert.Contains("[device] showRalratiaLive()", p.Run("tap PlayTab", "wait 0.1"));
        }
    }

    // 33: the T-Store licence scene: the licence is refused, the message shows, a touch quits
    [Fact]
    public void LicenceSceneRefusesAndQuitsOnTouch()
    {
        using (PlayerSession p = new PlayerSession(Scenes.LicenceCheck))
        {
            string o = p.Run("wait 2", "screen");
            Assert.Contains("refused", o);
            Assert.DoesNotContain("Loading level " + Scenes.Splash, o);
            Assert.False(Application.isQuitting);
            Assert.Contains("Application.Quit", p.Run("touch"));
            Assert.True(Application.isQuitting);
        }
    }
}
