// The online part of the game scene (matchup and ranking): NetEventHandler's phases with their
// panels and controls, the ranking groups, the opponent prefabs, the gift and matchup buttons on the
// main panel and the ranking buttons on the stats and result panels. Buttons invoke the handler names
// the code declares, on GUIEventHandler1 (the default) or on NetEventHandler.
using System;
using UnityEngine;

public static partial class GameScene
{
    // the countries offered on first run (ISO codes; flags play the lower-case code)
    public static readonly string[] Countries = { "KR", "US", "JP", "GB", "DE", "FR", "ES", "IT", "BR", "CN" };
    /// <summary>
    /// Grade sprites get these ten names in this order, through Grade(). Every chart row, the rival
    /// menu, and the match ready and result panels share this one list, so adding a grade means
    /// adding its name here.
    /// </summary>
    static readonly string[] Grades = { "1", "2", "3", "4", "5", "6", "7", "8", "9", "10" };

    /// <summary>
    /// Implements the partial method and fills NetEventHandler with one phase object per online
    /// panel. Each panel is built first, then its controls, then the phase that holds them, so a
    /// phase never refers to a control that has not been made yet. BuildMatch and BuildRanking
    /// finish the match and ranking phases before the opponent models are made.
    /// </summary>
    static partial void BuildOnline()
    {
        // The local n is passed as the last argument to Button and Radio whenever the handler
        // method is declared on NetEventHandler. Calls that leave it out use the default target.
        NetEventHandler n = net;
        // null means "no opponent model yet" to MatchReadyPhase
        foreach (string f in new[] { "_oppenentKicker", "_oppenentGK", "_oppenentAttacker" }) EngineLoop.keepNull.Add("NetEventHandler." + f);
        // ranking rows show ids of up to 12 characters
        constants._rankingIDMax = 12;
        // This postfix belongs with the 12-character limit above, and the two values are set
        // together before any ranking panel is built.
        constants._rankingIDPostfix = "..";

        // main panel: matchup and gift; stats and result panels: ranking (the phases without controls are
        // the instances the scene data gives NetEventHandler)
        Button(mainPanel.transform, "Matchup", "OnMatchupButton");
        // Button returns a component, so its gameObject can also carry GetGiftButton next to the
        // click handler.
        Button(mainPanel.transform, "Gift", "OnGiftButtonTab").gameObject.AddComponent<GetGiftButton>();
        // The stats panel's Ranking button goes to the default target, while the result panel's
        // Ranking button below goes to n.
        Button(statPanel.transform, "Ranking", "OnRankingButtonInStatsPanel");
        // If the scene has no result panel, no ranking button is made for it and nothing else
        // depends on that button.
        if (gui._resultPanel != null) Button(gui._resultPanel.transform, "Ranking", "OnRankingButtonInResultPanel", n);

        // server list
        UIPanel p = Panel("Panel_Online_SelectServer");
        // The scroll list is a child of the server group, and the group keeps it in _serverList to
        // fill with server rows.
        SelectServerGroup ssg = Add<SelectServerGroup>("ServerGroup", p.transform);
        ssg._serverList = Add<UIScrollList>("ServerList", ssg.transform);
        // The server row is set up once as a prefab and only stored after its name text and load
        // sprite are attached. Rows made from it therefore already carry a filled ServerListItem.
        GameObject item = Prefab("Server");
        ServerListItem sli = item.AddComponent<ServerListItem>();
        sli._nameSpriteTextHelper = Value(item.transform, "Name");
        // The load sprite gets its four state names in this order: empty, busy, full, closed.
        sli._statePackedSprite = Sprite(item.transform, "Load", "empty", "busy", "full", "closed");
        ssg._serverListItemPrefab = item;
        Button(p.transform, "ServerOK", "OnSelectServerOK");
        Button(p.transform, "ServerCancel", "OnSelectServerCancel", n);
        // Only the panel is handed to this phase. The OK button goes to the default target and
        // Cancel goes to n.
        n._selectServerPhase = new SelectServerPhase { _selectServerPanel = p };

        // first run: country, then the id
        p = Panel("Panel_Online_SelectCountry");
        SelectFlagGroup sfg = Add<SelectFlagGroup>("CountryGroup", p.transform);
        sfg._countryList = Add<UIScrollList>("CountryList", sfg.transform);
        item = Prefab("Country");
        item.AddComponent<CountryUIListItem>();
        Text(item.transform, "Text");
        // The country rows are made here, at build time, one for each entry of Countries and in
        // that order. The list is therefore fixed, and its order matches the flag names that
        // Flag() builds from the same array.
        foreach (string c in Countries)
        {
            // CreateItem makes the row from the prefab, so each row gets its own CountryUIListItem
            // and SpriteText to fill.
            GameObject row = sfg._countryList.CreateItem(item).gameObject;
            row.name = c;
            // The row's object name and _countryCode are both the ISO code, and the text shows
            // that same code.
            row.GetComponent<CountryUIListItem>()._countryCode = c;
            row.GetComponentInChildren<SpriteText>().Text = c;
        }
        Button(p.transform, "CountryOK", "OnSelectCountryOK");
        Button(p.transform, "CountryCancel", "OnSelectCountryCancel");
        n._selectCountryPhase = new SelectCountryPhase { _selectCountryPanel = p };

        p = Panel("Panel_Online_Join");
        UITextField idField = Field(p.transform, "JoinId");
        // Field() has already set idField.spriteText, so _joinID is the very SpriteText inside
        // _joinTextField, not a separate text.
        n._joinPhase = new JoinPhase { _joinPanel = p, _joinTextField = idField, _joinID = idField.spriteText, _joinErrorMsg = Value(p.transform, "JoinError") };
        Button(p.transform, "JoinOK", "OnJoinOK", n);
        Button(p.transform, "JoinCancel", "OnJoinCancel", n);

        // the lobby: rivals, the matchup chart, quick match
        p = Panel("Panel_Online_Matchup");
        MatchupRankingGroup mrg = Add<MatchupRankingGroup>("MatchupRanking", p.transform);
        Transform tabs = Go("ChartTabs", mrg.transform).transform;
        // All four chart tabs call the same OnMatchupRank handler on n. The group keeps each radio
        // button in its own field.
        mrg._worldRadidButton = Radio(tabs, "WorldChart", "OnMatchupRank", n);
        mrg._nativeRadidButton = Radio(tabs, "CountryChart", "OnMatchupRank", n);
        mrg._rivalRadidButton = Radio(tabs, "RivalChart", "OnMatchupRank", n);
        mrg._gradeRadidButton = Radio(tabs, "GradeChart", "OnMatchupRank", n);
        // Rows fills the group's five chart rows, the player's own row and the marker in a single
        // call, through out parameters.
        Rows(mrg.transform, out mrg._itemGroups, out mrg._meItemGroup, out mrg._mePS);
        mrg._rivalList = Add<UIScrollList>("RivalList", p.transform);
        // Selecting a rival row calls OnRivalSelect on n. Both the method name and the target must
        // be set for the list to invoke anything.
        mrg._rivalList.methodToInvoke = "OnRivalSelect";
        mrg._rivalList.scriptWithMethodToInvoke = n;
        item = Prefab("Rival");
        // The rival prefab needs UIListItem for the scroll list, and RivalListItem for its id and
        // status texts.
        item.AddComponent<UIListItem>();
        RivalListItem rli = item.AddComponent<RivalListItem>();
        rli._nameSTH = Value(item.transform, "Id");
        rli._statusSTH = Value(item.transform, "Status");
        mrg._rivalPrefab = item;
        // Both help buttons get an empty handler name. The group holds them in _helpButton and
        // _closeHelpButton, together with _helpRoot.
        mrg._helpButton = Button(p.transform, "Help", "");
        mrg._helpRoot = Go("HelpText", p.transform);
        Text(mrg._helpRoot.transform, "Text", "World, country, rival and grade charts of win points.");
        mrg._closeHelpButton = Button(mrg._helpRoot.transform, "CloseHelp", "");
        Button(p.transform, "QuickMatch", "OnQuickMatch");
        // BeginAddRivalPhase is called on the default target here. The add-rival panel's own
        // Cancel button calls BeginMatchupPhase on n.
        Button(p.transform, "AddRival", "BeginAddRivalPhase");
        Button(p.transform, "Title", "OnBackToTitle");
        n._matchupPhase = new MatchupPhase { _matchupPanel = p };

        p = Panel("Panel_Online_AddRival");
        UITextField rivalField = Field(p.transform, "RivalId");
        n._addRivalPhase = new AddRivalPhase { _addRivalPanel = p, _addRivalIDTF = rivalField, _addRivalID = rivalField.spriteText, _addRivalErrMsg = Value(p.transform, "AddRivalError") };
        Button(p.transform, "AddRivalOK", "OnAddRival", n);
        // Cancel goes straight back to the matchup phase rather than through a separate cancel
        // handler.
        Button(p.transform, "AddRivalCancel", "BeginMatchupPhase", n);

        p = Panel("Panel_Online_RivalMenu");
        n._rivalMenuPhase = new RivalMenuPhase
        {
            _rivalPanel = p, _rivalPanelID = Value(p.transform, "RivalName"), _rivalFlag = Flag(p.transform, "RivalFlag"),
            _rivalGrade = Grade(p.transform, "RivalGrade"), _rivalRanking = Value(p.transform, "RivalRanking"), _rivalPts = Value(p.transform, "RivalPoints")
        };
        // Delete, match and back on the rival menu all call handlers on n.
        Button(p.transform, "DeleteRival", "OnDeleteRival", n);
        Button(p.transform, "RivalMatch", "OnRivalQuickMatch", n);
        Button(p.transform, "RivalBack", "BeginMatchupPhase", n);

        // These two calls set _matchReadyPhase, _gameplayPhase, _matchResultPhase and
        // _rankingPhase on n.
        BuildMatch(n);
        BuildRanking(n);

        // the opponent's models (kicker, attacker, keeper), male and female
        n._oppenentPrefab = Opponent("Opponent");
        // The W prefab goes through the same Opponent() setup, so both models get the same clips,
        // root bone and costume parts.
        n._oppenentWPrefab = Opponent("OpponentW");
        // in a match the keeper wears the opponent's costume (MatchupMode.OnNewTurn)
        GameObject keeper = Resources.Load("Prefabs/Keeper") as GameObject;
        // Resources.Load returns null when the prefab is missing, and then nothing is done.
        // Dressing only happens when the keeper has no Multiparts yet, so a second build does not
        // add another set of bones and parts.
        if (keeper != null && keeper.GetComponent<Multiparts>() == null) Dress(keeper);
    }

