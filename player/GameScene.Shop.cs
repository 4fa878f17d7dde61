// The shop and economy part of the game scene (issue 10): a small item catalogue (ShopItemInfo
// prefabs named by their ids, with placeholder models and textures the costume code merges), the
// icon pool, the shop category / detail / gachapon panels, the energy bar on the menu panels and
// the coin, coco, energy and level offers with their in-app purchase and energy item buttons.
using UnityEngine;
using T = ShopItemInfo.ItemType;
using G = ShopItemInfo.Gender;
using S = ShopItemInfo.SaleStatus;
using E = ItemEffect.EffectType;

public static partial class GameScene
{
    /// <summary>
    /// Filled by BuildShopPanels, which also hands the gachapon panel to gui; the four offer panels
    /// on the next line are filled by BuildOffers, which stores each one on gui as well.
    /// </summary>
    public static UIPanel shopCategoryPanel, shopDetailPanel, gachaponPanel;
    public static UIPanel cashToCoinPanel, cashToCocoPanel, cashToEnergyPanel, cashToLevelPanel;

    /// <summary>
    /// The order matters: BuildIcons makes one icon animation per item that BuildCatalogue
    /// registered, so the catalogue comes first. EnergyBar adds its group under mainPanel, which
    /// must already exist when this runs.
    /// </summary>
    static partial void BuildShop()
    {
        BuildCatalogue();
        // Both the man and the woman athlete prefabs get bones and a Multiparts. A prefab that is
        // null or already has one is left alone, so repeating these calls changes nothing.
        BuildCostumeRoot(constants._mainAthletePrefab);
        BuildCostumeRoot(constants._mainWAthletePrefab);
        BuildIcons();
        BuildShopPanels();
        BuildOffers();
        EnergyBar(mainPanel.transform);
    }

    //--- the catalogue ---

