/*
 * A training level button with star child buttons. Start collects the child UIButtons other than
 * itself as stars, wires its own tap to OnTab, and calls Reset; OnEnable calls Reset again. Reset
 * enables the button for level 0 or any level whose saved score is at least 0, and shows the
 * stars, enabling one per star earned.
 */
using UnityEngine;

[AddComponentMenu("EZ GUI/Controls/UIBallButton")]
public class TrainingLevelButton : UIButton {
	public int _levelNumber = 0;

	protected UIButton[] _stars = null;
	
	//-----------------------------------------------------------------------
	public override void Start() {
		base.Start();
		
		if (!Application.isPlaying) {
			return;
		}
		
		// get stars
		Component[] comps = this.GetComponentsInChildren(typeof(UIButton), true);

		// Three star slots, filled in the order GetComponentsInChildren returns, including
		// inactive children.
		_stars = new UIButton[3];

		int i = 0;
		foreach (Component comp in comps) {
			// GetComponentsInChildren also returns this button's own UIButton, which is skipped.
			if (this != comp) {
				_stars[i] = (UIButton)comp;
				++i;
			}
		}

		// assign tab delegate
		this.scriptWithMethodToInvoke = this;
		this.methodToInvoke = "OnTab";
		
		// When OnEnable runs before Start, _stars is still null and only the enabled state is set;
		// this call also fills the stars.
		Reset();
	}
	
	private void OnTab() {
		GUIEventHandler1.instance.StartTrainingMode();
		GameManager.instance.SelectMode((int)GameManager.GameModeID.TRAINING);
		GameManager.instance.StartTrainingMode(_levelNumber);
		GameManager.instance.NewTurn();

		FlurryLogger.OnTraningStart(_levelNumber);
	}
	
	protected override void OnEnable() {
		if (!Application.isPlaying) {
			return;
		}
		
		Reset();
	}
	
	private void Reset() {
		if (_levelNumber == 0) {
			controlIsEnabled = true;
		} else {
			controlIsEnabled = SaveData.GetTrainingLevelScore(_levelNumber) >= 0;
		}

		if (_stars != null) {
			int starCount = SaveData.GetTrainingLevelStar(_levelNumber);
			// A count of -1 hides every star. A count of 0 or more shows all of them and enables
			// the first ones, so 2 enables stars 0 and 1 and disables star 2.
			if (starCount == -1) {
				foreach (UIButton star in _stars) {
					star.transform.localScale = Vector3.zero;
				}
			} else {
				for (int i = 0; i < _stars.Length; ++i) {
					_stars[i].transform.localScale = Vector3.one;
					if (i < starCount) {
						_stars[i].controlIsEnabled = true;
					} else {
						_stars[i].controlIsEnabled = false;
					}
				}
			}
		}
	}

	public void SetStars(int count) {
	}

}
