/*
 * Shows the end-of-match screen. BroadcastGameResult_Received picks this player's and the
 * opponent's result out of the server packet and decides the win. Begin then builds the scene from
 * those stored results: it credits game money and experience, fills the rank, grade, win point and
 * coin rows through SetGUIValue, poses both kickers in front of the main camera and schedules the
 * experience bar animation. Update leaves through OnSkipButton once _matchResultSkipTime seconds
 * of real time have passed since Begin. End detaches the kickers and drops the spawned win or lose
 * sequence.
 */
using UnityEngine;
using System;
using CalviLor;

[System.Serializable]
public class MatchResultPhase : Phase
{
	// Skip
	public float _matchResultSkipTime = 10.0f;

	public UIPanel _matchResultPanel = null;

	public UIButton _matchResult_WinnerLoser1Button = null;
	public UIButton _matchResult_WinnerLoser2Button = null;
	public SpriteTextHelper _matchResultID1 = null;
	public SpriteTextHelper _matchResultID2 = null;

	public UIButton _matchResultAddRivalBtn = null;
	
	// Flag
	public PackedSprite _flag1 = null;
	public PackedSprite _flag2 = null;
	
	// RANK UP/DOWN/STAY
	public PackedSprite _rankUpDown1 = null; 
	public PackedSprite _rankUpDown2 = null; 
	
	// GRADE UP/DOWN/STAY
	public PackedSprite _gradeUpDown1 = null;
	public PackedSprite _gradeUpDown2 = null;
	
	// WINPOINT UP/DOWN/STAY
	public PackedSprite _winPointUpDown1 = null;
	public PackedSprite _winPointUpDown2 = null;
	
	// COIN UP/DOWN/STAY
	public PackedSprite _coinUpDown1 = null;
	
	// RANK_ID
	public SpriteTextHelper _rank1 = null;
	public SpriteTextHelper _rank2 = null;
	
	// GRADE FLAG
	public PackedSprite _grade1 = null;
	public PackedSprite _grade2 = null;
	
	// WINPOINT_ID
	public SpriteTextHelper _winPoint1 = null;
	public SpriteTextHelper _winPoint2 = null;
	
	// COIN_ID
	public SpriteTextHelper _coin1 = null;
	
	
	// UP/DONW/STAT_ID
	public SpriteTextHelper _rankDelta1 = null;
	public SpriteTextHelper _rankDelta2 = null;
	public SpriteTextHelper _gradeDelta1 = null;
	public SpriteTextHelper _gradeDelta2 = null;
	public SpriteTextHelper _winPointDelta1 = null;
	public SpriteTextHelper _winPointDelta2 = null;
	public SpriteTextHelper _coinDelta1 = null;
	
	public UIProgressBar _expPB = null;
	public SpriteTextHelper _levelUpSTH = null;
	
	public string _winnerAni = null;
	public string _loserAni = null;

	public GameObject _winSequence = null;
	public GameObject _loseSequence = null;
	
	/// <summary>
	/// Both results are set together by BroadcastGameResult_Received and must be in place before
	/// Begin, which reads them without a null check.
	/// </summary>
	protected FreekickPacket.GameResult _myResult = null;
	protected FreekickPacket.GameResult _opponentResult = null;
	protected float _beginTime = 0.0f;
	protected float _lastCountdownTime = 0.0f;
	/// <summary>
	/// Set along with the results: true if the opponent disconnected or this player's score is
	/// strictly higher, so a tie counts as a loss. It selects the sequence, the animations and
	/// which winner/loser button is enabled.
	/// </summary>
	protected bool _win = false;
	
	protected GameObject _resultSequence = null;
	/// <summary>
	/// Raised when a result arrives and lowered again in End.
	/// </summary>
	protected bool _gameplayWaiting = false;

	public FreekickPacket.GameResult myResult
	{
		get	{ return _myResult; }
	}
	public FreekickPacket.GameResult opponentResult
	{
		get { return _opponentResult; }
	}
	public bool gameplayWaiting
	{
		get { return _gameplayWaiting; }
	}
	
