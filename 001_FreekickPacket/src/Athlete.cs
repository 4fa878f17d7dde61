/*
 * Drives one player or keeper in the free-kick scene. Awake picks an AI object from _type, applies
 * stats, records worn items and saves each child collider's trigger flag, then calls Reset. Reset
 * rebuilds the full state graph, picks a start state by type and restores the colliders. Each
 * frame Update runs the AI, then the state machine, then moves the transform by _curVelocity,
 * while FixedUpdate steps the state machine and damps that velocity. Move feeds the velocity along
 * _vDir, and the stat array is rebuilt from the level table plus the effects of each worn item.
 */
using UnityEngine;
using System.Collections.Generic;
using Stat = ItemEffect.EffectType;

public class Athlete : Character
{
	//. field --------------------------------
	public		Type							_type;

	public		float							_defenderSpeed;
	public		float							_defenderTrapping;
	
	/// <summary>
	/// Shop item IDs that Awake feeds to ReplaceMultipartsElement. The array must be non-null, and
	/// each ID must resolve to a shop item, because that method reads the item's type straight
	/// away.
	/// </summary>
	public int[] _itemIDs;

	public int _gender = 0;
	
	protected	UnityEngine.Animation		_anim;
	protected	Vector3						_vDir;
	protected	AI							_ai;
	protected	float						_kickForceMin;
	protected	float						_kickForceVar;
	protected	float						_maxSpeedReal;
	protected	float						_moveAccelReal;
	protected	float						_trappingDistSqr;


	//. property	-------------------------------
	public			UnityEngine.Animation		anim                        	{ get { return _anim; } set { _anim = value; } }
	public			UnityEngine.Vector3			vDir                        	{ get { return _vDir; } set { _vDir = value; } }
	/// <summary>
	/// Forwards to the AI object's enabled flag. _ai is only assigned in Awake, for the four Type
	/// values, so this needs Awake to have run.
	/// </summary>
	public			bool						runAI                       	{ get { return _ai.enabled; } set { _ai.enabled = value; } }

	public			float						jumpPunchingSpeed           	{ get { return _jumpPunchingSpeed; } set { _jumpPunchingSpeed = value; } 	}

	/// <summary>
	/// Each stat property reads and writes the _stat slot at its enum index, so setting statPower
	/// is the same as SetStat((int)Stat.POWER, value).
	/// </summary>
	public			float						statCurve               		{ get { return _stat[(int)Stat.CURVE]; } 					set { _stat[(int)Stat.CURVE] = value; } }
	public			float						statAccuracy              		{ get { return _stat[(int)Stat.ACCURACY]; } 					set { _stat[(int)Stat.ACCURACY] = value; } }
	public			float						statPower                 		{ get { return _stat[(int)Stat.POWER]; } 					set { _stat[(int)Stat.POWER] = value; } }
	public			float						statSpeed                 		{ get { return _stat[(int)Stat.SPEED]; } 					set { _stat[(int)Stat.SPEED] = value; } }
	public			float						statTrapping              		{ get { return _stat[(int)Stat.TRAPPING]; } 					set { _stat[(int)Stat.TRAPPING] = value; } }
	/// <summary>
	/// Returns the live array rather than a copy, so writes through it change this athlete's stats
	/// directly.
	/// </summary>
	public			float[]						stat							{ get { return _stat; } }

	public			Vector3						kickSpinFactor					{ get { return _kickSpinFactor; } 			set { _kickSpinFactor = value; } }
	public			Vector3						kickTorqueFactor				{ get { return _kickTorqueFactor; } 		set { _kickTorqueFactor = value; } }
	public			float						kickForceMin					{ get { return _kickForceMin; } 			set { _kickForceMin = value; } }
	public			float						kickForceVar					{ get { return _kickForceVar; } 			set { _kickForceVar = value; } }
	public			float						maxSpeedReal					{ get { return _maxSpeedReal; } 			set { _maxSpeedReal = value; } }
	public			float						moveAccelReal					{ get { return _moveAccelReal; } 			set { _moveAccelReal = value; } }
	public			float						moveAnimSpeedReal				{ get { return _moveAnimSpeedReal; } 		set { _moveAnimSpeedReal = value; } }
	public			float						trappingDistSqr					{ get { return _trappingDistSqr; } 			set { _trappingDistSqr = value; } }
	
