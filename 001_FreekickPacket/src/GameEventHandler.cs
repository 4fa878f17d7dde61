/*
 * Reacts to game events from the game manager with sounds, on-screen effects and score figures. It
 * also turns an athlete's stats into the kick and movement numbers used by OnKick. CalcScore fills
 * the score rows and adds their total to the stage score, and OnGoalSucceeded then displays those
 * same rows. SetLevelUpParam must run before OnLevelUp, which reads the levels it stored. Chance
 * and goal effect objects are held in fields so that the next turn or result can remove them.
 * Chance objects and the success effect are destroyed, while the shared fail effect objects are
 * only deactivated.
 */
using UnityEngine;

public class GameEventHandler
{
    #region Method

    /// <summary>
    /// These values are set only by SetLevelUpParam and read only by OnLevelUp, so they hold
    /// whatever the last call left.
    /// </summary>
    protected int           _param_CurLevel;
    protected LevelupInfo   _param_CurLevelInfo;
    protected LevelupInfo   _param_PrevLevelInfo;

    /// <summary>
    /// Chance pop-up objects are created from prefabs and destroyed by RemoveChanceEffects.
    /// </summary>
    protected GameObject    _chanceTextEffObj;
    protected GameObject    _chanceEffObj;
    protected GameObject    _scoreEffect;
    /// <summary>
    /// This points at one of the shared fail objects in Constants, so it is deactivated rather than
    /// destroyed when it is cleared.
    /// </summary>
    protected GameObject    _goalEffect;
    /// <summary>
    /// A created instance that is destroyed before a new one is made, so at most one is on screen.
    /// </summary>
    protected GameObject    _goalSuccessEffect;


    // Constructor
    public GameEventHandler()
    {
    }
    #endregion // Method

    #region Score Calculation

    // Basic Score
    protected int _basicScore;
    /// <summary>
    /// The score rows below are written by CalcScore and passed to the success effect by
    /// OnGoalSucceeded.
    /// </summary>
    public int basicScore
    {
        get { return _basicScore; }
        set { _basicScore = value; }
    }

    // Combo Bonus Score
    protected int _comboBonus;
    public int comboBonus
    {
        get { return _comboBonus; }
        set { _comboBonus = value; }
    }

    // Technique Score
    protected int _techniqueScore;
    public int techniqueScore
    {
        get { return _techniqueScore; }
        set { _techniqueScore = value; }
    }

    // No Bounce Bonus Score
    protected int _noBounceBonus;
    public int noBounceBonus
    {
        get { return _noBounceBonus; }
        set { _noBounceBonus = value; }
    }

    // Cross Bonus Score
    protected int _crossBonus;
    public int crossBonus
    {
        get { return _crossBonus; }
        set { _crossBonus = value; }
    }

    // Chance Bonus Score
    protected int _chanceBonus;
    public int chanceBonus
    {
        get { return _chanceBonus; }
        set { _chanceBonus = value; }
    }

    // Total Score
    protected int _totalScore;
    public int totalScore
    {
        get { return _totalScore; }
        set { _totalScore = value; }
    }

    #endregion

    #region Event Function

    // Game Start
    public void OnGameStart()
    {
        GameManager gameMgr = GameManager.instance;

        // Create Level Prefab
        if( gameMgr.curModeID == (int)GameManager.GameModeID.TRAINING )
        {
            Constants constants = Constants.instance;
            GameObject obj = CommonAction.CreateGameObjectAndAttach( (GameObject)ResourceManager.instance.GetResource( (uint)ResourceManager.ResourceId.GUI_Level ), constants._guiCamera );
            SpriteTextHelper sth = (SpriteTextHelper)obj.GetComponentInChildren( typeof( SpriteTextHelper ) );
            if( sth != null )
            {
                // The selected training level is counted from zero, so it is shown plus one; a
                // selection of 0 displays as level 1.
                int stageLVL = gameMgr.selectedTrainingLevel + 1;
                sth.Refresh( stageLVL );
            }
        }
    }

    // Game Over
    public void OnGameOver()
    {
        // Remove Chance Tex
        RemoveChanceEffects();
    }

    // Kicked
    public void OnKicked()
    {
        SoundManager.instance.PlaySound( (int)SoundManager.SET1.AUDIO, CommonAction.RandomValue( (int)SoundManager.SET1.AUDIO_KICK_BEGIN, (int)SoundManager.SET1.AUDIO_KICK_END ) );
    }

