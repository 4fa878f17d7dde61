/*
 * Holds the training in-game HUD references and publishes the live instance in static _instance
 * from Awake until OnDestroy clears it unconditionally.
 */
using UnityEngine;

public class InGameTrainingGroup : MonoBehaviour {
#region properties
	public static InGameTrainingGroup _instance;
	public SpriteTextHelper _bestScoreText;
	public SpriteTextHelper _modeScoreText;
	public UIButton[] _lostBallButtons;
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
