using UnityEngine;

/// <summary>
/// The keeper follows the point where the kicked ball will cross its line, as the keeper panel
/// does (PanelGoalKeeperMove): it re-predicts every _gkPredictPeriod seconds and side-steps
/// there (GK_MOVE). When the ball is about to arrive it punches if the ball comes at it, or dives
/// to that side (GK_JUMP_PUNCHING). After a goal it shows its frustration once.
/// </summary>
public class GoalKeeperAI : AI
{
	// The keeper's range on x, the same as the keeper panel's defaults.
	protected	const	float	MIN_X				= -3.5f;
	protected	const	float	MAX_X				= 4.0f;
	// The dive pushes for its first 0.7 s (GKJumpPunchingState), so it starts that long before the
	// ball arrives.
	protected	const	float	DIVE_TIME			= 0.7f;
	protected	const	float	PUNCH_REACH			= 1.0f;
	protected	const	float	STOP_DIST			= 0.2f;

	protected	float	_lastCalcTime		= -1000.0f;
	protected	float	_predictedPosX;
	// Seconds until the ball reaches the keeper's z; negative when it is not coming.
	protected	float	_arriveTime			= -1.0f;
	protected	bool	_frustrated			= false;

	public GoalKeeperAI()
	{
	}

	protected	override	void	UpdateAI()
	{
		int stateID = curStateID;
		bool ready = ( stateID == (int)Athlete.StateID.GK_IDLE || stateID == (int)Athlete.StateID.GK_MOVE );

		if( GameManager.instance.curStateID == (int)GameManager.GameStateID.GOAL_SUCCEED )
		{
			// Waits for a dive or punch to end before reacting.
			if( !_frustrated && ready )
			{
				_frustrated = true;
				_athlete.StateInput( CommonAction.RandomValue( 0, 1 ) == 0 ? Athlete.StateID.GK_FRUSTRATION1 : Athlete.StateID.GK_FRUSTRATION2 );
			}
			return;
		}
		_frustrated = false;

		if( !ready )
		{
			return;
		}

		if( !IsBallLoose() )
		{
			Stand();
			return;
		}

		if( Time.time - _lastCalcTime > _athlete._gkPredictPeriod )
		{
			PredictBallPos();
		}

		float dx = _predictedPosX - _athlete.TM.position.x;

		if( _arriveTime >= 0.0f && _arriveTime < DIVE_TIME )
		{
			if( Mathf.Abs( dx ) < PUNCH_REACH )
			{
				_athlete.StateInput( Athlete.StateID.GK_PUNCHING );
			}
			else
			{
				_athlete.vDir = new Vector3( Mathf.Sign( dx ), 0.0f, 0.0f );
				_athlete.StateInput( Athlete.StateID.GK_JUMP_PUNCHING );
			}
		}
		else if( Mathf.Abs( dx ) > STOP_DIST )
		{
			_athlete.vDir = new Vector3( Mathf.Sign( dx ), 0.0f, 0.0f );
			_athlete.StateInput( Athlete.StateID.GK_MOVE );
		}
		else
		{
			Stand();
		}
	}

	protected	void	Stand()
	{
		if( curStateID == (int)Athlete.StateID.GK_MOVE )
		{
			_athlete.StateInput( Athlete.StateID.GK_IDLE );
		}
	}

	protected	void	PredictBallPos()
	{
		Ball ball = Ball.instance;
		Vector3 vVelocity = ball.cachedRigidbody.velocity;
		Vector3 vBallPos = ball.TM.position;
		float dist = _athlete.TM.position.z - vBallPos.z;

		// Straight-line course on the ground plane; a ball moving away or sideways is not coming.
		if( vVelocity.z * dist > 0.0f )
		{
			_arriveTime = dist / vVelocity.z;
			_predictedPosX = Mathf.Clamp( vBallPos.x + _arriveTime * vVelocity.x, MIN_X, MAX_X );
		}
		else
		{
			_arriveTime = -1.0f;
			_predictedPosX = _athlete.TM.position.x;
		}

		_lastCalcTime = Time.time;
	}
}
