/*
 * Places the bundle's target relative to another bundle's target. It first calls Follow at
 * BeginSeq, and with _keepFollow set it keeps calling Follow every LateUpdate until EndSeq. If the
 * other bundle or its target is missing, nothing happens.
 */
using UnityEngine;

public class SeqUnitMoveFollowTarget : SeqUnit
{
	public SeqBundle _target;
	public float _distanceFromTarget; // z distance only
	public Vector3 _targetOffsetPos;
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

	void LateUpdate ()
	{
		Follow();
	}

	protected void Follow()
	{
		Vector3 forwardOffset = _targetTM.rotation * _targetOffsetPos;
		Vector3 dir = _srcTM.rotation * Vector3.forward;
		// For example, with the target at (0,0,10), identity rotations, an offset of (0,1,0) and a
		// distance of 5, the result is (0,1,5).
		Vector3 pos = _targetTM.position + forwardOffset - dir * _distanceFromTarget;
		_srcTM.position = pos;
	}
}
