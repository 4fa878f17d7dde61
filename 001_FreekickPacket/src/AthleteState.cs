/*
 * Ties each athlete state to that athlete's own state machine and keeps the athlete for
 * subclasses.
 */
using UnityEngine;


public class AthleteState : State
{
	protected   Athlete     _athlete;

	public  AthleteState( Athlete athlete, int ID ) : base( athlete.stateMachine, ID )
    {
		_athlete = athlete;
    }
}
