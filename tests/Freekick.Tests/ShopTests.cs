using System;
using System.IO;
using FreekickServer;
using UnityEngine;
using Xunit;

// Jobs 15-22 through the start (the shop, wearing, buying, the lucky box, energy, buying a level,
// in-app and carrier purchases), then the economy rules they rest on.
[Collection("Engine")]
public class ShopTests
{
    // the main panel (notifications on), then the shop with the man's outfit
    static PlayerSession Shop(bool man = true)
    {
        PlayerSession p = new PlayerSession();
        p.Run("wait 3", "tap Start", "wait 1", "tap OK", "tap ItemTab", "wait 0.5");
        if (man) p.Run("tap ToMan", "wait 0.5");
        return p;
    }

    static Athlete athlete { get { return AthleteManager.instance.mainAthlete; } }

    // 15: lists by category and gender, properties and stats with the item, locks, new badges
    [Fact]
    public void CategoriesListItemsByGenderWithPropertiesBadgesAndUnlocks()
    {
        using (PlayerSession p = Shop())
        {
            string hair = p.Run("tap Hair", "wait 0.5", "screen");
            Assert.Contains("panel: Panel2_Main_Item_Detail", hair);
            Assert.Contains("items=4", hair);
            Assert.Contains("anim=1203", hair);
            Assert.DoesNotContain("anim=2201", hair);
            Assert.NotNull(UIScreen.Find("ShopListItem(Clone)[3]/Locked"));   // level 5 item
            string item = p.Run("tap ShopListItem(Clone)[2]", "wait 0.5", "screen");
            Assert.Contains("\"Hair Style 2\"", item);
            Assert.Contains("\"Curve +2\"", item);
            Assert.Contains("Price/Text  [SpriteText] \"500\"", item);
            Assert.Contains("Curve/Text  [SpriteText] \"12\"", item);       // 10 at level 1, +2 with the item
            Assert.Contains("Curve/Bar  [UIProgressBar] value=0.10", item);
            Assert.Contains("Curve/WithItem  [UIProgressBar] value=0.12", item);

            p.Run("tap ItemTab", "tap ToWoman", "wait 0.5");
            string woman = p.Run("tap Hair", "wait 0.5", "screen");
            Assert.Contains("anim=2201", woman);
            Assert.DoesNotContain("anim=1201", woman);

            // level 3 brings a new man's shirt: badge on the category and the row until seen
            p.Run("tap ItemTab", "tap ToMan");
            SaveData.SetLevel(3);
            p.Run("wait 0.5");
            Assert.NotNull(UIScreen.Find("Shirt/New"));
            p.Run("tap Shirt", "wait 1");
            Assert.NotNull(UIScreen.Find("ShopListItem(Clone)[2]/New"));
            p.Run("tap ItemTab", "wait 0.5");
            Assert.True(SaveData.IsItemUnlocked(1303));
            Assert.Null(UIScreen.Find("Shirt/New"));
        }
    }

    // 16: a tapped item is put on the athlete; an owned one is worn, a preview rolls back on leaving
    [Fact]
    public void SelectedItemIsPreviewedAndRolledBackOnLeaving()
    {
        using (PlayerSession p = Shop())
        {
            p.Run("tap Hair", "wait 0.5", "tap ShopListItem(Clone)[2]", "wait 0.5");
            Assert.Equal(1202, athlete.equipedItemIDs[ShopItemInfo.ItemType.HAIR]);
            Assert.Equal(1201, SaveData.GetWearedItemID(ShopItemInfo.Gender.Man, (int)ShopItemInfo.ItemType.HAIR));
            Assert.True(athlete.GetComponent<SkinnedMeshRenderer>().sharedMesh.vertexCount > 0);   // the costume merged
            p.Run("tap PlayTab", "wait 0.5");
            Assert.Equal(1201, athlete.equipedItemIDs[ShopItemInfo.ItemType.HAIR]);

            SaveData.SetItemPurchased(1202, true);
            p.Run("tap ItemTab", "wait 0.5", "tap Hair", "wait 0.5", "tap ShopListItem(Clone)[2]", "wait 0.5", "tap PlayTab", "wait 0.5");
            Assert.Equal(1202, SaveData.GetWearedItemID(ShopItemInfo.Gender.Man, (int)ShopItemInfo.ItemType.HAIR));
            Assert.Equal(1202, athlete.equipedItemIDs[ShopItemInfo.ItemType.HAIR]);
        }
    }

