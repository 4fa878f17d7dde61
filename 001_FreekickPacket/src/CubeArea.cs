/*
 * Marks a box of _size around its position, drawn as an editor gizmo when enabled.
 */
using UnityEngine;

public class CubeArea : MonoBehaviour
{
	public bool		_drawGizmos;
	public Vector3	_size = new Vector3(1.0f, 1.0f, 1.0f);
	
	#region Mono
	void OnDrawGizmos()
	{
		if (_drawGizmos)
			Gizmos.DrawCube(transform.position, _size);
	}
	#endregion
}
