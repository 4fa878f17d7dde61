using UnityEngine;

/// <summary>
/// A defender runs for a kicked, loose ball; when it comes within its trapping distance the
/// defender takes it and clears it away from the goal with a kick (KickState).
/// </summary>
public class DefenderAI : AI
{
	public DefenderAI()
	{
	}

	protected	override	void	UpdateAI()
	{
		int stateID = curStateID;

		if( stateID != (int)Athlete.StateID.IDLE && stateID != (int)Athlete.StateID.RUN )
		{
			return;
		}

		if( !IsBallLoose() )
		{
			StopRunning();
			return;
		}

		Ball ball = Ball.instance;

		if( _athlete.SqrDistFromBall() < _athlete.trappingDistSqr )
		{
			// The clearance goes away from the goal and upward, with the athlete's base kick force.
			Vector3 dir = _athlete.TM.position - Constants.instance._goalPostPosition;
			dir.y = 0.0f;
			dir.Normalize();
			dir.y = 0.5f;

			ball.ownerAthlete = _athlete;
			ball.ResetPhysics();
			ball.SetKickParam( dir.normalized * _athlete.kickForceMin, Vector3.zero, Vector3.zero );

			CommonAction.SetRotationByPos( _athlete.TM.position, _athlete.TM.position + dir, _athlete.TM );
			_athlete.StateInput( Athlete.StateID.KICK );
		}
		else
		{
			RunTo( ball.TM.position );
		}
	}
}
