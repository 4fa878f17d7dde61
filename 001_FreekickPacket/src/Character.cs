using UnityEngine;

/// <summary>
/// Base of a moving figure on the pitch: caches its transform and parts, owns its state
/// machine, and keeps the velocity the derived class moves it by.
/// </summary>
public class Character : MonoBehaviour
{
	//. field --------------------------------
	// Base movement values; the real ones are these scaled by the speed stat
	// (GameEventHandler.OnApplyStats).
	public		float						_maxSpeed			= 5.0f;
	public		float						_moveAccel			= 10.0f;
	public		float						_moveAnimSpeed		= 1.0f;

	protected	StateMachine				_stateMachine;
	protected	Transform					_TM;
	protected	GameObject					_gameObj;
	protected	Multiparts					_multiparts;
	protected	Vector3						_curVelocity		= Vector3.zero;

	//. property	-------------------------------
	public		Transform					TM					{ get { return _TM; } }
	public		GameObject					gameObj				{ get { return _gameObj; } }
	public		StateMachine				stateMachine		{ get { return _stateMachine; } }
	public		Multiparts					multiparts			{ get { return _multiparts; } }
	public		Vector3						CurVelocity			{ get { return _curVelocity; } set { _curVelocity = value; } }

	protected	virtual		void			Awake()
	{
		_TM = transform;
		_gameObj = gameObject;

		// Built here, before the derived Awake fills it with states.
		_stateMachine = new StateMachine();

		// The parts component may sit on this object or on a child; null when there is none.
		_multiparts = GetComponentInChildren<Multiparts>();
	}
}
