/*
 * Shows this object only while the saved gift item count is above zero, by scaling it to one or
 * zero.
 */
using UnityEngine;

public class GetGiftButton : MonoBehaviour {

	public static GetGiftButton _instance;
	
	protected Transform _curTransform;

	
	public void Refresh()
	{
		_curTransform.localScale = SaveData.GetGiftItemCount() > 0? Vector3.one: Vector3.zero;
    }
	
	void Awake()
	{
		_instance = this;
		_curTransform = transform;
	}
	
	void OnDestroy()
	{
		// Clears the static handle only if it still points here, so a newer instance's handle
		// survives.
		if (_instance == this)
			_instance = null;
	}
	
	// Use this for initialization
	void Start () {
		Refresh();
	}
}
