/*
 * Plays one clip on entry. Once _duration seconds have passed since the state began, it asks the
 * athlete to move to _nextStateID.
 */
using UnityEngine;


public class MotionState : AthleteState
{

	protected   string      _animName;
    protected   float       _duration;
	protected   Athlete.StateID   _nextStateID;

	public  MotionState( Athlete athlete, int ID, string animName, float duration, Athlete.StateID nextStateID ) : base( athlete, ID )
    {
        _animName    = animName;
        _duration    = duration;
		_nextStateID = nextStateID;
    }
    
    public  override    void    OnEnterState()
    {
        _athlete.PlayAnim( _animName );
    }
    
	public	override	void    Update()
	{
		// The input is re-sent on every Update past the deadline. A state entered at t=10 with
		// duration 2.5 first fires on the first Update after t=12.5.
		if( Time.time - _stateBeginTime > _duration )
		{
			_athlete.StateInput( _nextStateID );
		}
	}
}
