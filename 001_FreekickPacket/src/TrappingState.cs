/*
 * Runs the trapping mini-game as a set of sub-states advanced by Update. On entry the game slows
 * to a tenth of normal speed and a timing ball shown over the GUI camera moves and grows as real
 * time passes. A click grades the timing (sub-state 2). Half a real second later the UI is
 * removed, normal speed returns, the grade picks the attacker's shoot type and the shot sequence
 * starts (sub-state 3). After _kickTime the ball is kicked toward _shootDestPos (sub-state 0), and
 * once the ball reports KICKED the game moves to AFTER_KICK (sub-state 1). Real time is used while
 * time is scaled, so the timing window does not stretch.
 */
using UnityEngine;

public class TrappingState : GameState {
	// Sub states
	protected int _subState;
	
	// Cached
	protected Athlete _athlete;
	
	// Shoot information
	protected float _kickTime;
	protected Vector3 _ballDestPos;
	protected Vector3 _shootDestPos;
	
	protected GameObject _shootTimingBaseObj;
	protected GameObject _shootTimingBallObj;
	protected GameObject _darkOverlayObj;
	
	protected Transform _ballTM;
	protected Vector3 _ballBasePos;
	protected Vector3 _ballBaseScale;
	protected float _beginTime;
	
	protected BallTiming _ballTiming = BallTiming.Fail;
	protected float _timingUIDuration;
	
	/// <summary>
	/// The numeric values are used as indexes into _passShootTimingFeedbackPrefabs.
	/// </summary>
	protected enum BallTiming : int {
		Fail,
		Bad,
		Good,
		Wonderful,
		Incredible
	}
	
	public TrappingState(int ID) : base(ID) {
		
	}
	
	/// <summary>
	/// Shown only while the saved flag is 0, and the flag is set only when the resource loads, so a
	/// missing resource lets the tutorial be tried again next time.
	/// </summary>
	protected void ShowTrappingTutorial() {
		if ( SaveData.GetTrappingTutorialWatched() == 0 ) {
			GameObject tutorialMsgObj = (GameObject)ResourceManager.instance.GetResource(4u, 2u);
			if ( tutorialMsgObj != null ) {
				CommonAction.CreateGameObjectAndAttach(tutorialMsgObj, Constants.instance._guiCamera);
				
				SaveData.SetTrappingTutorialWatched(1);
			}
		}
	}
	
	/// <summary>
	/// Creates each UI object the first time and reactivates it after that. The ball's base
	/// position and scale are captured only when the ball is created, and UpdateBallUI works from
	/// those values.
	/// </summary>
	protected void ReadyTimingUI() {
		Constants constants = Constants.instance;
		
		// Timing base
		if ( _shootTimingBaseObj == null ) {
			_shootTimingBaseObj = CommonAction.CreateGameObjectAndAttach((GameObject)ResourceManager.instance.GetResource(9u), constants._guiCamera);
		}
		else {
			_shootTimingBaseObj.SetActiveRecursively(true);
		}
		
		// Ball for timing 
		if ( _shootTimingBallObj == null ) {
			_shootTimingBallObj = CommonAction.CreateGameObjectAndAttach((GameObject)ResourceManager.instance.GetResource(10u), constants._guiCamera);
			
			_ballTM = _shootTimingBallObj.transform;
			_ballBasePos = _ballTM.localPosition;
			_ballBaseScale = _ballTM.localScale;
		}
		else {
			_shootTimingBallObj.SetActiveRecursively(true);
		}
		
		// Dark overlay
		if ( _darkOverlayObj == null ) {
			_darkOverlayObj = CommonAction.CreateGameObjectAndAttach((GameObject)ResourceManager.instance.GetResource(11u), constants._guiCamera);
		}
		else {
			_darkOverlayObj.SetActiveRecursively(true);
		}
		
		// Starts the timing clock in real time, unaffected by the 0.1 time scale.
		_beginTime = Time.realtimeSinceStartup;
	}
	
	/// <summary>
	/// Destroys each object and nulls its field, so the next ReadyTimingUI creates it again and
	/// recaptures the ball's base values.
	/// </summary>
	protected void RemoveTimeingUI() {
		if ( _shootTimingBaseObj != null ) {
			CommonAction.SafeDestroy(_shootTimingBaseObj);
			_shootTimingBaseObj = null;
		}
		
		if ( _shootTimingBallObj != null ) {
			CommonAction.SafeDestroy(_shootTimingBallObj);
			_shootTimingBallObj = null;
		}
		
		if ( _darkOverlayObj != null ) {
			CommonAction.SafeDestroy(_darkOverlayObj);
			_darkOverlayObj = null;
		}
	}
	
	/// <summary>
	/// ReadyTimingUI must run before UpdateBallUI(0) so that _ballTM and its base values are set.
	/// </summary>
	public override void OnEnterState() {
		ReadyTimingUI();
		
		ShowTrappingTutorial();
		
		TimeScaleManager.instance.SetTimeScale(0.1f);
		
		// The state starts in the timing step; Fail stays the grade if no click comes in time.
		_subState = 2;
		_ballTiming = BallTiming.Fail;
		
		_timingUIDuration = GameManager.eventHandler.GetTrappingTimingDuration();
		
		Ball ball = Ball.instance;
		ball.ResetPhysics();
		// the trapped ball waits for the attacker's shot, which kicks it again
		ball.curState = Ball.State.BEFORE_KICK;
		
		_athlete = ball.ownerAthlete;
		_athlete.runAI = false;
		
		UpdateBallUI(0f);
	}
	
