/*
 * Drives moving obstacle panels. Awake caches the transform, records each child collider's
 * original isTrigger and calls Reset. Reset takes the current position as the base, picks a
 * movement strategy by _moveType, restores the trigger flags and registers the panel with
 * AthleteManager. Each frame, Update forwards to that strategy. PanelSideMovement swings the panel
 * along its local right axis between basePos minus and plus _moveDist, while PanelGoalKeeperMove
 * slides x toward where the ball is predicted to cross the panel's z, clamped to a range.
 */
using UnityEngine;
using System.Collections.Generic;

public class AthletePanel : MonoBehaviour
{
	/********************************
	 member field
	 *******************************/
	public enum MoveType
	{
		NONE = 0,
		SIDE,
		GOALKEEPER,
	}
	
	/// <summary>
	/// Read only in Reset, so changing it takes effect at the next Reset.
	/// </summary>
	public MoveType _moveType;
	
	/// <summary>
	/// For SIDE: the distance on each side of basePos and the time per full leg. With _moveDist 2
	/// and _moveDuration 4, the first leg covers 2 units in 2 s, and each later leg covers 4 units
	/// in 4 s.
	/// </summary>
	public float _moveDist;
	public float _moveDuration;
	/// <summary>
	/// Goalkeeper slide speed in units per second.
	/// </summary>
	public float _moveSpeed;
	/// <summary>
	/// Copied into PanelGoalKeeperMove when it is built, so later edits apply only after Reset.
	/// </summary>
	public float _gkMinX = -3.5f;
	public float _gkMaxX = 4.0f;
    /// <summary>
    /// Seconds between ball predictions for GOALKEEPER panels.
    /// </summary>
    public float _gkRecalcPeriod;
	
	
	/********************************
	 member variable
	 *******************************/	
	protected PanelMovement _panelMovement;
	
	protected Vector3 _basePos;

	protected GameObject _gameObj;
	protected Transform _TM;

	/// <summary>
	/// Each child collider paired with its isTrigger value from Awake, so Reset can undo trigger
	/// changes made through AthleteManager.
	/// </summary>
	protected List<KeyValuePair<Collider, bool>> _colliders = new List<KeyValuePair<Collider, bool>>();

	public Vector3 basePos { get{ return _basePos; } }
	public GameObject gameObj { get{ return _gameObj; } }
	public Transform TM { get{ return _TM;} }

	
	/********************************
	 member function
	 *******************************/
	
	public void Awake()
	{
		_gameObj = this.gameObject;
		_TM = this.transform;

		// collider의 원래것을 셋업
		Collider[] comps = GetComponentsInChildren<Collider>();
		foreach(Collider col in comps)
		{			
			_colliders.Add(new KeyValuePair<Collider, bool>(col, col.isTrigger));
		}
		
		Reset();
	}
	
	public void Reset()
	{		
		// The side swing is centred on wherever the panel stands when Reset runs.
		_basePos = _TM.position;
		
		// 패널에 따른 이동시스템 결정
		if(_moveType == MoveType.SIDE)
		{
			_panelMovement = new PanelSideMovement(this);
		}
		else if(_moveType == MoveType.GOALKEEPER)
		{
			_panelMovement = new PanelGoalKeeperMove(this);
		}
		else
		{
			_panelMovement = null;
		}
		
		// collider의 원래것을 셋업

		foreach(KeyValuePair < Collider, bool > kv in _colliders)
		{
			kv.Key.isTrigger = kv.Value;
		}

		// AthleteManager.instance must already exist here, or this throws.
		AthleteManager.instance.AddPanel(this);

	}
	

	public void Update()
	{
		if(_panelMovement != null)
		{
			_panelMovement.Update();
		}
	}
}

/// <summary>
/// Base strategy whose Update does nothing; AthletePanel keeps null instead for NONE.
/// </summary>
public class PanelMovement
{
	public virtual void Update() {}
}

public class PanelSideMovement : PanelMovement
{
	protected AthletePanel _panel;
	
	protected float _animBeginTime;
	protected Vector3 _animBeginPos;
	protected Vector3 _animDeltaPos;
	protected float _animDuration;
	
	protected bool _dirRight = true;


	public PanelSideMovement(AthletePanel panel)
	{
		_panel = panel;
		
		SetupMovement(_dirRight);

		// Overrides the full duration that SetupMovement just set, because the first leg starts at
		// basePos and covers only half the distance of the later legs.
		_animDuration = _panel._moveDuration * 0.5f;
	}