	/// <summary>
	/// The live dictionary, holding at most one equipped item ID per item type (see
	/// ReplaceMultipartsElement).
	/// </summary>
	public			Dictionary<ShopItemInfo.ItemType, int>	equipedItemIDs			{ get { return _equipedItemIDs; } }
	
	public			Transform					ballDummy						{ get { return _ballDummy; } }
	
	public			int							attackerShootType				{ get { return _attackerShootType; } 		set { _attackerShootType = value; } }

	//. const	-------------------------------
	public enum StateID
	{
		IDLE,
		RUN,
		KICK,
		SHOW_OFF,
		ATTACKER_SHOOT,
		CHEER,
		DISAPPOINT,
		KNOCKOUT,

		GK_IDLE,
		GK_MOVE,
		GK_PUNCHING,
		GK_JUMP_PUNCHING,
		GK_FRUSTRATION1,
		GK_FRUSTRATION2,
		GK_KNOCKOUT,
		
		HI,
	}

	public enum Type
	{
		KICKER,
		ATTACKER,
		DEFENDER,
		GOAL_KEEPER,
	}

	//. private -------------------------------
	public		float						_gkPredictPeriod				= 0.1f;
	
	protected	float						_jumpPunchingSpeed				= 1.0f;
	
 	/// <summary>
 	/// One slot per stat, indexed by ItemEffect.EffectType.
 	/// </summary>
 	protected	float[]						_stat							= new float[(int)Stat.COUNT];
	
	protected	Vector3						_kickSpinFactor					= Vector3.zero;
	protected	Vector3						_kickTorqueFactor				= Vector3.zero;
	
	protected	float						_moveAnimSpeedReal				= 1.0f;
	
	protected	Dictionary<ShopItemInfo.ItemType, int>	_equipedItemIDs			= new Dictionary<ShopItemInfo.ItemType, int>();
	
	/// <summary>
	/// Each child collider paired with its isTrigger value as it was in Awake, so Reset can put
	/// every flag back to that value.
	/// </summary>
	protected	List<KeyValuePair<Collider, bool>>		_colliders				= new List<KeyValuePair<Collider, bool>>();
	
	/// <summary>
	/// The child named "Dmy_Ball". It stays null when no such child exists, which Reset checks for.
	/// </summary>
	protected	Transform					_ballDummy;
	
	protected	int							_attackerShootType				= 0;
	
	/// <summary>
	/// The order matters: _colliders must be filled before Reset restores from it, and _ai must
	/// exist before the first Update calls it.
	/// </summary>
	protected	override	void			Awake()
	{
		base.Awake();
		
		// The legacy Animation component of this GameObject, which may be null. PlayAnim checks
		// for that.
		_anim = animation;
		
		_ballDummy = transform.FindChild( "Dmy_Ball" );
		
		// Exactly one AI object is created, matching _type, and it is given this athlete as its
		// owner.
		if( _type == Type.ATTACKER )			{	_ai = new AttackerAI();		_ai.athlete = this;	}
		else if( _type == Type.DEFENDER )
		{
			_ai = new DefenderAI ();
			_ai.athlete = this;
		}
		else if( _type == Type.GOAL_KEEPER )	{	_ai = new GoalKeeperAI();	_ai.athlete = this;	}
		else if( _type == Type.KICKER )
		{
			_ai = new KickerAI ();
			_ai.athlete = this;
		}

		GameManager.eventHandler.OnApplyStats( this );

		// Only records the IDs per item type. Nothing visible changes until RefreshMultiparts
		// runs.
		foreach( int itemID in _itemIDs )
		{
			ReplaceMultipartsElement( itemID );
		}

		// GetComponentsInChildren also returns colliders on this GameObject itself, not only on
		// its children.
		Collider[] colliders = GetComponentsInChildren<Collider>();
			
		foreach( Collider collider in colliders )
		{
			_colliders.Add( new KeyValuePair<Collider, bool>( collider, collider.isTrigger ) );
		}
		
		Reset();
	}
	
