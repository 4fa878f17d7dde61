using UnityEngine;

/// <summary>
/// A team mate waiting for a pass: once the ball is kicked and loose it runs for it, and when the
/// ball comes within its trapping distance the ball traps it (Ball.CheckCloseAttacker), which
/// starts the trapping state.
/// </summary>
public class AttackerAI : AI
{
	public AttackerAI()
	{
	}

	protected	override	void	UpdateAI()
	{
		int stateID = curStateID;

		// Only from standing or running; a shot in progress is left alone.
		if( stateID != (int)Athlete.StateID.IDLE && stateID != (int)Athlete.StateID.RUN && stateID != (int)Athlete.StateID.HI )
		{
			return;
		}

		if( !IsBallLoose() )
		{
			StopRunning();
			return;
		}

		Ball ball = Ball.instance;
		RunTo( ball.TM.position );
		ball.CheckCloseAttacker( _athlete );

		// Having trapped the ball, the attacker stops and waits for the shot.
		if( ball.ownerAthlete == _athlete )
		{
			StopRunning();
		}
	}
}
