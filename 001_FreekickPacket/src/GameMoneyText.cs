/*
 * Shows the saved game money in a TextMesh. During play, OnEnable redraws it and registers it as
 * GUIEventHandler1's activeGameMoneyText.
 */
using UnityEngine;

//! 텍스트메시 타입의 보유머니 갱신 -> shop에서 참조
public class GameMoneyText : MonoBehaviour {
#region properties
	protected TextMesh _textMesh;
#endregion
#region methods
	public void Refresh() {
		// Without a TextMesh, Refresh does nothing.
		if (_textMesh != null)
			_textMesh.text = SaveData.GetGameMoney().ToString();
	}
#endregion
#region MonoBehaviour functions
	void Awake() {
		_textMesh = (TextMesh)GetComponent(typeof(TextMesh));
	}

	void OnEnable() {
		if (!Application.isPlaying)
			return;
		
		Refresh();
		
		if (GUIEventHandler1.instance != null)
			GUIEventHandler1.instance.activeGameMoneyText = this;
	}
#endregion
}
