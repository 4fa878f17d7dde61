using UnityEngine;

/// <summary>
/// Keeps the effect at the ball's position every frame.
/// </summary>
public class PowerShootEffect : MonoBehaviour
{
	protected Transform _transform1;

	public Transform transform1
	{
		get { return _transform1; }
	}
	
	void Awake()
	{
		// The Transform is cached once so Update does not have to fetch it each frame.
		_transform1 = transform;
	}
	
	void Update()
	{
		_transform1.position = Ball.instance.TM.position;
	}
}
