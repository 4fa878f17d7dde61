using UnityEngine;

/// <summary>
/// The kick controller on the play screen: the ball button the player drags on and the marker
/// showing where the ball will be struck.
/// </summary>
public class KickControllerGroup : MonoBehaviour
{
	public static KickControllerGroup _instance = null;

	public UIBallButton _shootButton;
	public GameObject _kickPointGO;

	void Awake()
	{
		_instance = this;
	}
}
