/*
 * Turns the bundle's target to face another bundle's target, once at BeginSeq and then every
 * Update while _keepFollow is set. The missing-target case returns early, like the move-follow
 * unit.
 */
using UnityEngine;
using System;

public class SeqUnitRotateFollowTarget : SeqUnit
{
	public SeqBundle _target;
	public bool _keepFollow = true;

	protected Transform _srcTM;
	protected Transform _targetTM;

	public override void BeginSeq()
	{
		if (_target == null || _target.target == null)
		{
			return;
		}
		_srcTM = _seqBundle.target.transform;
		_targetTM = _target.target.transform;
		Follow();

		if (_keepFollow)
		{
			enabled = true;
		}
	}

	public override void EndSeq()
	{
		enabled = false;
	}

	void Update ()
	{
		Follow();
	}

	protected void Follow()
	{
		Vector3 dir = _targetTM.position - _srcTM.position;
		dir.Normalize();
		// FromToRotation can add roll. Zeroing the z Euler angle keeps only yaw and pitch, so the
		// object's up stays level.
		Quaternion newRot = Quaternion.FromToRotation(Vector3.forward, dir);
		
		Vector3 up = newRot.eulerAngles;
		up.z = 0.0f;
		newRot.eulerAngles = up;

		_srcTM.rotation = newRot;
	}
}
