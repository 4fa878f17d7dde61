/*
 * Runs the pre-match screen where two matched players see each other's ID, rank, win points, flag
 * and grade, can chat with fixed phrases and add a rival, and then confirm they are ready.
 * BroadcastMatchAgreement_Received sorts the server's two-player arrays into local-player and
 * opponent data. It then either starts this phase or only sets _resultWaiting while the result
 * phase is current or its gameplay is waiting. Begin needs that data already stored: it builds the
 * 3D scene, sends the matchup situation table and starts a real-time timer, and Update reads that
 * timer to raise an exit popup. Button handlers each send one packet, and incoming ready, chat and
 * exit broadcasts update icons, balloons or popups.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;


[Serializable]
public class MatchReadyPhase : Phase
{
    /// <summary>
    /// Number of seconds the timer started in Begin runs; once it is over, Update stops it and
    /// shows the user-exit popup naming the opponent a single time.
    /// </summary>
    protected static readonly float REDAY_WAIT_TIME = 10f; // 10 sec

    // Props 
    public UIPanel _matchReadyPanel;
    /// <summary>
    /// Suffix 1 widgets show the local player and suffix 2 the opponent; buttons and icons here are
    /// shown or hidden by setting localScale to one or zero, not by deactivating the GameObject.
    /// </summary>
    public UIButton _matchReady_ReadyIcon1;
    public UIButton _matchReady_ReadyIcon2;
    /// <summary>
    /// Shown by BeginMatchReadyScene and hidden by OnMatchStart after the ready packet is sent, so
    /// it can't be pressed again in the same scene.
    /// </summary>
    public UIButton _matchReady_StartButton;
    /// <summary>
    /// Filled through Refresh with an object array of values: the ID text is upper-cased, and rank
    /// and win points are passed as they arrive.
    /// </summary>
    public SpriteTextHelper _matchReadyID1;
    public SpriteTextHelper _matchReadyID2;
    public SpriteTextHelper _matchReadyRank1;
    public SpriteTextHelper _matchReadyRank2;
    public SpriteTextHelper _matchReadyWinPoint1;
    public SpriteTextHelper _matchReadyWinPoint2;
    /// <summary>
    /// Hidden when the opponent is already in the matchup phase's rival list, and also right after
    /// OnMatchAddRival sends its request.
    /// </summary>
    public UIButton _matchReadyAddRivalBtn;
    /// <summary>
    /// Flags play the animation named by the lower-cased country field, and grade sprites play the
    /// animation named by the grade value's ToString.
    /// </summary>
    public PackedSprite _matchReadyFlag1;
    public PackedSprite _matchReadyFlag2;
    public PackedSprite _matchReadyGrade1;
    public PackedSprite _matchReadyGrade2;
    /// <summary>
    /// The chat button and the phrase list swap visibility: the button is visible while the list is
    /// inactive, and the reverse.
    /// </summary>
    public UIButton     _chatButton;
    public UIScrollList _chatSL;
    /// <summary>
    /// Speech balloon prefabs; at most one live instance of each is kept, and it is destroyed and
    /// replaced on every new message.
    /// </summary>
    public GameObject _charMyBalloonPrefab;
    public GameObject _charOpponentBalloonPrefab;

    // Members
    protected FreekickPacket.ScoreInfo _myInfo = null;
    protected FreekickPacket.ScoreInfo _opponentInfo = null;
    /// <summary>
    /// True when an agreement arrived while the result phase was current or its gameplay was
    /// waiting, so this phase was not started; Begin and BroadcastMatchExit_Received clear it.
    /// </summary>
    protected bool _resultWaiting = false;
    protected GameObject _charMyBalloonGO = null;
    protected GameObject _charOpponentBalloonGO = null;
    /// <summary>
    /// Replaced with a new timer in every Begin; Update dereferences it, so Begin must run before
    /// the first Update.
    /// </summary>
    protected TimeUtil.RealTimeTimer _readyWaitTimer;

    public FreekickPacket.ScoreInfo     myInfo { get { return _myInfo; } }
    public FreekickPacket.ScoreInfo     opponentInfo { get { return _opponentInfo; } }
    /// <summary>
    /// Exposes the deferred-start flag described on _resultWaiting.
    /// </summary>
    public bool                         resultWaiting { 
        get { 
            return _resultWaiting; 
        } 
    }


    // Virtuals
    public override void Begin()
    {
        NetEventHandler nethandler = NetEventHandler.instance;

        // The panel is brought in first. If any state other than the menu is active, the running
        // game is finished and the menu state entered before the scene is built.
        nethandler._uiPanelManager.BringIn(_matchReadyPanel);
        if (GameManager.instance.curStateID != (int)GameManager.GameStateID.MENU) {
            GameManager.instance.FinishGame();
            GameManager.instance.MenuState();
        }

        // Uses the infos and costume stored by BroadcastMatchAgreement_Received; their fields are
        // dereferenced, so both infos must be non-null here.
        BeginMatchReadyScene(_myInfo, _opponentInfo, nethandler._opponentCostume);
        // The phase is now running, so any deferred-start flag no longer applies.
        _resultWaiting = false;

        // Each entry resets chat to its closed state: button visible, phrase list inactive.
        _chatButton.transform.localScale = Vector3.one;
        _chatSL.gameObject.SetActiveRecursively(false);

        // 주인공의 Stage 정보를 보낸다.
        FreekickPacket.StageInfo packet = new FreekickPacket.StageInfo();
        // Regenerates the table, logs it, then sends every entry narrowed to a byte, so only the
        // low eight bits of each value go out.
        nethandler.MakeMatchupSituationTable();

        // Builds a log line with a trailing separator; for a table of 2 and 5 it prints "2, 5, ".
        string str = string.Empty;
        foreach (int s in nethandler.matchupSituationTable)
        {
            str += s;
            str += ", ";
        }
        Debug.Log(str);

        foreach (int s in nethandler.matchupSituationTable)
        {
            packet._stage_info.Add((byte)s);
        }
        nethandler.socket.Send(packet);

        Debug.Log("Resources.UnloadUnusedAssets()");
        // Runs after BeginMatchReadyScene has swapped in opponent models and costumes, so assets
        // they no longer use can be released.
        Resources.UnloadUnusedAssets();

        // 상대방 준비중 Timer 시작
        _readyWaitTimer = new TimeUtil.RealTimeTimer();
        _readyWaitTimer.interval = REDAY_WAIT_TIME;
        _readyWaitTimer.Start();
    }

    public override void End()
    {
        AthleteManager athleteManager = AthleteManager.instance;
        Athlete mainAthlete = athleteManager.mainAthlete;
        // Undoes the camera parenting done in BeginMatchReadyScene, so the main athlete no longer
        // follows the camera.
        mainAthlete.TM.parent = null;

        // The opponent kicker is hidden and unparented but not destroyed, so the next
        // BeginMatchReadyScene can reuse it when the gender matches.
        if (NetEventHandler.instance._oppenentKicker != null) {
            NetEventHandler.instance._oppenentKicker.SetActiveRecursively(false);
            NetEventHandler.instance._oppenentKicker.transform.parent = null;
        }
    }

    public override void Update()
    {
        base.Update();

        // 대결 거부에 대한 Timer 처리
        if (_readyWaitTimer.isOver && !_readyWaitTimer.isStop) {
            _readyWaitTimer.Stop();

            NetEventHandler nethandler = NetEventHandler.instance;
            nethandler.BeginPopup(new PopupWindow.Func1(nethandler.OnMatchExit),
                                    null,
                                    StringTable._instance.GetItem(StringTable.StringId.POP_MatchExitReason_UserExit_Title),
                                    string.Format(StringTable._instance.GetItem(StringTable.StringId.POP_MatchExitReason_UserExit_Message), 
                                                    _opponentInfo._id));
        }
    }


    // Events
    public void BroadcastMatchAgreement_Received (FreekickPacket.BroadcastMatchAgreement data)
    {
        // The packet's arrays have two entries in server order. The slot whose win-point ID equals
        // the saved ID is ours, and the same index is used for the costume and grade-up arrays.
        // For example, if entry 1 matches, mine is [1], the opponent is [0] and the opponent
        // costume is [0]. A grade-up value of 1 means true and anything else false.
        string myId = SaveData.GetID();

        if (data._player_winpoint[0]._id == myId) { 
            _myInfo = data._player_winpoint[0];
            Debug.Log("BroadcastMatchAgreement_Received _myInfo._grade=" + _myInfo._grade);
            _opponentInfo = data._player_winpoint[1];
            NetEventHandler.instance._opponentCostume = data._player_costume[1];
            NetEventHandler.instance._gradeUpChance = data._player_grade_up_if_win[0] == 1 ? true : false;
            NetEventHandler.instance._opponentGradeUpChance = data._player_grade_up_if_win[1] == 1 ? true : false;
        }
		else { 
            _myInfo = data._player_winpoint[1];
            _opponentInfo = data._player_winpoint[0];
            NetEventHandler.instance._opponentCostume = data._player_costume[0];
            NetEventHandler.instance._gradeUpChance = data._player_grade_up_if_win[1] == 1 ? true : false;
            NetEventHandler.instance._opponentGradeUpChance = data._player_grade_up_if_win[0] == 1 ? true : false;
        }

        NetEventHandler nethandler = NetEventHandler.instance;
        // While the result phase is current or waiting on gameplay, the infos are only stored and
        // _resultWaiting is set. Otherwise BeginPhase starts this phase, which runs Begin with the
        // new data.
        if (nethandler.curPhase == nethandler._matchResultPhase || nethandler._matchResultPhase.gameplayWaiting) {
            _resultWaiting = true;
        }
        else {
            nethandler.BeginPhase(nethandler._matchReadyPhase);
        }
    }

    /// <summary>
    /// Debug log of a received costume's nine slots, in the same order BeginMatchReadyScene passes
    /// them to Multiparts.
    /// </summary>
    public void PrintCostume(FreekickPacket.CostumeInfo costume)
    {
        Debug.Log( "Face : " + costume._face
                    + ", Hair : " + costume._hair
                    + ", Skin : " + costume._skin
                    + ", Jersey : " + costume._jersey
                    + ", Pants : " + costume._pants
                    + ", Shoes : " + costume._shoes
                    + ", Glove : " + costume._glove
                    + ", Expression : " + costume._expression
                    + ", Acc : " + costume._acc );
    }

    /// <summary>
    /// Debug log of the local player's worn items for the saved gender; item types SHIRT and GLOVES
    /// are labelled Jersey and Glove.
    /// </summary>
    public void PrintSavedCostume()
    {
        Debug.Log("Saved Costume - " + "Face : " + SaveData.GetWearedItemID(SaveData.GetGender(), (int)ShopItemInfo.ItemType.FACE)
            + ", Hair : " + SaveData.GetWearedItemID(SaveData.GetGender(), (int)ShopItemInfo.ItemType.HAIR)
                    + ", Skin : " + SaveData.GetWearedItemID(SaveData.GetGender(), (int)ShopItemInfo.ItemType.SKIN)
                    + ", Jersey : " + SaveData.GetWearedItemID(SaveData.GetGender(), (int)ShopItemInfo.ItemType.SHIRT)
                    + ", Pants : " + SaveData.GetWearedItemID(SaveData.GetGender(), (int)ShopItemInfo.ItemType.PANTS)
                    + ", Shoes : " + SaveData.GetWearedItemID(SaveData.GetGender(), (int)ShopItemInfo.ItemType.SHOES)
                    + ", Glove : " + SaveData.GetWearedItemID(SaveData.GetGender(), (int)ShopItemInfo.ItemType.GLOVES)
                    + ", Expression : " + SaveData.GetWearedItemID(SaveData.GetGender(), (int)ShopItemInfo.ItemType.EXPRESSION)
                    + ", Acc : " + SaveData.GetWearedItemID(SaveData.GetGender(), (int)ShopItemInfo.ItemType.ACC));
    }

    public void OnMatchStart ()
    {
        // Start is blocked only when both current energy and energy drinks are zero; the popup's
        // OK opens the cash-to-energy screen, cancel does nothing, and no packet is sent.
        if (SaveData.GetEnergyCurr() == 0 && SaveData.GetEnergyDrink() == 0 ) {
            PopupWindow._instance.Begin(new PopupWindow.Func1(() => { // OK, GO TO CASH TO ENERGY
                GUIEventHandler1.instance.BeginCashToEnergy();
            }), new PopupWindow.Func1(() => { // CANCEL
            }), StringTable._instance.GetItem(StringTable.StringId.POP_NotEnoughEnergyDrink_Title),
                  StringTable._instance.GetItem(StringTable.StringId.POP_NotEnoughEnergyDrink_Message));
            return;
        }

        // The start button is hidden and our own ready icon shown before the MatchReady packet is
        // sent.
        _matchReady_StartButton.transform.localScale = Vector3.zero;
        _matchReady_ReadyIcon1.transform.localScale = Vector3.one;

        // 준비완료 패킷 전송
        NetEventHandler nethandler = NetEventHandler.instance;
        FreekickPacket.MatchReady packet = new FreekickPacket.MatchReady();
        nethandler.socket.Send(packet);
    }

    public void OnMatchExit ()
    {
        // 서버쪽의 메치 패킷을 없애기 위해 MatchExit 패킷 보냄
        NetEventHandler nethandler = NetEventHandler.instance;
        FreekickPacket.MatchExit packet = new FreekickPacket.MatchExit();
        // Tells the server this client left by choice. The packet goes first, then the athlete is
        // detached and the matchup phase begins.
        packet._reason = (byte)FreekickPacket.MatchExitReason.MATCHEXITREASON_USER_EXIT;
        nethandler.socket.Send(packet);

        EndMatchReadyScene();
        nethandler.BeginPhase(nethandler._matchupPhase);
    }

    public void OnMatchAddRival ()
    {
        // Nothing can be requested before an agreement has supplied the opponent.
        if (_opponentInfo == null) {
            return;
        }

        NetEventHandler nethandler = NetEventHandler.instance;
        FreekickPacket.RequestAddRival packet = new FreekickPacket.RequestAddRival();
        packet._id = _opponentInfo._id;
        nethandler.socket.Send(packet);

        // Hiding the button limits the request to one per scene; BeginMatchReadyScene shows it
        // again only if the opponent is not yet a rival.
        _matchReadyAddRivalBtn.transform.localScale = Vector3.zero;
    }

    public override void OnBackButton()
    {
        // The back button leads to the same exit path as the exit button: a MatchExit packet, then
        // a return to the matchup phase.
        base.OnBackButton();

        OnMatchExit();
    }

    public void OnChatButton ()
    {
        // Opens the phrase list; OnChatItemClick closes it again.
        _chatButton.transform.localScale = Vector3.zero;
        _chatSL.gameObject.SetActiveRecursively(true);
    }

    public void OnChatItemClick(StringTable.StringId stringID)
    {
        // The chosen phrase is sent as its numeric string ID and also shown at once in our own
        // balloon.
        _chatButton.transform.localScale = Vector3.one;
        _chatSL.gameObject.SetActiveRecursively(false);

        FreekickPacket.BroadcastChatMsg packet = new FreekickPacket.BroadcastChatMsg((uint)stringID);
        NetEventHandler.instance.socket.Send(packet);
        Debug.Log("Send BroadcastChatMsg - " + packet._chatIndex);

        // Keeps a single own balloon: the previous one is destroyed before a new one is made.
        if (null != _charMyBalloonGO) {
            GameObject.Destroy(_charMyBalloonGO);
        }

        _charMyBalloonGO = Instantiate(_charMyBalloonPrefab) as GameObject;

        SpriteTextHelper sth = _charMyBalloonGO.GetComponentInChildren<SpriteTextHelper>();
        sth.stringId = stringID;
        sth.Refresh();

        // Setting parent keeps the world position. The prefab's local position is saved and
        // restored so the balloon sits at that offset relative to the panel.
        Vector3 pos = _charMyBalloonGO.transform.localPosition;
        _charMyBalloonGO.transform.parent = _matchReadyPanel.transform;
        _charMyBalloonGO.transform.localPosition = pos;
    }

    public void Broadcast_Received(FreekickPacket.BroadcastChatMsg data)
    {
        Debug.Log("Recv BroadcastChatMsg - " + data._chatIndex);
        // The numeric index is cast straight back to a StringTable ID, so both clients need the
        // same numbering for the phrase to match.
        StringTable.StringId id = (StringTable.StringId)data._chatIndex;

        if (null != _charOpponentBalloonGO) {
            GameObject.Destroy(_charOpponentBalloonGO);
        }

        _charOpponentBalloonGO = Instantiate(_charOpponentBalloonPrefab) as GameObject;

        SpriteTextHelper sth = _charOpponentBalloonGO.GetComponentInChildren<SpriteTextHelper>();
        sth.stringId = id;
        sth.Refresh();

        Vector3 pos = _charOpponentBalloonGO.transform.localPosition;
        _charOpponentBalloonGO.transform.parent = _matchReadyPanel.transform;
        _charOpponentBalloonGO.transform.localPosition = pos;
    }

    public void BroadcastMatchReady_Received (FreekickPacket.BroadcastMatchReady data)
    {
        NetEventHandler nethandler = NetEventHandler.instance;
        // Ignored unless this phase is current; only the opponent's ID lights icon 2, and a
        // broadcast carrying our own ID changes nothing.
        if (this != nethandler.curPhase) {
            return;
        }

        if (_opponentInfo != null && data._id == _opponentInfo._id) {
            _matchReady_ReadyIcon2.transform.localScale = Vector3.one;
        }
    }

    public void BroadcastMatchExit_Received (FreekickPacket.BroadcastMatchExit data)
    {
        NetEventHandler nethandler = NetEventHandler.instance;
        // When this phase is not current, for example while a start was deferred, the broadcast
        // only clears _resultWaiting.
        if (this != nethandler.curPhase) {
            _resultWaiting = false;
            return;
        }

        // User exit and disconnect popups name the leaving ID. Any other reason shows a generic
        // error without an ID, and every popup's OK returns to the matchup phase.
        EndMatchReadyScene();

        if (data._reason == (byte)FreekickPacket.MatchExitReason.MATCHEXITREASON_USER_EXIT) {
            nethandler.BeginPopup(new PopupWindow.Func1(nethandler.BeginMatchupPhase), 
                                    null,
                                    StringTable._instance.GetItem(StringTable.StringId.POP_MatchExitReason_UserExit_Title),
                                    string.Format(StringTable._instance.GetItem(StringTable.StringId.POP_MatchExitReason_UserExit_Message),
                                                    data._id));
        }
        else if (data._reason == (byte)FreekickPacket.MatchExitReason.MATCHEXITREASON_DISCONNECTED) {
            nethandler.BeginPopup(new PopupWindow.Func1(nethandler.BeginMatchupPhase), 
                                    null,
                                    StringTable._instance.GetItem(StringTable.StringId.POP_MatchExitReason_Disconnected_Title),
                                    string.Format(StringTable._instance.GetItem(StringTable.StringId.POP_MatchExitReason_Disconnected_Message),
                                                    data._id));
        }
        else {
            nethandler.BeginPopup(new PopupWindow.Func1(nethandler.BeginMatchupPhase), 
                                    null,
                                    StringTable._instance.GetItem(StringTable.StringId.POP_MatchExitReason_UnknownError_Title),
                                    StringTable._instance.GetItem(StringTable.StringId.POP_MatchExitReason_UnknownError_Message));
        }
    }


    // Helpers
    private void BeginMatchReadyScene (
        FreekickPacket.ScoreInfo myInfo, 
        FreekickPacket.ScoreInfo opponentInfo,
        FreekickPacket.CostumeInfo opponentCostume
    )
    {
        // Resets the ready state of the scene: both ready icons hidden, start button visible.
        _matchReady_ReadyIcon1.transform.localScale = Vector3.zero;
        _matchReady_ReadyIcon2.transform.localScale = Vector3.zero;
        _matchReady_StartButton.transform.localScale = Vector3.one;

        // 이름 넣기
        _matchReadyID1.Refresh(new object[] { myInfo._id.ToUpper() });
        _matchReadyID2.Refresh(new object[] { opponentInfo._id.ToUpper() });

        // 순위 넣기
        _matchReadyRank1.Refresh(new object[] { myInfo._ranking });
        _matchReadyRank2.Refresh(new object[] { opponentInfo._ranking });

        // 승점 넣기
        _matchReadyWinPoint1.Refresh(new object[] { myInfo._score });
        _matchReadyWinPoint2.Refresh(new object[] { opponentInfo._score });

        // 국기 넣기
        _matchReadyFlag1.DoAnim(myInfo._country.ToLower());
        _matchReadyFlag2.DoAnim(opponentInfo._country.ToLower());

        Debug.Log("BeginMatchReadyScene grade=" + myInfo._grade);

        // 계급 넣기
        _matchReadyGrade1.DoAnim(myInfo._grade.ToString());
        _matchReadyGrade2.DoAnim(opponentInfo._grade.ToString());

        // AddRival 버튼 처리
        bool findRival = false;
        NetEventHandler nethandler = NetEventHandler.instance;
        foreach (MatchupPhase.RivalInfo rival in nethandler._matchupPhase.rivalList) {
            if (rival._scoreInfo._id == opponentInfo._id) {
                findRival = true;
                break;
            }
        }
        _matchReadyAddRivalBtn.transform.localScale = findRival ? Vector3.zero : Vector3.one;


        //
        // 상대 및 내 카메라 앞에 출력
        //
        AthleteManager athleteManager = AthleteManager.instance;
        Athlete mainAthlete = athleteManager.mainAthlete;
        Transform mainAthlete_transform = mainAthlete.TM;
        // Parenting to the main camera keeps the athlete at a fixed camera-local spot. Negative x
        // puts it left of centre and the opponent kicker uses positive x on the right, both turned
        // back toward the camera.
        mainAthlete_transform.parent = Camera.main.transform;
        mainAthlete_transform.localPosition = new Vector3(-0.8f, -1.0f, 2.0f);
        mainAthlete_transform.localEulerAngles = new Vector3(0.0f, 160.0f, 0.0f);
        mainAthlete.RefreshMultiparts();
        mainAthlete.RefreshStatAsMainAthlete();
        mainAthlete.PlayAnim("Idle");

        // 상대방 Costume refresh
        if (Constants.instance.GetShopItem(opponentCostume._face)._gender == ShopItemInfo.Gender.Man) {
            if (NetEventHandler.instance._oppenentKicker == null || NetEventHandler.instance._oppenentKickerGender != (int)ShopItemInfo.Gender.Man) {
                if (NetEventHandler.instance._oppenentKicker) {
                    Destroy(NetEventHandler.instance._oppenentKicker);
                }
                NetEventHandler.instance._oppenentKicker = Instantiate(NetEventHandler.instance._oppenentPrefab) as GameObject;
                NetEventHandler.instance._oppenentKicker.name = "OppenentKicker";
                NetEventHandler.instance._oppenentKickerGender = (int)ShopItemInfo.Gender.Man;
            }
        }
        else {
            if (NetEventHandler.instance._oppenentKicker == null || NetEventHandler.instance._oppenentKickerGender != (int)ShopItemInfo.Gender.Woman) {
                if (NetEventHandler.instance._oppenentKicker) {
                    Destroy(NetEventHandler.instance._oppenentKicker);
                }
                NetEventHandler.instance._oppenentKicker = Instantiate(NetEventHandler.instance._oppenentWPrefab) as GameObject;
                NetEventHandler.instance._oppenentKicker.name = "OppenentKicker";
                NetEventHandler.instance._oppenentKickerGender = (int)ShopItemInfo.Gender.Woman;
            }
        }

        // 상대 및 내 카메라 앞에 출력
        GameObject oppenentKicker = NetEventHandler.instance._oppenentKicker;
        Transform oppenentKicker_transform = oppenentKicker.transform;
        oppenentKicker_transform.parent = Camera.main.transform;
        oppenentKicker_transform.localPosition = new Vector3(0.9f, -1.0f, 2.0f);
		oppenentKicker_transform.localEulerAngles = new Vector3(0.0f, 200.0f, 0.0f);
        oppenentKicker_transform.localScale = new Vector3(10.0f, 10.0f, 10.0f);

        Multiparts oppenentKicker_multiparts = oppenentKicker.GetComponent<Multiparts>();
        
        // The nine costume IDs in this fixed slot order are turned into multipart elements; the
        // attacker and GK below build their lists in the same order.
        List<int> regSet = new List<int>();
        regSet.Add(opponentCostume._face);
        regSet.Add(opponentCostume._hair);
        regSet.Add(opponentCostume._skin);
        regSet.Add(opponentCostume._jersey);
        regSet.Add(opponentCostume._pants);
        regSet.Add(opponentCostume._shoes);
        regSet.Add(opponentCostume._glove);
        regSet.Add(opponentCostume._expression);
        regSet.Add(opponentCostume._acc);

        oppenentKicker_multiparts.Refresh(null, Constants.instance.GetMultipartsElements(regSet.ToArray()));
        // The kicker is activated only after its costume is applied; End deactivates it again.
        oppenentKicker.SetActiveRecursively(true);
        oppenentKicker.animation.Play("Idle");

        // 공격수 refresh
        if (Constants.instance.GetShopItem(opponentCostume._face)._gender == ShopItemInfo.Gender.Man) {
            if (NetEventHandler.instance._oppenentAttacker == null || NetEventHandler.instance._oppenentAttackerGender != (int)ShopItemInfo.Gender.Man) {
                if (NetEventHandler.instance._oppenentAttacker) {
                    Destroy(NetEventHandler.instance._oppenentAttacker);
                }
                NetEventHandler.instance._oppenentAttacker = Instantiate(NetEventHandler.instance._oppenentPrefab) as GameObject;
                NetEventHandler.instance._oppenentAttacker.name = "OppenentAttacker";
                NetEventHandler.instance._oppenentAttackerGender = (int)ShopItemInfo.Gender.Man;
            }
        }
        else {
            if (NetEventHandler.instance._oppenentAttacker == null || NetEventHandler.instance._oppenentAttackerGender != (int)ShopItemInfo.Gender.Woman) {
                if (NetEventHandler.instance._oppenentAttacker) {
                    Destroy(NetEventHandler.instance._oppenentAttacker);
                }
                NetEventHandler.instance._oppenentAttacker = Instantiate(NetEventHandler.instance._oppenentWPrefab) as GameObject;
                NetEventHandler.instance._oppenentAttacker.name = "OppenentAttacker";
                NetEventHandler.instance._oppenentAttackerGender = (int)ShopItemInfo.Gender.Woman;
            }
        }
        // updateWhenOffscreen keeps these skinned meshes updating even while they are outside the
        // camera view.
        foreach (SkinnedMeshRenderer skinnedMeshRenderer in NetEventHandler.instance._oppenentAttacker.GetComponentsInChildren<SkinnedMeshRenderer>()) {
            skinnedMeshRenderer.updateWhenOffscreen = true;
        }

        GameObject oppenentAttacker = NetEventHandler.instance._oppenentAttacker;
        // Only the attacker's local position is moved, to a large x offset, and it is not
        // activated here.
        oppenentAttacker.transform.localPosition = new Vector3(100000f, -1.0f, 2.0f);
        Multiparts oppenentAttacker_multiparts = oppenentAttacker.GetComponent<Multiparts>();
        
        regSet.Clear();
        regSet.Add(opponentCostume._face);
        regSet.Add(opponentCostume._hair);
        regSet.Add(opponentCostume._skin);
        regSet.Add(opponentCostume._jersey);
        regSet.Add(opponentCostume._pants);
        regSet.Add(opponentCostume._shoes);
        regSet.Add(opponentCostume._glove);
        regSet.Add(opponentCostume._expression);
        regSet.Add(opponentCostume._acc);

        oppenentAttacker_multiparts.Refresh(null, Constants.instance.GetMultipartsElements(regSet.ToArray()));

        //
        // 상대 GK refresh
        //
        if (SaveData.GetGender() == ShopItemInfo.Gender.Man) {
            if (NetEventHandler.instance._oppenentGK == null || NetEventHandler.instance._oppenentGKGender != (int)ShopItemInfo.Gender.Man) {
                if (NetEventHandler.instance._oppenentGK) {
                    Destroy(NetEventHandler.instance._oppenentGK);
                }
                NetEventHandler.instance._oppenentGK = Instantiate(NetEventHandler.instance._oppenentPrefab) as GameObject;
                NetEventHandler.instance._oppenentGK.name = "OppenentGK";
                NetEventHandler.instance._oppenentGKGender = (int)ShopItemInfo.Gender.Man;
            }
        }
        else {
            if (NetEventHandler.instance._oppenentGK == null || NetEventHandler.instance._oppenentGKGender != (int)ShopItemInfo.Gender.Woman) {
                if (NetEventHandler.instance._oppenentGK) {
                    Destroy(NetEventHandler.instance._oppenentGK);
                }
                NetEventHandler.instance._oppenentGK = Instantiate(NetEventHandler.instance._oppenentWPrefab) as GameObject;
                NetEventHandler.instance._oppenentGK.name = "OppenentGK";
                NetEventHandler.instance._oppenentGKGender = (int)ShopItemInfo.Gender.Woman;
            }
        }

        foreach (SkinnedMeshRenderer skinnedMeshRenderer in NetEventHandler.instance._oppenentGK.GetComponentsInChildren<SkinnedMeshRenderer>()) {
            skinnedMeshRenderer.updateWhenOffscreen = true;
        }

        GameObject oppenentGK = NetEventHandler.instance._oppenentGK;
        // The goalkeeper is moved in world space to a large x offset.
        oppenentGK.transform.position = new Vector3(1000000.0f, 0.0f, 0.0f);
        NetEventHandler.instance._oppenentGK = oppenentGK;

        regSet.Clear();
        regSet.Add(SaveData.GetWearedItemID(SaveData.GetGender(), (int)ShopItemInfo.ItemType.FACE));
        regSet.Add(SaveData.GetWearedItemID(SaveData.GetGender(), (int)ShopItemInfo.ItemType.HAIR));
        regSet.Add(SaveData.GetWearedItemID(SaveData.GetGender(), (int)ShopItemInfo.ItemType.SKIN));
        regSet.Add(SaveData.GetWearedItemID(SaveData.GetGender(), (int)ShopItemInfo.ItemType.SHIRT));
        regSet.Add(SaveData.GetWearedItemID(SaveData.GetGender(), (int)ShopItemInfo.ItemType.PANTS));
        regSet.Add(SaveData.GetWearedItemID(SaveData.GetGender(), (int)ShopItemInfo.ItemType.SHOES));
        regSet.Add(SaveData.GetWearedItemID(SaveData.GetGender(), (int)ShopItemInfo.ItemType.GLOVES));
        // All nine slots, as in the opponent sets.
        regSet.Add(SaveData.GetWearedItemID(SaveData.GetGender(), (int)ShopItemInfo.ItemType.EXPRESSION));
        regSet.Add(SaveData.GetWearedItemID(SaveData.GetGender(), (int)ShopItemInfo.ItemType.ACC));

        Multiparts oppenentGK_multiparts = oppenentGK.GetComponent<Multiparts>();

        oppenentGK_multiparts.Refresh(null, Constants.instance.GetMultipartsElements(regSet.ToArray()));

        // Assets replaced by the model swaps are released and a collection is forced before the
        // match-ready sequence begins, the last step.
        Debug.Log("Resources.UnloadUnusedAssets()");
        Resources.UnloadUnusedAssets();
        GC.Collect();

        GameManager.instance.BeginSequence(Constants.instance._matchReadySequence);
    }

    /// <summary>
    /// Only detaches the main athlete from the camera; the opponent kicker is handled by End.
    /// </summary>
    private void EndMatchReadyScene ()
    {
        AthleteManager athleteManager = AthleteManager.instance;
        Athlete mainAthlete = athleteManager.mainAthlete;
        mainAthlete.TM.parent = null;
    }
}