	/// <summary>
	/// The target is an absolute point, basePos plus or minus the offset, and the delta is measured
	/// from the current position, so every leg ends on the same two points.
	/// </summary>
	protected void SetupMovement(bool moveDir)
	{
		_animBeginTime = Time.time;
		_animBeginPos = _panel.TM.position;		
		
		// The panel's local right axis in world space, so rotated panels swing along their own
		// facing.
		Vector3 vDir = _panel.TM.rotation * Vector3.right;
		_dirRight = moveDir;
		
		if(_dirRight)
		{
			_animDeltaPos = _panel.basePos + vDir*_panel._moveDist - _animBeginPos;
		}
		else
		{
			_animDeltaPos = _panel.basePos - vDir*_panel._moveDist - _animBeginPos;

		}
		
		_animDuration = _panel._moveDuration;
	}
	
	public override void Update()
	{
		// Progress from 0 to 1, capped so the last frame lands exactly on the target.
		float beginAmount = (Time.time - _animBeginTime )/ _animDuration;
        if (beginAmount > 1.0f) beginAmount = 1.0f;

		float resultX = MotionTweener.TweenMotion(0, beginAmount, _animBeginPos.x, _animDeltaPos.x, _animDuration);
		float resultY = MotionTweener.TweenMotion(0, beginAmount, _animBeginPos.y, _animDeltaPos.y, _animDuration);
		float resultZ = MotionTweener.TweenMotion(0, beginAmount, _animBeginPos.z, _animDeltaPos.z, _animDuration);

		_panel.TM.position = new Vector3(resultX, resultY, resultZ);


		// Reverses direction on the frame the leg completes, starting the next leg from the exact
		// end point.
		if(beginAmount >= 1.0f)
		{
			SetupMovement(!_dirRight);			
		}
	}
}

public class PanelGoalKeeperMove : PanelMovement
{
	protected AthletePanel _panel;
	protected float _lastCalcTime;
	protected float _recalcPeriod;
		
	protected float _predictedPosX;
	
	protected float _minX = -3.5f;
    protected float _maxX = 4.0f;


	public PanelGoalKeeperMove(AthletePanel panel)
	{
		_panel = panel;
        _recalcPeriod = _panel._gkRecalcPeriod;

		_minX = _panel._gkMinX;
		_maxX = _panel._gkMaxX;

		PredictBallPos();
	}
	
	/// <summary>
	/// Extrapolates in a straight line to the panel's z plane, ignoring gravity and spin. With the
	/// panel at z 10, the ball at z 0 and velocity (2, y, 5), time is 2 and the predicted x is the
	/// ball's x plus 4.
	/// </summary>
	protected void PredictBallPos()
	{
		Ball ball = Ball.instance;
		Vector3 vVelocity = ball.cachedRigidbody.velocity;		
		Vector3 vBallPos =ball.TM.position;
		Vector3 vPanelPos = _panel.TM.position;
		
		if(vVelocity.sqrMagnitude < 0.01f) // speed가 거의 0이면
		{
			// Below a speed of 0.1 (squared 0.01), the panel aims at the middle of its range, e.g.
			// (-3.5 + 4.0) / 2 = 0.25.
			_predictedPosX = (_minX + _maxX) * 0.5f;
		}
		else
		{
			float dist = vPanelPos.z - vBallPos.z;
			float time = dist / vVelocity.z;
			
			_predictedPosX = vBallPos.x + time * vVelocity.x;			
		}
		
		_lastCalcTime = Time.time;
	}

	public override void Update()
	{
		// 리컬시간보다 길면
		if(Time.time - _lastCalcTime > _recalcPeriod)
		{
			PredictBallPos();
		}

		Vector3 pos = _panel.TM.position;
		
		// Snaps when the target is within one frame's step, so the panel does not overshoot and
		// jitter. At speed 5 and deltaTime 0.02, the step is 0.1.
		if(Mathf.Abs(pos.x - _predictedPosX) <= _panel._moveSpeed * Time.deltaTime)
		{
			pos.x = _predictedPosX;
		}
		else if(pos.x < _predictedPosX)
		{
			pos.x += _panel._moveSpeed * Time.deltaTime;
		}
		else if(pos.x > _predictedPosX)
		{
			pos.x -= _panel._moveSpeed * Time.deltaTime;
		}

		// Set Range
		if(pos.x > _maxX)
		{
			pos.x = _maxX;			
		}
		else if(pos.x < _minX)
		{
			pos.x = _minX;
		}

		_panel.TM.position = pos;
	}
	
		
}
