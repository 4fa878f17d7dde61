/*
 * A tutorial panel that destroys its own object when the close button is tapped. The handler is
 * wired by method name in Awake.
 */
using UnityEngine;

public class TutorialGroup : MonoBehaviour {
    public static TutorialGroup _instance = null;
	
    public UIButton _closeButton = null;

    void Awake() {
        _instance = this;

		_closeButton.scriptWithMethodToInvoke = this;
		_closeButton.methodToInvoke = "CloseButton_OnTab";
    }

    void OnDestroy() {
        _instance = null;
    }
	
	void CloseButton_OnTab()
	{
		GameObject.Destroy(this.gameObject);
	}
}
