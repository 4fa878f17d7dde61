/*
 * A single physics ball that is either waiting for the kick or kicked. SetKickParam stores force,
 * spin and torque, StartKick moves the ball to _shootPos, and Kick applies the force and torque
 * and switches to KICKED. While kicked, FixedUpdate pushes the spin force every physics step, and
 * collisions damp the spin, report hits to GameManager.eventHandler, animate the goal net and
 * start a fail timer. Triggers report goals, start the slow-area sequence, and let a power shot
 * smash panels and knock out the keeper. A goal fails when the fail timer runs out or the ball
 * leaves the valid area. Reset prepares everything for the next attempt.
 */
using UnityEngine;

public class Ball : MonoBehaviour
{
	public static Ball instance = null;


	public enum State
	{
		BEFORE_KICK = 0,
        KICKED = 1
	}

	public delegate void GkCollisionEnterDelegate();

	/// <summary>
	/// Bounce multiplies the spin once into an extra impulse and then scales the spin down; contact
	/// that stays scales it down every callback.
	/// </summary>
	public float _spinForceLeverageOnBounce;
	public float _spinForceDampingOnBounce;
	public float _spinForceDampingOnStay;

	/// <summary>
	/// Seconds from the first goalpost, panel or keeper hit until OnGoalCheckFail; the longer value
	/// applies when an ATTACKER athlete is registered.
	/// </summary>
	public float _failTimeDefault = 1.0f;
	public float _failTimeIfAttackerExist = 3.0f;

	public Collider _goalCollider;
	public Collider _goalBackCollider;
	public Collider _goalLeftCollider;
	public Collider _goalRightCollider;
	public Collider _goalUpperCollider;
	public Collider _validAreaCollider;
	public Collider _groundCollider;

    public Animation _goalPostAnim;

	public TrailRenderer _normalTrail;
	public TrailRenderer _powerShootTrail;
    public GameObject _powerShootKickEffectPrefab;
    public GameObject _powerShootCrashEffectPrefab;

	public GameObject _powerShootBallEffect;
	public GameObject _powerShootGroundEffect;
	

	/// <summary>
	/// Only KICKED enables spin force, collision handling and trapping.
	/// </summary>
	protected State _curState;
	
	/***************************************************************************************
	 ***************************************************************************************
	 Transform 변수
	 */
	protected Transform _TM;
	protected GameObject _gameObj;

	public State curState { get{return _curState;} set{ _curState = value;} }
	public bool isKicked { get{ return _curState == State.KICKED; } }
		
	public Transform TM { get{ return _TM; } }
	public GameObject gameObj { get{ return _gameObj; } }
	public Collider cachedCollider { get { return _collider; } }
	public Rigidbody cachedRigidbody { get {return _rigidbody;} }
		

	protected Collider _collider = null;
	protected Rigidbody _rigidbody = null;
	
		
	/// <summary>
	/// Stored by SetKickParam; force and torque are applied once in Kick, while spin is applied
	/// every FixedUpdate.
	/// </summary>
	protected Vector3 _vKickForce = Vector3.zero;
	protected Vector3 _vSpinForce = Vector3.zero;
	protected Vector3 _vKickTorque = Vector3.zero;

	/// <summary>
	/// Counts ground contacts since Reset while kicked.
	/// </summary>
	protected int _groundBounce;
	protected int _trappingCount;
	protected bool _isPowerShootBall;


	protected Vector3 _shootPos;
	protected Athlete _ownerAthlete;

	protected bool _seqPlayed = false;
	
	/// <summary>
	/// -1 means the fail timer is idle; any other value is the Time.time at which it started.
	/// </summary>
	protected float _bFailCheckStartTime = -1.0f;
	protected float _failTime = 2.0f;

	/// <summary>
	/// -1 means gravity is on; the duration is measured in realtime, so time scaling, such as slow
	/// motion, does not lengthen it.
	/// </summary>
	protected float _gravityFreeBeginTime = -1.0f;
	protected float _gravityFreeDuration = 0.0f;


	public static int CAMERAWORK_OP_ID = 8827;

	public bool powerShoot { get { return _isPowerShootBall; } }

	public Vector3 spinForce { get {return _vSpinForce;} set {_vSpinForce = value;} }
	public Athlete ownerAthlete { get{ return _ownerAthlete;} set{_ownerAthlete = value;} }
	public int groundBounce { get{ return _groundBounce;} }
	public int trappingCount { get{ return _trappingCount;} }
	public Vector3 shootPos { get{ return _shootPos;} set{ _shootPos = value;} }
	
	

    public GkCollisionEnterDelegate gkCollisionEnterDelegate;
	
