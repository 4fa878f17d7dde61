/*
 * Central game controller held in a static singleton. It builds the app and gameplay state
 * machines, holds the current game mode, situation and chance, and keeps per-game counters as
 * ev_int values read back by casting to int. Game modes call back into it to pick chances and
 * situations, and each situation pick ends in StandbyKick, which feeds STANDBY_KICK to the
 * gameplay machine and counts a shot. Kick turns the aim input into shot direction, spin force and
 * torque for the event handler. It also pools icon objects and keeps the guide line aligned with
 * the aim arrow every frame.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using JalraZo.Security;

public class GameManager : MonoBehaviour
{
    /// <summary>
    /// Assigned in Awake; other classes reach the manager through it, so it is unset before this
    /// object wakes.
    /// </summary>
    public static GameManager       instance;
    public static GameEventHandler  eventHandler;

    public SpriteManager[]  _spriteManagers;
    public GameMode[]       _gameModes;
    public GameObject       _arrowUI;
    public GameObject       _directionGuideLineGO;
    public GameObject       _guideArrowUI;
    public GameObject       _iconPrefab;
    public Transform        _iconParentTM;
    public int              _stageNum;

    /// <summary>
    /// Keeper gender; ArcadeMode sets it before each situation pick, and NonSerialized keeps it out
    /// of the inspector.
    /// </summary>
    [System.NonSerialized]
    public int              _gkGender;

    protected bool          _isPaused;
    protected bool          _manualLoaded;
    /// <summary>
    /// Chosen by SelectMode; the score setters, StartGame, NewTurn and the goal callbacks all call
    /// into it, so a mode must be selected before they run.
    /// </summary>
    protected GameMode      _curGameMode;
    protected Situation     _selectedSituation;
    protected GameObject    _curSequence;
    protected Chance        _curChance;
    /// <summary>
    /// Filled in InitChances in a fixed order; the slot index also becomes each chance's
    /// chanceTypeID.
    /// </summary>
    protected Chance[]      _chances;
    protected WWW2          _sponsorPayWWW;

    protected StateMachine  _appStateMachine    = new StateMachine();
    protected StateMachine  _gameStateMachine   = new StateMachine();

    protected ev_int        _selectedTrainingLevel  = (ev_int)0;
    protected ev_int        _stageScore             = (ev_int)0;
    protected ev_int        _bestScore              = (ev_int)0;
    protected ev_int        _comboCount             = (ev_int)0;
    protected ev_int        _maxCombo               = (ev_int)0;
    protected ev_int        _shootCount             = (ev_int)0;
    protected ev_int        _goalCount              = (ev_int)0;
    protected ev_int        _crossSucceeds          = (ev_int)0;
    protected ev_int        _crossShoots            = (ev_int)0;
    /// <summary>
    /// Starts at 1, unlike the other counters; OnGoalSucceeded replaces it with 0, 1 or 2 from
    /// CalcTechniqueBonus.
    /// </summary>
    protected ev_int        _techniqueBonus         = (ev_int)1;
    protected ev_int        _bounceCount            = (ev_int)0;
    protected ev_int        _trappingCount          = (ev_int)0;
    protected ev_int        _gameMoneyBonusDefault  = (ev_int)0;
    protected ev_int        _gameMoneyBonusChance   = (ev_int)0;
    protected ev_int        _chanceCoin             = (ev_int)0;
    protected ev_int        _chanceBonus            = (ev_int)0;
    protected ev_int        _chanceLife             = (ev_int)0;
    protected ev_int        _chanceTime             = (ev_int)0;

    /// <summary>
    /// Scratch list for GetRandomSituationsOfScore, emptied after each successful pick.
    /// </summary>
    protected ArrayList         _tempArray  = new ArrayList();
    /// <summary>
    /// Pool of icon objects; Awake pre-fills 30 and GrabIcon creates more when it runs dry.
    /// </summary>
    protected Stack<GameObject> _iconCaches = new Stack<GameObject>();

    //--- Getter/Setter ---
    public bool IsPaused
    {
        get { return _isPaused; }
    }

    public StateMachine appStateMachine
    {
        get { return _appStateMachine; }
    }

    public StateMachine gameStateMachine
    {
        get { return _gameStateMachine; }
    }

    public int curStateID
    {
        // Relies on GameStateSetting having set a current state, which Start does before any
        // sequence begins.
        get { return _gameStateMachine.CurState.ID; }
    }

    public GameMode curGameMode
    {
        get { return _curGameMode; }
    }

    public int curModeID
    {
        get { return _curGameMode.modeID; }
    }

    public Situation selectedSituation
    {
        get { return _selectedSituation; }
    }

    public int selectedTrainingLevel
    {
        get { return (int)_selectedTrainingLevel; }
    }

    public int stageScore
    {
        get { return (int)_stageScore; }
        set
        {
            // The mode gets the old and new values before the store, then the best score follows
            // upward: a score of 1200 over a best of 900 sets best to 1200 through the bestScore
            // setter, which notifies the mode with animation on.
            _curGameMode.OnScoreChanged( (int)_stageScore, value );
            _stageScore = (ev_int)value;
            if( (int)_stageScore > bestScore )
                bestScore = (int)_stageScore;
        }
    }

    public int bestScore
    {
        get { return (int)_bestScore; }
        set
        {
            _curGameMode.OnBestScoreChanged( (int)_bestScore, value, true );
            _bestScore = (ev_int)value;
        }
    }

    public int maxCombo
    {
        get { return (int)_maxCombo; }
        set { _maxCombo = (ev_int)value; }
    }

    public int comboCount
    {
        get { return (int)_comboCount; }
        set
        {
            // Raises maxCombo whenever the combo passes it; code that writes _comboCount directly
            // skips this.
            _comboCount = (ev_int)value;
            if( (int)_comboCount > maxCombo )
                maxCombo = (int)_comboCount;
        }
    }

    public int shootCount
    {
        get { return (int)_shootCount; }
        set { _shootCount = (ev_int)value; }
    }

    public int goalCount
    {
        get { return (int)_goalCount; }
        set { _goalCount = (ev_int)value; }
    }

    public int crossSucceeds
    {
        get { return (int)_crossSucceeds; }
        set { _crossSucceeds = (ev_int)value; }
    }

    public int crossShoots
    {
        get { return (int)_crossShoots; }
        set { _crossShoots = (ev_int)value; }
    }

    public int techniqueBonus
    {
        get { return (int)_techniqueBonus; }
        set { _techniqueBonus = (ev_int)value; }
    }

    public int bounceCount
    {
        get { return (int)_bounceCount; }
        set { _bounceCount = (ev_int)value; }
    }

    public int trappingCount
    {
        get { return (int)_trappingCount; }
        set { _trappingCount = (ev_int)value; }
    }

    public int gameMoneyBonusDefault
    {
        get { return (int)_gameMoneyBonusDefault; }
        set { _gameMoneyBonusDefault = (ev_int)value; }
    }

    public int gameMoneyBonusChance
    {
        get { return (int)_gameMoneyBonusChance; }
        set { _gameMoneyBonusChance = (ev_int)value; }
    }

    public int chanceCoin
    {
        get { return (int)_chanceCoin; }
        set { _chanceCoin = (ev_int)value; }
    }

    public int chanceLife
    {
        get { return (int)_chanceLife; }
        set { _chanceLife = (ev_int)value; }
    }

    public int chanceTime
    {
        get { return (int)_chanceTime; }
        set { _chanceTime = (ev_int)value; }
    }

    public int chanceBonus
    {
        get { return (int)_chanceBonus; }
        set { _chanceBonus = (ev_int)value; }
    }

    public Chance curChance
    {
        get { return _curChance; }
    }

    public bool IsTablet
    {
        // Screen width in pixels above 900: 1024 counts as a tablet, 640 does not.
        get { return Screen.width > 900; }
    }
    //---------------------

    void Awake()
    {
        iPhoneSettings.screenCanDarken = false;
        instance = this;
        eventHandler = new GameEventHandler();

        MotionTweener.Init();
        // Runs here so _chances exists before any game start picks a chance.
        InitChances();

        FlurryLogger.StartSession();

        // The install request is sent only on iOS and Android, and the request object is kept in a
        // field.
        if( Application.platform == RuntimePlatform.IPhonePlayer || Application.platform == RuntimePlatform.Android )
        {
            string url = string.Format( "http://service.sponsorpay.com/installs?appid={0}&openudid={1}",
                Setting.instance.GetStringValue( "/setting/sponsor_pay/app_id" ), OpenUDIDBinding.GetOpenUDID() );
            _sponsorPayWWW = new WWW2( url );
            Debug.Log( "SponsorPay url=" + url );
        }

        RalratiaBindingHelper.Init();
        RalratiaBindingHelper.ShowNewsBanner( true );

        Debug.Log( "Application.runInBackground=" + Application.runInBackground );
        // Logs the previous runInBackground value, then turns it on so the player keeps running
        // without focus.
        Application.runInBackground = true;

        System.GC.Collect();

        Debug.Log( "RalratiaBiding UUID=" + RalratiaBindingHelper.GetUUID() );
        Debug.Log( "RalratiaBiding CurrentLanguage=" + RalratiaBindingHelper.GetCurrentLanguage() );

        // Pre-creates 30 icons under _iconParentTM at its local origin, so GrabIcon seldom has to
        // instantiate during play.
        for( int i = 0; i < 30; i++ )
        {
            GameObject icon = (GameObject)Instantiate( _iconPrefab );
            icon.transform.parent = _iconParentTM;
            icon.transform.localPosition = Vector3.zero;
            _iconCaches.Push( icon );
        }
    }

    void Start()
    {
        SaveData.Start();

        // Each mode's modeID becomes its index in _gameModes, so the GameModeID values must match
        // the array order set in the inspector; null slots are skipped.
        for( int i = 0; i < _gameModes.Length; i++ )
        {
            GameMode mode = _gameModes[i];
            if( mode != null )
                mode.modeID = i;
        }

        // Arcade is the default mode. BeginSequence must come after GameStateSetting because it
        // reads curStateID from the gameplay machine.
        SelectMode( (int)GameModeID.ARCADE );
        AppStateSetting();
        GameStateSetting();

        AthleteManager.instance.CreateMainAthlete();

        _arrowUI.SetActiveRecursively( false );
        _guideArrowUI.SetActiveRecursively( false );

        instance.BeginSequence( Constants.instance._logoSequencePrefab );

        CologEventHandler.instance.Init( Setting.instance.GetStringValue( "/setting/colog/server_host" ),
                                         Setting.instance.GetStringValue( "/setting/colog/game_id" ),
                                         Setting.instance.GetStringValue( "/setting/version_name" ),
                                         Setting.instance.GetStringValue( "/setting/build/version/bundle" ) );
        CologBinding.OnLaunch();

        // The event service starts only when the setting enables it.
        if( Setting.instance.GetBoolValue( "/setting/event_service/enabled" ) )
        {
            EventService.instance.Init( StringTable._instance._defaultLangId.ToString(),
                                        Setting.instance.GetStringValue( "/setting/version_name" ),
                                        Setting.instance.GetStringValue( "/setting/event_service/game_id" ),
                                        RalratiaBinding.getDeviceUUID(),
                                        Setting.instance.GetStringValue( "/setting/build/version/bundle" ) );
        }
    }

    //--- 연출 시퀀스 ---
    public void BeginSequence( GameObject seqPrefab, bool reset )
    {
        // Without reset, a running sequence named after the prefab plus "(Clone)" is kept instead
        // of restarted.
        if( !reset && _curSequence != null && _curSequence.name == seqPrefab.name + "(Clone)" )
            return;

        // Reached on every path past the early return, so the old sequence ends even when no new
        // one is created below.
        EndCurSequence();

        // No sequence starts while the game is in STANDBY_KICK; with reset set, a null prefab just
        // ends the current sequence.
        if( curStateID != (int)GameStateID.STANDBY_KICK && seqPrefab != null )
            _curSequence = CommonAction.CreateGameObject( seqPrefab );
    }

    public void BeginSequence( GameObject seqPrefab )
    {
        // Defaults to reset, so calling it with the same prefab restarts the sequence.
        BeginSequence( seqPrefab, true );
    }

    public bool BeginRandomSequence( GameObject[] seqPrefabs )
    {
        // The integer Random.Range excludes its maximum, so each prefab has an equal chance; an
        // empty array starts nothing and returns false.
        if( seqPrefabs.Length > 0 )
        {
            int index = Random.Range( 0, seqPrefabs.Length );
            BeginSequence( seqPrefabs[index] );
            return true;
        }
        return false;
    }

    public void EndCurSequence()
    {
        if( _curSequence != null )
        {
            CommonAction.SafeDestroy( _curSequence );
            _curSequence = null;
        }
    }
    //-------------------

    void Update()
    {
        // Save data updates first, then the app machine, then the gameplay machine, every frame.
        SaveData.Update();
        _appStateMachine.Update();
        _gameStateMachine.Update();

        // The live banner shows only on the panel named Panel1_Main_Play with no popup open; with
        // no current panel it is left as it was.
        if( UIPanelManager.instance != null && UIPanelManager.instance.CurrentPanel != null )
        {
            if( UIPanelManager.instance.CurrentPanel.name == "Panel1_Main_Play" && !PopupWindow._instance.isShow )
                RalratiaBindingHelper.ShowLive( true );
            else
                RalratiaBindingHelper.ShowLive( false );
        }
    }

    void LateUpdate()
    {
        // Runs after Update so the guide line takes the arrow's final position and yaw for the
        // frame; it keeps its own x and z rotation and is shown only while the arrow is active.
        _directionGuideLineGO.transform.position = _arrowUI.transform.position;

        Vector3 angles = _directionGuideLineGO.transform.eulerAngles;
        angles.y = _arrowUI.transform.eulerAngles.y;
        _directionGuideLineGO.transform.eulerAngles = angles;
        _directionGuideLineGO.SetActiveRecursively( _arrowUI.active );

        _guideArrowUI.transform.position = _arrowUI.transform.position;
    }

    public void SelectMode( int modeIndex )
    {
        // An index outside _gameModes leaves no current mode; OnSelected is called only for a
        // valid one.
        if( modeIndex >= 0 && modeIndex < _gameModes.Length )
        {
            _curGameMode = _gameModes[modeIndex];
            _curGameMode.OnSelected();
        }
        else
        {
            _curGameMode = null;
        }
    }

    public void StartGame()
    {
        // The ON_MANUAL_1 resources load once per run, on the first game or training start.
        if( !_manualLoaded )
        {
            ResourceManager.instance.ManualLoad( ResourceInfo.LoadType.ON_MANUAL_1 );
            _manualLoaded = true;
        }

        EndCurSequence();

        // stageScore goes through its setter so the mode's score display resets; the saved best is
        // then stored straight into the field and passed to the mode without animation.
        stageScore = 0;
        _bestScore = (ev_int)SaveData.GetBestScore( _curGameMode.modeID );
        _curGameMode.OnBestScoreChanged( 0, (int)_bestScore, false );
        // Max combo and combo are cleared through the fields, bypassing the comboCount setter.
        _maxCombo = (ev_int)0;
        // Shot count restarts at 0; in ArcadeMode, OnGameStart then picks a situation and
        // StandbyKick raises it to 1.
        shootCount = 0;
        goalCount = 0;
        crossSucceeds = 0;
        crossShoots = 0;
        _comboCount = (ev_int)0;
        _gameMoneyBonusDefault = (ev_int)0;
        _gameMoneyBonusChance = (ev_int)0;

        // Athlete stats are refreshed before the mode starts, then the event handler and the
        // recorder are told, in that order.
        AthleteManager.instance.mainAthlete.RefreshStatAsMainAthlete();

        _curGameMode.OnGameStart();
        eventHandler.OnGameStart();
        BlackboxRecorder._instance.OnGameStart();
    }

    public void FinishGame()
    {
        // Clears the same counters as StartGame without loading a best score, then drops chance
        // effects and scheduled work, resets the ball with Vector3.zero and ends any running
        // sequence.
        stageScore = 0;
        _maxCombo = (ev_int)0;
        shootCount = 0;
        goalCount = 0;
        crossSucceeds = 0;
        crossShoots = 0;
        _comboCount = (ev_int)0;
        _gameMoneyBonusDefault = (ev_int)0;
        _gameMoneyBonusChance = (ev_int)0;

        eventHandler.RemoveChanceEffects();
        Scheduler.instance.Clear();
        Ball.instance.Reset( Vector3.zero );
        instance.EndCurSequence();
    }

    public void StartTrainingMode( int levelIndex )
    {
        if( !_manualLoaded )
        {
            ResourceManager.instance.ManualLoad( ResourceInfo.LoadType.ON_MANUAL_1 );
            _manualLoaded = true;
        }

        EndCurSequence();

        stageScore = 0;
        // A negative saved training score is clamped to 0 before the mode shows it.
        _bestScore = (ev_int)SaveData.GetTrainingLevelScore( levelIndex );
        if( (int)_bestScore < 0 )
            _bestScore = (ev_int)0;
        _curGameMode.OnBestScoreChanged( 0, (int)_bestScore, false );
        // Training resets goals and combo, the combo through its setter; shot and cross counters
        // keep their values.
        goalCount = 0;
        comboCount = 0;
        _gameMoneyBonusDefault = (ev_int)0;
        _gameMoneyBonusChance = (ev_int)0;

        AthleteManager.instance.mainAthlete.RefreshStatAsMainAthlete();

        // Round 0 of the level is selected before the mode's OnGameStart runs.
        SelectTrainingLevel( levelIndex, 0 );

        _curGameMode.OnGameStart();
        eventHandler.OnGameStart();
    }

    public void RestartGame()
    {
        // Training restarts at the last chosen level; every other mode goes through StartGame.
        if( _curGameMode.modeID == (int)GameModeID.TRAINING )
            StartTrainingMode( (int)_selectedTrainingLevel );
        else
            StartGame();
    }

    public void Pause( bool bPause )
    {
        // Pausing sets the time scale to 0 and resuming sets it to 1, replacing any other scale
        // set elsewhere.
        if( bPause )
            TimeScaleManager.instance.SetTimeScale( 0f );
        else
            TimeScaleManager.instance.SetTimeScale( 1f );

        _isPaused = bPause;
    }

    void AppStateSetting()
    {
        State titleState = _appStateMachine.AddState( new TitleState( (int)AppStateID.TITLE ) );
        _appStateMachine.AddState( new MainState( (int)AppStateID.MAIN ) );
        _appStateMachine.AddState( new ShopCategoryState( (int)AppStateID.SHOP_CATEGORY ) );
        _appStateMachine.AddState( new ShopDetailState( (int)AppStateID.SHOP_DETAIL ) );
        _appStateMachine.AddState( new ShopGachaponState( (int)AppStateID.SHOP_GACHAPON ) );
        _appStateMachine.AddState( new ProfileState( (int)AppStateID.PROFILE ) );
        _appStateMachine.AddState( new OptionState( (int)AppStateID.OPTION ) );

        // Title is the start state, and its OnEnterState is called explicitly after the
        // assignment.
        _appStateMachine.CurState = titleState;
        _appStateMachine.CurState.OnEnterState();
    }

    void GameStateSetting()
    {
        State menuState         = _gameStateMachine.AddState( new GameState_Menu( (int)GameStateID.MENU ) );
        State standbyKickState  = _gameStateMachine.AddState( new StandbyKickState( (int)GameStateID.STANDBY_KICK ) );
        State kickingState      = _gameStateMachine.AddState( new KickingState( (int)GameStateID.KICKING ) );
        State afterKickState    = _gameStateMachine.AddState( new AfterKickState( (int)GameStateID.AFTER_KICK ) );
        State trappingState     = _gameStateMachine.AddState( new TrappingState( (int)GameStateID.TRAPPING ) );
        State goalSucceedState  = _gameStateMachine.AddState( new GoalSucceedState( (int)GameStateID.GOAL_SUCCEED ) );
        State goalFailState     = _gameStateMachine.AddState( new GoalFailState( (int)GameStateID.GOAL_FAIL ) );
        State gameOverState     = _gameStateMachine.AddState( new GameOverState( (int)GameStateID.GAME_OVER ) );

        // Transitions are keyed by the ID passed to Input. MENU leads only to STANDBY_KICK, and
        // the goal result states are reached only from AFTER_KICK and TRAPPING. Every state except
        // MENU can go to STANDBY_KICK and MENU, and every state except MENU and GAME_OVER can go
        // to GAME_OVER.
        menuState.SetStateChangeByInput( (int)GameStateID.STANDBY_KICK, standbyKickState );
        standbyKickState.SetStateChangeByInput( (int)GameStateID.KICKING, kickingState );
        kickingState.SetStateChangeByInput( (int)GameStateID.AFTER_KICK, afterKickState );
        afterKickState.SetStateChangeByInput( (int)GameStateID.TRAPPING, trappingState );
        afterKickState.SetStateChangeByInput( (int)GameStateID.GOAL_SUCCEED, goalSucceedState );
        afterKickState.SetStateChangeByInput( (int)GameStateID.GOAL_FAIL, goalFailState );
        trappingState.SetStateChangeByInput( (int)GameStateID.KICKING, afterKickState );
        trappingState.SetStateChangeByInput( (int)GameStateID.AFTER_KICK, afterKickState );
        trappingState.SetStateChangeByInput( (int)GameStateID.GOAL_SUCCEED, goalSucceedState );
        trappingState.SetStateChangeByInput( (int)GameStateID.GOAL_FAIL, goalFailState );

        standbyKickState.SetStateChangeByInput( (int)GameStateID.STANDBY_KICK, standbyKickState );
        kickingState.SetStateChangeByInput( (int)GameStateID.STANDBY_KICK, standbyKickState );
        afterKickState.SetStateChangeByInput( (int)GameStateID.STANDBY_KICK, standbyKickState );
        trappingState.SetStateChangeByInput( (int)GameStateID.STANDBY_KICK, standbyKickState );
        goalSucceedState.SetStateChangeByInput( (int)GameStateID.STANDBY_KICK, standbyKickState );
        goalFailState.SetStateChangeByInput( (int)GameStateID.STANDBY_KICK, standbyKickState );
        gameOverState.SetStateChangeByInput( (int)GameStateID.STANDBY_KICK, standbyKickState );

        standbyKickState.SetStateChangeByInput( (int)GameStateID.GAME_OVER, gameOverState );
        kickingState.SetStateChangeByInput( (int)GameStateID.GAME_OVER, gameOverState );
        afterKickState.SetStateChangeByInput( (int)GameStateID.GAME_OVER, gameOverState );
        trappingState.SetStateChangeByInput( (int)GameStateID.GAME_OVER, gameOverState );
        goalSucceedState.SetStateChangeByInput( (int)GameStateID.GAME_OVER, gameOverState );
        goalFailState.SetStateChangeByInput( (int)GameStateID.GAME_OVER, gameOverState );

        standbyKickState.SetStateChangeByInput( (int)GameStateID.MENU, menuState );
        kickingState.SetStateChangeByInput( (int)GameStateID.MENU, menuState );
        afterKickState.SetStateChangeByInput( (int)GameStateID.MENU, menuState );
        trappingState.SetStateChangeByInput( (int)GameStateID.MENU, menuState );
        goalSucceedState.SetStateChangeByInput( (int)GameStateID.MENU, menuState );
        goalFailState.SetStateChangeByInput( (int)GameStateID.MENU, menuState );
        gameOverState.SetStateChangeByInput( (int)GameStateID.MENU, menuState );

        // MENU is the starting gameplay state, entered explicitly like the title state.
        _gameStateMachine.CurState = menuState;
        _gameStateMachine.CurState.OnEnterState();
    }

    //--- 상황 선택 ---
    public void SelectSituation()
    {
        // The current stage score decides which situations are eligible, and the pick ends in
        // StandbyKick.
        int index = GetRandomSituationsOfScore( (int)_stageScore );
        _selectedSituation = Constants.instance._situations[index];
        Debug.Log( "[" + index + "]stage" );
        StandbyKick();
    }

    public void SelectSituationByLevel()
    {
        int level = SaveData.GetMatchupLevel();
        int minScore = Constants.instance._selectSituationLevelFactor1;
        int maxScore = level * Constants.instance._selectSituationLevelFactor1 * Constants.instance._selectSituationLevelFactor2 + Constants.instance._selectSituationLevelFactor3;
        // Integer division rounds down to a multiple of 100, so a roll of 1234 becomes 1200; the
        // +1 makes maxScore reachable because the integer Random.Range excludes its maximum.
        int score = Random.Range( minScore, maxScore + 1 ) / 100 * 100;
        int index = GetRandomSituationsOfScore( score );
        _selectedSituation = Constants.instance._situations[index];
        Debug.Log( string.Format( "stage:{0}, Level:{1}, Score:{2}({3}~{4})", index, level, score, minScore, maxScore ) );
        StandbyKick();
    }

    public void SelectSituation( int index )
    {
        // Wraps the index: 7 with 5 situations selects index 2.
        index %= Constants.instance._situations.Length;
        _selectedSituation = Constants.instance._situations[index];
        StandbyKick();
    }

    public void SelectTrainingLevel( int trainingLevel, int round )
    {
        // An out-of-range level keeps the previous level and situation, but StandbyKick still
        // runs.
        if( trainingLevel < Constants.instance._trainingLevelInfos.Length )
        {
            _selectedTrainingLevel = (ev_int)trainingLevel;
            _selectedSituation = Constants.instance._trainingLevelInfos[(int)_selectedTrainingLevel]._situation[round];
        }
        StandbyKick();
    }

    public int GetRandomSituationsOfScore( int score )
    {
        Situation[] situations = Constants.instance._situations;
        for( int i = 0; i < situations.Length; i++ )
        {
            Situation situation = situations[i];
            // Bounds are inclusive on both ends: a score of 300 matches ranges 0–500 and 200–800,
            // and either index is then picked with equal odds.
            if( score >= situation._scoreMin && score <= situation._scoreMax )
                _tempArray.Add( i );
        }

        // With no match, an error is logged and situation 0 is used.
        if( _tempArray.Count == 0 )
        {
            Debug.LogError( "" );
            return 0;
        }

        int pick = Random.Range( 0, _tempArray.Count );
        int result = (int)_tempArray[pick];
        _tempArray.Clear();
        return result;
    }
    //-------------------

    public void Kick( Vector3 camAngles, Vector2 vKickPointDelta, float powerPercentage )
    {
        // z is the depth of the kick point on a unit sphere. A centred point (0,0) gives 1, an
        // edge point with x²+y²=1 gives 0, and a point outside the circle gives NaN, which is
        // treated as 0.
        float z = Mathf.Sqrt( 1f - vKickPointDelta.x * vKickPointDelta.x - vKickPointDelta.y * vKickPointDelta.y );
        if( float.IsNaN( z ) )
        {
            Debug.Log( "Z is NaN" );
            z = 0f;
        }
        // After mapping, a centred hit makes z -1 and an edge hit makes z 0.
        z = -CalcAcos( z );

        Quaternion camRotation = Quaternion.Euler( 0f, camAngles.y, 0f );

        // The spin force points opposite the kick point offset, rotated into the camera's yaw and
        // normalized.
        Vector3 spinForceDir = -new Vector3( vKickPointDelta.x, vKickPointDelta.y, z );
        spinForceDir = camRotation * spinForceDir;
        spinForceDir.Normalize();

        // 350 degrees about x tilts forward up by 10 degrees, around the camera's yaw.
        Quaternion shootRotation = Quaternion.Euler( 350f, camAngles.y, 0f );
        Vector3 shootDir = shootRotation * Vector3.forward;
        shootDir.Normalize();

        // Extra lift scales with how low the ball is struck: a y of -1 tilts the shot up another
        // 15 degrees, 0 adds 7.5, and 1 adds none.
        Quaternion liftRotation = Quaternion.AngleAxis( 15f * ( 1f - ( vKickPointDelta.y + 1f ) * 0.5f ), Vector3.Cross( shootDir, Vector3.up ) );
        shootDir = liftRotation * shootDir;

        // The torque axis is perpendicular to both the spin force and the flat camera forward.
        Vector3 spinTorqueDir = -Vector3.Cross( spinForceDir, camRotation * Vector3.forward );

        // The spin magnitude is 0.5 for a centred hit (z -1) and 1.5 at the edge (z 0).
        float spin = 0.5f + ( 1f + z );
        Vector3 spinForce = spin * spinForceDir;
        Vector3 spinTorque = spin * spinTorqueDir;

        if( float.IsNaN( spinForce.x ) )
        {
            Debug.Log( "Spin : " + spin );
            Debug.Log( "SpinForceDir : " + spinForceDir );
            Debug.Log( "Z : " + z );
        }

        // A paused game is resumed before the kick goes to the event handler and the state moves
        // to KICKING.
        if( _isPaused ) Pause( false );

        eventHandler.OnKick( shootDir, spinForce, spinTorque, powerPercentage );
        _gameStateMachine.Input( (int)GameStateID.KICKING );
    }

    public void NewTurn()
    {
        // Collects garbage between turns, then lets the mode set up the next one.
        System.GC.Collect();
        _curGameMode.OnNewTurn();
    }

    public void StandbyKick()
    {
        _gameStateMachine.Input( (int)GameStateID.STANDBY_KICK );
        Pause( false );
        // Every situation pick passes through here, so shootCount grows by one for each situation
        // set up.
        _shootCount++;
    }

    public void GameOver()
    {
        _gameStateMachine.Input( (int)GameStateID.GAME_OVER );
    }

    public void MenuState()
    {
        _gameStateMachine.Input( (int)GameStateID.MENU );
    }

    public void StateInput( GameStateID stateID )
    {
        _gameStateMachine.Input( (int)stateID );
    }

    public void OnGoalCheckSucceed()
    {
        _curGameMode.OnGoalCheckSucceed();
    }

    public void OnGoalCheckFail()
    {
        _curGameMode.OnGoalCheckFail();
    }

    public void OnAttackerShoot()
    {
        _curGameMode.OnAttackerShoot();
    }

    //--- 찬스 ---
    protected void InitChances()
    {
        // Array order is the priority for SelectChance(): earlier entries are checked first.
        _chances = new Chance[7];
        _chances[0] = Constants.instance._gameMoneyChance;
        _chances[1] = Constants.instance._revivalChance;
        _chances[2] = Constants.instance._extraScoreChance2;
        _chances[3] = Constants.instance._extraScoreChance3;
        _chances[4] = Constants.instance._nonGravityChance;
        _chances[5] = Constants.instance._powerShootChance;
        _chances[6] = Constants.instance._killingPassChance;

        // Each chance's chanceTypeID is its slot index, which SelectChance(int) uses for lookup.
        for( int i = 0; i < _chances.Length; i++ )
            _chances[i].chanceTypeID = i;
    }

    public void SelectChance()
    {
        // The previous chance is unselected before any new pick.
        if( _curChance != null )
        {
            _curChance.OnUnselected();
            _curChance = null;
        }

        // The first chance whose CheckSelection returns true wins; if none does, no chance is
        // active.
        foreach( Chance chance in _chances )
        {
            if( chance.CheckSelection() )
            {
                _curChance = chance;
                break;
            }
        }
    }

    public void SelectChance( int chanceID )
    {
        if( _curChance != null )
        {
            _curChance.OnUnselected();
            _curChance = null;
        }

        // An out-of-range ID leaves no chance selected.
        if( chanceID >= 0 && chanceID < _chances.Length )
            _curChance = _chances[chanceID];
    }
    //-------------------

    public static float CalcAcos( float f )
    {
        // Inputs are clamped to ±1. In between, asin scaled by 2/π maps the range onto -1..1: 1
        // gives 1, 0 gives 0, and 0.5 gives one third.
        if( f >= 1f ) return 1f;
        if( f <= -1f ) return -1f;
        return Mathf.Asin( f ) / Mathf.PI * 2f;
    }

    public void OnDestroy()
    {
        // Ends the logging session started in Awake.
        FlurryLogger.EndSession();
    }

    //--- 아이콘 캐시 ---
    public GameObject GrabIcon()
    {
        // An empty pool gets one new icon, set up like the Awake ones, before the pop, so a caller
        // always receives an object.
        if( _iconCaches.Count == 0 )
        {
            GameObject icon = (GameObject)Instantiate( _iconPrefab );
            icon.transform.parent = _iconParentTM;
            icon.transform.localPosition = Vector3.zero;
            _iconCaches.Push( icon );
        }
        return _iconCaches.Pop();
    }

    public void ReleaseIcon( GameObject icon )
    {
        // Returned icons go back on the pool with their transform as the caller left it.
        _iconCaches.Push( icon );
    }
    //-------------------

    public enum AppStateID
    {
        TITLE           = 0,
        MAIN            = 1,
        SHOP_CATEGORY   = 2,
        SHOP_DETAIL     = 3,
        SHOP_GACHAPON   = 4,
        PROFILE         = 5,
        OPTION          = 6,
    }

    /// <summary>
    /// Values must match positions in _gameModes, since Start gives each mode its index as modeID.
    /// </summary>
    public enum GameModeID
    {
        ARCADE      = 0,
        TIME_ATTACK = 1,
        TRAINING    = 2,
        MATCHUP     = 3,
    }

    public enum GameStateID
    {
        /// <summary>
        /// These IDs both name the states and serve as the inputs in the transition table built by
        /// GameStateSetting.
        /// </summary>
        MENU            = 0,
        STANDBY_KICK    = 1,
        KICKING         = 2,
        AFTER_KICK      = 3,
        TRAPPING        = 4,
        GOAL_SUCCEED    = 5,
        GOAL_FAIL       = 6,
        GAME_OVER       = 7,
    }

    // the values Ball passes to GameEventHandler.OnBallCollided
    public enum ColliderType
    {
        COLLIDER_TYPE_GROUND    = 0,
        COLLIDER_TYPE_NET       = 1,
        COLLIDER_TYPE_GOALPOST  = 2,
        COLLIDER_TYPE_BODY      = 3,    // wall panel
        COLLIDER_TYPE_FOOT      = 4,    // goal keeper
    }
}
