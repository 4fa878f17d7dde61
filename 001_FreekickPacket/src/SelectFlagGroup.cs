/*
 * Holds the country scroll list and exposes this panel through a static instance while it exists.
 */
using UnityEngine;

public class SelectFlagGroup : MonoBehaviour {
	public static SelectFlagGroup _instance = null;
	
	public UIScrollList _countryList = null;

	void Awake() {
        _instance = this;
	}
	
	void OnDestroy() {
		_instance = null;
	}
}
