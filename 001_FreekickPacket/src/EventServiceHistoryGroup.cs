/*
 * Drives an event panel. Awake publishes the instance in the static _instance. The history Refresh
 * shows the title and the UTC start–end term, while the attend Refresh only logs the result code.
 * Every frame, Update asks EventService whether attending is possible. It shows either the attend
 * button or the remaining-time countdown, and hides both when no time remains. Visibility is
 * toggled through scale.
 */
using UnityEngine;

public class EventServiceHistoryGroup : MonoBehaviour {
#region properties
	public static EventServiceHistoryGroup _instance;
	public SpriteTextHelper _titleSTH;
	public SpriteTextHelper _termSTH;
	public SpriteTextHelper _nextTimeSTH;
	public UIButton _attendButton;
#endregion
#region methods
	public void Refresh(EventService.EventHistoryResult result)
	{
		_titleSTH.Refresh(result._eventTitle);
		
		// The stored values are read as DateTime ticks, which are 100-nanosecond units since year
		// 1. ToString then formats them in the current culture.
		System.DateTime startTm = new System.DateTime(result._startTime, System.DateTimeKind.Utc);
		System.DateTime endTm = new System.DateTime(result._endTime, System.DateTimeKind.Utc);
		_termSTH.Refresh((startTm.ToString() + " ~ " + endTm.ToString()));
	}

	public void Refresh(EventService.EventAttendResult result)
	{
		Debug.Log(result._resultCode);
	}
#endregion
#region event handler
	void Awake() {
		_instance = this;
	}
	
	// Update is called once per frame
	void Update () {
		System.TimeSpan remainTime;
		bool bCanAttend = EventService.instance.CanAttend(out remainTime);
		if (bCanAttend)
		{
			_attendButton.transform.localScale = Vector3.one;
			_nextTimeSTH.transform.localScale = Vector3.zero;
		}
		else
		{
			_attendButton.transform.localScale = Vector3.zero;
			
			// A zero remaining time hides the countdown along with the button.
			if (remainTime.Ticks == 0)
			{
				_nextTimeSTH.transform.localScale = Vector3.zero;
			}
			else
			{
				_nextTimeSTH.transform.localScale = Vector3.one;
				_nextTimeSTH.Refresh(remainTime.ToString());
			}
		}
	}
#endregion
}
