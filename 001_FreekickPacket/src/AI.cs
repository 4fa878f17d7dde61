using UnityEngine;

/// <summary>
/// Drives one athlete by sending inputs to its state machine. Athlete.Update calls Update every
/// frame; nothing happens while disabled, and AIs start disabled until the kick turns them on
/// (AthleteManager.ActivateAI).
/// </summary>
public class AI
{
	protected	Athlete		_athlete;
	protected	bool		_enabled		= false;

	public		Athlete		athlete			{ get { return _athlete; } set { _athlete = value; } }
	public		bool		enabled			{ get { return _enabled; } set { _enabled = value; } }

	protected	int			curStateID		{ get { return _athlete.stateMachine.GetCurStateID(); } }

	public	void	Update()
	{
		if( _enabled && _athlete != null )
		{
			UpdateAI();
		}
	}

	protected	virtual	void	UpdateAI()
	{
	}

	/// <summary>
	/// Turns the athlete toward pos on the ground plane and runs there; RunState moves it along
	/// vDir.
	/// </summary>
	protected	void	RunTo( Vector3 pos )
	{
		Vector3 dir = pos - _athlete.TM.position;
		dir.y = 0.0f;
		dir.Normalize();

		_athlete.vDir = dir;
		CommonAction.SetRotationByPos( _athlete.TM.position, pos, _athlete.TM );
		_athlete.StateInput( Athlete.StateID.RUN );
	}

	protected	void	StopRunning()
	{
		if( curStateID == (int)Athlete.StateID.RUN )
		{
			_athlete.StateInput( Athlete.StateID.IDLE );
		}
	}

	/// <summary>
	/// True while a kicked ball is loose, i.e. nobody has trapped it.
	/// </summary>
	protected	bool	IsBallLoose()
	{
		Ball ball = Ball.instance;
		return ball.isKicked && ball.ownerAthlete == null;
	}
}