    // 17: buying: price paid and item worn; owned, lucky-box-only, set part, level and money checks
    [Fact]
    public void BuyingChecksOwnershipSetsLevelAndMoney()
    {
        using (PlayerSession p = Shop())
        {
            string ok = p.Run("tap Hair", "wait 0.5", "tap ShopListItem(Clone)[2]", "tap Buy", "screen");
            Assert.Contains("Thank you for your purchase!", ok);
            Assert.Equal(500, SaveData.GetGameMoney());
            Assert.True(SaveData.IsItemPurchased(1202));
            Assert.Equal(1202, SaveData.GetWearedItemID(ShopItemInfo.Gender.Man, (int)ShopItemInfo.ItemType.HAIR));
            Assert.DoesNotContain("Popup", p.Run("tap CenterOK", "tap Buy", "screen"));   // owned: nothing happens
            Assert.Equal(500, SaveData.GetGameMoney());

            Assert.Contains("This item can only be won from the Lucky Box.", p.Run("tap ShopListItem(Clone)[1]", "tap Buy", "screen"));
            p.Run("tap CenterOK");
            Assert.Contains("Your level is too low", p.Run("tap ShopListItem(Clone)[3]", "tap Buy", "screen"));
            Assert.Contains("panel: Panel9_POP_CashToLevel", p.Run("tap OK", "screen"));
            p.Run("tap Cancel", "tap ItemTab");

            // a shirt of a set: the set is offered and shown; the set is bought with its parts
            Assert.Contains("Buy the whole set?", p.Run("tap Shirt", "wait 0.5", "tap ShopListItem(Clone)[1]", "tap Buy", "screen"));
            Assert.Contains("anim=11000", p.Run("tap Custom", "wait 0.5", "screen"));
            SaveData.SetLevel(2);   // the set's shorts need level 2
            Assert.Contains("Not Enough Coins", p.Run("tap Buy", "screen"));   // 900 for the set, 500 left
            Assert.Contains("panel: Panel9_POP_CashToCoin", p.Run("tap OK", "screen"));
            SaveData.SetGameMoney(1000);
            Assert.Contains("Thank you", p.Run("tap Cancel", "tap Buy", "screen"));
            Assert.Equal(100, SaveData.GetGameMoney());
            Assert.True(SaveData.IsItemPurchased(1302) && SaveData.IsItemPurchased(1402));
            Assert.Equal(1402, SaveData.GetWearedItemID(ShopItemInfo.Gender.Man, (int)ShopItemInfo.ItemType.PANTS));

            // coco: short opens the coco offer; enough is paid in coco
            p.Run("tap CenterOK", "tap ItemTab", "tap Gloves", "wait 0.5");
            Assert.Contains("Not Enough Coco", p.Run("tap ShopListItem(Clone)[1]", "tap Buy", "screen"));
            Assert.Contains("panel: Panel9_POP_CashToCoco", p.Run("tap OK", "screen"));
            SaveData.SetCoco(20);
            Assert.Contains("Thank you", p.Run("tap Cancel", "tap Buy", "screen"));
            Assert.Equal(8, SaveData.GetCoco());
            Assert.Equal(100, SaveData.GetGameMoney());
            Assert.Equal(15, SaveData.GetEnergySlot());   // the gloves carry five energy slots
        }
    }

