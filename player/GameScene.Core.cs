// The game scene's core: managers, camera, ball, GUI handler, panel manager and popup, and the
// menus of issue 7 (title, main play panel with its tabs, stats, options, credits).
using UnityEngine;

public static partial class GameScene
{
    /// <summary>
    /// Set by BuildCore; BuildField in the in-game builder reuses it, and looks one up or makes one
    /// only when it is still null.
    /// </summary>
    public static Ball ball;
    public static UIPanel titlePanel, mainPanel, statPanel, optionPanel, creditPanel;

    /// <summary>
    /// Must run before BuildMenus and the in-game builders: those store panels into gui and net,
    /// read constants' prefabs and cast the game modes, all of which are created here.
    /// </summary>
    static void BuildCore()
    {
        // constants is filled first because AthletePrefab's results go straight into it, and the
        // in-game builders later finish these same prefabs.
        constants = Add<Constants>("Constants");
        constants._mainAthletePrefab = AthletePrefab("MainAthlete");
        constants._mainWAthletePrefab = AthletePrefab("MainWAthlete");
        constants._levelupPrefab = Prefab("Levelup");

        StringTable table = Add<StringTable>("StringTable");
        table._stringTableText = Resources.Load<TextAsset>("Text/StringTable");
        table._defaultLangId = StringTable.LangId.en_US;

        Add<ResourceManager>("ResourceManager");
        Add<SoundManager>("SoundManager");
        Add<Scheduler>("Scheduler");
        Add<TimeScaleManager>("TimeScaleManager");
        Add<AthleteManager>("AthleteManager");
        Add<AthleteFactory>("AthleteFactory");
        Add<WWW2Manager>("WWW2Manager");
        Add<CologEventHandler>("CologEventHandler");
        Add<NetworkGO>("NetworkGO");
        Add<RalratiaADListener>("RalratiaADListener");

        // Unity's Camera.main looks for the MainCamera tag; the in-game builder finds the
        // GameCamera here through FindObjectOfType rather than making a second one.
        GameObject cam = Go("Main Camera");
        cam.tag = "MainCamera";
        cam.AddComponent<Camera>();
        cam.AddComponent<GameCamera>();

        // Only the Rigidbody and SphereCollider are added here; BuildField later assigns the field
        // and goal colliders the ball reads.
        ball = Add<Ball>("Ball");
        ball.gameObject.AddComponent<Rigidbody>();
        ball.gameObject.AddComponent<SphereCollider>().radius = 0.11f;

        gm = Add<GameManager>("GameManager");
        // The order is a contract: BuildModes casts index 0 to ArcadeMode, 1 to TimeAttackMode and
        // 2 to TrainingMode, and every chance's selection array lists its four rates in this same
        // mode order.
        gm._gameModes = new GameMode[]
        {
            Add<ArcadeMode>("ArcadeMode"), Add<TimeAttackMode>("TimeAttackMode"),
            Add<TrainingMode>("TrainingMode"), Add<MatchupMode>("MatchupMode"),
        };
        Add<InputManager>("InputManager");

        // the UI: the panel manager holds the panels the code brings in; the popup sits beside it
        panels = Add<UIPanelManager>("UI");
        // The GUI handler shares the panel manager's object and holds a reference to the manager.
        gui = panels.gameObject.AddComponent<GUIEventHandler1>();
        gui._uiPanelManager = panels;
        popup = BuildPopup();

        // Made after the panels so it can be given the same manager; BuildMenus then hands it the
        // offline and stat panels.
        net = Add<NetEventHandler>("NetEventHandler");
        net._uiPanelManager = panels;
    }

    // an athlete with the parts the code looks up: the ball dummy, the clips it plays, a costume root
    public static GameObject AthletePrefab(string name)
    {
        // BuildAthletes later passes these prefabs to Player, which adds the full clip list,
        // checks for a Dmy_Ball child before making one, and reuses this Athlete rather than
        // adding a second.
        GameObject go = Prefab(name);
        Anim(go, "Idle");
        Go("Dmy_Ball", go.transform);
        Athlete athlete = go.AddComponent<Athlete>();
        athlete._type = Athlete.Type.KICKER;
        return go;
    }