    static void BuildCatalogue()
    {
        // costume parts: one model per body place, bound to the athlete's bone of that place
        Model("Model/Head", "Bip01 Head");
        // Model returns the part's Bip01 Spine bone, so ShirtNumber becomes a child of that bone
        // inside the body part prefab.
        Go("ShirtNumber", Model("Model/Body", "Bip01 Spine")).AddComponent<MeshRenderer>();   // a mesh moved onto the athlete's bone
        Model("Model/Legs", "Bip01 Pelvis");
        // The hat is built by hand rather than by Model: it has no skinned mesh or bone, only a
        // child MeshRenderer. ACC items link it to Bip01 Head (see Item).
        GameObject hat = new GameObject("Model/Hat");
        Go("HatMesh", hat.transform).AddComponent<MeshRenderer>();
        Resources.Register("Model/Hat", hat);
        // An opaque black 4x4 texture, which Item gives to faces as their color mask.
        Tex("Tex/SkinMask", new Color(0f, 0f, 0f, 1f));

        // unisex: faces, skin tones, expressions
        Item(1001, T.FACE, G.Unisex, 0);
        // Every item priced 0 is either in the default item lists at the end of this method or,
        // like 1402, 1204 and 2203, has a sale status other than Single.
        Item(1002, T.FACE, G.Unisex, 300, effects: Fx(E.ACCURACY, 1f));
        Item(1101, T.SKIN, G.Unisex, 0);
        Item(1102, T.SKIN, G.Unisex, 200);
        Item(2001, T.EXPRESSION, G.Unisex, 0);
        // coco: true makes the price 2 coco rather than 2 coins. Every other argument keeps its
        // default: level 0, Single sale and no effects.
        Item(2002, T.EXPRESSION, G.Unisex, 2, coco: true);
        // men
        Item(1201, T.HAIR, G.Man, 0);
        Item(1202, T.HAIR, G.Man, 500, effects: Fx(E.CURVE, 2f));
        // Named arguments may come in any order; this hair gets _minLevel 5, costs 5 coco and adds
        // 3 power.
        Item(1203, T.HAIR, G.Man, 5, minLevel: 5, coco: true, effects: Fx(E.POWER, 3f));
        Item(1204, T.HAIR, G.Man, 0, sale: S.IncludedInGachapon, effects: Fx(E.CURVE, 4f));
        Item(1301, T.SHIRT, G.Man, 0);
        Item(1302, T.SHIRT, G.Man, 800, effects: Fx(E.SPEED, 2f));
        Item(1303, T.SHIRT, G.Man, 1000, minLevel: 3, effects: Fx(E.TRAPPING, 2f));
        Item(1401, T.PANTS, G.Man, 0);
        Item(1402, T.PANTS, G.Man, 0, minLevel: 2, sale: S.IncludedInCombo, effects: Fx(E.POWER, 2f));
        Item(1501, T.SHOES, G.Man, 0);
        Item(1502, T.SHOES, G.Man, 600, effects: Fx(E.POWER, 1f));
        Item(1601, T.GLOVES, G.Man, 0);
        Item(1602, T.GLOVES, G.Man, 12, coco: true, effects: Fx(E.ENERGY_SLOT, 5f));
        // Only the man's accessory lists HAIR in _hideItemTypes; the woman's 2701 lists none.
        Item(1701, T.ACC, G.Man, 400)._hideItemTypes = new[] { T.HAIR };
        // women
        Item(2201, T.HAIR, G.Woman, 0);
        Item(2202, T.HAIR, G.Woman, 500, effects: Fx(E.CURVE, 2f));
        Item(2203, T.HAIR, G.Woman, 0, sale: S.IncludedInGachapon, effects: Fx(E.CURVE, 4f));
        Item(2301, T.SHIRT, G.Woman, 0);
        Item(2302, T.SHIRT, G.Woman, 800, effects: Fx(E.SPEED, 2f));
        Item(2401, T.PANTS, G.Woman, 0);
        Item(2501, T.SHOES, G.Woman, 0);
        Item(2601, T.GLOVES, G.Woman, 0);
        Item(2701, T.ACC, G.Woman, 400);
        // an item set of a shirt sold alone and shorts sold only in the set; a lucky box
        ShopItemInfo set = Item(11000, T.COMBO, G.Man, 900);
        set._comboSubItemIDs = new[] { 1302, 1402 };
        set._discountPercent = 20;
        ShopItemInfo box = Item(12000, T.GACHAPON, G.Unisex, 3, coco: true);
        // Sub takes an item id or a negative drink count. 1204 and 2203 are the man's and woman's
        // gachapon hairs, while -3 and -5 give 3 and 5 energy drinks. The weights add up to 100.
        box._gachaponSubItems = new[] { Sub(1204, 10), Sub(2203, 10), Sub(-3, 50), Sub(-5, 30) };

        // Both lists hold eight ids in the same slot order (face, hair, skin, shirt, pants, shoes,
        // gloves, expression) and share the unisex face, skin and expression.
        constants._defaultItems = new[] { 1001, 1201, 1101, 1301, 1401, 1501, 1601, 2001 };
        constants._womanDefaultItems = new[] { 1001, 2201, 1101, 2301, 2401, 2501, 2601, 2001 };
        // This array is used by index: BuildOffers gives the energy buttons indices 0 to 3 in this
        // same order, so the two must change together. Boost costs 500 coins and gives no drinks.
        constants._energyItemDatas = new[]
        {
            Energy("Refill5", 5, true, 5, false), Energy("Refill15", 12, true, 15, false),
            Energy("Refill30", 20, true, 30, false), Energy("Boost", 500, false, 0, true),
        };
    }

