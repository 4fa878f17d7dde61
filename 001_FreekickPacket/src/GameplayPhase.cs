/*
 * Runs the networked free-kick match screen, moving between local play and the opponent's kick
 * results that arrive as packets. Begin spends one energy point, resets scores and bars, and
 * readies the opponent's cameras, kicker model and render textures. Update polls real-time timers:
 * one delays showing opponent results, one holds the local result ceremony until the server
 * replies to our kick, and one hands control to the match result phase. Packet handlers store the
 * opponent data and set a dirty counter, and the Refresh methods then render it a few frames
 * later. SendBroadcastKick and OnAttackerShoot snapshot local objects into packets for the
 * opponent.
 */
using UnityEngine;
using System.Collections.Generic;

using CalviLor;
using FreekickPacket;

[System.Serializable]
public class GameplayPhase : Phase
{
	//public
	public UIPanel 		_gameplayPanel;
	
	public SpriteTextHelper _leftPlayerID;
	public SpriteTextHelper _rightPlayerID;
	public SpriteTextHelper _leftPlayerScore;
	public SpriteTextHelper _rightPlayerScore;
	
	public UIProgressBar _leftPlayerBar;
	public UIProgressBar _rightPlayerBar;

	/// <summary>
	/// Length of the ceremony after a local kick, chosen by success, before the next turn can
	/// begin.
	/// </summary>
	public float		_succeedCeremonyTime	= 5.0f; 
	public float		_failedCeremonyTime		= 5.0f; 
	public float		_matchResultDelayTime 	= 5.0f;
	/// <summary>
	/// Time after an attacker-shoot screen is shown before a pending kick result may be rendered.
	/// </summary>
	public float		_oppenentAttackerShootDelayTime 	= 2.0f;
	
	public GameObject 	_opponentSuccedSequence;
	public GameObject 	_opponentWonderfulSuccedSequence;
	public GameObject 	_opponentIncredibleSuccedSequence;
	public GameObject	_opponentFailSequence;
	public GameObject 	_opponentScorePrefab;
	public GameObject 	_failScreen; 
	public GameObject	_attackerShootScreen;
	
	public GameObject 	_opponentCamera; 
	public GameObject 	_opponentAttackerShootCamera; 
	public GameObject 	_opponentBall; 
	
	public PackedSprite  _leftFlag;
	public PackedSprite  _rightFlag;
	
	public GameObject 	_leftGradeUpChance; 
	
	//protected
	protected FreekickPacket.StartGame	_lastStartGameData; 
	protected string 					_myID;
	protected bool						_isMyTurn;
	protected int						_opponentScore; 
	protected GameObject 				_opponentResultSequence; 
	/// <summary>
	/// Zero means nothing to show; a nonzero value counts Update calls since a result arrived, so
	/// the scene can settle before it is rendered.
	/// </summary>
	protected int						_opponentResultScreenDirty;
	protected int						_opponentAttackerShootScreenDirty;
	protected bool						_gkCollisionEnter; 
	/// <summary>
	/// Snapshot taken at the moment the ball touched the goalkeeper, sent in place of a fresh one
	/// when that kick fails.
	/// </summary>
	protected FreekickPacket.BroadcastKick	_kickResultBackup; 
	protected FreekickPacket.BroadcastKick  _lastOpponentResult; 
	protected BroadcastAttackerShoot    _lastOppenentAttackerShoot;
	protected	TimeUtil.RealTimeTimer		 _resultCeremonyTimer 	= new TimeUtil.RealTimeTimer();
	protected 	TimeUtil.RealTimeTimer 		 _matchResultDelayTimer	= new TimeUtil.RealTimeTimer();
	
	protected 	TimeUtil.RealTimeTimer 		 _lastOppenentAttackerShootTimer 	= new TimeUtil.RealTimeTimer();
	
	protected	Vector3				_opponentAttackerShootCameraOriPosision;
	
	
	/// <summary>
	/// Score that fills a progress bar; bar values are scores divided by this, so 1500 gives 0.5.
	/// </summary>
	protected int						_goalScore = 3000;
	
	public GameObject					_beginSequence; 
	public RenderTexture				_opponentResultScreen;
	public RenderTexture				_opponentAttackerShootScreen;
	public GameObject					_networkWarningMessageGO;
	
