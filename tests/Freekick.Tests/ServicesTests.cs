using System;
using System.IO;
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

    // the server stand-in on free ports, and a resources folder whose own buildinfo (as SettingTests
    // makes one) points the event service and the analytics collector at it (and the carrier
    // server at an address where none listens); the rest is shipped
    sealed class Services : IDisposable
    {
        public readonly StubServer server;
        readonly string _folder = Path.Combine(Path.GetTempPath(), "services-" + Guid.NewGuid()), _shipped = Host.resourcesFolder;

        public Services()
        {
            server = new StubServer(new ServerOptions { HttpPort = 0, LoginPort = 0, GamePort = 0, BrirarenPort = 0, CarrierPorts = new int[5] }).Start();
            string web = "http://127.0.0.1:" + server.Options.HttpPort + "/";
            Directory.CreateDirectory(Path.Combine(_folder, "Platform"));
            Directory.CreateDirectory(Path.Combine(_folder, "Text"));
            File.Copy(Path.Combine(_shipped, "Text", "StringTable.xml"), Path.Combine(_folder, "Text", "StringTable.xml"));
            File.Copy(Path.Combine(_shipped, "Platform", "LevelupInfo.bytes"), Path.Combine(_folder, "Platform", "LevelupInfo.bytes"));
            File.WriteAllText(Path.Combine(_folder, "buildinfo.xml"), "<setting><version_name>1.0.0</version_name>"
                + "<build><version><build>1</build><bundle>1.0.0</bundle><protocol>1</protocol></version></build>"
                + "<game><energy_time_interval_default>300</energy_time_interval_default><initial_money>1000</initial_money>"
                + "<initial_coco>10</initial_coco><init_buy_all>false</init_buy_all><storekit_simulation>false</storekit_simulation></game>"
                + "<ralratia><enabled>true</enabled><vendor>GOOGLE</vendor><ralratia_host>127.0.0.2</ralratia_host></ralratia>"
                + "<colog><server_host>" + web + "colog/</server_host><game_id>freekick</game_id></colog><flurry><api_key>test</api_key></flurry>"
                + "<event_service><enabled>true</enabled><server_host>" + web + "event/</server_host><game_id>freekick</game_id></event_service></setting>");
            Zml.XmlToZml(Path.Combine(_folder, "buildinfo.xml"), Path.Combine(_folder, "Platform", "buildinfo.bytes"));
            Host.resourcesFolder = _folder;
        }

        public void Dispose()
        {
            Host.resourcesFolder = _shipped;
            server.Stop();
            Directory.Delete(_folder, true);
        }
    }

    // 24: status, history, attend with its reward, then once a day only; with no event running and
    // with the server down the popups tell so
    [Fact]
    public void DailyEventAttendsOnceADayAndGrantsTheItem()
    {
        using (Services s = new Services())
        using (PlayerSession p = ToMainPanel())
        {
            StubServer server = s.server;
            int item = -1;
            foreach (int id in Constants.instance._itemCategories[(int)ShopItemInfo.ItemType.ACC])
                if (!SaveData.IsItemPurchased(id)) { item = id; break; }
            Assert.NotEqual(-1, item);
            server.Options.EventItem = "I" + item;

            p.Run("tap DailyEvent");
            Until(p, () => p.Run("screen").Contains(server.Options.EventMessage));
            p.Run("tap CenterOK");
            Until(p, () => p.Run("screen").Contains("panel: Panel_DailyEvent"));
            Assert.Contains("\"" + server.Options.EventTitle + "\"", p.Run("screen"));
            p.Run("tap AttendButton");
            string name = Constants.instance.GetShopItem(item).GetItemName();
            Until(p, () => p.Run("screen").Contains(name));
            Assert.True(SaveData.IsItemPurchased(item));
            string o = p.Run("tap CenterOK", "wait 0.1", "screen");
            Assert.Contains("Next check-in in", o);
            Assert.DoesNotContain("AttendButton", o);
            PlayerPrefs.DeleteKey("EVENT_SERVICE_LAST_ATTEND");                 // reinstalled: the server still knows
            p.Run("tap EventCloseButton", "tap DailyEvent");
            Until(p, () => p.Run("screen").Contains(server.Options.EventMessage));
            p.Run("tap CenterOK");
            Until(p, () => p.Run("screen").Contains("AttendButton"));
            p.Run("tap AttendButton");
            Until(p, () => p.Run("screen").Contains("You already checked in today."));

            server.Options.EventMessage = null;
            p.Run("tap CenterOK", "tap DailyEvent");
            Until(p, () => p.Run("screen").Contains("No event is running now."));
            server.Stop();
            p.Run("tap CenterOK", "tap DailyEvent");
            Until(p, () => p.Run("screen").Contains("Could not connect"));
            Assert.Contains("panel: Panel1_Main_Play", p.Run("tap CenterOK", "screen"));
        }
    }

    // 31: Colog events queue in PlayerPrefs, go to the collector every 10 s and leave the queue;
    // Flurry calls reach its binding
    [Fact]
    public void AnalyticsEventsArePostedAndTheQueueEmpties()
    {
        using (Services s = new Services())
        using (PlayerSession p = new PlayerSession())
        {
            StubServer server = s.server;
            Assert.Contains("[flurry] start session", p.Run("wait 3"));
            Assert.True(PlayerPrefs.GetInt("COCOLOG_COUNT") > 0);
            p.Run("wait 10");
            Assert.True(PlayerPrefs.HasKey("COCOLOG_SENDING"));
            Assert.Equal(0, PlayerPrefs.GetInt("COCOLOG_COUNT"));
            Until(p, () => { lock (server.Web.CologEvents) return server.Web.CologEvents.Exists(e => e.Contains("\"LAUNCH\"")); });
            p.Run("wait 10");
            Assert.False(PlayerPrefs.HasKey("COCOLOG_SENDING"));
        }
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
            TimeScaleManager.instance._presets[0]._curve = new AnimationCurve(new Keyframe(0f, 0f), new Keyframe(1f, 1f));
            GameManager.instance.BeginSequence(Constants.instance._goalSucceedSequences[0]);
            p.Run("wait 3");                                                // the profile's sequence ends (giving back 1) and so does this one
            GameManager.instance.BeginSequence(Constants.instance._goalSucceedSequences[0]);
            p.Run("wait 0.1");
            Assert.True(Time.timeScale > 0f);                               // a curve from zero does not stop its own clock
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

    // 35: wearing items (another shirt and back, a hat) merges their models and textures onto the
    // athlete; the old parts go
    [Fact]
    public void WearingItemsMergesTheirPartsOntoTheAthlete()
    {
        using (PlayerSession p = ToMainPanel())
        {
            SkinnedMeshRenderer smr = AthleteManager.instance.mainAthlete.multiparts.GetComponent<SkinnedMeshRenderer>();
            int vertices = smr.sharedMesh.vertexCount, numbers = Count("ShirtNumber");
            Assert.True(vertices > 0 && numbers > 0);
            p.Run("tap ItemTab", "wait 1", "tap Shirt", "wait 1");
            foreach (string item in new[] { "ShopListItem(Clone)[1]", "ShopListItem(Clone)[0]" })
            {
                Texture2D atlas = (Texture2D)smr.sharedMaterial.mainTexture;
                p.Run("tap " + item, "wait 0.5");
                int shirt = GUIEventHandler1.instance.selectedShopItemID;
                Assert.Equal(ShopItemInfo.ItemType.SHIRT, Constants.instance.GetShopItem(shirt)._itemType);
                Assert.Equal(vertices, smr.sharedMesh.vertexCount);
                Assert.Equal(numbers, Count("ShirtNumber"));                   // the last build's meshes go
                Assert.True(atlas == null);
                Color c = ((Texture2D)Resources.Load("Tex/" + shirt, typeof(Texture2D))).GetPixel(0, 0);
                Assert.Contains(((Texture2D)smr.sharedMaterial.mainTexture).GetPixels(), x => Mathf.Abs(x.r - c.r) + Mathf.Abs(x.g - c.g) + Mathf.Abs(x.b - c.b) < 0.01f);
            }
        }
        using (PlayerSession p = ToMainPanel())
        {
            Athlete a = AthleteManager.instance.mainAthlete;
            Transform head = Array.Find(a.GetComponentsInChildren<Transform>(), t => t.name == "Bip01 Head");
            Assert.Equal(0, head.childCount);
            p.Run("tap ItemTab", "wait 1", "tap Acc", "wait 1", "tap ShopListItem(Clone)", "wait 0.5", "tap ShopListItem(Clone)", "wait 0.5");
            Assert.Equal(1, head.childCount);
            Assert.Equal(1, Count("Model/Hat(Clone)"));
            Assert.NotNull(head.GetChild(0).GetComponentInChildren<MeshRenderer>().sharedMaterial.mainTexture);
        }
    }
}