	public override void OnLeaveState() {
		RemoveTimeingUI();
		
		TimeScaleManager.instance.SetTimeScale(1f);
	}
	
	protected void StartShoot() {
		Constants constants = Constants.instance;
		Ball ball = Ball.instance;
		
		// Overhead shots face the athlete directly away from the goal; all other shots face it
		// toward the goal.
		if ( constants._attackerShoots[_athlete.attackerShootType]._overHead ) {
			RotateAthleteRelativeToGoalPost(180f);
		}
		else {
			RotateAthleteToGoalPost();
		}
		
		// Sequence
		GameObject eventObj = (GameObject)ResourceManager.instance.GetResource(12u, (uint)_athlete.attackerShootType);
		// When a sequence exists for this shoot type, the camera stops following the ball while it
		// plays; without one, the camera only turns to look from the athlete toward the goal.
		if ( eventObj != null ) {
			GameCamera.instance.followToBall = false;
			
			GameManager.instance.BeginSequence(eventObj);
		}
		else {
			CommonAction.SetRotationByPos(_athlete.TM.position, Constants.instance._goalPostPosition, GameCamera.instance.TM);
		}
	}
	
	/// <summary>
	/// Picks a random rect and a uniform point inside it in x and y, with z on the goal line; with
	/// no rects it aims at the goal post position itself.
	/// </summary>
	protected Vector3 SelectShootDestPos(Rect[] rects) {
		if ( rects.Length == 0 ) {
			return Constants.instance._goalPostPosition;
		}
		
		int selectIndex = CommonAction.RandomValue(0, rects.Length - 1);
		Rect rc = rects[selectIndex];
		
		Vector3 destPos = Vector3.zero;
		destPos.x = rc.x + rc.width * Random.value;
		destPos.y = rc.y + rc.height * Random.value;
		destPos.z = Constants.instance._goalPostPosition.z;
		
		return destPos;
	}
	
	/// <summary>
	/// Measures the ball's yaw offset from the athlete-to-goal direction: within 45 degrees it
	/// returns 4 if the ball is below height 1 and 0 otherwise, at 135 degrees or more it returns
	/// 3, and anything between returns 2.
	/// </summary>
	protected int SelectShootType() {
		Ball ball = Ball.instance;
		
		Vector3 ballPos = ball.TM.position;
		Vector3 athletePos = _athlete.TM.position;
		
		Vector3 dst = Constants.instance._goalPostPosition - athletePos;
		dst.Normalize();
		
		Vector3 ballDir = ballPos - athletePos;
		ballDir.Normalize();
		
		Quaternion rotAngle = Quaternion.FromToRotation(dst, ballDir);
		float angle = rotAngle.eulerAngles.y;
		// Maps eulerAngles.y from 0..360 to -180..180; for example 300 becomes -60, which returns
		// 2.
		if ( angle > 180f ) {
			angle = -(360f - angle);
		}
		
		if ( Mathf.Abs(angle) <= 45f ) {
			if ( ballPos.y < 1f ) {
				return 4;
			}
			else {
				return 0;
			}
		}
		else if ( Mathf.Abs(angle) >= 135f ) {
			return 3;
		}
		else {
			return 2;
		}
	}
	
	protected void RotateAthleteToGoalPost() {
		Vector3 dir = Constants.instance._goalPostPosition - _athlete.TM.position;
		// Dropping y makes the result a pure yaw, so the athlete stays upright.
		dir.y = 0f;
		dir.Normalize();
		_athlete.vDir = dir;
		
		_athlete.TM.rotation = Quaternion.FromToRotation(Vector3.forward, dir);
	}
	
	protected void RotateAthleteRelativeToGoalPost(float rotAngleY) {
		Vector3 dir = Constants.instance._goalPostPosition - _athlete.TM.position;
		dir.y = 0f;
		dir.Normalize();
		
		Quaternion q = Quaternion.Euler(0f, rotAngleY, 0f);
		dir = q * dir;
		
		_athlete.vDir = dir;
		_athlete.TM.rotation = Quaternion.FromToRotation(Vector3.forward, dir);
	}
	