	protected int						_myKickSequence;
	protected int						_opponentKickSequence;
	
	/// <summary>
	/// True from sending our kick until ReplyKick arrives; while true, the ceremony timer keeps
	/// re-arming and the network warning is shown.
	/// </summary>
	protected bool						_waitReplyKick;
	
	
	//public
	public bool 						isMyTurn { get{return _isMyTurn;} }

	//processor
	public	override void	Begin()
	{	
		// When no normal energy is left, an energy drink is spent instead, so each match costs
		// exactly one unit.
		if( SaveData.GetEnergyCurr() == 0 )
		{
			SaveData.DecreaseEnergyDrink(1);
		}
		else
		{
			SaveData.DecreaseEnergyCurr(1);	
		}
		
		NetEventHandler 	ne	= NetEventHandler.instance;
		
		ne._uiPanelManager.BringIn( _gameplayPanel	);
		
		
		GameManager.instance.StartGame();
		
		// UI 
		_leftPlayerID.Refresh(_myID=SaveData.GetID().ToUpper());
		_rightPlayerID.Refresh(ne._matchReadyPhase.opponentInfo._id.ToUpper());
		
		_leftPlayerScore.Refresh(0);
		_rightPlayerScore.Refresh(0);
		
		_leftPlayerBar.Value =0;
		_rightPlayerBar.Value=0;
		
		// p-212 - flag setting
		_leftFlag	.DoAnim(ne._matchReadyPhase.myInfo._country.ToLower());
		_rightFlag	.DoAnim(ne._matchReadyPhase.opponentInfo._country.ToLower());
		
		_opponentScore =0;
		
		_myKickSequence 		= 0;
		_opponentKickSequence 	= 0;
		
		{
			// effectPanel이 이미 layer7에 있는 오브젝트들을 넣지 않는다는 가정이 있으므로 이를 수정하려면 강화 필요 
			var kickerObj = ne._oppenentKicker;
			var kickerTransform = kickerObj.transform;
			
			// Re-parents the opponent kicker under the GUI camera on layer 8 so it is drawn as
			// part of the UI; End puts it back on layer 0.
			kickerTransform.parent = Constants.instance._guiCamera.transform;
			CommonAction.SetGameObjectLayerRecursively(kickerTransform, 8);
			kickerTransform.localPosition = new Vector3(80,0, 200); 	
			kickerTransform.localEulerAngles = new Vector3(0,200,0);
			kickerTransform.localScale = new Vector3(400,400,400); 
		}
		
		// Both opponent cameras render into textures, which are later shown on boards in the GUI
		// instead of on screen.
		_opponentCamera				.camera.targetTexture 		= _opponentResultScreen;
		_opponentAttackerShootCamera.camera.targetTexture 		= _opponentAttackerShootScreen;
		
		// The ball reports goalkeeper contact here so SendBroadcastKick can use the snapshot taken
		// at that moment.
		Ball.instance.gkCollisionEnterDelegate 	= Ball_OnGkCollisionEnter;
		
		_matchResultDelayTimer.interval 				= _matchResultDelayTime;
		
		// Stored so each attacker-shoot packet, and End, can move the camera back to its starting
		// point before applying new data.
		_opponentAttackerShootCameraOriPosision 		= _opponentAttackerShootCamera.transform.position;	
		
		_lastOppenentAttackerShootTimer.interval		= _oppenentAttackerShootDelayTime;
		// Started at once so a kick result that arrives before any attacker shoot can still be
		// shown once the delay has passed.
		_lastOppenentAttackerShootTimer.Start();
		
		ne._oppenentGK		.SetActiveRecursively(false);
		ne._oppenentAttacker.SetActiveRecursively(false);
		
		if( ne._gradeUpChance == true )
			_leftGradeUpChance.transform.localScale = Vector3.one;
		else
			_leftGradeUpChance.transform.localScale = Vector3.zero;
		
		if( null != _beginSequence )
			CommonAction.CreateGameObject(_beginSequence);	
		
		// p-212 대기메세지(상대방이 키커 선택완료시 까지)
		PopupWindow._instance.Begin(null, null, StringTable._instance.GetItem(StringTable.StringId.POP_Waiting_For_Oppenent_Title), StringTable._instance.GetItem(StringTable.StringId.POP_Waiting_For_Oppenent_Message));
		_networkWarningMessageGO.transform.localScale = Vector3.zero;
		
		// The waiting popup stays up until StartGame_Received closes it.
		_waitReplyKick 	= false;
	}
	