	public override void Begin ()
	{
		NetEventHandler net = NetEventHandler.instance;
		
		net._uiPanelManager.BringIn(_matchResultPanel);
		
		// The state is switched to the menu before the scene is built, and FinishGame runs only
		// afterwards. Any state other than 0 goes through both calls (tested once, before MenuState).
		bool inGame = GameManager.instance.curStateID != (int)GameManager.GameStateID.MENU;
		if(inGame)
		{
			GameManager.instance.MenuState();
		}

		// Must run after BroadcastGameResult_Received, since it reads _win and both results. It
		// also adds the match money to the saved total each time it runs.
		BeginMatchResultScene(_myResult, _opponentResult, NetEventHandler.instance._opponentCostume);

		if(inGame)
		{
			GameManager.instance.FinishGame();
		}
		
		// The auto-skip clock starts only after the scene is built, so the build time doesn't
		// count toward _matchResultSkipTime.
		_beginTime = Time.realtimeSinceStartup;
		
		if(_win)
		{
			BeginResultSequence(_winSequence);
		}
		else
		{
			BeginResultSequence(_loseSequence);
		}


		// EXP
		int earnedExp = Constants.instance.CalcMatchupExp(_myResult._game_score);
		float curBallValue;
		float earnedBallValue;
		bool isLevelup;
		Constants.instance.IncreaseExp(ref earnedExp, out curBallValue, out earnedBallValue, out isLevelup);

		// ballvalue bar anim
		Scheduler scheduler = Scheduler.instance;
		const int id = 0;
		const int dontCareParam = 8;
		
		const float waitStartAni = 0.5f;
		const float endTiming = 0.5f;

		// The bar first snaps to its current fill at 0.5 s for 0.1 s, so the gain animation starts
		// at 0.6 s, right after it.
		float animDelay = waitStartAni + 0.1f;
		const float animDeltaTime_NoLevelup = 1.5f;

		scheduler.AddPeriodOperation(
			new SetProgressBarValue(_expPB, curBallValue, 0, id, -1),
			waitStartAni, 0.1f);
		
		if(isLevelup)
		{
			// Total distance the bar travels: up to full, then from empty to earnedBallValue. The
			// 1.5 s are split in proportion, e.g. curBallValue 0.6 and earnedBallValue 0.2 give a
			// distance of 0.6, so 1.0 s for the first part and 0.5 s for the second.
			float animDeltaTime_Level_1 = 1 - curBallValue + earnedBallValue;
			float animDeltaTise_Level_0 = animDeltaTime_NoLevelup * ((1 - curBallValue) / animDeltaTime_Level_1);
			float animDeltaTise_Level_2 = animDeltaTime_NoLevelup - animDeltaTise_Level_0;
	
			scheduler.AddPeriodOperation(
				new SetProgressBarValue(_expPB, curBallValue, 1 - curBallValue, id, dontCareParam),
				animDelay, animDeltaTise_Level_0 );
			
			// The second part starts from an empty bar at exactly the moment the first part ends.
			scheduler.AddPeriodOperation(
				new SetProgressBarValue(_expPB, 0, earnedBallValue, id, dontCareParam),
				animDelay + animDeltaTise_Level_0, animDeltaTise_Level_2 );


			// The level-up label scales from zero to one over a period that starts at 0 and ends
			// just as the bar first reaches full.
			scheduler.AddPeriodOperation(new SetLocalScaleValue(_levelUpSTH.transform, Vector3.zero, Vector3.zero, Vector3.one, -1, -1),
				0.0f                                      ,   animDelay + animDeltaTise_Level_0 );

			// Reads the saved level after IncreaseExp has run. Indexing userLevel - 1 needs a
			// level of at least 1, and the table must also hold an entry at userLevel.
			int userLevel = SaveData.GetLevel();
			LevelupInfo curLevelinfo = Constants.instance._levelupInfoRoot._levelupInfos[userLevel];
			LevelupInfo prevLevelinfo = Constants.instance._levelupInfoRoot._levelupInfos[userLevel - 1];


			// The checks run in the order Power, Speed, Trapping, Curve, and each later match
			// overwrites the earlier one. When several stats changed, the last in that order is
			// shown; when none changed, the Null id is looked up.
			StringTable.StringId highestStatName = StringTable.StringId.Null;
			if(curLevelinfo._power != prevLevelinfo._power)
			{
				highestStatName = StringTable.StringId.Menu_GUIText_Power;
			}
			if(curLevelinfo._speed != prevLevelinfo._speed)
			{
				highestStatName = StringTable.StringId.Menu_GUIText_Speed;
			}
			if(curLevelinfo._trapping != prevLevelinfo._trapping)
			{
				highestStatName = StringTable.StringId.Menu_GUIText_Trapping;
			}
			if(curLevelinfo._curve != prevLevelinfo._curve)
			{
				highestStatName = StringTable.StringId.Menu_GUIText_Curve;
			}

			_levelUpSTH.Refresh(userLevel, StringTable._instance.GetItem(highestStatName));
		}
		else
		{
			// Without a level-up the bar moves from curBallValue to earnedBallValue in one 1.5 s
			// step, and the level-up label stays hidden at zero scale.
			scheduler.AddPeriodOperation(
				new SetProgressBarValue(_expPB, curBallValue, earnedBallValue - curBallValue, id, dontCareParam),
				animDelay, animDeltaTime_NoLevelup );

			_levelUpSTH.transform.localScale = Vector3.zero;
		}
		
		// gameanalytics
		CologBinding.OnGameplayEnd();
	}
	