    // match ready, gameplay and result panels
    static void BuildMatch(NetEventHandler n)
    {
        // The match ready panel gets its whole phase in one object initializer. Each control is
        // created as its field is assigned, in the order written.
        UIPanel p = Panel("Panel_Online_MatchReady");
        Transform t = p.transform;
        // The two ready icons are buttons with an empty handler name; only Ready, AddRival and
        // Chat call anything. The balloons are stored as prefabs for the phase to use.
        MatchReadyPhase r = new MatchReadyPhase
        {
            _matchReadyPanel = p, _matchReady_ReadyIcon1 = Button(t, "MeReady", ""), _matchReady_ReadyIcon2 = Button(t, "OpponentReady", ""),
            _matchReady_StartButton = Button(t, "Ready", "OnMatchStart", n),
            _matchReadyID1 = Value(t, "MeId"), _matchReadyID2 = Value(t, "OpponentId"), _matchReadyRank1 = Value(t, "MeRank"), _matchReadyRank2 = Value(t, "OpponentRank"),
            _matchReadyWinPoint1 = Value(t, "MePoints"), _matchReadyWinPoint2 = Value(t, "OpponentPoints"),
            _matchReadyFlag1 = Flag(t, "MeFlag"), _matchReadyFlag2 = Flag(t, "OpponentFlag"), _matchReadyGrade1 = Grade(t, "MeGrade"), _matchReadyGrade2 = Grade(t, "OpponentGrade"),
            _matchReadyAddRivalBtn = Button(t, "AddRival", "OnMatchAddRival", n), _chatButton = Button(t, "Chat", "OnChatButton"),
            _charMyBalloonPrefab = Balloon("MyBalloon"), _charOpponentBalloonPrefab = Balloon("OpponentBalloon")
        };
        Button(t, "Exit", "OnMatchExit", n);
        // The chat list is created after the phase object and set afterwards, through r.
        r._chatSL = Add<UIScrollList>("ChatList", t);
        GameObject item = Prefab("ChatLine");
        item.AddComponent<UIListItem>();
        // Each chat line's text starts from the Chat_Message_0 string id, and ChatScrollListItem
        // keeps that text in _textSTH.
        item.AddComponent<ChatScrollListItem>()._textSTH = Label(item.transform, "Text", StringTable.StringId.Chat_Message_0);
        // ChatScrollList sits on the same object as the UIScrollList and gets the line prefab to
        // make chat rows from.
        r._chatSL.gameObject.AddComponent<ChatScrollList>()._itemPrefab = item;
        n._matchReadyPhase = r;

        p = Panel("Panel_Online_Gameplay");
        t = p.transform;
        // Both RenderTextures are 256 by 256 with a 16-bit depth buffer. The two opponent cameras
        // are created disabled by OffCamera.
        GameplayPhase g = new GameplayPhase
        {
            _gameplayPanel = p, _leftPlayerID = Value(t, "MeId"), _rightPlayerID = Value(t, "OpponentId"),
            _leftPlayerScore = Value(t, "MeScore"), _rightPlayerScore = Value(t, "OpponentScore"),
            _leftPlayerBar = Bar(t, "MeBar"), _rightPlayerBar = Bar(t, "OpponentBar"), _leftFlag = Flag(t, "MeFlag"), _rightFlag = Flag(t, "OpponentFlag"),
            _leftGradeUpChance = Text(t, "GradeUpChance", "Grade up if you win").gameObject,
            _networkWarningMessageGO = Text(t, "NetworkWarning", "Waiting for the server...").gameObject,
            _opponentCamera = OffCamera("OpponentCamera"), _opponentAttackerShootCamera = OffCamera("OpponentShootCamera"), _opponentBall = Go("OpponentBall"),
            _opponentResultScreen = new RenderTexture(256, 256, 16), _opponentAttackerShootScreen = new RenderTexture(256, 256, 16),
            _failScreen = Board("OpponentFailBoard"), _attackerShootScreen = Board("OpponentShootBoard")
        };
        // The score board is built outside the initializer because its effect group needs its own
        // fields set first. It is stored as _opponentScorePrefab.
        GameObject score = Board("OpponentScoreBoard");
        OppenentScoreEffectGroup osg = score.AddComponent<OppenentScoreEffectGroup>();
        // Find only sees the "RenderTexture" child if Board() has already created it, which is why
        // this board is made with Board.
        osg._renderTextrueMR = score.transform.Find("RenderTexture").GetComponent<MeshRenderer>();
        osg._scoreSTH = Value(score.transform, "Score");
        osg._distacneSTH = Value(score.transform, "Distance");
        osg._scoreSL = Add<UIScrollList>("Bonuses", score.transform);
        item = Prefab("Bonus");
        item.AddComponent<UIListItem>();
        // The icon sprite's names are the names of OppenentScoreEffectItemHelper.Kind, in
        // declaration order, so a new Kind automatically gets a sprite name.
        item.AddComponent<OppenentScoreEffectItemHelper>()._iconPS = Sprite(item.transform, "Icon", Enum.GetNames(typeof(OppenentScoreEffectItemHelper.Kind)));
        osg._scoreSLItemPrefab = item;
        g._opponentScorePrefab = score;
        n._gameplayPhase = g;

        p = Panel("Panel_Online_MatchResult");
        t = p.transform;
        // Every result row has a value, an up/down sprite and a delta for both players. Coins and
        // experience exist only for the player.
        n._matchResultPhase = new MatchResultPhase
        {
            _matchResultPanel = p, _matchResult_WinnerLoser1Button = Button(t, "MeWins", ""), _matchResult_WinnerLoser2Button = Button(t, "OpponentWins", ""),
            _matchResultID1 = Value(t, "MeId"), _matchResultID2 = Value(t, "OpponentId"), _matchResultAddRivalBtn = Button(t, "AddRival", "OnMatchResultAddRival", n),
            _flag1 = Flag(t, "MeFlag"), _flag2 = Flag(t, "OpponentFlag"),
            _rank1 = Value(t, "MeRank"), _rankUpDown1 = UpDown(t, "MeRankMove"), _rankDelta1 = Value(t, "MeRankDelta"),
            _rank2 = Value(t, "OpponentRank"), _rankUpDown2 = UpDown(t, "OpponentRankMove"), _rankDelta2 = Value(t, "OpponentRankDelta"),
            _grade1 = Grade(t, "MeGrade"), _gradeUpDown1 = UpDown(t, "MeGradeMove"), _gradeDelta1 = Value(t, "MeGradeDelta"),
            _grade2 = Grade(t, "OpponentGrade"), _gradeUpDown2 = UpDown(t, "OpponentGradeMove"), _gradeDelta2 = Value(t, "OpponentGradeDelta"),
            _winPoint1 = Value(t, "MePoints"), _winPointUpDown1 = UpDown(t, "MePointsMove"), _winPointDelta1 = Value(t, "MePointsDelta"),
            _winPoint2 = Value(t, "OpponentPoints"), _winPointUpDown2 = UpDown(t, "OpponentPointsMove"), _winPointDelta2 = Value(t, "OpponentPointsDelta"),
            _coin1 = Value(t, "Coins"), _coinUpDown1 = UpDown(t, "CoinsMove"), _coinDelta1 = Value(t, "CoinsDelta"),
            _expPB = Bar(t, "Exp"), _levelUpSTH = Value(t, "LevelUp"), _winnerAni = "Dance01", _loserAni = "Frustrating0"
        };
    }