	public	override void 	End()
	{		
		base.End();
		
		EndOpponentSequence();
		
		// effectPanel이 이미 layer7에 있는 오브젝트들을 넣지 않는다는 가정이 있으므로 이를 수정하려면 강화 필요 
		{
			var kickerObj = NetEventHandler.instance._oppenentKicker;
			var kickerTransform = kickerObj.transform;
			CommonAction.SetGameObjectLayerRecursively(kickerTransform, 0);
		}	
		
		Ball.instance.gkCollisionEnterDelegate	= null;
		
		_resultCeremonyTimer	.Stop();
		_matchResultDelayTimer	.Stop();
		
		_opponentAttackerShootCamera.transform.position = _opponentAttackerShootCameraOriPosision; 
		
		// Chance, Goal 효과 제거 
		GameManager.eventHandler.RemoveChanceEffects();
		GameManager.eventHandler.RemoveGoalEffects();
		
		// 게임 도중 생성한 오브젝트 파괴처리 
		foreach( Sequence sequence in Sequence._instances )
		{
			// Destroys every live Sequence so none carries over into the next phase.
			Object.Destroy(sequence);
		}
	}
	
	public	override void	Update()
	{
		base.Update();
		
		// Oppenent Attacker Shoot 
		if( _lastOppenentAttackerShootTimer.isOver == true)
		{
			// Kick results are only rendered once the attacker-shoot delay has passed, which keeps
			// the shoot screen and result screen from overlapping.
			RefreshOpponentScreen();							
		}
		RefreshOpponentAttackerShootScreen();
		NetEventHandler 	ne = NetEventHandler.instance;
	
		// singing time end
		if( _resultCeremonyTimer.isOver == true )
		{
			// Ceremony over but the server has not acknowledged our kick: show the warning and
			// re-check every second instead of starting a new turn.
			if( _waitReplyKick == true )
			{
				_networkWarningMessageGO.transform.localScale = Vector3.one;
				
				_resultCeremonyTimer.Stop();
				_resultCeremonyTimer.interval = 1.0f;
				_resultCeremonyTimer.Start();
			}
			else
			{
				// Stopping matters because isOver would stay true and this branch would run on
				// every frame.
				_resultCeremonyTimer.Stop();					// 타이머가 끊임없이 발생하게 됨 
			
				if( true != ne._matchResultPhase.gameplayWaiting )
					GameManager.instance.NewTurn();
				
				_networkWarningMessageGO.transform.localScale = Vector3.zero;
			}
		}
		
		// _matchResultDelayTimer
		if( ne._matchResultPhase.gameplayWaiting == true && _matchResultDelayTimer.isStop == true )
		{
			_matchResultDelayTimer.Start();
		}	
		if( _matchResultDelayTimer.isOver == true )
		{
			_matchResultDelayTimer.Stop();
		
			ne.BeginPhase(ne._matchResultPhase);
		}
	}
	
	
	// packet 
	public	void			LoadGame_Received(LoadGame data)
	{
		Debug.Log("LoadGame_Received"); 
		
		NetEventHandler 	ne	= NetEventHandler.instance;
		
		// The packet may arrive while still in match-ready; that case switches into this phase
		// first, while any other phase ignores it.
		if( ne.curPhase != this )
		{
			if( ne.curPhase == ne._matchReadyPhase )
			{
				ne.BeginPhase(this);
			}
			else
			{
				return;
			}
		}
		
		GameManager 		gm	= GameManager.instance;
		
		_isMyTurn	= true; 
		
		// Copies the stage list from the packet into an array that sets the order of match
		// situations.
		var situation_table = new List<int>();
		foreach( var e in data._stage_info )
		{
			situation_table.Add(e);	
		}
		ne.SetMatchupSituationTable(situation_table.ToArray());
		
		gm.NewTurn();
			
		// Tells the server that loading is done; the game proper starts when StartGame arrives.
		ne.socket.Send(new LoadComplete());
	}
	