    // New Turn
    public void OnNewTurn()
    {
        Constants constants = Constants.instance;
        GameManager gameMgr = GameManager.instance;

        // Effects from the previous shot are cleared before any new chance pop-up is made, so one
        // turn never shows two.
        RemoveGoalEffects();

        // Chance Pop-up
        RemoveChanceEffects();

        if( null != gameMgr.curChance )
        {
            int numTypes = constants._chanceEffectPrefabs.Length;
            int chanceTypeID = gameMgr.curChance.chanceTypeID;
            // If a chance type has no matching prefab, both the pop-up and the bonus voice are
            // skipped.
            if( chanceTypeID < numTypes )
            {
                _chanceEffObj = CommonAction.CreateGameObjectAndAttach( constants._chanceEffectPrefabs[ chanceTypeID ], constants._guiCamera );

                SoundManager.instance.PlaySound( (int)SoundManager.SET1.VOICE, (int)SoundManager.SET4.VOICE_BONUS_CHANCE );
            }
        }
    }

    // Ball Collide Event
    public void OnBallCollided( int colliderType, float ballSpeed )
    {
        // A body hit is checked on its own; the chain below does not match a body hit, so body
        // hits get only vibration and the hit sound.
        if( colliderType == (int)GameManager.ColliderType.COLLIDER_TYPE_BODY )
        {
            if( Option.instance.vibrationON )
            {
                CommonAction.Vibrate();
            }

            // The speed bands work the same way for each surface: above 10 plays at full volume,
            // above 8 up to 10 plays at a middle volume, and 8 or less plays at 0.1. For example,
            // a body hit at 9.5 plays at 0.5.
            if( ballSpeed > 10.0f )
            {
                SoundManager.instance.SetAudioVolume( (int)SoundManager.SET1.AUDIO_ATHLETE_HIT_BODY, 1.0f );
                SoundManager.instance.PlaySound( (int)SoundManager.SET1.AUDIO_ATHLETE_HIT_BODY, CommonAction.RandomValue( (int)SoundManager.SET1.AUDIO_ATHLETE_HIT_BODY_BEGIN, (int)SoundManager.SET1.AUDIO_ATHLETE_HIT_BODY_END ) );
            }
            else if( ballSpeed <= 10.0f && ballSpeed > 8.0f )
            {
                SoundManager.instance.SetAudioVolume( (int)SoundManager.SET1.AUDIO_ATHLETE_HIT_BODY, 0.5f );
                SoundManager.instance.PlaySound( (int)SoundManager.SET1.AUDIO_ATHLETE_HIT_BODY, CommonAction.RandomValue( (int)SoundManager.SET1.AUDIO_ATHLETE_HIT_BODY_BEGIN, (int)SoundManager.SET1.AUDIO_ATHLETE_HIT_BODY_END ) );
            }
            else if( ballSpeed <= 8.0f )
            {
                SoundManager.instance.SetAudioVolume( (int)SoundManager.SET1.AUDIO_ATHLETE_HIT_BODY, 0.1f );
                SoundManager.instance.PlaySound( (int)SoundManager.SET1.AUDIO_ATHLETE_HIT_BODY, CommonAction.RandomValue( (int)SoundManager.SET1.AUDIO_ATHLETE_HIT_BODY_BEGIN, (int)SoundManager.SET1.AUDIO_ATHLETE_HIT_BODY_END ) );
            }
        }

        if( colliderType == (int)GameManager.ColliderType.COLLIDER_TYPE_FOOT )
        {
            if( ballSpeed > 10.0f )
            {
                SoundManager.instance.SetAudioVolume( (int)SoundManager.SET1.AUDIO_KICK_VOICE, 1.0f );
                SoundManager.instance.PlaySound( (int)SoundManager.SET1.AUDIO_KICK_VOICE, CommonAction.RandomValue( (int)SoundManager.SET1.KICK_VOICE_BEGIN, (int)SoundManager.SET1.KICK_VOICE_END ) );
            }
            else if( ballSpeed <= 10.0f && ballSpeed > 8.0f )
            {
                SoundManager.instance.SetAudioVolume( (int)SoundManager.SET1.AUDIO_KICK_VOICE, 0.3f );
                SoundManager.instance.PlaySound( (int)SoundManager.SET1.AUDIO_KICK_VOICE, CommonAction.RandomValue( (int)SoundManager.SET1.KICK_VOICE_BEGIN, (int)SoundManager.SET1.KICK_VOICE_END ) );
            }
            else if( ballSpeed <= 8.0f )
            {
                SoundManager.instance.SetAudioVolume( (int)SoundManager.SET1.AUDIO_KICK_VOICE, 0.1f );
                SoundManager.instance.PlaySound( (int)SoundManager.SET1.AUDIO_KICK_VOICE, CommonAction.RandomValue( (int)SoundManager.SET1.KICK_VOICE_BEGIN, (int)SoundManager.SET1.KICK_VOICE_END ) );
            }

        }
        else if( colliderType == (int)GameManager.ColliderType.COLLIDER_TYPE_GROUND )
        {
            // Ground bounces always play at full volume, whatever the speed.
            SoundManager.instance.SetAudioVolume( (int)SoundManager.SET1.AUDIO_BONCE, 1.0f );
            SoundManager.instance.PlaySound( (int)SoundManager.SET1.AUDIO_BONCE, CommonAction.RandomValue( (int)SoundManager.SET1.GROUND_BOUNCE_BEGIN, (int)SoundManager.SET1.GROUND_BOUNCE_END ) );
        }
        else if( colliderType == (int)GameManager.ColliderType.COLLIDER_TYPE_GOALPOST )
        {
            if( ballSpeed > 10.0f )
            {
                SoundManager.instance.SetAudioVolume( (int)SoundManager.SET1.AUDIO_COLLIDE_OBJECT, 1.0f );
                SoundManager.instance.PlaySound( (int)SoundManager.SET1.AUDIO_COLLIDE_OBJECT, CommonAction.RandomValue( (int)SoundManager.SET1.COLLIDE_OBJ_BEGIN, (int)SoundManager.SET1.COLLIDE_OBJ_END ) );
            }
            else if( ballSpeed <= 10.0f && ballSpeed > 8.0f )
            {
                SoundManager.instance.SetAudioVolume( (int)SoundManager.SET1.AUDIO_COLLIDE_OBJECT, 0.3f );
                SoundManager.instance.PlaySound( (int)SoundManager.SET1.AUDIO_COLLIDE_OBJECT, CommonAction.RandomValue( (int)SoundManager.SET1.COLLIDE_OBJ_BEGIN, (int)SoundManager.SET1.COLLIDE_OBJ_END ) );
            }
            else if( ballSpeed <= 8.0f )
            {
                SoundManager.instance.SetAudioVolume( (int)SoundManager.SET1.AUDIO_COLLIDE_OBJECT, 0.1f );
                SoundManager.instance.PlaySound( (int)SoundManager.SET1.AUDIO_COLLIDE_OBJECT, CommonAction.RandomValue( (int)SoundManager.SET1.COLLIDE_OBJ_BEGIN, (int)SoundManager.SET1.COLLIDE_OBJ_END ) );
            }
        }
        else if( colliderType == (int)GameManager.ColliderType.COLLIDER_TYPE_NET )
        {
            if( ballSpeed > 10.0f )
            {
                SoundManager.instance.SetAudioVolume( (int)SoundManager.SET1.AUDIO_COLLIDE_OBJECT, 1.0f );
                SoundManager.instance.PlaySound( (int)SoundManager.SET1.AUDIO_COLLIDE_OBJECT, CommonAction.RandomValue( (int)SoundManager.SET1.COLLIDE_OBJ_BEGIN, (int)SoundManager.SET1.COLLIDE_OBJ_END ) );

                // The man voice is the default and is also used when no goalkeeper is found; only
                // a keeper whose gender is Woman switches to the woman voice.
                bool bPlay = true;

                Athlete gk = AthleteManager.instance.GetFirstAthlete( Athlete.Type.GOAL_KEEPER );
                if( gk != null && gk._gender == (int)ShopItemInfo.Gender.Woman )
                {
                    bPlay = false;
                }

                if( bPlay )
                {
                    SoundManager.instance.PlaySound( (int)SoundManager.SET1.VOICE, CommonAction.RandomValue( (int)SoundManager.SET4.VOICE_GOLLY_MAN_BEGIN, (int)SoundManager.SET4.VOICE_GOLLY_MAN_END ) );
                }
                else
                {
                    SoundManager.instance.PlaySound( (int)SoundManager.SET1.VOICE, CommonAction.RandomValue( (int)SoundManager.SET4.VOICE_GOLLY_WOMAN_BEGIN, (int)SoundManager.SET4.VOICE_GOLLY_WOMAN_END ) );
                }
            }
            else if( ballSpeed <= 10.0f && ballSpeed > 8.0f )
            {
                SoundManager.instance.SetAudioVolume( (int)SoundManager.SET1.AUDIO_COLLIDE_OBJECT, 0.3f );
                SoundManager.instance.PlaySound( (int)SoundManager.SET1.AUDIO_COLLIDE_OBJECT, CommonAction.RandomValue( (int)SoundManager.SET1.COLLIDE_OBJ_BEGIN, (int)SoundManager.SET1.COLLIDE_OBJ_END ) );
            }
            else if( ballSpeed <= 8.0f )
            {
                SoundManager.instance.SetAudioVolume( (int)SoundManager.SET1.AUDIO_COLLIDE_OBJECT, 0.1f );
                SoundManager.instance.PlaySound( (int)SoundManager.SET1.AUDIO_COLLIDE_OBJECT, CommonAction.RandomValue( (int)SoundManager.SET1.COLLIDE_OBJ_BEGIN, (int)SoundManager.SET1.COLLIDE_OBJ_END ) );
            }
        }
    }

