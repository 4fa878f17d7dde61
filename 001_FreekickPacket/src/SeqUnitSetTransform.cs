/*
 * At BeginSeq, copies whichever of local position, Euler rotation and scale are flagged onto the
 * bundle's target. Unflagged parts keep their current values.
 */
using UnityEngine;

public class SeqUnitSetTransform : SeqUnit
{
	public bool _setPosition;
	public bool _setRotation;
	public bool _setScale;
	public Vector3 _position;
	public Vector3 _rotation;
	public Vector3 _scale;

	public override void BeginSeq()
	{
		Transform t = _seqBundle.target.transform;
		if (_setPosition)
		{
			t.localPosition = _position;
		}
		if (_setRotation)
		{
			t.localRotation = Quaternion.Euler(_rotation);
		}
		if (_setScale)
		{
			t.localScale = _scale;
		}
	}
}