	public	void			StartGame_Received(FreekickPacket.StartGame data)
	{
		Debug.Log("StartGame"); 
		
		// p-212 End waiting message
		PopupWindow._instance.End();
	}
	
	public	void			BroadcastKick_Received(BroadcastKick data)
	{
		// Opponent kicks are dropped while the match result delay runs, so a late result cannot
		// start a new screen during the hand-off.
		if( _matchResultDelayTimer.isStop == false )
			return;
		
		Debug.Log("Broadcast_KickResult_Received - " + data.ToString()); 	
		
		NetEventHandler ne =	NetEventHandler.instance; 
		
		if( ne._matchResultPhase.gameplayWaiting == true )
		{
			return;	
		}
		
		_lastOpponentResult = data;
		// Applies the received goalkeeper and ball state to the opponent objects, which the
		// opponent camera renders a few frames later.
		ParseUtil.DeserializeGkAndBall(data, NetEventHandler.instance._oppenentGK, _opponentBall);
		
		_opponentResultScreenDirty 	= 1; 	
		_opponentKickSequence 		= data._KickSequence;			// Kick sequence의 경우 GK뿐만 아니라 공격자, 수비팀도 업데이트됨.
	}
	
	//procedures
	//opponent sequence
	public	void				BeginOpponentSequence(GameObject seqPrefab)
	{
		// Only one opponent sequence exists at a time; the previous one is destroyed before a new
		// one is created.
		EndOpponentSequence();
		
		if( null != seqPrefab )
		{
			_opponentResultSequence = CommonAction.CreateGameObject(seqPrefab);
		}	
	}

	public	bool				BeginRandomOpponentSequence(GameObject[] seqPrefabs)
	{			
		// An empty array starts nothing and returns false; otherwise one element is picked
		// uniformly, as Random.Range with ints excludes the upper bound.
		if( seqPrefabs.Length > 0 )
		{
			int index = Random.Range(0, seqPrefabs.Length);
			BeginOpponentSequence(seqPrefabs[index]);
			return true;
		}
		
		return false;
	}
	
	public	void				EndOpponentSequence()
	{
		if( _opponentResultSequence != null )
		{
			CommonAction.SafeDestroy(_opponentResultSequence);
			_opponentResultSequence = null;	
		}
	}
	
	protected	void				RefreshOpponentScreen()
	{
		if( _opponentResultScreenDirty == 0 )
			return;
			
		// delay 
		_opponentResultScreenDirty++;
		// Set to 1 on receipt, the counter reaches 4 on the third call, so rendering waits three
		// passes after the packet arrives.
		if( _opponentResultScreenDirty < 4 )
			return;
	
		// 상대방 상황에 따른 UI 갱신 
		_opponentResultScreenDirty = 0;			// clear 
		
		// Render goes into the assigned texture; active is set to null again after it.
		RenderTexture.active			= _opponentResultScreen;	
		
		_opponentCamera				.camera.Render();
			
		if( _lastOpponentResult._score_detail._result == (byte)KickResult.KICKRESULT_FAILED )
		{
			var goalFailBoard = CommonAction.CreateGameObjectAndAttach(_failScreen , Constants.instance._guiCamera);
			var goalFailBoardRenderTexture = goalFailBoard.transform.FindChild("RenderTexture").gameObject;
			var renderer = goalFailBoardRenderTexture.GetComponent<MeshRenderer>();
			
			// Scale 0.66667 with offset 0.16667 shows the middle two thirds of the texture
			// vertically, from 0.16667 to 0.83334.
			renderer.material.SetTextureScale ("_MainTex", new Vector2(1,0.66667f));
			renderer.material.SetTextureOffset ("_MainTex", new Vector2(0, 0.16667f));
			renderer.material.mainTexture	= _opponentResultScreen;
		}
		
		RenderTexture.active			= null;
		
		// gk turn off 
		NetEventHandler.instance._oppenentGK.SetActiveRecursively(false);
		
		if( _lastOpponentResult._score_detail._result == (byte)KickResult.KICKRESULT_SUCCESS )
		{
			// goal succeed
			int finalScore 	= 	_lastOpponentResult._score_detail._basic 		+ 
								_lastOpponentResult._score_detail._combo 		+ 
								_lastOpponentResult._score_detail._technique 	+ 
								_lastOpponentResult._score_detail._nobounce 	+ 
								_lastOpponentResult._score_detail._cross 		+ 
								_lastOpponentResult._score_detail._chance;
			
			// Called before the addition so the animation counts from the old score.
			OpponentScoreChanged(_opponentScore, finalScore);
			_opponentScore 	+= finalScore;
			
			// The distance is looked up from the situation index sent in the packet.
			int distance 		= Constants.instance._situations[_lastOpponentResult._situation_index]._distance;
			
			ShowOpponentGoalSucceed(
				_lastOpponentResult._score_detail._basic, 
				_lastOpponentResult._score_detail._combo, 
				_lastOpponentResult._score_detail._technique, 
				_lastOpponentResult._score_detail._nobounce, 
				_lastOpponentResult._score_detail._cross, 
				_lastOpponentResult._score_detail._chance,
				finalScore,
				distance
				);
		}
		else
		{
			ShowOpponentGoalFailed();
		}
	}
	