    // arcade and time attack charts
    static void BuildRanking(NetEventHandler n)
    {
        // Both ranking panels are built before either group, because the loop further down needs
        // both of them.
        UIPanel arcade = Panel("Panel_Online_ArcadeRanking"), timeAttack = Panel("Panel_Online_TimeAttackRanking");
        ArcadeRankingGroup a = Add<ArcadeRankingGroup>("ArcadeRanking", arcade.transform);
        Transform tabs = Go("ChartTabs", a.transform).transform;
        // These chart tabs use the default target, unlike the ArcadeTab and TimeAttackTab buttons
        // below, which call the same method names on n.
        a._worldRadidButton = Radio(tabs, "WorldChart", "OnArcadeRankButton");
        a._nativeRadidButton = Radio(tabs, "CountryChart", "OnArcadeRankButton");
        Rows(a.transform, out a._itemGroups, out a._meItemGroup, out a._mePS);
        TimeAttackRankingGroup ta = Add<TimeAttackRankingGroup>("TimeAttackRanking", timeAttack.transform);
        tabs = Go("ChartTabs", ta.transform).transform;
        ta._worldRadidButton = Radio(tabs, "WorldChart", "OnTimeAtkRankButton");
        ta._nativeRadidButton = Radio(tabs, "CountryChart", "OnTimeAtkRankButton");
        Rows(ta.transform, out ta._itemGroups, out ta._meItemGroup, out ta._mePS);
        // Each of the two panels gets the same three buttons, so either chart can switch to the
        // other or go back.
        foreach (UIPanel p in new[] { arcade, timeAttack })
        {
            Button(p.transform, "ArcadeTab", "OnArcadeRankButton", n);
            Button(p.transform, "TimeAttackTab", "OnTimeAtkRankButton", n);
            Button(p.transform, "Back", "ReturnToBase", n);
        }
        // RankingPhase only receives the two panels. The groups are reached through the panels'
        // children.
        n._rankingPhase = new RankingPhase { _arcadeRankPanel = arcade, _timeAtkRankPanel = timeAttack };
    }