    // Athlete Knockout Event
    public void OnAthleteKnockout( Athlete athlete )
    {
        SoundManager.instance.PlaySound( (int)SoundManager.SET1.VOICE, (int)SoundManager.SET4.VOICE_UH_BLOW );

        // The blow effect goes on the first goalkeeper found, not on the athlete passed in, and
        // nothing is attached if there is none.
        Athlete gk = AthleteManager.instance.GetFirstAthlete( Athlete.Type.GOAL_KEEPER );
        if( gk != null )
        {
            CommonAction.CreateGameObjectAndAttach( Constants.instance._gkBlowEffect, gk.gameObj );
        }
    }

    // Calculating Score
    public void CalcScore()
    {
        // base score
        GameManager gm = GameManager.instance;

        // Technique and chance rows scale from this fixed base of 100.
        _basicScore = 100;

        //combo bonus
        int comboCount = Mathf.Min( gm.comboCount, Constants.instance._comboCountMax + 1 );
        // The count is capped at _comboCountMax + 1, and a combo of 1 gives no bonus. For example,
        // with a maximum of 5, a score of 50 per combo and a combo count of 9, the count becomes 6
        // and the bonus is 250.
        _comboBonus = (comboCount - 1) * Constants.instance._comboScore;

        //technique bonus
        _techniqueScore = gm.techniqueBonus * _basicScore;

        //no bounce & cross bonus & chance score
        _noBounceBonus = 0;
        _crossBonus = 0;
        _chanceBonus = 0;

        // The no-bounce bonus is given only when the ball never touched the ground before scoring.
        if( gm.bounceCount == 0 ) //no bounce
        {
            _noBounceBonus = Constants.instance._noBounceBonusScore;
        }

        // The cross bonus is given for any trapping during the shot, however many times it
        // happened.
        if( gm.trappingCount > 0 ) //cross
        {
            _crossBonus = Constants.instance._crossBonusScore;
        }

        // the extra score chance multiplies the goal's score (x2, x3); the row shows what it adds
        _chanceBonus = gm.chanceBonus > 1 ? ( _basicScore + _comboBonus + _techniqueScore + _noBounceBonus + _crossBonus ) * ( gm.chanceBonus - 1 ) : 0;

        // For example, rows summing to 300 with a chance multiplier of 3 give a chance row of 600
        // and a total of 900; a multiplier of 1 or less adds nothing.
        _totalScore = _basicScore + _comboBonus + _techniqueScore + _noBounceBonus + _crossBonus + _chanceBonus;

        //write to stage score
        gm.stageScore += _totalScore;
    }