	// 일부러 Refresh와 나눠놨음 정렴음, 요강 대기 시간이 있기 때문에 물리적으로도 떼어놓는게 나중에 버그가 적을거 같음요 
	protected	void				RefreshOpponentAttackerShootScreen()
	{
		if( _opponentAttackerShootScreenDirty == 0 )
			return;
		
		_opponentAttackerShootScreenDirty++;
		if( _opponentAttackerShootScreenDirty < 4 )
			return;
		
		_opponentAttackerShootScreenDirty = 0;			// clear 
		
		// Restarting the timer here is what holds back RefreshOpponentScreen until the shoot
		// screen has been shown for the delay.
		_lastOppenentAttackerShootTimer.Start();
	
		RenderTexture.active			= _opponentAttackerShootScreen;
		
		_opponentAttackerShootCamera.camera.Render();
		
		// A new board is created for each shot, showing the middle two thirds of the shoot
		// texture, as on the fail board.
		var shootBoard = CommonAction.CreateGameObjectAndAttach(_attackerShootScreen, Constants.instance._guiCamera);
		var shootBoardRenderTexture = shootBoard.transform.FindChild("RenderTexture").gameObject;
		
		var renderer = shootBoardRenderTexture.GetComponent<MeshRenderer>();
		renderer.material.SetTextureScale ("_MainTex", new Vector2(1,0.66667f));
		renderer.material.SetTextureOffset ("_MainTex", new Vector2(0, 0.16667f));
			
		renderer.material.mainTexture	= _opponentAttackerShootScreen;
		RenderTexture.active			= null;
		
		// attacker turn off 
		NetEventHandler.instance._oppenentAttacker.SetActiveRecursively(false);
	}

	protected GameObject _opponentScoreObj; 
	
	protected	void				ShowOpponentGoalSucceed(int basicScore, int comboBonus, int techniqueScore, int noBounceBonus, int crossBonus, int chanceBonus, int totalScore, int distance)
	{		
		// Opponent Score용 오브젝트 삭제 
		if( null != _opponentScoreObj )
		{
			// Replaces any earlier opponent score display rather than stacking them.
			Object.Destroy(_opponentScoreObj);
			_opponentScoreObj	= null;
		}
		
		// Opponent Score용 오브젝트 생성 
		_opponentScoreObj	= CommonAction.CreateGameObjectAndAttach(_opponentScorePrefab, Constants.instance._guiCamera);	
		
		OppenentScoreEffectGroup oCtrl = _opponentScoreObj.GetComponent<OppenentScoreEffectGroup>();
		oCtrl.Refresh(basicScore, comboBonus, techniqueScore, noBounceBonus, crossBonus, chanceBonus, totalScore, distance, _opponentResultScreen);
		
		MeshRenderer mr = oCtrl._renderTextrueMR;
		mr.material.SetTextureScale ("_MainTex", new Vector2(1,0.66667f));
		mr.material.SetTextureOffset ("_MainTex", new Vector2(0, 0.16667f));
		
		// new sequence
		if( techniqueScore == Constants.instance._wonderfulTechniqueScore )
		{
			BeginOpponentSequence(_opponentWonderfulSuccedSequence);
		}
		else if( techniqueScore == Constants.instance._incredibleTechniqueScore )
		{
			BeginOpponentSequence(_opponentIncredibleSuccedSequence);
		}
		else
		{
			BeginOpponentSequence(_opponentSuccedSequence);
		}
	}
	