	public override void Update() {
		Ball ball = Ball.instance;
		
		if ( _subState == 0 ) {
			// Compares scaled Time.time, which runs at normal speed again after sub-state 3 reset
			// the time scale.
			if ( Time.time - _stateBeginTime < _kickTime ) {
			}
			else {
				// Backward the camera for watching the shoot
				GameCamera.instance.Reset();
				_subState = 1;
				
				// Apply velocity and spin
				float power = Constants.instance._attackerShoots[_athlete.attackerShootType]._shootForce;
				_athlete.StateInput(Athlete.StateID.ATTACKER_SHOOT);
				// Aims from the ball's current position, with a speed equal to the shoot type's
				// _shootForce and no spin.
				Vector3 dir = _shootDestPos - ball.TM.position;
				dir.Normalize();
				ball.SetKickParam(dir * power, Vector3.zero, Vector3.zero);
			}
		}
		else if ( _subState == 1 ) {
			// Hands over to AFTER_KICK once the attacker's shot has kicked the ball.
			if ( ball.curState == Ball.State.KICKED ) {
				GameManager.eventHandler.OnKicked();
				
				// Do not stay stop and shoot mode for a while
				GameManager.instance.StateInput(GameManager.GameStateID.AFTER_KICK);
			}
		}
		else if ( _subState == 2 ) {
			float deltaTime = Time.realtimeSinceStartup - _beginTime;
			// When the window runs out with no click, the grade stays Fail and the state moves on
			// to the result pause.
			if ( deltaTime > _timingUIDuration ) {
				_ballTiming = BallTiming.Fail;
				
				_subState = 3;
				_beginTime = Time.realtimeSinceStartup;
			}
			else {
				float t = deltaTime / _timingUIDuration;
				UpdateBallUI(t);
				
				if ( InputManager.instance.IsLeftMouseDown() ) {
					// Example grades for the click position t: 0.20 is Bad, 0.40 is Good, 0.48 is
					// Wonderful and 0.50 is Incredible. The Incredible band 0.49–0.51 sits inside
					// the Wonderful band 0.47–0.53.
					if ( t < 0.33f || t > 0.74f ) {
						_ballTiming = BallTiming.Bad;
					}
					else if ( t < 0.47f || t > 0.53f ) {
						_ballTiming = BallTiming.Good;
					}
					else if ( t >= 0.49f && t <= 0.51f ) {
						_ballTiming = BallTiming.Incredible;
						// An Incredible grade also turns on the power-shot effect and switches the
						// panel colliders and the goalkeeper colliders to trigger mode.
						Ball.instance.SetPowerShootBallEffect(true);
						AthleteManager.instance.ChangePanelCollidersTriggerProperty(true);
						AthleteManager.instance.ChangeAthleteCollidersTriggerProperty(Athlete.Type.GOAL_KEEPER, true);
					}
					else {
						_ballTiming = BallTiming.Wonderful;
					}
					
					_subState = 3;
					_beginTime = Time.realtimeSinceStartup;
				}
			}
			
			// Runs on every frame of this sub-state, using the current grade as the prefab index.
			CreateFeedbackEffect((int)_ballTiming);
		}
		else if ( _subState == 3 ) {
			float deltaTime = Time.realtimeSinceStartup - _beginTime;
			// Waits half a real second so the feedback can be seen before the shot.
			if ( deltaTime > 0.5f ) {
				RemoveTimeingUI();
				TimeScaleManager.instance.SetTimeScale(1f);
				
				_subState = 0;
				
				switch ( _ballTiming ) {
				case BallTiming.Fail:
					_athlete.attackerShootType = 0;
					break;
				case BallTiming.Bad:
					_athlete.attackerShootType = 0;
					break;
				case BallTiming.Good:
					_athlete.attackerShootType = 1;
					break;
				case BallTiming.Wonderful:
					_athlete.attackerShootType = 4;
					break;
				case BallTiming.Incredible:
					// The Incredible shoot type depends on the main athlete's volley stats,
					// checked in order: volley gives 3, side volley gives 5, and neither gives 2.
					if ( AthleteManager.instance.mainAthlete.stat[(int)ItemEffect.EffectType.ATTACKER_VOLLEY] > 0f ) {
						_athlete.attackerShootType = 3;
					}
					else if ( AthleteManager.instance.mainAthlete.stat[(int)ItemEffect.EffectType.ATTACKER_SIDEVOLLEY] > 0f ) {
						_athlete.attackerShootType = 5;
					}
					else {
						_athlete.attackerShootType = 2;
					}
					break;
				}
				
				StartShoot();
			}
		}
	}
	
	protected void CreateFeedbackEffect(int index) {
		Constants constants = Constants.instance;
		// Skips indexes outside the prefab array and empty slots, so a grade with no prefab
		// creates nothing.
		if ( index < 0 || index >= constants._passShootTimingFeedbackPrefabs.Length ) {
			return;
		}
		
		GameObject prefab = constants._passShootTimingFeedbackPrefabs[index];
		if ( prefab == null ) {
			return;
		}
		
		CommonAction.CreateGameObjectAndAttach(prefab, constants._guiCamera);
	}
	
	// UI functions
	protected void UpdateBallUI(float t) {
		Vector3 ballPos = _ballBasePos;
		// The ball moves from +125 above its base at t=0, through the base at t=0.5, to -125 at
		// t=1.
		ballPos.y = _ballBasePos.y + 250f * (0.5f - t);
		_ballTM.localPosition = ballPos;
		
		Vector3 ballScale = _ballBaseScale;
		// The scale grows linearly from zero: it matches the base scale at t=0.5 and doubles it at
		// t=1.
		ballScale *= t * 2f;
		_ballTM.localScale = ballScale;
	}
}
