/*
 * Drives Setting through its Resources loading path. The first test encodes a small XML into
 * Platform/buildinfo.bytes in a temporary folder and checks the typed getters and node listing by
 * slash path. The second reads the shipped Resources and checks the config values, the Zml level
 * table and that every StringTable id resolves. Resources.folder must be set before Setting.Clear,
 * so that the next Setting.instance reloads from the new folder.
 */
using System;
using System.IO;
using System.Xml;
using UnityEngine;
using Xunit;

// Setting reads the Zml-encrypted Platform/buildinfo text asset from the Resources folder; the data
// shipped under player/Resources points at this machine and covers every string id.
[Collection("Engine")]
public class SettingTests
{
    [Fact]
    public void ReadsValuesAndNodeNamesFromZmlBuildinfo()
    {
        string dir = Path.Combine(Path.GetTempPath(), "setting-" + System.Guid.NewGuid());
        Directory.CreateDirectory(Path.Combine(dir, "Platform"));
        // The plain XML is only the input to XmlToZml; Setting reads the encoded
        // Platform/buildinfo.bytes.
        File.WriteAllText(Path.Combine(dir, "buildinfo.xml"),
            "<setting><game><note/><initial_money>1500</initial_money><energy_time_interval_default>300.5</energy_time_interval_default>"
            + "<iap><g1><id>a</id></g1><g2><id>b</id></g2></iap></game><ralratia><enabled>true</enabled></ralratia></setting>");
        Zml.XmlToZml(Path.Combine(dir, "buildinfo.xml"), Path.Combine(dir, "Platform", "buildinfo.bytes"));
        Resources.folder = dir;
        // Clearing drops any cached instance from an earlier test, so the next access reloads from
        // this folder.
        Setting.Clear();

        Setting s = Setting.instance;
        Assert.Equal(1500, s.GetIntValue("/setting/game/initial_money"));
        Assert.Equal(300.5, s.GetDoubleValue("/setting/game/energy_time_interval_default"));
        Assert.True(s.GetBoolValue("/setting/ralratia/enabled"));
        Assert.Equal("b", s.GetStringValue("/setting/game/iap/g2/id"));
        // Child element names are returned in document order.
        Assert.Equal(new[] { "g1", "g2" }, s.GetNodeNames("/setting/game/iap"));
        // A missing path reads as 0 instead of throwing.
        Assert.Equal(0, s.GetIntValue("/setting/game/missing"));
        // The cache is cleared again so later tests do not see this temporary data.
        Setting.Clear();
        Directory.Delete(dir, true);
    }

    [Fact]
    public void ShippedDataPointsAtThisMachineAndCoversEveryStringId()
    {
        string dir = AppContext.BaseDirectory;
        while (!Directory.Exists(Path.Combine(dir, "player", "Resources"))) dir = Path.GetDirectoryName(dir);
        EngineLoop.Reset();
        Resources.folder = Path.Combine(dir, "player", "Resources");
        Setting.Clear();
        Setting s = Setting.instance;
        // The notice and server list URLs must point at the local loopback server, and the server
        // list URL must keep its #type# placeholder.
        Assert.StartsWith("http://127.0.0.1:18180/notice?", s.GetStringValue("/setting/game/notice_url"));
        Assert.Equal("http://127.0.0.1:18180/serverlist?type=#type#", s.GetStringValue("/setting/game/web_url"));
        Assert.Equal("127.0.0.1", s.GetStringValue("/setting/ralratia/briraren_server"));
        Assert.Equal("GOOGLE", s.GetStringValue("/setting/ralratia/vendor"));
        // Neither the store simulation flag nor the buy-all flag may be on in the shipped
        // settings.
        Assert.False(s.GetBoolValue("/setting/game/storekit_simulation") || s.GetBoolValue("/setting/game/init_buy_all"));
        Assert.True(s.GetIntValue("/setting/game/energy_time_interval_default") > 0);
        Assert.Equal(16, s.GetNodeNames("/setting/game/iap").Length);
        Setting.Clear();

        // the level table: ascending exp thresholds under LevelupInfoRoot
        XmlDocument levels = new XmlDocument();
        // LevelupInfo is Zml-encoded as well, and LoadZml returns its XML text.
        levels.LoadXml(Zml.LoadZml(Resources.Load<TextAsset>("Platform/LevelupInfo").bytes));
        XmlNodeList exps = levels.SelectNodes("/LevelupInfoRoot/_levelupInfos/LevelupInfo/_exp");
        Assert.Equal(31, exps.Count);
        // The thresholds must be non-decreasing; equal neighbours are allowed.
        for (int i = 1; i < exps.Count; i++) Assert.True(int.Parse(exps[i].InnerText) >= int.Parse(exps[i - 1].InnerText));

        StringTable table = null;
        EngineLoop.Build(() =>
        {
            table = new GameObject("StringTable").AddComponent<StringTable>();
            // Language auto-detection is turned off so that lookups do not follow the device
            // language; the asserts below expect English text.
            table._mobileAutoDetectLangId = false;
            table._stringTableText = Resources.Load<TextAsset>("Text/StringTable");
        });
        Assert.Equal("Options", table.GetItem(StringTable.StringId.Main_Option));
        // The message has two format slots, filled with the item and the price.
        Assert.Equal("Buy 1,000 Coins for 0.99?", string.Format(table.GetItem(StringTable.StringId.POP_IAPNotify_Message), "1,000 Coins", "0.99"));
        foreach (StringTable.StringId id in Enum.GetValues(typeof(StringTable.StringId)))
        {
            string name = id.ToString();
            // Null, Count and the _Begin and _End ids are skipped; every other id must resolve to
            // non-empty text other than "[ERROR]".
            if (id == StringTable.StringId.Null || id == StringTable.StringId.Count || name.EndsWith("_Begin") || name.EndsWith("_End")) continue;
            Assert.NotEqual("[ERROR]", table.GetItem(id));
            Assert.NotEqual("", table.GetItem(id));
        }
        EngineLoop.Reset();
    }
}