	protected	void				ShowOpponentGoalFailed()
	{
		// new sequence
		BeginOpponentSequence(_opponentFailSequence);
	}
	
	public	void			Broadcast_Received(BroadcastChatMsg data)
	{
		Debug.Log("Broadcast_Received"); 
	}
	
	public	void				BroadcastAttackerShoot_Received(BroadcastAttackerShoot data)
	{		
		Debug.Log("BroadcastAttackerShoot_Received" ); 
		
		if( NetEventHandler.instance._matchResultPhase.gameplayWaiting == true )
		{
			return;
		}
		
		_lastOppenentAttackerShoot	= data;
		
		_opponentAttackerShootCamera.transform.position	= _opponentAttackerShootCameraOriPosision;
		
		ParseUtil.DeserializeAttakerAndBallAndCamera(ref _lastOppenentAttackerShoot	, 
			NetEventHandler.instance._oppenentAttacker	, 	
			_opponentBall												,
			_opponentAttackerShootCamera.gameObject
			);
		
		_opponentAttackerShootScreenDirty 	= 1;	
	}
	

	
	public	void			SendBroadcastKick(bool success)
	{
		// The ceremony timer starts as the kick is sent; Update ends the ceremony only after
		// ReplyKick has cleared _waitReplyKick.
		_resultCeremonyTimer.interval = success ? _succeedCeremonyTime : _failedCeremonyTime;
		_resultCeremonyTimer.Start();
		
		BroadcastKick data;
		
		// A miss after goalkeeper contact sends the pose saved at contact, not the pose at the end
		// of the kick.
		if( success == false && _gkCollisionEnter == true )
		{
			data = _kickResultBackup;
		}
		else
		{
			data	 = SnapshotKickResult(success);
		
			if( success == true )
			{
				// Successful kicks also carry bytes built from the six score parts; their count is
				// stored as a byte length.
				data._score_param = new List<byte>(BlackboxRecorder._instance.MakeMatchupGoalData
										(
											data._score_detail._basic		, 
											data._score_detail._combo 		, 
											data._score_detail._technique 	, 
											data._score_detail._nobounce 	, 
											data._score_detail._cross 		, 
											data._score_detail._chance
										)
				);
				data._score_param_len	= (byte)data._score_param.Count;
			}
		}
		// Cleared for every kick so a contact flag does not carry into the next one.
		_gkCollisionEnter = false;
		
		MatchupMode mm	= (MatchupMode)GameManager.instance.curGameMode;
		
		data._situation_index	= (byte)mm.curSituationIndex;
		
		// Sends the sequence number last returned by the server in ReplyKick; it starts at 0.
		data._KickSequence		= _myKickSequence;
		
		NetEventHandler ne =	NetEventHandler.instance; 
		
		ne.socket.Send(data);
		
		Debug.Log("SendBroadcastKick - " + data.ToString()); 	
		
		_waitReplyKick	=	 true; 
	}
	
	public	void			ReplyKick_Received(FreekickPacket.ReplyKick data)
	{
		Debug.Log("ReplyKick_Received" ); 
		
		if( NetEventHandler.instance._matchResultPhase.gameplayWaiting == true )
		{
			return;
		}
		
		// Takes the sequence number from the server, which the next SendBroadcastKick sends back.
		_myKickSequence		= data._myKickSequence;
		
		_waitReplyKick 		= false;
	}
	
	
	
	
	public	void			MyScoreChanged(int oldScore, int addedScore)
	{
		// Animation runs at 200 points per second, so adding 600 points takes 3 seconds.
		float duration 	= addedScore/200.0f;	// 200점/sec
		
		Scheduler.instance.AddPeriodOperation(
			new SetSpriteTextHelperValue(_leftPlayerScore, oldScore, addedScore, 2, 8),
			0.0f, 
			duration
			);
		
		// Both values are fractions of _goalScore: with 3000, an old score of 1500 and 600 added
		// give 0.5 and 0.2.
		float leftScore 	= ((float)oldScore)/_goalScore;
		float rightScore 	= ((float)addedScore)/_goalScore;
		
		Scheduler.instance.AddPeriodOperation(
			new SetProgressBarValue(_leftPlayerBar, leftScore, rightScore),
			0.0f, 
			duration
			);
	}
	
