/*
 * Runs three PlayerSession lifetimes in sequence: a first run, a reopen on the same data folder,
 * and a run on a new folder. Each later session checks what the earlier one left in PlayerPrefsX.
 * The Engine collection keeps these tests from running in parallel with the other engine tests.
 */
using System;
using Xunit;

// SaveData over PlayerPrefsX: first-run energy and device id, energy refill, the save kept per data folder and
// wiped when the device id changes.
[Collection("Engine")]
public class SaveDataTests
{
    /// <summary>
    /// The stored keys carry the SaveData.version prefix, so the test reads and writes the same
    /// entries that SaveData uses.
    /// </summary>
    static string K(string key) { return SaveData.version + key; }

    [Fact]
    public void FirstRunFillsEnergyAndRefillsByWholeIntervals()
    {
        string folder;
        using (PlayerSession p = new PlayerSession())
        {
            folder = p.dataFolder;
            p.Run("wait 4");
            Assert.Equal(SaveData.energySlotDefault, SaveData.GetEnergyCurr());
            Assert.Equal(RalratiaBindingHelper.GetUUID(), PlayerPrefsX.GetString(K("UUID")));

            int interval = SaveData.energyTimeInterval;
            PlayerPrefsX.SetString(K("LastEnergyTime"), DateTime.UtcNow.AddSeconds(-interval * 5).Ticks.ToString());
            SaveData.DecreaseEnergyCurr(3);                                   // from full: the refill clock starts now
            // The timestamp set five intervals back brings no refill, because spending energy from
            // full restarts the clock.
            SaveData.Update();
            Assert.Equal(SaveData.energySlotDefault - 3, SaveData.GetEnergyCurr());
            // With a timestamp 2.5 intervals back, Update adds 2 whole points, from default-3 to
            // default-1. It moves the timestamp forward by exactly 2 intervals, so the half
            // interval carries over; with an interval of 300 that is now-750 s becoming now-150 s.
            DateTime last = DateTime.UtcNow.AddSeconds(-interval * 2.5);
            PlayerPrefsX.SetString(K("LastEnergyTime"), last.Ticks.ToString());
            SaveData.Update();
            Assert.Equal(SaveData.energySlotDefault - 1, SaveData.GetEnergyCurr());
            Assert.Equal(last.AddSeconds(interval * 2), SaveData.GetLastEnergyTime());
        }
        using (PlayerSession p = new PlayerSession(dataFolder: folder))
        {
            p.Run("wait 4");
            Assert.Equal(SaveData.energySlotDefault - 1, SaveData.GetEnergyCurr());
            // A stored UUID from another device makes Start wipe the save, which refills energy
            // and writes the current UUID.
            PlayerPrefsX.SetString(K("UUID"), "another-device");
            SaveData.Start();
            Assert.Equal(SaveData.energySlotDefault, SaveData.GetEnergyCurr());
            Assert.Equal(RalratiaBindingHelper.GetUUID(), PlayerPrefsX.GetString(K("UUID")));
        }
        using (PlayerSession p = new PlayerSession())
        {
            p.Run("wait 4");
            // A session created without a folder gets a new one, so it starts from a fresh save.
            Assert.NotEqual(folder, p.dataFolder);
            Assert.Equal(SaveData.energySlotDefault, SaveData.GetEnergyCurr());
        }
    }
}