    // a text filled by the code with a value ("{0}")
    static SpriteTextHelper Value(Transform parent, string name) { return Label(parent, name, StringTable.StringId.Common_Text); }

    /// <summary>
    /// The flag names are the lower-case form of Countries, in the same order, so a country code
    /// lower-cased is its flag's name.
    /// </summary>
    static PackedSprite Flag(Transform parent, string name) { return Sprite(parent, name, Array.ConvertAll(Countries, c => c.ToLower())); }

    static PackedSprite Grade(Transform parent, string name) { return Sprite(parent, name, Grades); }

    /// <summary>
    /// The three states are named Up, Down and Stay, in that order.
    /// </summary>
    static PackedSprite UpDown(Transform parent, string name) { return Sprite(parent, name, "Up", "Down", "Stay"); }

    // a text field whose text shows in its SpriteText (typed with `type NAME TEXT`)
    static UITextField Field(Transform parent, string name)
    {
        UITextField f = Add<UITextField>(name, parent);
        // The text field's visible text is a child named "Text", and it is stored back on the
        // field as its spriteText.
        f.spriteText = Text(f.transform, "Text");
        return f;
    }

    // the chart rows (rank, name, score, flag, grade), the player's own row and the marker of the player's row
    static void Rows(Transform parent, out RankingItemGroup[] rows, out RankingItemGroup me, out Transform marker)
    {
        // There are always exactly five chart rows, named Row1 to Row5; the loop adds one to i to
        // get these names.
        rows = new RankingItemGroup[5];
        for (int i = 0; i < rows.Length; i++) rows[i] = Row(parent, "Row" + (i + 1));
        me = Row(parent, "MyRow");
        // The marker is returned as a Transform, not as the text, so the group can move it next to
        // the player's row.
        marker = Text(parent, "ThisIsMe", "<- me").transform;
    }