	public	void			OpponentScoreChanged(int oldScore, int addedScore)
	{
		// Same timing and scaling as MyScoreChanged, applied to the right-hand score text and bar.
		float duration 	= addedScore/200.0f;	// 200점/sec
		
		Scheduler.instance.AddPeriodOperation(
			new SetSpriteTextHelperValue(_rightPlayerScore, oldScore, addedScore, 2, 8),
			0.0f, 
			duration
			);
		
		float leftScore 	= ((float)oldScore)/_goalScore;
		float rightScore 	= ((float)addedScore)/_goalScore;
		
		Scheduler.instance.AddPeriodOperation(
			new SetProgressBarValue(_rightPlayerBar, leftScore, rightScore),
			0.0f, 
			duration
			);
	}
	
	public	FreekickPacket.BroadcastKick SnapshotKickResult(bool success)
	{
		BroadcastKick data 	=  new BroadcastKick();
			
		var gk = AthleteManager.instance.GetFirstAthlete(Athlete.Type.GOAL_KEEPER);
		// A missing goalkeeper is passed as null and only the ball is taken from the scene.
		ParseUtil.SerializeGkAndBall(data, (null == gk ? null : gk.gameObj), Ball.instance.gameObj);
		
		if( success == true )
		{
			var ge = GameManager.eventHandler;
			// Each score part is cast to ushort to fit the packet.
			data._score_detail	=  new ScoreDetail(	(byte)KickResult.KICKRESULT_SUCCESS, 
				(ushort)(ge.basicScore		), 
				(ushort)(ge.comboBonus		), 
				(ushort)(ge.techniqueScore	), 
				(ushort)(ge.noBounceBonus	), 
				(ushort)(ge.crossBonus		), 
				(ushort)(ge.chanceBonus		)
				);	
				
		}
		else
		{
			// A failed kick carries zero in all six score parts.
			data._score_detail	=  new ScoreDetail(	(byte)KickResult.KICKRESULT_FAILED,   
				0, 
				0, 
				0,   
				0, 
				0, 
				0
				);	
		}
		
		return data; 
	}
	
	
	
	/// <summary>
	/// The snapshot is taken at the moment of contact, before the ball moves on.
	/// </summary>
	public	void				Ball_OnGkCollisionEnter()
	{
		// last motion backup 
		_gkCollisionEnter	= true; 
		_kickResultBackup	= SnapshotKickResult(false);
	}
	
	
	public	void				OnAttackerShoot()
	{
		BroadcastAttackerShoot data = new BroadcastAttackerShoot();
		
		Debug.Log("SendBroadcastAttackerShoot"); 
		
		var attackers = AthleteManager.instance.GetFirstAthlete(Athlete.Type.ATTACKER);
		// Without an attacker, an error is logged and no packet is sent.
		if( null == attackers )
		{
			Debug.LogError(string.Empty);
			return;
		}
		
		// The attacker, ball and camera state is written into the packet; the receiving side
		// applies it in BroadcastAttackerShoot_Received.
		ParseUtil.SerializeAttakerAndBallAndCamera(ref data, attackers.gameObj, Ball.instance.gameObj, GameCamera.instance.gameObject);
			
		NetEventHandler ne =	NetEventHandler.instance; 
		
		ne.socket.Send(data);
	}
	
	
	// sub method
	public	string				ToString(vector3 v)
	{
		// Formats packet vector fields as "(x, y, z)" for logging.
		return "(" + v._x +", "+ v._y + ", "+ v._z + ")";
	}
	
	public	string				ToString(vector2 v)
	{
		return "(" + v._x +", "+ v._y +")";
	}
	
	/// <summary>
	/// These overloads convert between Unity vectors and the packet vector types, field by field.
	/// </summary>
	public vector3 ConvVector(Vector3 v)
	{
		return new vector3(v.x, v.y, v.z);
	}
	
	public vector2 ConvVector(Vector2 v)
	{
		return new vector2(v.x, v.y);
	}
	
	public Vector3 ConvVector(vector3 v)
	{
		return new Vector3(v._x, v._y, v._z);
	}
	
	public Vector2 ConvVector(vector2 v)
	{
		return new Vector2(v._x, v._y);
	}
}