    // Goal Succeeded
    public void OnGoalSucceeded()
    {
        GameManager gameMgr = GameManager.instance;
        Constants constants = Constants.instance;

        //succeed anim
        if( null != _goalSuccessEffect )
        {
            // The previous success effect is destroyed first so that only one is ever on screen.
            Object.Destroy( _goalSuccessEffect );
            _goalSuccessEffect = null;
        }

        // Destry Sucessfail chance
        ShowChanceResultEffect( true );

        // Show Sync with UI
        _goalSuccessEffect = CommonAction.CreateGameObjectAndAttach( constants._goalSuccessEffectPrefab, Constants.instance._guiCamera );

        // The success prefab must carry a GoalSuccessEffectGroup, because the result is used
        // without a null check.
        GoalSuccessEffectGroup grp = _goalSuccessEffect.GetComponent< GoalSuccessEffectGroup >();
        // This shows the rows the latest CalcScore wrote, so CalcScore has to run first for the
        // numbers to match this goal.
        grp.Refresh( basicScore, comboBonus, techniqueScore, noBounceBonus, crossBonus, chanceBonus, totalScore, gameMgr.chanceCoin, gameMgr.chanceLife, gameMgr.chanceTime, gameMgr.comboCount );

        SoundManager.instance.PlaySound( (int)SoundManager.SET1.AUDIO, (int)SoundManager.SET1.GOAL_SUCCESS );
    }