    // 18: the lucky box draws a prize, grants it, and a retry pays and draws again
    [Fact]
    public void LuckyBoxDrawsGrantsAndRetries()
    {
        using (PlayerSession p = Shop())
        {
            string box = p.Run("tap Gachapon", "wait 0.5", "tap Items/ShopListItem(Clone)", "tap Buy", "wait 3", "screen");
            Assert.Contains("panel: Panel2_Main_Item_Gachapon", box);
            Assert.Contains("BuyAgain", box);
            Assert.Equal(7, SaveData.GetCoco());
            Assert.Equal(1, Prizes());
            p.Run("tap BuyAgain", "wait 3");
            Assert.Equal(4, SaveData.GetCoco());
            Assert.Equal(2, Prizes());
            Assert.Contains("panel: Panel2_Main_Item_Detail", p.Run("tap OK", "wait 0.5", "screen"));
        }
    }

    // prizes of the box so far: its items owned plus its drink packs (3 or 5 drinks each)
    static int Prizes()
    {
        int drinks = SaveData.GetEnergyDrink(), packs = drinks == 0 ? 0 : drinks % 3 == 0 && drinks <= 6 ? drinks / 3 : drinks == 5 ? 1 : 2;
        return (SaveData.IsItemPurchased(1204) ? 1 : 0) + (SaveData.IsItemPurchased(2203) ? 1 : 0) + packs;
    }

    // 19: out of energy the game offers drinks; energy bought with coco or coin, refilled over
    // time, the energy-full notification scheduled
    [Fact]
    public void EnergyIsBoughtRefilledAndItsNotificationScheduled()
    {
        using (PlayerSession p = Shop())
        {
            p.Run("tap PlayTab", "wait 0.5");
            SaveData.DecreaseEnergyCurr(10);
            Assert.Contains("You have no energy drinks left.", p.Run("tap Arcade", "screen"));
            Assert.Contains("panel: Panel9_POP_CashToEnergy", p.Run("tap OK", "screen"));
            Assert.Contains("Your energy was refilled.", p.Run("tap Refill5", "screen"));
            Assert.Equal(5, SaveData.GetCoco());
            Assert.Equal(5, SaveData.GetEnergyDrink());
            Assert.Contains("Energy/Text  [SpriteText] \"5/10\"", p.Run("tap CenterOK", "wait 1", "screen"));
            p.Run("tap BuyEnergy", "tap Boost", "tap CenterOK");
            Assert.True(SaveData.GetEnergyBoost());
            Assert.Equal(500, SaveData.GetGameMoney());
            Assert.Equal(300, SaveData.energyTimeInterval);

            // a point short of full: the notice is due in one (boosted) interval; time refills
            SaveData.IncreaseEnergyCurr(10);
            SaveData.DecreaseEnergyCurr(1);
            Assert.Contains("setLocalPushNotification(1, , Freekick, Your energy is full. Time to play!, , 300)", p.Run("wait 0.1"));
            SaveData.DecreaseEnergyCurr(2);
            PlayerPrefsX.SetString(SaveData.version + "LastEnergyTime", DateTime.UtcNow.AddSeconds(-650).Ticks.ToString());
            p.Run("wait 0.1");
            Assert.Equal(9, SaveData.GetEnergyCurr());
        }
    }

    // 20: a level bought with coco: level, exp and energy go up, the coco is paid, the result popup
    [Fact]
    public void LevelIsBoughtWithCoco()
    {
        using (PlayerSession p = Shop())
        {
            SaveData.DecreaseEnergyCurr(4);
            string offer = p.Run("tap PlayTab", "wait 0.5", "tap BuyLevel", "screen");
            Assert.Contains("Price/Text  [SpriteText] \"5\"", offer);
            Assert.Contains("You reached level 2!", p.Run("tap OK", "wait 2", "screen"));
            Assert.Equal(2, SaveData.GetLevel());
            Assert.Equal(5, SaveData.GetCoco());
            Assert.Equal(SaveData.GetEnergySlot(), SaveData.GetEnergyCurr());
            Assert.Equal(Constants.instance._levelupInfoRoot._levelupInfos[2]._exp, SaveData.GetExp());
            Assert.Contains("Not Enough Coco", p.Run("tap CenterOK", "tap OK", "screen"));   // 7 for level 3
        }
    }

    // a resources folder whose own buildinfo names the vendor and the purchase registration port
    sealed class Build : IDisposable
    {
        public readonly StubServer server;
        readonly string _folder = Path.Combine(Path.GetTempPath(), "shop-" + Guid.NewGuid()), _shipped = Host.resourcesFolder;

