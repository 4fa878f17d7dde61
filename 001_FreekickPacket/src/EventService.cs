using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Client of the daily event service. One request at a time, sent through WWW2 as a plain GET:
///   {server_host}{status|history|attend|receipt}?lang=..&amp;version=..&amp;game_id=..&amp;uuid=..&amp;bundle=..
///   (receipt adds &amp;item=..; values URL-escaped). server_host is /setting/event_service/server_host,
///   e.g. "http://127.0.0.1:18180/event/".
/// The server answers UTF-8 text, one "key=value" line per field (value = rest of the line):
///   status : result=EventStatusResultCode (int), msg=event message
///   history: result=EventHistoryResultCode, title=event title, start=/end= UTC DateTime ticks
///   attend : result=EventAttendResultCode, item=item code ("I" + shop item id; empty for no reward)
///   receipt: result=EventReceiptResultCode; sent after an OK attend whose item code the game
///            accepted (the item is then given to the player).
/// Attendance is once per UTC calendar day: the time of the last OK attend is kept in PlayerPrefs.
/// </summary>
public class EventService : MonoBehaviour
{
	public class EventStatusResult
	{
		public EventServiceConsts.EventStatusResultCode resultCode;
		public string eventMsg = string.Empty;
	}

	public class EventHistoryResult
	{
		public EventServiceConsts.EventHistoryResultCode _resultCode;
		public string _eventTitle = string.Empty;
		public long _startTime;
		public long _endTime;
	}

	public class EventAttendResult
	{
		public EventServiceConsts.EventAttendResultCode _resultCode;
		public string _itemCode = string.Empty;
	}

	public delegate void EventStatusCallback(EventStatusResult result, string wwwError);
	public delegate void EventHistoryCallback(EventHistoryResult result, string wwwError);
	public delegate void EventAttendCallback(EventAttendResult result, string wwwError, out bool validItemCode);

	const string LAST_ATTEND_KEY = "EVENT_SERVICE_LAST_ATTEND";

	protected static EventService _instance;
	public static EventService instance
	{
		get
		{
			if (_instance == null)
			{
				GameObject go = new GameObject("EventService");
				DontDestroyOnLoad(go);
				_instance = go.AddComponent<EventService>();
			}
			return _instance;
		}
	}

	protected bool _inited = false;
	protected string _serverHost = string.Empty;
	protected string _query = string.Empty;

	protected WWW2 _www;
	protected string _request;
	protected Delegate _callback;
	protected WWW2 _receiptWWW;

	void Awake()
	{
		_instance = this;
	}

	public void Init(string lang, string versionName, string gameId, string uuid, string bundle)
	{
		_serverHost = Setting.instance.GetStringValue("/setting/event_service/server_host");
		_query = "?lang=" + Uri.EscapeDataString(lang) + "&version=" + Uri.EscapeDataString(versionName)
			+ "&game_id=" + Uri.EscapeDataString(gameId) + "&uuid=" + Uri.EscapeDataString(uuid)
			+ "&bundle=" + Uri.EscapeDataString(bundle);
		_inited = true;
	}

	public bool RequestEventStatus(EventStatusCallback callback) { return Request("status", callback); }
	public bool RequestEventHistory(EventHistoryCallback callback) { return Request("history", callback); }
	public bool RequestEventAttend(EventAttendCallback callback) { return Request("attend", callback); }

	public void CancelRequestEventStatus() { Cancel("status"); }
	public void CancelRequestEventHistory() { Cancel("history"); }
	public void CancelRequestEventAttend() { Cancel("attend"); }

	/// <summary>
	/// False with zero time while the service is not set up or a request is running; otherwise
	/// false with the time left until the next UTC day after the last attendance.
	/// </summary>
	public bool CanAttend(out TimeSpan remainTime)
	{
		remainTime = TimeSpan.Zero;
		if (!_inited || _www != null)
			return false;

		long lastTicks;
		long.TryParse(PlayerPrefs.GetString(LAST_ATTEND_KEY, "0"), out lastTicks);
		DateTime next = new DateTime(lastTicks, DateTimeKind.Utc).Date.AddDays(1);
		DateTime now = DateTime.UtcNow;
		if (now >= next)
			return true;

		remainTime = TimeSpan.FromSeconds(Math.Ceiling((next - now).TotalSeconds));
		return false;
	}

	protected bool Request(string request, Delegate callback)
	{
		if (!_inited || _www != null)
			return false;

		_request = request;
		_callback = callback;
		_www = new WWW2(_serverHost + request + _query);
		return true;
	}

	protected void Cancel(string request)
	{
		if (_www == null || _request != request)
			return;

		_www.Dispose();
		_www = null;
		_request = null;
		_callback = null;
	}

	void Update()
	{
		if (_receiptWWW != null && _receiptWWW.isDone)
		{
			Debug.Log("EventService receipt : " + (string.IsNullOrEmpty(_receiptWWW.error) ? _receiptWWW.text : _receiptWWW.error));
			_receiptWWW.Dispose();
			_receiptWWW = null;
		}

		if (_www == null || !_www.isDone)
			return;

		string wwwError = string.IsNullOrEmpty(_www.error) ? null : _www.error;
		Dictionary<string, string> values = new Dictionary<string, string>();
		if (wwwError == null)
		{
			foreach (string line in (_www.text ?? string.Empty).Split('\n'))
			{
				int eq = line.IndexOf('=');
				if (eq > 0)
					values[line.Substring(0, eq).Trim()] = line.Substring(eq + 1).TrimEnd('\r');
			}
		}
		int code = 0;
		if (wwwError == null && !int.TryParse(Value(values, "result"), out code))
			wwwError = "invalid response";

		string request = _request;
		Delegate callback = _callback;
		Cancel(request);

		if (request == "status")
		{
			EventStatusResult result = new EventStatusResult();
			result.resultCode = (EventServiceConsts.EventStatusResultCode)code;
			result.eventMsg = Value(values, "msg");
			((EventStatusCallback)callback)(result, wwwError);
		}
		else if (request == "history")
		{
			EventHistoryResult result = new EventHistoryResult();
			result._resultCode = (EventServiceConsts.EventHistoryResultCode)code;
			result._eventTitle = Value(values, "title");
			long.TryParse(Value(values, "start"), out result._startTime);
			long.TryParse(Value(values, "end"), out result._endTime);
			((EventHistoryCallback)callback)(result, wwwError);
		}
		else if (request == "attend")
		{
			EventAttendResult result = new EventAttendResult();
			result._resultCode = (EventServiceConsts.EventAttendResultCode)code;
			result._itemCode = Value(values, "item");
			bool attended = wwwError == null && result._resultCode == EventServiceConsts.EventAttendResultCode.OK;
			if (attended)
				PlayerPrefs.SetString(LAST_ATTEND_KEY, DateTime.UtcNow.Ticks.ToString());

			bool validItemCode;
			((EventAttendCallback)callback)(result, wwwError, out validItemCode);
			if (attended && validItemCode)
			{
				// The game accepted the code "I<shop item id>": the item is the player's now.
				SaveData.SetItemPurchased(int.Parse(result._itemCode.Substring(1)), true);
				_receiptWWW = new WWW2(_serverHost + "receipt" + _query + "&item=" + Uri.EscapeDataString(result._itemCode));
			}
		}
	}

	static string Value(Dictionary<string, string> values, string key)
	{
		string value;
		return values.TryGetValue(key, out value) ? value : string.Empty;
	}
}