    // Animator Animation Index
    public void SetAnimatorAnimIndex( GameObject gameObj, int index )
    {
        // Does nothing on an object that has no GameObjAnimator1.
        GameObjAnimator1 animatorController = (GameObjAnimator1)gameObj.GetComponent( typeof( GameObjAnimator1 ) );
        if( animatorController != null )
        {
            animatorController.SetCurAnimator( index );
        }
    }

    //Goal Failed
    public void OnGoalFailed()
    {
        // Destroy Succeed / Fail chance_img
        ShowChanceResultEffect( false );

        Constants constants = Constants.instance;

        // Goal Effect FailShow
        int numGoalEffectTypes = constants._goalFailEffectObjs.Length;
        // Picks one of the prebuilt fail objects; the bounds check keeps the index inside the
        // array before it is used.
        int type = CommonAction.RandomValue( 0, numGoalEffectTypes - 1 );
        if( type < numGoalEffectTypes )
        {
            _goalEffect = constants._goalFailEffectObjs[ type ];
            // The fail object is a shared scene object that is switched on here and switched off
            // again by RemoveGoalEffects, never destroyed.
            _goalEffect.SetActiveRecursively( true );
            SetAnimatorAnimIndex( _goalEffect, (int)GameObjAnimatorParam.Anim.Ani_00 );

            SoundManager.instance.PlaySound( (int)SoundManager.SET1.AUDIO, (int)SoundManager.SET1.GOAL_FAILURE_03 );
        }
    }

    // Level-Up Occurred Event
    public void OnLevelUp()
    {
        int curLevel = _param_CurLevel;
        LevelupInfo current = _param_CurLevelInfo;
        LevelupInfo prev = _param_PrevLevelInfo;

        //create levelup prefab
        GameObject obj = CommonAction.CreateGameObjectAndAttach( Constants.instance._levelupPrefab, Constants.instance._guiCamera );
        LevelupGroup grp = obj.GetComponent< LevelupGroup >();

        //level String
        grp._levelSTH.Refresh( curLevel );

        //effect string
        string text = string.Empty;
        // Each stat gain is the difference between the new and previous level info, cast to int;
        // only non-zero gains get a line of label plus "+gain".
        int diffCurve = (int)(current._curve - prev._curve);
        int diffPower = (int)(current._power - prev._power);
        int diffSpeed = (int)(current._speed - prev._speed);
        int diffTrapping = (int)(current._trapping - prev._trapping);

        if( diffCurve != 0 )
        {
            text += StringTable._instance.GetItem( StringTable.StringId.Menu_GUIText_Curve ) + " +" + diffCurve + "\n";
        }

        if( diffPower != 0 )
        {
            text += StringTable._instance.GetItem( StringTable.StringId.Menu_GUIText_Power ) + " +" + diffPower + "\n";
        }

        if( diffSpeed != 0 )
        {
            text += StringTable._instance.GetItem( StringTable.StringId.Menu_GUIText_Speed ) + " +" + diffSpeed + "\n";
        }

        if( diffTrapping != 0 )
        {
            // The trapping line is last and has no trailing newline.
            text += StringTable._instance.GetItem( StringTable.StringId.Menu_GUIText_Trapping ) + " +" + diffTrapping;
        }

        grp._effectSTH.Refresh( text );

        // After the level-up pop-up, this dialog is started as a sequence, but only if the
        // resource loads.
        GameObject bloderiaDialog = (GameObject)ResourceManager.instance.GetResource( (uint)ResourceManager.ResourceId.GUI_NewLegend );
        if( bloderiaDialog != null )
        {
            GameManager.instance.BeginSequence( bloderiaDialog );
        }

    }