        // the carrier server listens on NetworkGO's own SKT port (17084) for the SKT build only
        public Build(string vendor)
        {
            ServerOptions o = new ServerOptions { HttpPort = 0, LoginPort = 0, GamePort = 0, BrirarenPort = 0 };
            o.CarrierPorts = new[] { 0, 0, 0, 0, vendor == "SKT" ? 17084 : 0 };
            server = new StubServer(o).Start();
            Directory.CreateDirectory(Path.Combine(_folder, "Platform"));
            Directory.CreateDirectory(Path.Combine(_folder, "Text"));
            File.Copy(Path.Combine(_shipped, "Text", "StringTable.xml"), Path.Combine(_folder, "Text", "StringTable.xml"));
            File.Copy(Path.Combine(_shipped, "Platform", "LevelupInfo.bytes"), Path.Combine(_folder, "Platform", "LevelupInfo.bytes"));
            string iap = "";
            foreach (string id in new[] { "g1", "c1" })
                iap += "<" + id + "><id>com.example." + id + "</id><seq>1</seq><price>0.99</price><item_name_seq>1</item_name_seq>"
                    + "<gold>" + (id == "g1" ? 1000 : 0) + "</gold><coco>" + (id == "c1" ? 10 : 0) + "</coco></" + id + ">";
            File.WriteAllText(Path.Combine(_folder, "buildinfo.xml"), "<setting><version_name>1.0.0</version_name><build><product_name>Freekick</product_name>"
                + "<version><build>1</build><bundle>1.0.0</bundle><protocol>1</protocol></version></build>"
                + "<game><energy_time_interval_default>600</energy_time_interval_default><initial_money>1000</initial_money>"
                + "<initial_coco>10</initial_coco><init_buy_all>false</init_buy_all><storekit_simulation>false</storekit_simulation><iap>" + iap + "</iap></game>"
                + "<ralratia><enabled>true</enabled><vendor>" + vendor + "</vendor><ralratia_host>127.0.0.1</ralratia_host><aid>0000000001</aid>"
                + "<briraren_server>127.0.0.1</briraren_server><briraren_port>" + server.Options.BrirarenPort + "</briraren_port></ralratia>"
                + "<event_service><enabled>false</enabled></event_service></setting>");
            Zml.XmlToZml(Path.Combine(_folder, "buildinfo.xml"), Path.Combine(_folder, "Platform", "buildinfo.bytes"));
            Host.resourcesFolder = _folder;
        }

        public void Dispose()
        {
            AndroidJavaObject.storePurchasePaid = false;
            Host.resourcesFolder = _shipped;
            server.Stop();
            Directory.Delete(_folder, true);
        }
    }

    // 21: the store answers unpaid: the waiting popup ends with the failure, nothing credited or
    // registered; only a test's own switch makes it answer paid, and then the pack is credited
    [Fact]
    public void InAppPurchaseIsUnpaidUnlessTheTestSwitchPays()
    {
        using (Build b = new Build("GOOGLE"))
        using (PlayerSession p = new PlayerSession())
        {
            p.Run("wait 3", "tap Start", "wait 1", "tap Cancel");
            string failed = p.Run("tap BuyCoins", "tap g1", "wait 1", "screen");
            Assert.Contains("store purchase com.example.g1: unpaid", failed);
            Assert.Contains("The purchase failed.", failed);
            Assert.Equal(1000, SaveData.GetGameMoney());
            Assert.Empty(b.server.Carrier.Registrations);

            AndroidJavaObject.storePurchasePaid = true;
            Assert.Contains("Purchase complete", p.Run("tap CenterOK", "tap BuyCoco", "tap c1", "wait 1", "screen"));
            Assert.Equal(20, SaveData.GetCoco());
            for (int i = 0; i < 100 && b.server.Carrier.Registrations.Count == 0; i++) { System.Threading.Thread.Sleep(30); p.Run("wait 0.1"); }
            Assert.Equal(new[] { "c1" }, b.server.Carrier.Registrations);
        }
    }