    /// <summary>
    /// Makes one catalogue entry: a GameObject named by the id and registered as
    /// ShopItemInfo/&lt;id&gt;. It carries a ShopItemInfo whose costume fields are chosen below
    /// from the item type.
    /// </summary>
    static ShopItemInfo Item(int id, T type, G gender, int price, int minLevel = 0, bool coco = false, S sale = S.Single, params ItemEffect[] effects)
    {
        GameObject go = new GameObject(id.ToString());
        Resources.Register("ShopItemInfo/" + id, go);
        ShopItemInfo s = go.AddComponent<ShopItemInfo>();
        s._itemType = type; s._gender = gender; s._price = price; s._minLevel = minLevel; s._saleStatus = sale;
        s._priceType = coco ? ShopItemInfo.PriceType.COCO : ShopItemInfo.PriceType.COIN;
        // The shop priority is the id's last two digits: 1203 gives 3, and 11000 gives 0.
        s._effect = effects; s._shopPriority = id % 100;
        s._LinkTarget = s._Model = s._Texture = s._ColorMask = s._VariationMask = "";
        s._Color = s._VariationColor = Color.white;
        // Skin tones differ only in red, which falls by 0.1 per last digit: 1101 gets 0.9 and 1102
        // gets 0.8.
        if (type == T.SKIN) { s._MultipartsType = MultipartsElement.ElementType.SkinColor; s._Color = new Color(1f - 0.1f * (id % 10), 0.7f, 0.5f, 1f); }
        else if (type == T.ACC) { s._MultipartsType = MultipartsElement.ElementType.LinkModel; s._Model = "Model/Hat"; s._LinkTarget = "Bip01 Head"; }
        else if (type < T.__EQUIP_END__)
        {
            s._MultipartsType = MultipartsElement.ElementType.MergeModel;
            // Shirts and gloves merge into the body part, and pants and shoes into the legs. Every
            // other type that reaches here (face, hair, expression) merges into the head.
            s._Model = type == T.SHIRT || type == T.GLOVES ? "Model/Body" : type == T.PANTS || type == T.SHOES ? "Model/Legs" : "Model/Head";
            if (type == T.FACE) s._ColorMask = "Tex/SkinMask";
        }
        // Each equipment item gets its own 4x4 texture, coloured from the id's remainders by 7, 11
        // and 13: for example, 1302 gives 0, 4/11 and 2/13. Types at or past __EQUIP_END__ get no
        // texture.
        if (type < T.__EQUIP_END__) s._Texture = Tex("Tex/" + id, new Color((id % 7) / 7f, (id % 11) / 11f, (id % 13) / 13f, 1f));
        return s;
    }

    static ItemEffect Fx(E type, float value) { return new ItemEffect { _effectType = type, _value = value }; }

    // a lucky box entry: an item id, or energy drinks given as a negative count
    static ShopItemInfo.GachaponSubItem Sub(int value, int weight)
    {
        // Math.Abs turns -3 into a count of 3 with type Energy, while a positive value is kept as
        // an item id. The weight goes into _probability unchanged.
        return new ShopItemInfo.GachaponSubItem
        {
            _probability = weight, _itemValue = System.Math.Abs(value),
            _itemType = value < 0 ? ShopItemInfo.GachaponSubItem.SubItemType.Energy : ShopItemInfo.GachaponSubItem.SubItemType.Item,
        };
    }

    static Constants.EnergyItemData Energy(string name, int price, bool coco, int drinks, bool boost)
    {
        return new Constants.EnergyItemData
        {
            name = name, price = price, energyDrink = drinks, energyBoost = boost,
            moneyType = coco ? Constants.EnergyItemData.MoneyType.Coco : Constants.EnergyItemData.MoneyType.Coin,
        };
    }

    static string Tex(string path, Color c)
    {
        // The texture is 4x4 RGBA32 with no mipmaps, and every pixel gets the same colour. Apply
        // is needed for the SetPixel writes to reach the texture.
        Texture2D t = new Texture2D(4, 4, TextureFormat.RGBA32, false);
        for (int y = 0; y < 4; y++) for (int x = 0; x < 4; x++) t.SetPixel(x, y, c);
        t.Apply();
        Resources.Register(path, t);
        // Returns the path rather than the texture, so Item can store the result straight into
        // _Texture.
        return path;
    }