	void Awake()
	{
		instance = this;
		
		_TM = this.transform;
		_gameObj = this.gameObject;
		
		_collider = this.collider;
		_rigidbody = this.rigidbody;
        _rigidbody.useConeFriction = true;
	}

	void FixedUpdate()
	{
		if(_curState == State.KICKED)
		{			
			// A steady push each physics step that bends the flight until collisions damp it.
			_rigidbody.AddForce(_vSpinForce);

			if(_bFailCheckStartTime >= 0.0f && Time.time - _bFailCheckStartTime > _failTime)
			{
				// Cleared before reporting, so each started timer triggers OnGoalCheckFail once.
				_bFailCheckStartTime = -1.0f;
				GameManager.instance.OnGoalCheckFail();
			}
		}	

		// Runs in every state, so gravity comes back even if the kick never happens.
		if(_gravityFreeBeginTime != -1.0f
			&& _gravityFreeBeginTime +_gravityFreeDuration < Time.realtimeSinceStartup)
		{
			_rigidbody.useGravity = true;
			_gravityFreeBeginTime = -1.0f;
		}
	}


	public void Reset(Vector3 resetPos)
	{
		// Detaching first means the position set next is in world space.
		DettachOnwerDummy();
		gameObj.SetActiveRecursively(true);
		_TM.position = resetPos;
		_shootPos = resetPos;
		// The kick height is fixed at 0.2, whatever height the reset point has.
		_shootPos.y = 0.2f;
		_rigidbody.velocity = Vector3.zero;
		_rigidbody.angularVelocity = Vector3.zero;
		_vSpinForce = Vector3.zero;
		_curState = State.BEFORE_KICK;
		_bFailCheckStartTime = -1.0f;

		_groundBounce = 0;
		_trappingCount = 0;

		_isPowerShootBall = false;
	
		_gravityFreeBeginTime = -1.0f;
		_rigidbody.useGravity = true;
		
		SetPowerShootBallEffect(false);
		SetPowerShootGroundEffect(false);
	}
	
	public void ResetPhysics()
	{
		_rigidbody.velocity = Vector3.zero;
		_rigidbody.angularVelocity = Vector3.zero;
		_vSpinForce = Vector3.zero;

		_gravityFreeBeginTime = -1.0f;
		_rigidbody.useGravity = true;
	}



	/// <summary>
	/// Must be called before Kick; the spin given here replaces any spin left from earlier.
	/// </summary>
	public void SetKickParam(Vector3 vForce, Vector3 vSpinForce, Vector3 vTorque)
	{
		_vKickForce = vForce;
		_vSpinForce = vSpinForce;
		_vKickTorque = vTorque;

	}

	public void GravityFree(float duration)
	{
		_gravityFreeBeginTime = Time.realtimeSinceStartup;
		_gravityFreeDuration = duration;
		_rigidbody.useGravity = false;
	}

	public void StartKick()
	{
		_TM.position = _shootPos;
		_rigidbody.velocity = Vector3.zero;
		_rigidbody.angularVelocity = Vector3.zero;
	}

	public void Kick()
	{
        // Clearing the owner here stops AttachOnwerDummy from pulling the ball back to the athlete
        // after the kick.
        _ownerAthlete = null;

		_rigidbody.AddForce(_vKickForce);
		_rigidbody.AddTorque(_vKickTorque);
		_curState = State.KICKED;
	
		_seqPlayed = false;

        if (Option.instance.vibrationON && _isPowerShootBall)
        {
            CommonAction.Vibrate();
        }


        if (_isPowerShootBall)
        {
            GameObject effect = (GameObject)Instantiate(_powerShootKickEffectPrefab);
            effect.transform.position = TM.position;
            // The ground effect is hidden once the power shot leaves the ground.
            _powerShootGroundEffect.SetActiveRecursively(false);
        }

       
	}
	

	public void SetPowerShootGroundEffect(bool visible)
	{
		_powerShootGroundEffect.SetActiveRecursively(visible);
	}
	
	public void SetPowerShootBallEffect(bool visible)
	{
        // The power-shot flag follows effect visibility, so Reset clears both.
        _isPowerShootBall = visible;
		if(visible)
		{
			_powerShootBallEffect.SetActiveRecursively(true);
			_powerShootTrail.enabled = true;

			_normalTrail.enabled = false;
		}			
		else
		{			
			_powerShootBallEffect.SetActiveRecursively(false);
			_powerShootTrail.enabled = false;

            _normalTrail.enabled = true;
		}
	}

	
	