	/// <summary>
	/// Cross-fades to the named clip over 0.2 seconds. It does nothing when there is no Animation
	/// component.
	/// </summary>
	public			void			PlayAnim( string anim )
	{
		if( _anim != null )
		{
			_anim.CrossFade( anim, 0.2f );
		}
	}

	/// <summary>
	/// The speed is set on that clip's AnimationState, so it also applies to later plays of the
	/// same clip until something changes it.
	/// </summary>
	public			void			PlayAnim( string anim, float animSpeed )
	{
		if( _anim != null )
		{
			_anim.CrossFade( anim, 0.2f );
			_anim[anim].speed = animSpeed;
		}
	}
        
	/// <summary>
	/// Has the same effect as StateInput. The enum is cast to the int ID that each state was
	/// registered under.
	/// </summary>
	public void Input (StateID inputID)
	{
		_stateMachine.Input ((int)inputID);
	}
	
	/// <summary>
	/// The 0.95 factor is applied once per physics step. At 50 steps a second, velocity with no new
	/// input falls to 0.95^50 ≈ 0.077 of its value after one second.
	/// </summary>
	public	void			FixedUpdate()
	{		
		_stateMachine.FixedUpdate();

		// 미끌거리는 느낌을 주기 위해 감속 시킴...
		_curVelocity *= 0.95f;
	}

	public	void			Update()
	{
		_ai.Update();
		_stateMachine.Update();

		// Position is integrated per rendered frame with deltaTime, while the damping above runs
		// per physics step.
		_TM.position += _curVelocity * Time.deltaTime;
	}
	
