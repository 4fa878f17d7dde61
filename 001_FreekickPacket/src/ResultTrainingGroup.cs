/*
 * Shows the training-mode result from the static result fields each time the panel is enabled. On
 * success, the score and then the coin count count up from 0 through scheduled period operations,
 * one after the other with half-second gaps, and the button group scales in over the whole run. On
 * failure, the failure text and the buttons appear at once. In both cases, stars are shown up to
 * the star count.
 */
using UnityEngine;

/// <summary>
/// Result panel for training mode; it reads the static result fields, which must be set before
/// OnEnable runs, each time the panel shows.
/// </summary>
public class ResultTrainingGroup : MonoBehaviour {
	public static ResultTrainingGroup _instance = null;

	// static field to provide result info.
	public static bool _isSucceeded = false;
	public static int _score = 0;
	public static int _starCount = 0;
	public static int _coin = 0;

	public GameObject _trainingResultButtonGroup = null;
	public UIButton[] _trainingResultStars = null;
	public SpriteTextHelper _trainingResultScoreText = null;
	public SpriteTextHelper _trainingResultCoinText = null;
	public UIButton _trainingNextLevelButton = null;

	// Use this for initialization

	void Awake() {
        _instance = this;
	}
	
	void OnDestroy() {
		_instance = null;
	}
	
	void OnEnable () {
		// training next level button
		_trainingNextLevelButton.transform.localScale = _isSucceeded ? Vector3.one : Vector3.zero;
		_trainingNextLevelButton.controlIsEnabled = _isSucceeded;
		if (_isSucceeded) {
			Scheduler scheduler = Scheduler.instance;
			int startValue = 0;
			int scaleDigit = 8;
			float delay = 0.5f;

			// Count-up length grows with the value. A score of 2000 runs for 2 s starting at 0.5
			// s, so delay becomes 3.0 and the coin count starts there.
			float period = _score / 1000f;
			scheduler.AddPeriodOperation(new SetSpriteTextHelperValue(_trainingResultScoreText, startValue, _score, startValue, scaleDigit), delay, period);
			delay += period + 0.5f;

			// The coin text is set to 0 first, so it reads 0 when no coins were earned and no
			// count-up is scheduled.
			_instance._trainingResultCoinText.Refresh(new object[] {0});
			if (_coin != 0) {
				period = _coin / 1000f;
				scheduler.AddPeriodOperation(new SetSpriteTextHelperValue(_trainingResultCoinText, startValue, _coin, startValue, scaleDigit), delay, period);
				delay += period + 0.5f;
			}
			// This is scheduled at time 0 with the accumulated delay as its period, so it spans
			// every count-up scheduled above.
			scheduler.AddPeriodOperation(new SetLocalScaleValue(_trainingResultButtonGroup.transform, Vector3.zero, Vector3.zero, Vector3.one, -1, -1), 0f, delay);
		} else {
			_trainingResultCoinText.Refresh(new object[] {0});
			_trainingResultButtonGroup.transform.localScale = Vector3.one;
			_trainingResultScoreText.Refresh(new object[] { StringTable._instance.GetItem(StringTable.StringId.Ingame_TrainingResult_Failed) });
		}
		
		for (int i = 0; i < _trainingResultStars.Length; ++i) {
			// Stars past _starCount are hidden by zero scale, so a count of 2 shows stars 0 and 1
			// only.
			_trainingResultStars[i].transform.localScale = (i < _starCount) ? Vector3.one : Vector3.zero;
		}
	}
}
