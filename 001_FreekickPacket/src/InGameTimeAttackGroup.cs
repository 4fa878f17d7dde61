/*
 * Holds the time-attack in-game HUD references, including the time gauge, and publishes the
 * instance in static _instance until OnDestroy clears it.
 */
using UnityEngine;

public class InGameTimeAttackGroup : MonoBehaviour {
#region properties
	public static InGameTimeAttackGroup _instance;
	public SpriteTextHelper _bestScoreText;
	public SpriteTextHelper _modeScoreText;
	public UIProgressBar _timeGuageGUI;
	public UIButton _skipButton;
#endregion
#region event handler
	void Awake() {
		_instance = this;
	}
	void OnDestroy() {
		_instance = null;
	}
#endregion
}