	//. protected, (internal||private) implementation---------------------------------------------
	private	void			StateSetting()
	{
		// Builds all 16 states, whatever the athlete's type, and then wires them. A call
		// X.SetStateChangeByInput(input, Y) means that while in X, Input(input) moves to Y. The
		// MotionState entries play the named clip, and after the given number of seconds they send
		// the given next state.
		_stateMachine.Clear();
		
		State idleState         = _stateMachine.AddState( new IdleState( this, (int)StateID.IDLE ) );
		State runState          = _stateMachine.AddState( new RunState( this, (int)StateID.RUN ) );
		State kickState         = _stateMachine.AddState( new KickState( this, (int)StateID.KICK ) );
		State showOffState      = _stateMachine.AddState( new MotionState( this, (int)StateID.SHOW_OFF     , "Show", 2.5f, StateID.IDLE ) );
		State attackShootState  = _stateMachine.AddState( new AttackerShootState( this, (int)StateID.ATTACKER_SHOOT  ) );
		State cheerState        = _stateMachine.AddState( new CheerState( this, (int)StateID.CHEER        ) );
		State disappointState   = _stateMachine.AddState( new MotionState( this, (int)StateID.DISAPPOINT  , "Fail", 2.8f, StateID.IDLE ) );
		State knockoutState     = _stateMachine.AddState( new MotionState( this, (int)StateID.KNOCKOUT     , "Blow", 1.7f, StateID.IDLE ) );

		State hiState      = _stateMachine.AddState( new HiState( this, (int)StateID.HI ) );


		State gkIdle            = _stateMachine.AddState( new GKIdleState( this, (int)StateID.GK_IDLE      ) );
		State moveState         = _stateMachine.AddState( new GKMoveState( this, (int)StateID.GK_MOVE      ) );
		State punch             = _stateMachine.AddState( new MotionState( this, (int)StateID.GK_PUNCHING  , "Punching"   , 1.0f, StateID.GK_IDLE ) );
		State jumpPunch         = _stateMachine.AddState( new GKJumpPunchingState( this, (int)StateID.GK_JUMP_PUNCHING ) );
		State frustrationState1 = _stateMachine.AddState( new MotionState( this, (int)StateID.GK_FRUSTRATION1  , "Frustrating0", 2.5f, StateID.GK_IDLE ) );
		State frustrationState2 = _stateMachine.AddState( new MotionState( this, (int)StateID.GK_FRUSTRATION2  , "Frustrating1", 1.4f, StateID.GK_IDLE ) );
		State gkKnockoutState   = _stateMachine.AddState( new MotionState( this, (int)StateID.GK_KNOCKOUT     , "Blow"        , 5.0f, StateID.GK_IDLE ) );
		
		// idle
		idleState.SetStateChangeByInput( (int)StateID.IDLE,         idleState       );
		// IDLE also maps to itself, so an IDLE input while idle is routed back to the idle state.
		idleState.SetStateChangeByInput( (int)StateID.RUN,          runState        );
		idleState.SetStateChangeByInput( (int)StateID.KICK,         kickState       );
		idleState.SetStateChangeByInput( (int)StateID.SHOW_OFF,     showOffState    );
		idleState.SetStateChangeByInput( (int)StateID.ATTACKER_SHOOT,  attackShootState  );
		idleState.SetStateChangeByInput( (int)StateID.CHEER,        cheerState      );
		idleState.SetStateChangeByInput( (int)StateID.DISAPPOINT,   disappointState );
		idleState.SetStateChangeByInput( (int)StateID.KNOCKOUT,     knockoutState   );
		// Apart from HI, this is the only link from the field-player states into the keeper
		// states.
		idleState.SetStateChangeByInput( (int)StateID.GK_IDLE,      gkIdle          );
		idleState.SetStateChangeByInput( (int)StateID.HI,      hiState          );

		
		// run
		runState.SetStateChangeByInput( (int)StateID.IDLE,  idleState   );
		// The keeper states never target a field state directly; returning from them goes through
		// HI.
		runState.SetStateChangeByInput( (int)StateID.KICK,  kickState   );
		runState.SetStateChangeByInput( (int)StateID.ATTACKER_SHOOT,   attackShootState  );
		runState.SetStateChangeByInput( (int)StateID.CHEER, cheerState  );
		runState.SetStateChangeByInput( (int)StateID.DISAPPOINT, disappointState  );
 		runState.SetStateChangeByInput( (int)StateID.KNOCKOUT, knockoutState  );
		runState.SetStateChangeByInput( (int)StateID.HI, hiState  );


		// kick
		kickState.SetStateChangeByInput( (int)StateID.IDLE,         idleState       );
		kickState.SetStateChangeByInput( (int)StateID.RUN,          runState        );
		kickState.SetStateChangeByInput( (int)StateID.KNOCKOUT, knockoutState  );
		kickState.SetStateChangeByInput( (int)StateID.HI, hiState  );
		
		// showOff
		showOffState.SetStateChangeByInput( (int)StateID.IDLE, idleState   );
		showOffState.SetStateChangeByInput( (int)StateID.HI, hiState  );
		
		// attackShootState
		attackShootState.SetStateChangeByInput( (int)StateID.IDLE,  idleState   );
		attackShootState.SetStateChangeByInput( (int)StateID.RUN,   runState    );
		attackShootState.SetStateChangeByInput( (int)StateID.HI, hiState  );

		// cheerState
		cheerState.SetStateChangeByInput( (int)StateID.IDLE,    idleState   );
		cheerState.SetStateChangeByInput( (int)StateID.CHEER,   cheerState  );
		cheerState.SetStateChangeByInput( (int)StateID.HI, hiState  );

		// disappointState
		disappointState.SetStateChangeByInput( (int)StateID.IDLE, idleState );
		disappointState.SetStateChangeByInput( (int)StateID.HI, hiState  );

		// gk_Idle
		gkIdle.SetStateChangeByInput( (int)StateID.GK_IDLE,             gkIdle              );
		gkIdle.SetStateChangeByInput( (int)StateID.GK_MOVE,             moveState           );
		gkIdle.SetStateChangeByInput( (int)StateID.GK_PUNCHING,         punch               );
		gkIdle.SetStateChangeByInput( (int)StateID.GK_JUMP_PUNCHING,    jumpPunch           );
		gkIdle.SetStateChangeByInput( (int)StateID.GK_FRUSTRATION1,     frustrationState1   );
		gkIdle.SetStateChangeByInput( (int)StateID.GK_FRUSTRATION2,     frustrationState2   );
		gkIdle.SetStateChangeByInput( (int)StateID.GK_KNOCKOUT, gkKnockoutState  );
		gkIdle.SetStateChangeByInput( (int)StateID.HI, hiState  );

		
		// gk_move
		moveState.SetStateChangeByInput( (int)StateID.GK_IDLE,          gkIdle              );
		moveState.SetStateChangeByInput( (int)StateID.GK_PUNCHING,      punch               );
		moveState.SetStateChangeByInput( (int)StateID.GK_JUMP_PUNCHING, jumpPunch           );
		moveState.SetStateChangeByInput( (int)StateID.GK_FRUSTRATION1,  frustrationState1   );
		moveState.SetStateChangeByInput( (int)StateID.GK_FRUSTRATION2,  frustrationState2   );
		moveState.SetStateChangeByInput( (int)StateID.GK_KNOCKOUT, gkKnockoutState  );
		moveState.SetStateChangeByInput( (int)StateID.HI, hiState  );


		// punch
		punch.SetStateChangeByInput( (int)StateID.GK_IDLE,              gkIdle              );
		punch.SetStateChangeByInput( (int)StateID.GK_FRUSTRATION1,      frustrationState1   );
		punch.SetStateChangeByInput( (int)StateID.GK_FRUSTRATION2,      frustrationState2   );
		punch.SetStateChangeByInput( (int)StateID.GK_KNOCKOUT, gkKnockoutState  );
		punch.SetStateChangeByInput( (int)StateID.HI, hiState  );

		
		// jumpPunch
		jumpPunch.SetStateChangeByInput( (int)StateID.GK_IDLE,              gkIdle      );
		jumpPunch.SetStateChangeByInput( (int)StateID.GK_KNOCKOUT, gkKnockoutState  );
		jumpPunch.SetStateChangeByInput( (int)StateID.HI, hiState  );


		// frustrationState1
		frustrationState1.SetStateChangeByInput( (int)StateID.GK_IDLE,      gkIdle      );
		frustrationState1.SetStateChangeByInput( (int)StateID.HI, hiState  );


		// frustrationState2
		frustrationState2.SetStateChangeByInput( (int)StateID.GK_IDLE,      gkIdle      );

		frustrationState2.SetStateChangeByInput( (int)StateID.HI, hiState  );

		// gk_knockoutState
		gkKnockoutState.SetStateChangeByInput( (int)StateID.GK_IDLE,    gkIdle          );
		gkKnockoutState.SetStateChangeByInput( (int)StateID.HI, hiState  );


		// The knockout state accepts only IDLE, which its own MotionState sends after 1.7 seconds.
		// It has no HI exit.
		knockoutState.SetStateChangeByInput( (int)StateID.IDLE, idleState );

		// hi
		hiState.SetStateChangeByInput( (int)StateID.IDLE,         idleState       );
		// HI accepts every field input except HI itself, plus GK_IDLE, which is its only route
		// into the keeper states.
		hiState.SetStateChangeByInput( (int)StateID.RUN,          runState        );
		hiState.SetStateChangeByInput( (int)StateID.KICK,         kickState       );
		hiState.SetStateChangeByInput( (int)StateID.SHOW_OFF,     showOffState    );
		hiState.SetStateChangeByInput( (int)StateID.ATTACKER_SHOOT,  attackShootState  );
		hiState.SetStateChangeByInput( (int)StateID.CHEER,        cheerState      );
		hiState.SetStateChangeByInput( (int)StateID.DISAPPOINT,   disappointState );
		hiState.SetStateChangeByInput( (int)StateID.KNOCKOUT,     knockoutState   );


		hiState.SetStateChangeByInput( (int)StateID.GK_IDLE,      gkIdle          );
	}
	