    // a part prefab: one skinned mesh (a triangle) bound to one bone of the given name, which it returns
    static Transform Model(string path, string bone)
    {
        GameObject go = new GameObject(path);
        Resources.Register(path, go);
        // The bone is a child of the part root and carries the athlete bone's name. The caller
        // gets it back, which is how ShirtNumber ends up under the spine.
        Transform b = Go(bone, go.transform).transform;
        Mesh m = new Mesh();
        // A single triangle with matching UVs is enough to give the SkinnedMeshRenderer a mesh
        // bound to that one bone.
        m.vertices = new[] { Vector3.zero, Vector3.right, Vector3.up };
        m.uv = new[] { Vector2.zero, new Vector2(1f, 0f), new Vector2(0f, 1f) };
        m.triangles = new[] { 0, 1, 2 };
        SkinnedMeshRenderer smr = go.AddComponent<SkinnedMeshRenderer>();
        smr.sharedMesh = m;
        smr.bones = new[] { b };
        return b;
    }

    // the bones the parts bind to and the Multiparts that merges them, on an athlete prefab
    static void BuildCostumeRoot(GameObject athlete)
    {
        // Skips a null prefab, or one that already has a Multiparts anywhere in its children, so
        // repeat calls do nothing.
        if (athlete == null || athlete.GetComponentInChildren<Multiparts>() != null) return;
        // Finds or adds Bip01 Pelvis, then Bip01 Spine under it, then Bip01 Head under that,
        // reusing any bones the prefab already has. These are the bone names the part models carry
        // in Model.
        Transform pelvis = athlete.transform.Find("Bip01 Pelvis") ?? Go("Bip01 Pelvis", athlete.transform).transform;
        Transform spine = pelvis.Find("Bip01 Spine") ?? Go("Bip01 Spine", pelvis).transform;
        if (spine.Find("Bip01 Head") == null) Go("Bip01 Head", spine);
        // Every Multiparts gets a new material that uses the Diffuse shader as its default.
        athlete.AddComponent<Multiparts>().defaultMaterial = new Material(Shader.Find("Diffuse"));
        // the pose the athlete strikes when an item is put on (Athlete.StateID.SHOW_OFF)
        Animation anim = athlete.GetComponent<Animation>();
        // Runs only when the prefab has an Animation and no Show clip yet. The clips array is
        // rebuilt with Show appended, so the existing clips are kept.
        if (anim != null && anim.GetClip("Show") == null)
            anim.clips = new System.Collections.Generic.List<AnimationClip>(anim.clips) { new AnimationClip("Show", 2.5f) }.ToArray();
    }

    // the icon pool: one sprite with an animation per item id and for energy drinks
    static void BuildIcons()
    {
        GameObject icon = Prefab("ItemIcon");
        System.Collections.Generic.List<string> anims = new System.Collections.Generic.List<string> { "ENERGY" };
        // Adds one animation name per registered item, which is its id, plus ENERGY. This is why
        // BuildIcons must run after BuildCatalogue.
        foreach (Object o in Resources.LoadAll("ShopItemInfo", typeof(GameObject))) anims.Add(o.name);
        icon.AddComponent<PackedSpriteGroup>()._packedSprites = new[] { Sprite(icon.transform, "Icon", anims.ToArray()) };
        gm._iconPrefab = icon;
        GameObject pool = Go("IconPool");
        // The pool is made inactive so that icons kept under it are not shown.
        pool.SetActiveRecursively(false);
        gm._iconParentTM = pool.transform;
    }

    //--- the shop panels ---

    static readonly string[] categoryTabs = { "OnShopFaceTab", "OnShopHairTab", "OnShopSkinTab", "OnShopJerseyTab", "OnShopPantsTab",
        "OnShopShoesTab", "OnShopGlovesTab", "OnShopAccTab", "OnShopExpressionTab" };

