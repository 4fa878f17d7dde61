/*
 * Drives the game through PlayerSession's scripted commands (wait, tap, key, screen) and checks
 * the dumped screen text, SaveData and the singletons the game leaves behind. ToMain is the shared
 * route from launch to the main panel: four seconds cover the logo and title, then Start and one
 * more second. Every test owns its session in a using block, so it is disposed at the end even
 * when an assertion fails. Most tests answer the notification prompt first, with OK or Cancel,
 * which also sets Option.instance.notificationON.
 */
using UnityEngine;
using Xunit;

// Jobs 1-5 through the start: launch, main tabs, back key, options, profile.
[Collection("Engine")]
public class MenuTests
{
    /// <summary>
    /// The four seconds match the 2.5 + 1.5 the first test waits before the title is ready; callers
    /// ignore the returned screen dump.
    /// </summary>
    static string ToMain(PlayerSession p)
    {
        return p.Run("wait 4", "tap Start", "wait 1", "screen");
    }

    [Fact]
    public void LaunchReachesTheMainPanelWithVersionAndTheFirstRunPrompt()
    {
        using (PlayerSession p = new PlayerSession())
        {
            // Within 2.5 seconds the game scene must not have been loaded yet.
            Assert.DoesNotContain("Loading level " + Scenes.Game, p.Run("wait 2.5"));   // the logo's animation plays out first
            string title = p.Run("wait 1.5", "screen");
            Assert.Contains("panel: Panel0_Title", title);
            Assert.Contains("NetworkGO.cs - Connect()", title);   // the gift check at the title
            // first-run save data: the set money and coco, a full energy bar
            Assert.Equal(1000, SaveData.GetGameMoney());
            Assert.Equal(10, SaveData.GetCoco());
            Assert.Equal(SaveData.GetEnergySlot(), SaveData.GetEnergyCurr());
            string main = p.Run("tap Start", "wait 1", "screen");
            Assert.Contains("panel: Panel1_Main_Play", main);
            Assert.Contains("Do you want to be notified", main);
            // Cancel answers the prompt with no, so notifications stay off.
            Assert.Contains("\"v1.0.0\"", p.Run("tap Cancel", "screen"));
            Assert.False(Option.instance.notificationON);
            // Switching tabs and back must not show the prompt again once it has been answered.
            Assert.DoesNotContain("Do you want to be notified", p.Run("tap OptionTab", "tap PlayTab", "wait 1", "screen"));
        }
    }

    [Fact]
    public void TabsSwitchAppStatesAndPanels()
    {
        using (PlayerSession p = new PlayerSession())
        {
            ToMain(p);
            // OK is the prompt's yes, so notifications are turned on.
            p.Run("tap OK");
            Assert.True(Option.instance.notificationON);
            Assert.Contains("panel: Panel3_Main_Stats1", p.Run("tap StatTab", "screen"));
            // A tab changes the app state machine as well as the panel; the enum is cast to int to
            // compare it with GetCurStateID.
            Assert.Equal((int)GameManager.AppStateID.PROFILE, GameManager.instance.appStateMachine.GetCurStateID());
            Assert.Contains("panel: Panel4_Main_Option", p.Run("tap OptionTab", "screen"));
            Assert.Equal((int)GameManager.AppStateID.OPTION, GameManager.instance.appStateMachine.GetCurStateID());
            Assert.Contains("panel: Panel1_Main_Play", p.Run("tap PlayTab", "screen"));
            Assert.Equal((int)GameManager.AppStateID.MAIN, GameManager.instance.appStateMachine.GetCurStateID());
        }
    }

    [Fact]
    public void BackKeyOnTheMainPanelAsksToQuitAndElsewhereGoesBackToIt()
    {
        using (PlayerSession p = new PlayerSession())
        {
            ToMain(p);
            // Escape away from the main panel returns to it instead of asking to quit.
            p.Run("tap OK", "tap OptionTab", "key Escape");
            Assert.Contains("panel: Panel1_Main_Play", p.Run("screen"));
            Assert.Contains("Do you want to quit", p.Run("key Escape", "screen"));
            // Cancel leaves the app running, while OK in the same dialog quits.
            p.Run("tap Cancel");
            Assert.False(Application.isQuitting);
            p.Run("key Escape", "tap OK");
            Assert.True(Application.isQuitting);
        }
    }

    [Fact]
    public void OptionsAreKeptAcrossARestartAndCreditsShowTheBuild()
    {
        // The save folder is kept so that the second session starts from the first one's save
        // data.
        string data;
        using (PlayerSession p = new PlayerSession())
        {
            data = p.dataFolder;
            ToMain(p);
            // After the taps soundON is false, yet the restarted Sound toggle reads state=1, and
            // Notification, turned on by OK, reads state=0, so state 0 is the on state of these
            // toggles.
            p.Run("tap OK", "tap OptionTab", "tap Sound", "tap Vibration");
            Assert.False(Option.instance.soundON);
            Assert.Contains("\"Build 100\"", p.Run("tap Credits", "screen"));
            Assert.Contains("panel: Panel1_Main_Play", p.Run("tap Back", "screen"));
        }
        // Restarts from the splash scene on the same data folder.
        using (PlayerSession p = new PlayerSession(Scenes.Splash, data))
        {
            string options = p.Run("wait 4", "tap Start", "wait 1", "tap OptionTab", "screen");
            Assert.DoesNotContain("Do you want to be notified", options);
            Assert.Contains("Sound  [UIStateToggleBtn] state=1", options);
            Assert.Contains("Vibration  [UIStateToggleBtn] state=1", options);
            Assert.Contains("Notification  [UIStateToggleBtn] state=0", options);
        }
    }

    [Fact]
    public void ProfileShowsLevelNameAndRecords()
    {
        using (PlayerSession p = new PlayerSession())
        {
            ToMain(p);
            p.Run("tap OK", "tap StatTab", "tap PlayTab");          // shown once before the records change
            // The records are written straight into SaveData; reopening the tab must show the new
            // values, not the ones cached by the earlier visit.
            SaveData.SetRecord_GoalCount(2);
            SaveData.SetRecord_ShootCount(3);
            SaveData.SetBestScore(0, 1234);
            string stats = p.Run("tap StatTab", "screen");
            Assert.Contains("\"Lv.1\"", stats);
            // No name has been set, so the profile falls back to "UNKNOWN".
            Assert.Contains("Name/Text  [SpriteText] \"UNKNOWN\"", stats);
            // 2 goals out of 3 shots is 66.67%, shown as 66%, so the percentage is cut down, not
            // rounded.
            Assert.Contains("Goals/Text  [SpriteText] \"2/3 (66%)\"", stats);
            Assert.Contains("ArcadeBest/Text  [SpriteText] \"1234\"", stats);
        }
    }
}