	/// <summary>
	/// Trapping is possible only after the kick. Distances are compared squared: a trappingDistSqr
	/// of 4 means within 2 units. Every call made inside range counts again and sends TRAPPING
	/// again.
	/// </summary>
	public void CheckCloseAttacker(Athlete athlete)
	{
		if(_curState == State.KICKED)
		{
			float distSqr = (_TM.position - athlete.TM.position).sqrMagnitude;
			
			if(distSqr < athlete.trappingDistSqr)
			{
				_ownerAthlete = athlete;
				_trappingCount++;
				
				GameManager.instance.StateInput(GameManager.GameStateID.TRAPPING);
			}
		}
	}
	
    public void OnCollisionEnter(Collision collisionInfo)
	{
		if(_curState == State.KICKED)
		{
			// Spin (10,0,0) with leverage 2 and damping 0.5 adds a (20,0,0) impulse on this bounce
			// and leaves the spin at (5,0,0).
			_rigidbody.AddForce(_vSpinForce*_spinForceLeverageOnBounce);
			_vSpinForce *= _spinForceDampingOnBounce;
			
            float goalPosX = -3.4f;
            float speed = _rigidbody.velocity.magnitude;

			if(collisionInfo.collider == _groundCollider)
			{
				_groundBounce++;
                GameManager.eventHandler.OnBallCollided((int)GameManager.ColliderType.COLLIDER_TYPE_GROUND, speed);
			}

			if(collisionInfo.collider == _goalBackCollider)
			{
				Vector3 collidePos = collisionInfo.contacts[0].point;
				// The net is split into 2.4-wide columns starting at x -3.4, and the cast
				// truncates toward zero. A hit at x 0, y 0.8 gives column 1 and bHigh 1, so it
				// plays clip "5".
				int postOffset = (int)( (collidePos.x - goalPosX) / 2.4f );

				int bHigh = collidePos.y < 1.2f ? 1 : 0;
				
				int postIndex = postOffset + bHigh*3 + 1;
				_goalPostAnim.CrossFade(postIndex.ToString(), 0.1f);

                GameManager.eventHandler.OnBallCollided((int)GameManager.ColliderType.COLLIDER_TYPE_NET, speed);
			}
            else if (collisionInfo.collider == _goalLeftCollider)
            {
                // The side nets use their own fixed clip names rather than a computed index.
                _goalPostAnim.CrossFade("8", 0.1f);
                GameManager.eventHandler.OnBallCollided((int)GameManager.ColliderType.COLLIDER_TYPE_NET, speed);
            }
            else if (collisionInfo.collider == _goalRightCollider)
            {
                _goalPostAnim.CrossFade("7", 0.1f);
                GameManager.eventHandler.OnBallCollided((int)GameManager.ColliderType.COLLIDER_TYPE_NET, speed);
            }
            else if (collisionInfo.collider == _goalUpperCollider)
            {
                GameManager.eventHandler.OnBallCollided((int)GameManager.ColliderType.COLLIDER_TYPE_NET, speed);
            }

			GameObject go = collisionInfo.gameObject;
			// These tag checks run independently of the collider checks above, so one contact can
			// report two events.
			if(go.tag == "GoalPostCollider")
			{
				StartFailtimeCheck();
                GameManager.eventHandler.OnBallCollided((int)GameManager.ColliderType.COLLIDER_TYPE_GOALPOST, speed);
			}
			else if(go.tag == "Panel")
			{
				StartFailtimeCheck();
                GameManager.eventHandler.OnBallCollided((int)GameManager.ColliderType.COLLIDER_TYPE_BODY, speed);
            }
			else if(go.tag == "GK")
			{
				StartFailtimeCheck();                
                GameManager.eventHandler.OnBallCollided((int)GameManager.ColliderType.COLLIDER_TYPE_FOOT, speed);

				 // Runs after the FOOT event has been reported.
				 if(gkCollisionEnterDelegate != null)
				{
					gkCollisionEnterDelegate();
				}
			}
		}		

		// Any contact, even before the kick, ends a gravity-free period early.
		if(_gravityFreeBeginTime != -1.0f)
		{
			_rigidbody.useGravity = true;
			_gravityFreeBeginTime = -1.0f;
		}
	}
	
	protected void StartFailtimeCheck()
	{
		// Only the first qualifying hit starts the timer, and later hits do not extend it; Reset
		// and the timer's own expiry re-arm it.
		if(_bFailCheckStartTime < 0.0f)
		{
			_bFailCheckStartTime = Time.time;
			
			if(AthleteManager.instance.IsAthleteTypeExist(Athlete.Type.ATTACKER))
			{
				_failTime = _failTimeIfAttackerExist;
			}
			else
			{
				_failTime = _failTimeDefault;
			}
		}
	}
	