    static void BuildShopPanels()
    {
        // categories: a button per item type with its new-item badge, the gender switch
        shopCategoryPanel = Panel("Panel2_Main_Item_Category");
        Tabs(shopCategoryPanel.transform);
        EnergyBar(shopCategoryPanel.transform);
        ShopCategoryPanelHelper cat = shopCategoryPanel.gameObject.AddComponent<ShopCategoryPanelHelper>();
        cat._iconPSs = new[] { Sprite(shopCategoryPanel.transform, "Gender", "Man", "Woman") };
        // Sized by the number of item types and indexed by type number. Types that get no button
        // below leave their entry null.
        cat._newGOs = new GameObject[(int)T.TOTAL_COUNT];
        for (int i = 0; i < (int)T.TOTAL_COUNT; i++)
        {
            // categoryTabs is indexed by the type's number, so its order must follow ItemType's.
            // Types past the end of the list get a button only if they are COMBO or GACHAPON.
            if (i >= categoryTabs.Length && i != (int)T.COMBO && i != (int)T.GACHAPON) continue;
            string method = i == (int)T.COMBO ? "OnShopComboTab" : i == (int)T.GACHAPON ? "OnShopGachaponTab" : categoryTabs[i];
            // The button name is the type name with only its first letter in capitals: SHIRT gives
            // Shirt, and GACHAPON gives Gachapon.
            UIButton b = Button(shopCategoryPanel.transform, ((T)i).ToString().Substring(0, 1) + ((T)i).ToString().Substring(1).ToLower(), method);
            cat._newGOs[i] = Sprite(b.transform, "New").gameObject;
        }
        cat._femaleButton = Button(shopCategoryPanel.transform, "ToMan", "OnShopMaleTab");
        cat._maleButton = Button(shopCategoryPanel.transform, "ToWoman", "OnShopFemaleTab");

        // detail: the item list, the selected item's properties, the athlete's stats with the item
        shopDetailPanel = Panel("Panel2_Main_Item_Detail");
        Transform d = shopDetailPanel.transform;
        Tabs(d);
        EnergyBar(d);
        Button(d, "Buy", "OnShopBuyButton");
        // No handler name is given here; RotateShopCharButton is added to the button instead.
        Button(d, "Rotate", "").gameObject.AddComponent<RotateShopCharButton>();
        Add<TextMesh>("Money", d).gameObject.AddComponent<GameMoneyText>();
        // The scroll list lives under ItemList. Its row prefab is built once by ShopListItem and
        // kept on gui.
        ShopItemPanelHelper list = Add<ShopItemPanelHelper>("ItemList", d);
        list._ListItems = Add<UIScrollList>("Items", list.transform);
        gui._shopListItemPrefab = ShopListItem();

        ItemPropertyPanel ip = Add<ItemPropertyPanel>("ItemInfo", d);
        ip._itemName = Label(ip.transform, "Name", StringTable.StringId.Common_Text);
        ip._itemEffect = Label(ip.transform, "Effect", StringTable.StringId.Common_Text);
        ip._itemPrice = Label(ip.transform, "Price", StringTable.StringId.ItemInfo_Price);
        // The price label carries a currency sprite with the frames coin and coco.
        ip._itemPriceTypePS = Sprite(ip._itemPrice.transform, "Currency", "coin", "coco");
        ip._itemRequired = Label(ip.transform, "Required", StringTable.StringId.ItemInfo_Required);
        ip._itemDesc = Label(ip.transform, "Desc", StringTable.StringId.Common_Text);
        ip._includedInComboTrans = Label(ip.transform, "SetOnly", StringTable.StringId.Menu_Item_PackageItem_Desc).transform;
        ip._includedInGachaponTrans = Label(ip.transform, "LuckyBoxOnly", StringTable.StringId.Menu_Item_RandomBox_Desc).transform;
        ip._itemEffectCommentRootGO = Go("Comment", ip.transform);
        // The comment box starts scaled to zero rather than inactive, so it stays hidden while its
        // label already exists.
        ip._itemEffectCommentRootGO.transform.localScale = Vector3.zero;
        ip._itemEffectCommentSTH = Label(ip._itemEffectCommentRootGO.transform, "Text", StringTable.StringId.Common_Text);

        AthletePropertyPanel ap = Add<AthletePropertyPanel>("Stats", d);
        // Each stat has a label with two bars under it, Bar and WithItem, which come back through
        // the out parameters.
        ap._curveSTH = Stat(ap.transform, "Curve", out ap._curvePB, out ap._curvePlusPB);
        ap._powerSTH = Stat(ap.transform, "Power", out ap._powerPB, out ap._powerPlusPB);
        ap._speedSTH = Stat(ap.transform, "Speed", out ap._speedPB, out ap._speedPlusPB);
        ap._trappingSTH = Stat(ap.transform, "Trapping", out ap._trappingPB, out ap._trappingPlusPB);

        // the lucky box draw: built dismissed, so its group wakes and draws when brought in
        gachaponPanel = Panel("Panel2_Main_Item_Gachapon");
        gui._gachaponPanel = gachaponPanel;
        GachaponGroup g = gachaponPanel.gameObject.AddComponent<GachaponGroup>();
        g._iconParent = Go("Prize", gachaponPanel.transform).transform;
        g._itemNameST = Text(g._iconParent, "Name");
        g._itemAttributeST = Text(g._iconParent, "Effect");
        g._itemDescST = Text(g._iconParent, "Desc");
        g._okButton = Button(gachaponPanel.transform, "OK", "OnGachaponOkButton");
        g._retryButton = Button(gachaponPanel.transform, "BuyAgain", "OnGachaponRebuyButton");
        g._retry10000Button = Button(gachaponPanel.transform, "BuyAgain10000", "OnGachaponRebuy10000Button");
        // The draw rolls 10 times; the curve below runs from 0.05 at 0 to 0.3 at 1.
        g._rollingCount = 10;
        g._timeScaleCurve = new AnimationCurve(new Keyframe(0f, 0.05f), new Keyframe(1f, 0.3f));
        g._rollingEndEffectPrefab = Prefab("GachaponEndEffect");
        g._stopImagePSs = new[] { Sprite(gachaponPanel.transform, "Box", "Swing") };
        gachaponPanel.gameObject.SetActiveRecursively(false);
    }