    static PopupWindow BuildPopup()
    {
        PopupWindow p = Add<PopupWindow>("Popup");
        // Both text labels use Common_Text; the OK buttons, plain and centered, are UIBtnWWW
        // buttons, while cancel and custom use the plain Button, and all of them send their events
        // to the popup.
        p._popupTitle = Label(p.transform, "Title", StringTable.StringId.Common_Text);
        p._popupText = Label(p.transform, "Message", StringTable.StringId.Common_Text);
        p._popupButtonOK = Button<UIBtnWWW>(p.transform, "OK", "Event_OK", p);
        p._popupButtonCancel = Button(p.transform, "Cancel", "Event_Cancel", p);
        p._popupButtonCenterOK = Button<UIBtnWWW>(p.transform, "CenterOK", "Event_OK", p);
        p._popupButtonCenterCancel = Button(p.transform, "CenterCancel", "Event_Cancel", p);
        p._popupButtonCustom = Button(p.transform, "Custom", "Event_Custom", p);
        // The custom button's caption is built under the custom button's transform, so it moves
        // with the button.
        p._popupCustomButtonSTH = Label(p._popupButtonCustom.transform, "Caption", StringTable.StringId.Common_Text);
        p._popupLoadingGO = Text(p.transform, "Loading", "...").gameObject;
        return p;
    }

    // the tabs every main menu panel shows
    static void Tabs(Transform panel)
    {
        // Only the main play, stats and option panels get these tabs; the title and credit panels
        // do not.
        Button(panel, "PlayTab", "OnPlayTabSelected");
        Button(panel, "ItemTab", "OnItemTabSelected");
        Button(panel, "StatTab", "OnStatTabSelected");
        Button(panel, "OptionTab", "OnOptionTabSelected");
    }

    static void BuildMenus()
    {
        titlePanel = Panel("Panel0_Title");
        // The title panel is the initial panel; its Start button sends the same OnPlayTabSelected
        // message as the Play tab.
        panels.initialPanel = titlePanel;
        TitleGroup title = titlePanel.gameObject.AddComponent<TitleGroup>();
        Button(titlePanel.transform, "Start", "OnPlayTabSelected");
        title._privacyPolicyButton = Button(titlePanel.transform, "PrivacyPolicy", "OnPrivacyPolicyTab");

        mainPanel = Panel("Panel1_Main_Play");
        gui._playPanel = mainPanel;
        // The main play panel doubles as net's offline panel.
        net._offlinePhase._offlinePanel = mainPanel;
        MainPlayGroup play = mainPanel.gameObject.AddComponent<MainPlayGroup>();
        play._versionSTH = Label(mainPanel.transform, "Version", StringTable.StringId.Common_Text);
        play._dailyEventButton = Button(mainPanel.transform, "DailyEvent", "OnRequestEventStatusButton");
        Tabs(mainPanel.transform);

        statPanel = Panel("Panel3_Main_Stats1");
        net._statPanel = statPanel;
        Tabs(statPanel.transform);
        // Unlike the other groups, StatGroup and StatRecordGroup sit on child objects of the stats
        // panel, and their labels are built under those children.
        StatGroup stat = Add<StatGroup>("Profile", statPanel.transform);
        stat._levelSTH = Label(stat.transform, "Level", StringTable.StringId.LowStats_Text_Level);
        stat._expSTH = Label(stat.transform, "Exp", StringTable.StringId.Common_Text);
        stat._expPB = Bar(stat.transform, "ExpBar");
        stat._nameSTH = Label(stat.transform, "Name", StringTable.StringId.Common_Text);
        stat._flagPS = Sprite(stat.transform, "Flag");
        StatRecordGroup rec = Add<StatRecordGroup>("Records", statPanel.transform);
        rec._goalSTH = Label(rec.transform, "Goals", StringTable.StringId.StringData_Rate);
        rec._crossSTH = Label(rec.transform, "Crosses", StringTable.StringId.StringData_Rate);
        rec._maxComboSTH = Label(rec.transform, "MaxCombo", StringTable.StringId.Common_Text);
        rec._arcadeSTH = Label(rec.transform, "ArcadeBest", StringTable.StringId.Common_Text);
        rec._timeAttackSTH = Label(rec.transform, "TimeAttackBest", StringTable.StringId.Common_Text);

        optionPanel = Panel("Panel4_Main_Option");
        Tabs(optionPanel.transform);
        OptionGroup opt = optionPanel.gameObject.AddComponent<OptionGroup>();
        opt._optionSoundButton = Toggle(optionPanel.transform, "Sound", "OnOptionSoundButton");
        opt._optionVibrationButton = Toggle(optionPanel.transform, "Vibration", "OnOptionVibrationButton");
        opt._optionNotificationButton = Toggle(optionPanel.transform, "Notification", "OnOptionNotificationButton");
        Button(optionPanel.transform, "Credits", "OnCreditButton");

        creditPanel = Panel("Panel9_POP_Credit");
        // The credits panel has only a Back button and no tabs.
        Button(creditPanel.transform, "Back", "OnBackButton");
        CreditGroup credit = creditPanel.gameObject.AddComponent<CreditGroup>();
        credit._versionSTH = Label(creditPanel.transform, "Version", StringTable.StringId.Common_Text);
        credit._csSTH = Label(creditPanel.transform, "CsCode", StringTable.StringId.Common_Text);
        credit._buildSTH = Label(creditPanel.transform, "Build", StringTable.StringId.Common_Text);
    }
}
