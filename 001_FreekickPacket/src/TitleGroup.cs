/*
 * Hides the privacy policy button by zero scale unless the default language is en_US.
 */
using UnityEngine;

public class TitleGroup : MonoBehaviour {
	public UIButton _privacyPolicyButton = null;

	void Start() {
		if (_privacyPolicyButton != null && StringTable._instance._defaultLangId != StringTable.LangId.en_US) {
			_privacyPolicyButton.transform.localScale = Vector3.zero;
		}
	}
}