    // a shop list row: the item icon and its badges
    static GameObject ShopListItem()
    {
        // Every shop row is a copy of this prefab. The discount percent label sits under the
        // discount badge.
        GameObject row = Prefab("ShopListItem");
        row.AddComponent<UIListItem>();
        ShopListItemGroup r = row.AddComponent<ShopListItemGroup>();
        r._iconParent = Go("Icon", row.transform).transform;
        r._checkIcon = Sprite(row.transform, "Worn").transform;
        r._lockIcon = Sprite(row.transform, "Locked").transform;
        r._newIcon = Sprite(row.transform, "New").transform;
        r._unlockIcon = Sprite(row.transform, "Unlocked").transform;
        r._discountIcon = Sprite(row.transform, "Discount").transform;
        r._discountSTH = Label(r._discountIcon, "Percent", StringTable.StringId.Shop_DiscountPercent);
        return row;
    }

    static SpriteTextHelper Stat(Transform parent, string name, out UIProgressBar bar, out UIProgressBar plus)
    {
        SpriteTextHelper h = Label(parent, name, StringTable.StringId.Common_Text);
        bar = Bar(h.transform, "Bar");
        plus = Bar(h.transform, "WithItem");
        return h;
    }

    // energy, drinks, refill clock, coins, coco, level and exp, with the buttons to the offers
    static void EnergyBar(Transform panel)
    {
        // Each call adds a separate EnergyGroup, so the main, category and detail panels each have
        // their own bar with the same labels and buttons.
        EnergyGroup e = Add<EnergyGroup>("EnergyBar", panel);
        e._energyDrinkSTH = Label(e.transform, "Energy", StringTable.StringId.LowStats_Text_EnergyDrink);
        e._timeSTH = Label(e.transform, "NextEnergy", StringTable.StringId.LowStats_Text_EnergyTime);
        e._gameMoneySTH = Label(e.transform, "Coins", StringTable.StringId.LowStats_Text_GameMoney);
        e._cocoSTH = Label(e.transform, "Coco", StringTable.StringId.LowStats_Text_Coco);
        e._levelSTH = Label(e.transform, "Level", StringTable.StringId.LowStats_Text_Level);
        e._expSTH = Label(e.transform, "Exp", StringTable.StringId.LowStats_Text_Exp);
        e._expPB = Bar(e.transform, "ExpBar");
        Button(e.transform, "BuyCoins", "OnCashToCoinButton");
        Button(e.transform, "BuyCoco", "OnCashToCocoButton");
        Button(e.transform, "BuyEnergy", "BeginCashToEnergy");
        Button(e.transform, "BuyLevel", "OnCashToLevelButton");
    }

