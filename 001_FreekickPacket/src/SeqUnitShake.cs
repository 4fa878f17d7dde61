/*
 * Shakes the bundle's target about its position at BeginSeq. Each frame the offset flips sign and
 * shrinks by _shakeDamping.
 */
using UnityEngine;

public class SeqUnitShake : SeqUnit
{
	public Vector3 _shakeVector;
	public float _shakeDamping;
	public float _minShakeDist = 0.0001f;

	protected Transform _targetTM;
	protected Vector3 _orgPos;
	protected Vector3 _curShakeVec = Vector3.zero;	// shake vector per frame

	public override void BeginSeq()
	{
		_targetTM = _seqBundle.target.transform;
		_orgPos = _targetTM.position;
		_curShakeVec = _shakeVector;
		enabled = true;
	}

	public override void EndSeq()
	{
		enabled = false;
	}

	void Update ()
	{
		Vector3 pos = _targetTM.position;

		// The offset is applied from _orgPos each frame rather than added to the current position,
		// so no error builds up.
		pos = _orgPos + _curShakeVec;
		_targetTM.position = pos;
		// For example, a vector of (0,1,0) with damping 0.5 gives offsets of +1, -0.5, +0.25 and
		// so on. With damping of 1 or more the offset never shrinks, so it runs until EndSeq.
		_curShakeVec = -_curShakeVec * _shakeDamping;

		// Squared lengths are compared, which avoids a square root. Below the threshold, the
		// target is put back exactly and the unit stops itself.
		if (_curShakeVec.sqrMagnitude < _minShakeDist * _minShakeDist)
		{
			// reset
			pos = _orgPos;
			_targetTM.position = pos;
			enabled = false;
		}
	}
}