    static RankingItemGroup Row(Transform parent, string name)
    {
        // Every row, including MyRow, gets the same five parts, so the player's row can be filled
        // the same way as any other.
        RankingItemGroup r = Add<RankingItemGroup>(name, parent);
        r._numbersSTH = Value(r.transform, "Rank");
        r._nicknameSTH = Value(r.transform, "Name");
        r._scoresSTH = Value(r.transform, "Score");
        r._flagSP = Flag(r.transform, "Flag");
        r._gradeSP = Grade(r.transform, "Grade");
        return r;
    }

    static GameObject Balloon(string name)
    {
        GameObject b = Prefab(name);
        // The balloon's text starts from the same chat string id as the chat lines.
        Label(b.transform, "Text", StringTable.StringId.Chat_Message_0);
        return b;
    }

    // a board showing what an opponent camera rendered
    static GameObject Board(string name)
    {
        GameObject b = Prefab(name);
        // Each board gets its own new Diffuse material on a child named "RenderTexture".
        // OppenentScoreEffectGroup looks that child up by this name.
        Go("RenderTexture", b.transform).AddComponent<MeshRenderer>().sharedMaterial = new Material(Shader.Find("Diffuse"));
        return b;
    }

    static GameObject OffCamera(string name)
    {
        GameObject c = Go(name);
        // The camera component is disabled as soon as it is added, so it renders nothing until
        // something enables it.
        c.AddComponent<Camera>().enabled = false;
        return c;
    }

    static GameObject Opponent(string name)
    {
        GameObject o = Prefab(name);
        // These clip names include the ones MatchResultPhase uses for the winner and the loser.
        Anim(o, "Idle", "Dance01", "Frustrating0", "GKIdle", "GKMoveL", "GKMoveR", "Punching", "JumpPunchingL", "JumpPunchingR",
            "Shoot", "Volley", "SideVolley", "OverheadKick", "Heading", "DivingHeader");
        Go("Bip001", o.transform);   // the root bone the opponent's shot camera follows
        // Dress returns the same object, so the finished opponent prefab is returned directly.
        return Dress(o);
    }

    // the bones and Multiparts a costume is built on
    static GameObject Dress(GameObject o)
    {
        // Go returns the new object, so "Bip01 Head" is created as a child of "Bip01 Spine", which
        // is itself a child of o.
        Go("Bip01 Head", Go("Bip01 Spine", o.transform).transform);
        o.AddComponent<SkinnedMeshRenderer>();
        // Multiparts gets a new Diffuse material as its defaultMaterial on every call. The keeper
        // check above avoids doing this twice on the same object.
        o.AddComponent<Multiparts>().defaultMaterial = new Material(Shader.Find("Diffuse"));
        return o;
    }
}