	/// <summary>
	/// Called from Awake and can be called again to restart a round. Each call registers with
	/// AthleteManager again and replaces the whole state graph.
	/// </summary>
	public	void			Reset()
	{
		AthleteManager.instance.AddAthlete( this );
		StateSetting();
		
		// Keepers start in GK_IDLE and attackers in HI. KICKER and DEFENDER start in IDLE.
		if( _type == Type.GOAL_KEEPER )
		{
			_stateMachine.CurState  = _stateMachine.GetState( (int)StateID.GK_IDLE );			
		}
		else if( _type == Type.ATTACKER )
		{
			_stateMachine.CurState  = _stateMachine.GetState( (int)StateID.HI );			
		}
		else
		{
			_stateMachine.CurState  = _stateMachine.GetState( (int)StateID.IDLE );
		}

		// The start state is entered explicitly here, right after it is assigned directly above.
		_stateMachine.CurState.OnEnterState();

		foreach( KeyValuePair<Collider, bool> cols in _colliders )
		{
			cols.Key.isTrigger = cols.Value;
		}
		
		if( null != _ballDummy )
		{
			_ballDummy.transform.localPosition = Vector3.zero;
		}
		
		_curVelocity = new Vector3();
	}
	
	/// <summary>
	/// Adds acceleration times deltaTime along _vDir, then clamps the length and keeps the
	/// direction. With accel 20 and dt 0.02, a unit _vDir adds 0.4 per call. With max speed 5, a
	/// velocity of (6,0,0) becomes (5,0,0). _vDir is not normalized here, so its length scales the
	/// push.
	/// </summary>
	public	void			Move()
	{
		_curVelocity += _vDir * (_moveAccelReal * Time.deltaTime);
		
		if( _curVelocity.sqrMagnitude > _maxSpeedReal * _maxSpeedReal )
		{
			_curVelocity = _curVelocity.normalized * _maxSpeedReal;
		}
	}
	