    // Event for Succeed on training mode
    public void OnTrainingSucceeded()
    {
    }

    // Event for Faild on training mode
    public void OnTrainingFailed()
    {
    }

    // Shop Purchase Complete Event
    public void OnShopItemPurchased( int shopItemID )
    {
        SoundManager.instance.PlaySound( (int)SoundManager.SET1.VOICE, (int)SoundManager.SET4.VOICE_BUY_TICKET );
    }

    // Shop Purchase Failed Event
    public void OnShopItemPurchaseFailed( int shopItemID )
    {
        SoundManager.instance.PlaySound( (int)SoundManager.SET1.VOICE, (int)SoundManager.SET4.VOICE_BUY_TICKET_FAIL );
    }

    // Kick Method ( PC )
    public void OnKick( Vector3 vDir, Vector3 vSpin, Vector3 vTorque, float fPercentage )
    {
        Athlete mainAthlete = AthleteManager.instance.mainAthlete;

        // The force grows linearly with the charge; for example, a minimum of 800, a variable part
        // of 700 and a percentage of 0.5 give 1150.
        float kickForce = mainAthlete.kickForceMin + mainAthlete.kickForceVar * fPercentage;
        Vector3 spinFactor = mainAthlete.kickSpinFactor;
        // Spin and torque are scaled per axis by the factors that OnApplyStats set on the athlete.
        Vector3 kickSpin = new Vector3( vSpin.x * spinFactor.x, vSpin.y * spinFactor.y, vSpin.z * spinFactor.z );
        Vector3 torqueFactor = mainAthlete.kickTorqueFactor;
        Vector3 kickTorque = new Vector3( vTorque.x * torqueFactor.x, vTorque.y * torqueFactor.y, vTorque.z * torqueFactor.z );

        Ball.instance.SetKickParam( vDir * kickForce, kickSpin, kickTorque );
    }

    // Apply Stats
    public void OnApplyStats( Athlete athlete )
    {
        athlete.kickForceMin = 800.0f;
        // Stats act as percentages; a power of 50 gives 400 + 300 = 700 of variable force on top
        // of the fixed 800.
        athlete.kickForceVar = 400.0f + 600.0f * athlete.statPower * 0.01f;

        float spinBase = 8.0f;
        float spinVar = spinBase + 8.0f * athlete.statCurve * 0.01f;
        // Curve raises only the x and z spin factors; for example, a curve of 50 gives (12, 8,
        // 12).
        athlete.kickSpinFactor = new Vector3( spinVar, spinBase, spinVar );

        float torqueBase = 10.0f;
        // The same curve of 50 gives a torque factor of (12.5, 10, 12.5).
        float torqueVar = torqueBase + 5.0f * athlete.statCurve * 0.01f;
        athlete.kickTorqueFactor = new Vector3( torqueVar, torqueBase, torqueVar );

        // Speed scales top speed, acceleration and animation speed by the same ratio; a speed of
        // 50 gives 1.5 times each.
        float speedRatio = 1.0f + 1.0f * athlete.statSpeed * 0.01f;
        athlete.maxSpeedReal = athlete._maxSpeed * speedRatio;
        athlete.moveAccelReal = athlete._moveAccel * speedRatio;
        athlete.moveAnimSpeedReal = athlete._moveAnimSpeed * speedRatio;

        // A trapping of 50 gives a distance of 2.25, which is stored as its square, 5.0625.
        float trappingDist = 1.0f + 2.5f * athlete.statTrapping * 0.01f;
        athlete.trappingDistSqr = trappingDist * trappingDist;

        float statMoney = athlete.GetStat( (int)ItemEffect.EffectType.GAME_MONEY_CHANCE );
        // Item stats are percentages turned into fractions (15 becomes 0.15) on the shared chance
        // settings in Constants. A zero stat does not reset the setting, so a value from an
        // earlier call stays in place.
        if( statMoney > 0.0f )
        {
            Constants.instance._gameMoneyChance.additionPercentage = statMoney / 100.0f;
        }

        float ExtraScore1 = athlete.GetStat( (int)ItemEffect.EffectType.EXTRA_CHANCE2 );
        if( ExtraScore1 > 0.0f )
        {
            Constants.instance._extraScoreChance2.additionPercentage = ExtraScore1 / 100.0f;
        }

        float ExtraScore2 = athlete.GetStat( (int)ItemEffect.EffectType.EXTRA_CHANCE3 );
        if( ExtraScore2 > 0.0f )
        {
            Constants.instance._extraScoreChance3.additionPercentage = ExtraScore2 / 100.0f;
        }

        float PowerShoot = athlete.GetStat( (int)ItemEffect.EffectType.POWER_SHOOT_CHANCE );
        if( PowerShoot > 0.0f )
        {
            Constants.instance._powerShootChance.additionPercentage = PowerShoot / 100.0f;
        }

        float Revival = athlete.GetStat( (int)ItemEffect.EffectType.REVIVAL_CHANCE );
        if( Revival > 0.0f )
        {
            Constants.instance._revivalChance.additionPercentage = Revival / 100.0f;
        }
    }

