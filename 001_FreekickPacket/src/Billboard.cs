using UnityEngine;

/// <summary>
/// Keeps this object facing the game camera every frame.
/// </summary>
public class Billboard : MonoBehaviour
{
	protected Transform _transform;
	
	void Awake()
	{
		_transform = this.transform;
	}
	
	// Update is called once per frame
	void Update ()
	{
		_transform.LookAt(GameCamera.instance.transform);
	}
}