	/// <summary>
	/// Like Move, but it scales the push by multiplier and applies no speed clamp. Only the damping
	/// in FixedUpdate limits the result.
	/// </summary>
	public  void			Move(float multiplier)
	{
		_curVelocity += _vDir * multiplier * (_moveAccelReal * Time.deltaTime);
	}

	public	void			Cheer()
	{
		StateInput( StateID.CHEER );
	}
	
	public	void			Disappoint()
	{
		StateInput( StateID.DISAPPOINT );
	}
	
	public	void			StateInput( StateID stateID )
	{
		_stateMachine.Input( (int)stateID );
	}
	
	//. ball ------------


	
	public float SqrDistFromBall()
	{
		// Squared distance, with no square root taken. A ball 3 units away gives 9, so compare it
		// against squared thresholds.
		return (Ball.instance.TM.position - TM.position).sqrMagnitude;
	}
	
	//. stat torrent	------------
	public			void			SetStat( int type, float value )
	{
		// No range check: type must lie in 0..Stat.COUNT-1, or the array access throws.
		_stat[type] = value;
	}

	public			float			GetStat( int type )
	{
		return	_stat[type];
	}
	
	/// <summary>
	/// Every slot is reset to zero first, then CURVE, POWER, SPEED and TRAPPING are taken from the
	/// level table at the saved level, used directly as the index. Any other slot, such as
	/// ACCURACY, stays zero unless an item effect adds to it. Worn items are then read from
	/// SaveData for the saved gender, one per equip position.
	/// </summary>
	public	void	RefreshStatAsMainAthlete()
	{
		Constants	constants = Constants.instance;

		for( int i = 0; i < (int)Stat.COUNT; ++i )
		{
			_stat[i] = 0.0f;
		}

		int		curLevel = SaveData.GetLevel();
		LevelupInfo levelUpInfo = constants._levelupInfoRoot._levelupInfos[curLevel]; 
			
		_stat[(int)Stat.CURVE]     = levelUpInfo._curve;
		_stat[(int)Stat.POWER]     = levelUpInfo._power;
		_stat[(int)Stat.SPEED]     = levelUpInfo._speed;
		_stat[(int)Stat.TRAPPING]  = levelUpInfo._trapping;

		for( int i = 0; i < ShopItemInfo.EquipPosCount; ++i )
		{
 			int shopItemID = SaveData.GetWearedItemID( SaveData.GetGender(), i );
			// Slots whose ID resolves to no shop item are skipped.
			ShopItemInfo shopItem = constants.GetShopItem( shopItemID );

			if( null != shopItem )
			{
				shopItem.ApplyItemEffect( this );
			}
		}

		// The event fires only after the level and item values are in place, so listeners see the
		// final stats.
		GameManager.eventHandler.OnApplyStats( this );
	}
	