    //--- the offers ---

    static void BuildOffers()
    {
        cashToCoinPanel = Panel("Panel9_POP_CashToCoin");
        gui._cashToCoinUIPanel = cashToCoinPanel;
        cashToCocoPanel = Panel("Panel9_POP_CashToCoco");
        gui._cashToCocoUIPanel = cashToCocoPanel;
        // Makes eight purchase buttons per panel, named g1 to g8 for coins and c1 to c8 for coco.
        // Each name is also the button's purchase id.
        for (int i = 1; i <= 8; i++)
        {
            IapButton(cashToCoinPanel.transform, "g" + i, true);
            IapButton(cashToCocoPanel.transform, "c" + i, false);
        }
        Button(cashToCoinPanel.transform, "Cancel", "OnCashToCoinCancel");
        Button(cashToCocoPanel.transform, "Cancel", "OnCashToCocoCancel");

        cashToEnergyPanel = Panel("Panel9_POP_CashToEnergy");
        gui._cashToEnergyUIPanel = cashToEnergyPanel;
        Transform en = cashToEnergyPanel.transform;
        // The not-enough-energy message sits inside the energy offer panel, which also carries the
        // CashToEnergyGroup.
        NotEnoughEnergyGroup ne = Add<NotEnoughEnergyGroup>("NotEnoughEnergy", en);
        ne._messageSTH = Label(ne.transform, "Message", StringTable.StringId.POP_CashToEdrink_Des);
        ne._drinkCountSTH = Label(ne.transform, "Drinks", StringTable.StringId.POP_Energy_Number);
        CashToEnergyGroup ce = cashToEnergyPanel.gameObject.AddComponent<CashToEnergyGroup>();
        // Indices 0 to 3 point into constants._energyItemDatas, which BuildCatalogue fills in the
        // order Refill5, Refill15, Refill30, Boost.
        ce._charge5Button = EnergyButton(en, "Refill5", 0);
        ce._charge15Button = EnergyButton(en, "Refill15", 1);
        ce._charge30Button = EnergyButton(en, "Refill30", 2);
        ce._boostButton = EnergyButton(en, "Boost", 3);
        Button(en, "Cancel", "OnCashToEnergyCancel");

        cashToLevelPanel = Panel("Panel9_POP_CashToLevel");
        gui._cashToLevelUIPanel = cashToLevelPanel;
        CashToLevelGroup cl = cashToLevelPanel.gameObject.AddComponent<CashToLevelGroup>();
        Transform lv = cashToLevelPanel.transform;
        cl._cocoSTH = Label(lv, "Price", StringTable.StringId.Common_Text);
        cl._levelSTH = Label(lv, "Level", StringTable.StringId.LowStats_Text_Level);
        cl._expSTH = Label(lv, "Exp", StringTable.StringId.Common_Text);
        cl._expPB = Bar(lv, "ExpBar");
        cl._okButton = Button(lv, "OK", "OnCashToLevelOK");
        cl._cancelButton = Button(lv, "Cancel", "OnCashToLevelCancel");
    }

    /// <summary>
    /// The button calls no method by name. Its IAPItemButtonHelper holds the purchase id and
    /// whether the button buys coins (true) or coco.
    /// </summary>
    static void IapButton(Transform panel, string iapID, bool coin)
    {
        UIButton b = Button(panel, iapID, "");
        IAPItemButtonHelper h = b.gameObject.AddComponent<IAPItemButtonHelper>();
        h._iapID = iapID;
        h._coinItem = coin;
    }

    /// <summary>
    /// As in IapButton, no method name is given; the EnergyItemButtonHelper carries the index into
    /// constants._energyItemDatas.
    /// </summary>
    static UIButton EnergyButton(Transform panel, string name, int index)
    {
        UIButton b = Button(panel, name, "");
        b.gameObject.AddComponent<EnergyItemButtonHelper>()._energyItemIndex = index;
        return b;
    }
}
