/*
 * Each frame, moves this object onto the ball's current position.
 */
using UnityEngine;

public class PowerShootEffect : MonoBehaviour
{
	protected Transform _TM;

	public Transform TM
	{
		get { return _TM; }
	}
	
	void Awake()
	{
		_TM = transform;
	}
	
	void Update()
	{
		_TM.position = Ball.instance.TM.position;
	}
}
