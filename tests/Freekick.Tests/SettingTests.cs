using System.IO;
using UnityEngine;
using Xunit;

// Setting reads the Zml-encrypted Platform/buildinfo text asset from the Resources folder.
[Collection("Engine")]
public class SettingTests
{
    [Fact]
    public void ReadsValuesAndNodeNamesFromZmlBuildinfo()
    {
        string dir = Path.Combine(Path.GetTempPath(), "setting-" + System.Guid.NewGuid());
        Directory.CreateDirectory(Path.Combine(dir, "Platform"));
        File.WriteAllText(Path.Combine(dir, "buildinfo.xml"),
            "<setting><game><initial_money>1500</initial_money><energy_time_interval_default>300.5</energy_time_interval_default>"
            + "<iap><g1><id>a</id></g1><g2><id>b</id></g2></iap></game><ralratia><enabled>true</enabled></ralratia></setting>");
        Zml.XmlToZml(Path.Combine(dir, "buildinfo.xml"), Path.Combine(dir, "Platform", "buildinfo.bytes"));
        Resources.folder = dir;
        Setting.Clear();

        Setting s = Setting.instance;
        Assert.Equal(1500, s.GetIntValue("/setting/game/initial_money"));
        Assert.Equal(300.5, s.GetDoubleValue("/setting/game/energy_time_interval_default"));
        Assert.True(s.GetBoolValue("/setting/ralratia/enabled"));
        Assert.Equal("b", s.GetStringValue("/setting/game/iap/g2/id"));
        Assert.Equal(new[] { "g1", "g2" }, s.GetNodeNames("/setting/game/iap"));
        Assert.Equal(0, s.GetIntValue("/setting/game/missing"));
        Setting.Clear();
        Directory.Delete(dir, true);
    }
}