	public override void End ()
	{
		AthleteManager athleteMgr = AthleteManager.instance;
		Athlete athl = athleteMgr.mainAthlete;

		// Undoes the camera parenting done in BeginMatchResultScene, so the models stop following
		// the camera after this phase.
		athl.TM.parent = null;
		if(null != NetEventHandler.instance._oppenentKicker)
		{
			NetEventHandler.instance._oppenentKicker.SetActiveRecursively(false);
			NetEventHandler.instance._oppenentKicker.transform.parent = null;
		}

		_gameplayWaiting = false;
		
		EndResultSequence();
	}
	
	public override void Update ()
	{
		float curTime = Time.realtimeSinceStartup;
		
		// Auto skip
		if( (curTime - _beginTime) > _matchResultSkipTime )
		{
			OnSkipButton();
		}
	}
	
	public void BroadcastGameResult_Received(FreekickPacket.BroadcastGameResult data)
	{
		string myID = SaveData.GetID();

		string opponentID;
		// The packet holds two results. The one whose new score info carries the saved ID is this
		// player's; if index 0 doesn't match, index 1 is taken as ours.
		if(data._result_data[0]._new_scoreinfo._id == myID)
		{
			_myResult = data._result_data[0];
			_opponentResult = data._result_data[1];
			opponentID = data._result_data[1]._new_scoreinfo._id;
		}
		else
		{
			_myResult = data._result_data[1];
			_opponentResult = data._result_data[0];
			opponentID = data._result_data[0]._new_scoreinfo._id;
		}

		// A disconnected opponent counts as a win whatever the scores.
		if(1 == opponentResult._disconnected)
		{
			Debug.Log("opponentResult._disconnected == 1");

			_win = true;
		}
		else
		{
			Debug.Log("myResult " + myResult._game_score + " > opponentResult " + opponentResult._game_score);
			
			_win = (myResult._game_score > opponentResult._game_score);
		}		
		
		_gameplayWaiting = true;

		bool addRivalButton = false;
		NetEventHandler net = NetEventHandler.instance;
		foreach(var i in net._matchupPhase.rivalList)
		{
			if(i._scoreInfo._id == opponentID)
			{
				addRivalButton = true;
				break;
			}
		}

		// The add-rival button is hidden by zero scale when the opponent is already in the rival
		// list, and shown otherwise.
		_matchResultAddRivalBtn.transform.localScale = addRivalButton ? Vector3.zero : Vector3.one;
	}


	public void OnSkipButton()
	{
		NetEventHandler net = NetEventHandler.instance;

		// Goes back to the ready phase when that phase is waiting on a result, otherwise to the
		// matchup lobby.
		if(net._matchReadyPhase.resultWaiting)
		{
			net.BeginPhase(net._matchReadyPhase);
		}
		else
		{
			net.BeginPhase(net._matchupPhase);
		}
	}

