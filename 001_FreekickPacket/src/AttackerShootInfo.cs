/*
 * Inspector data for one attacker shot: target areas, animation timing, gravity-free time, force
 * and ball attachment.
 */
using UnityEngine;

[System.Serializable]
public class AttackerShootInfo
{
	public CubeArea[]	_shootAreas;
	public bool			_overHead;
	public string		_animName;
	public float		_animSpeed;
	public float		_kickTiming;
	public float		_stateTime;
	public float		_gravityFreeDuration;
	public float		_shootForce = 1200.0f;
	public bool			_attachBall;
}