    // Show Chance Result Effect
    public void ShowChanceResultEffect( bool bSucceed )
    {
        GameManager gameMgr = GameManager.instance;
        Constants constants = Constants.instance;

        
        // The current chance pop-up is always removed first; when there is no current chance,
        // nothing replaces it.
        RemoveChanceEffects();

        GameObject[] chanceEffPrefabs = constants._chanceSucceedEffectPrefabs;
        if( !bSucceed )
        {
            chanceEffPrefabs = constants._chanceFailEffectPrefabs;
        }

        if( gameMgr.curChance != null )
        {
            int chanceTypeID = gameMgr.curChance.chanceTypeID;
            // A chance type without a prefab in the chosen array shows nothing.
            if( chanceTypeID < chanceEffPrefabs.Length )
            {
                _chanceEffObj = CommonAction.CreateGameObjectAndAttach( chanceEffPrefabs[ chanceTypeID ], constants._guiCamera );
            }
        }
    }

    // Remove Chane Effects
    public void RemoveChanceEffects()
    {
        if( _chanceTextEffObj != null )
        {
            // The fields are nulled after destroying, so a second call does nothing.
            CommonAction.SafeDestroy( _chanceTextEffObj );
            _chanceTextEffObj = null;
        }

        if( _chanceEffObj != null )
        {
            CommonAction.SafeDestroy( _chanceEffObj );
            _chanceEffObj = null;
        }
    }

    // Remove Goal Effects
    public void RemoveGoalEffects()
    {
        if( null != _scoreEffect )
        {
            // Score and fail objects are shared, so they are only deactivated; the success effect
            // was created and is destroyed.
            _scoreEffect.SetActiveRecursively( false );
            _scoreEffect = null;
        }

        if( null != _goalEffect )
        {
            _goalEffect.SetActiveRecursively( false );
            _goalEffect = null;
        }

        if( null != _goalSuccessEffect )
        {
            Object.Destroy( _goalSuccessEffect );
            _goalSuccessEffect = null;
        }
    }

    #endregion

    #region Set Function

    // Set Level Up Param
    public void SetLevelUpParam( int curLevel, LevelupInfo info, LevelupInfo prevInfo )
    {
        // Must run before OnLevelUp, which reads only these stored values.
        _param_CurLevel = curLevel;
        _param_CurLevelInfo = info;
        _param_PrevLevelInfo = prevInfo;
    }

    #endregion // Set Function


    // Get Trapping
    public float GetTrappingTimingDuration()
    {
        int score = GameManager.instance.stageScore;

        float minDuration = 3.0f;
        float maxDuration = 4.0f;
        int scoreFactor = 4000;

        // The fraction score/(score+4000) rises from 0 toward 1, so the window shrinks from 4
        // seconds toward 3 without ever reaching it. For example, a score of 0 gives 4.0, a score
        // of 4000 gives 3.5, and a score of 12000 gives 3.25.
        float param = ( float )score / ( score + scoreFactor );
        float duration = maxDuration - ( maxDuration - minDuration ) * param;

        return duration;
    }
}