	public void OnMatchResultAddRival()
	{
		// Nothing to add before any result has arrived.
		if(null == _opponentResult)
		{
			return;
		}

		NetEventHandler net = NetEventHandler.instance;

		FreekickPacket.RequestAddRival packet = new FreekickPacket.RequestAddRival();
		packet._id = _opponentResult._new_scoreinfo._id;
		net.socket.Send(packet);

		// The button disappears as soon as the request is sent, without waiting for a reply.
		_matchResultAddRivalBtn.transform.localScale = Vector3.zero;
	}

	void BeginMatchResultScene(FreekickPacket.GameResult myResult, FreekickPacket.GameResult opResult, FreekickPacket.CostumeInfo opponentCostume)
	{
		// Game money
		int gameMoney = Constants.instance.CalcMatchupGameMoney(GameManager.instance.gameMoneyBonusDefault, GameManager.instance.gameMoneyBonusChance);


		AthleteManager athleteMgr = AthleteManager.instance;
		Athlete athl = athleteMgr.mainAthlete;

		if(_win)
		{
			float bonus = athl.GetStat((int)(ItemEffect.EffectType.MATCHUP_WIN_GAME_MONEY_BONUS));	

			// The bonus stat is a percentage and the result is truncated: gameMoney 100 with a
			// bonus of 15 adds (int)(100 * 0.15) = 15, giving 115.
			int bonusGameMoney = (int)((float)gameMoney * (bonus / 100.0f));
			
			Debug.Log(string.Format("매치업 승리시 게임머니 보너스 지급 - bonus={0}%, gameMoney={1}, bonusGameMoney{2}", bonus, gameMoney, bonusGameMoney));
			
			gameMoney += bonusGameMoney;
		}

		// The saved total is updated before the coin row is drawn. The row therefore compares the
		// old total with the new one, and its delta is the money just earned.
		int origGameMoney = SaveData.GetGameMoney();
		SaveData.SetGameMoney(origGameMoney+gameMoney);

		NetEventHandler net = NetEventHandler.instance;

		_matchResultID1.Refresh(myResult._new_scoreinfo._id.ToUpper());
		_matchResultID2.Refresh(opResult._new_scoreinfo._id.ToUpper());
		
		// Country codes are lowercased and used as the flag's animation name; below, each grade
		// likewise names an animation by its number.
		_flag1.DoAnim(net._matchReadyPhase.myInfo._country.ToLower());
		_flag2.DoAnim(net._matchReadyPhase.opponentInfo._country.ToLower());
		
		// Rank
		SetGUIValue((int)myResult._old_scoreinfo._ranking, (int)myResult._new_scoreinfo._ranking, _rank1, _rankUpDown1, _rankDelta1);
		SetGUIValue((int)opResult._old_scoreinfo._ranking, (int)opResult._new_scoreinfo._ranking, _rank2, _rankUpDown2, _rankDelta2);
		
		// grade
		SetGUIValue(myResult._old_scoreinfo._grade, myResult._new_scoreinfo._grade, null, _gradeUpDown1, _gradeDelta1);
		_grade1.DoAnim(myResult._new_scoreinfo._grade.ToString());
		// Grades pass null for the value label, so only the arrow and the delta change; the grade
		// itself is shown by the sprite.
		SetGUIValue(opResult._old_scoreinfo._grade, opResult._new_scoreinfo._grade, null, _gradeUpDown2, _gradeDelta2);
		_grade2.DoAnim(opResult._new_scoreinfo._grade.ToString());
		
		// WinPoint
		SetGUIValue(myResult._old_scoreinfo._score, myResult._new_scoreinfo._score, _winPoint1, _winPointUpDown1, _winPointDelta1);
		SetGUIValue(opResult._old_scoreinfo._score, opResult._new_scoreinfo._score, _winPoint2, _winPointUpDown2, _winPointDelta2);

		// Coin (게임머니)
		SetGUIValue(origGameMoney, SaveData.GetGameMoney(), _coin1, _coinUpDown1, _coinDelta1);

		// Exactly one of the two winner/loser buttons is enabled, matching _win.
		_matchResult_WinnerLoser1Button.controlIsEnabled = _win;
		_matchResult_WinnerLoser2Button.controlIsEnabled = !_win;

		// athlete : add father to main camera
		Transform athleteTM = athl.TM;
		// Both kickers are parented to the main camera: this player 0.8 to the left and the
		// opponent 0.9 to the right, each 1 below and 2 ahead, turned 160 and 200 degrees.
		athleteTM.parent = Camera.main.transform;
		athleteTM.localPosition = new Vector3(-0.8f, -1.0f, 2.0f);
		athleteTM.localEulerAngles = new Vector3(0, 160, 0);
		
		athl.RefreshMultiparts();
		athl.RefreshStatAsMainAthlete();

		// Each side plays the opposite clip, so the winner clip always goes to whoever won.
		athl.PlayAnim(_win? _winnerAni : _loserAni);
		
		// opponent kicker
		GameObject opponentKicker = NetEventHandler.instance._oppenentKicker;
		Transform opponentKickerTM = opponentKicker.transform;
		opponentKickerTM.parent = Camera.main.transform;
		opponentKickerTM.localPosition = new Vector3(0.9f, -1.0f, 2.0f);
		opponentKickerTM.localEulerAngles = new Vector3(0, 200, 0);
		// The opponent model is scaled to 10, while this player's scale is left as it is.
		opponentKickerTM.localScale = new Vector3(10, 10, 10);
		opponentKicker.SetActiveRecursively(true);
		
		opponentKicker.animation.Play(_win ? _loserAni : _winnerAni);

		// The opponent's keeper and attacker are hidden, so only the kicker stays visible.
		if(null != NetEventHandler.instance._oppenentGK)
		{
			NetEventHandler.instance._oppenentGK.SetActiveRecursively(false);
		}
		if(null != NetEventHandler.instance._oppenentAttacker)
		{
			NetEventHandler.instance._oppenentAttacker.SetActiveRecursively(false);
		}

		// Add Rival button
		bool addRivalButton = false;
		// Same check as in BroadcastGameResult_Received, run again here against the result passed
		// in.
		foreach(var i in net._matchupPhase.rivalList)
		{
			if(i._scoreInfo._id == opResult._new_scoreinfo._id)
			{
				addRivalButton = true;
				break;
			}
		}
		
		_matchResultAddRivalBtn.transform.localScale = addRivalButton ? Vector3.zero : Vector3.one;
	}
	