    // 22: an SKT build asks the carrier's billing server, which answers unpaid with its error text
    [Fact]
    public void CarrierPurchaseIsAnsweredUnpaidWithTheServersText()
    {
        using (Build b = new Build("SKT"))
        using (PlayerSession p = new PlayerSession())
        {
            p.Run("wait 3", "tap Start", "wait 1", "tap Cancel");
            // the gift check the title began ends first (it shares NetworkGO's connection)
            for (int i = 0; i < 200 && NetworkGO.instance.currentProcess != NetworkGO.Process.Close; i++) { System.Threading.Thread.Sleep(20); p.Run("wait 0.1"); }
            Assert.Contains("Buy 1,000 Coins for 0.99?", p.Run("tap BuyCoins", "tap g1", "screen"));
            string answer = p.Run("tap OK");
            for (int i = 0; i < 200 && !answer.Contains(Carrier.UnpaidText); i++) { System.Threading.Thread.Sleep(50); answer += p.Run("wait 0.1", "screen"); }
            Assert.Contains(Carrier.UnpaidText, answer);
            Assert.Equal(1000, SaveData.GetGameMoney());
            Assert.Empty(b.server.Carrier.Registrations);
        }
    }

    //--- the economy rules ---

    // a set takes its parts' highest level and their summed effects; its parts point back to it
    [Fact]
    public void SetTakesItsPartsLevelAndEffects()
    {
        using (PlayerSession p = Shop())
        {
            ShopItemInfo set = Constants.instance.GetShopItem(11000);
            Assert.Equal(2, set._minLevel);
            Assert.Equal("Power +2, Speed +2", set.GetItemEffectString());
            Assert.Equal(11000, Constants.instance.GetShopItem(1302).parentComboItemId);
            Assert.Equal(-1, Constants.instance.GetShopItem(1202).parentComboItemId);
            p.Run("tap Combo", "wait 0.5", "tap Items/ShopListItem(Clone)");
            Assert.Contains("Your level is too low", p.Run("tap Buy", "screen"));
            Assert.Equal(1000, SaveData.GetGameMoney());
            Assert.False(SaveData.IsItemPurchased(1302));
            SaveData.SetLevel(2);
            Assert.Contains("Thank you", p.Run("tap Cancel", "tap Buy", "screen"));
            Assert.Equal(100, SaveData.GetGameMoney());
            Assert.True(set.IsPurchased());
        }
    }

    // energy items: coco short offers coco; at the top level no level is sold; the exp bar shows
    // the way to the last level
    [Fact]
    public void EnergyAndLevelOffersFollowTheirPrices()
    {
        using (PlayerSession p = Shop(false))
        {
            SaveData.SetCoco(4);
            p.Run("tap PlayTab", "wait 0.5");
            Assert.Contains("Not Enough Coco", p.Run("tap BuyEnergy", "tap Refill5", "screen"));
            Assert.Contains("panel: Panel9_POP_CashToCoco", p.Run("tap OK", "screen"));
            Assert.Equal(0, SaveData.GetEnergyDrink());

            Constants.LevelupInfoRoot levels = Constants.instance._levelupInfoRoot;
            int top = levels._levelupInfos.Length - 1;
            SaveData.SetLevel(top - 1);
            SaveData.SetExp(levels._levelupInfos[top - 1]._exp + 10);
            string bar = p.Run("tap Cancel", "tap Cancel", "wait 1", "screen");   // the coco offer, then the energy shop
            Assert.Contains("Exp/Text  [SpriteText] \"10/" + (levels._levelupInfos[top]._exp - levels._levelupInfos[top - 1]._exp) + "\"", bar);

            SaveData.SetLevel(top);
            SaveData.SetCoco(1000);
            string offer = p.Run("tap BuyLevel", "wait 0.5", "screen");
            Assert.DoesNotContain("OK  [UIButton]", offer);
            GUIEventHandler1.instance.OnCashToLevelOK();
            Assert.Equal(top, SaveData.GetLevel());
            Assert.Equal(1000, SaveData.GetCoco());
        }
    }
}