	public void OnCollisionStay(Collision collisionInfo)
	{
		if(_curState == State.KICKED)
		{
			_vSpinForce *= _spinForceDampingOnStay;
		}
	}
	
	public void OnTriggerEnter(Collider other)
	{	
		// Checked in any state, so the goal trigger reports success even before KICKED.
		if(other == _goalCollider)
		{			
			GameManager.instance.OnGoalCheckSucceed();
		}


		AthleteManager atMan = AthleteManager.instance;

		if(other.tag == "SlowArea")
		{
			// Plays at most once per kick, because Kick clears _seqPlayed; the flag is set even
			// when no sequence is configured.
			if(!_seqPlayed)
			{
				if(Constants.instance._slowAreaSequence != null)
				{
					GameManager.instance.BeginSequence(Constants.instance._slowAreaSequence);
				}
				
				_seqPlayed = true;	
			}
		}
		else if(_isPowerShootBall)
		{				
			if(other.tag == "Panel")
			{
                if (_isPowerShootBall)
                {
                    GameObject effect = (GameObject)Instantiate(_powerShootCrashEffectPrefab);
                    effect.transform.position = TM.position;
                }


				SetPowerShootGroundEffect(false);
				
				// The Panel tag sits on a child collider, and the AthletePanel is looked up on its
				// parent object.
				GameObject panelGameObj = other.transform.parent.gameObject;

				if(panelGameObj != null)
				{
					AthletePanel athletePanel = (AthletePanel)panelGameObj.GetComponent(typeof(AthletePanel));
					if(athletePanel != null)
					{
						if(Constants.instance._panelDestroyEffectPrefab != null)
						{
							Vector3 effectPos = athletePanel.TM.position;
							// The effect is placed 1 unit lower, then 2 units further from the
							// camera along the horizontal line from the camera to the panel.
							effectPos.y -= 1;

							Vector3 cameraPos = Camera.main.transform.position;
							Vector3 effectToCameraDir = effectPos - cameraPos;
						
							effectToCameraDir.y = 0;
							effectToCameraDir.Normalize();					

							effectPos += effectToCameraDir * 2.0f;

							GameObject go = CommonAction.CreateGameObject(Constants.instance._panelDestroyEffectPrefab, effectPos, 1);
							CommonAction.SetRotationByPos(effectPos, cameraPos, go.transform);
                            Animation anim = go.animation;
                            anim["idle"].speed = 2.0f;
                        }
						
						// After a panel is removed, the remaining panels' and the keepers'
						// colliders are made solid.
						AthleteFactory._instance.Remove(athletePanel.gameObj);	
						
						atMan.ChangePanelCollidersTriggerProperty(false);
						atMan.ChangeAthleteCollidersTriggerProperty(Athlete.Type.GOAL_KEEPER, false);
					}
				}
			}
			else if(other.tag == "GK")
			{
                if (_isPowerShootBall)
                {
                    GameObject effect = (GameObject)Instantiate(_powerShootCrashEffectPrefab);
                    effect.transform.position = TM.position;
                }

				SetPowerShootGroundEffect(false);


				// Only the first registered goal keeper is knocked out.
				Athlete athlete = atMan.GetFirstAthlete(Athlete.Type.GOAL_KEEPER);
				if(athlete != null)
				{
					athlete.StateInput(Athlete.StateID.GK_KNOCKOUT);
	                GameManager.eventHandler.OnAthleteKnockout(athlete);
	            }
				
				atMan.ChangePanelCollidersTriggerProperty(false);
			}
		}
	}
	
	public void OnTriggerExit(Collider other)
	{
		if(other == _validAreaCollider)
		{
			// Leaving the valid area fails the attempt in any state, including before the kick.
			GameManager.instance.OnGoalCheckFail();
		}
	}

	
	public void AttachOnwerDummy()
	{
		if(null == _ownerAthlete) return;
	
		// Parenting to the owner's dummy makes the ball follow the athlete until it is detached.
		_TM.parent = _ownerAthlete.ballDummy;
		_TM.localPosition = Vector3.zero;
	}

	/// <summary>
	/// Keeps the world position when unparenting, so the ball does not jump.
	/// </summary>
	public void DettachOnwerDummy()
	{
		if(null == _TM.parent) return;

		Vector3 worldPos = _TM.position;
		_TM.parent = null;
		_TM.position = worldPos;

        Debug.Log(string.Format("BALL POS {0}, {1}, {2}", worldPos.x, worldPos.y, worldPos.z));
	} 
}