	/// <summary>
	/// Picks the arrow animation from the sign of newValue - oldValue and shows its size, e.g. old
	/// 5 and new 3 give -2, the Down animation and 2. The value label is optional and gets newValue
	/// when given.
	/// </summary>
	void SetGUIValue(int oldValue, int newValue, SpriteTextHelper newValueTM, PackedSprite UpDownPS, SpriteTextHelper deltaTM)
	{
		int delta = newValue - oldValue;
		
		if(delta == 0)
		{
			UpDownPS.DoAnim("Stay");
			deltaTM.Refresh("0");
		}
		else if(0 < delta)
		{
			UpDownPS.DoAnim("Up");
		}
		else //(delta < 0)
		{
			UpDownPS.DoAnim("Down");
			
			delta = -delta;
		}
		
		if(null != newValueTM)
		{
			newValueTM.Refresh(newValue);
		}
		
		deltaTM.Refresh(delta);
	}
	
	void EndMatchResultScene()
	{
		AthleteManager athleteMgr = AthleteManager.instance;
		Athlete athl = athleteMgr.mainAthlete;
		Transform athleteTM = athl.TM;
		athleteTM.parent = null;
	}
	
	/// <summary>
	/// Ends any running sequence first, so at most one instance exists; a null prefab just leaves
	/// none.
	/// </summary>
	public void BeginResultSequence(GameObject seqPrefab)
	{
		EndResultSequence();
		
		if(null != seqPrefab)
		{
			_resultSequence = CommonAction.CreateGameObject(seqPrefab);
		}
	}
	
	public void EndResultSequence()
	{
		if(null != _resultSequence)
		{
			CommonAction.SafeDestroy(_resultSequence);
			// Clearing the field lets End and BeginResultSequence call this again without a second
			// destroy.
			_resultSequence = null;
		}
	}

}