	/// <summary>
	/// The same rebuild as RefreshStatAsMainAthlete, but the item IDs come from the caller. The
	/// array needs at least EquipPosCount entries.
	/// </summary>
	public	void	ApplyStatByWearedItemList( int[] wearedItemID )
	{
		Constants	constants = Constants.instance;

		for( int i = 0; i < (int)Stat.COUNT; ++i )
		{
			_stat[i] = 0.0f;
		}

		int		curLevel = SaveData.GetLevel();
		LevelupInfo levelUpInfo = constants._levelupInfoRoot._levelupInfos[curLevel]; 
			
		_stat[(int)Stat.CURVE]     = levelUpInfo._curve;
		_stat[(int)Stat.POWER]     = levelUpInfo._power;
		_stat[(int)Stat.SPEED]     = levelUpInfo._speed;
		_stat[(int)Stat.TRAPPING]  = levelUpInfo._trapping;

		for( int i = 0; i < ShopItemInfo.EquipPosCount; ++i )
		{
 			int		shopItemID = wearedItemID[i];
			ShopItemInfo shopItem = constants.GetShopItem( shopItemID );

			if( null != shopItem )
			{
				shopItem.ApplyItemEffect( this );
			}
		}
		GameManager.eventHandler.OnApplyStats( this );
	}

	
	/// <summary>
	/// Copies only the numbers from the main athlete's stat slots. Equipment and visuals are left
	/// unchanged.
	/// </summary>
	public	void	CopyStatFromMainAthlete()
	{
		Athlete mainAthlete = AthleteManager.instance.mainAthlete;

		for( int i = 0; i < (int)Stat.COUNT; ++i )
		{
			_stat[i] = mainAthlete.GetStat(i);
		}
		GameManager.eventHandler.OnApplyStats( this );
	}
	
	//. item to Multiparts	-------------
	public	void			ReplaceMultipartsElement( int shopID )
	{
		// Remove followed by Add replaces any earlier ID of the same item type. Remove on a
		// missing key simply returns false.
		ShopItemInfo shopItemInfo = Constants.instance.GetShopItem( shopID );
			
		_equipedItemIDs.Remove( shopItemInfo._itemType );
		_equipedItemIDs.Add   ( shopItemInfo._itemType, shopID );
	}
	
	/// <summary>
	/// Works in two passes. The first collects every item type hidden by any equipped ID. The
	/// second builds parts for the slots that are worn and not hidden. If one item's _hideItemTypes
	/// lists type X, the item equipped as X is left out.
	/// </summary>
	public	void			RefreshMultiparts()
	{
		List<MultipartsElement> multipartList = new List<MultipartsElement>();
		List<ShopItemInfo.ItemType> hideItemTypeList = new List<ShopItemInfo.ItemType>();

		foreach( int itemID in _equipedItemIDs.Values )
		{
			ShopItemInfo shopItemInfo = Constants.instance.GetShopItem( itemID );
			
			foreach( ShopItemInfo.ItemType type in shopItemInfo._hideItemTypes )
			{
				hideItemTypeList.Add( type );
			}
		}
		
		foreach( KeyValuePair<ShopItemInfo.ItemType, int> shopItem in _equipedItemIDs )
		{
			if( -1 == shopItem.Value )	// 착용 안했슴.
			{
				continue;
			}
			
			if( true == hideItemTypeList.Exists
				(delegate(ShopItemInfo.ItemType value)
					{
						return value == shopItem.Key;
					}
				)
			 ) // 착용은 했으나 어떤 부위의 숨김 옵션이 있는 상태.. 
			{
				continue;
			}
			
			ShopItemInfo shopItemInfo = Constants.instance.GetShopItem( shopItem.Value );
			multipartList.Add( shopItemInfo.ToMultipartsElement() );
		}
		
		// When there is no _multiparts object, the list is built and then dropped.
		if( null != _multiparts )
		{
			_multiparts.Refresh( null, multipartList.ToArray() );
		}	
	}
}
