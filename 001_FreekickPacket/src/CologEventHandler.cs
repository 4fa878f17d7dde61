/*
 * Queues analytics events in PlayerPrefs and sends them in batches. PushEvent stores each event as
 * JSON under COCOLOG_<n> and raises COCOLOG_COUNT, up to _eventLimitCount. Timed events keep their
 * begin ticks in memory and add them to the matching _END event. Every _sendServerInterval
 * seconds, SendEvents either checks the outstanding request or builds all queued events into one
 * envelope, saves it as COCOLOG_SENDING, clears the queue, encrypts it and sends it through WWW2.
 * Init must run before the first send because it creates the cipher.
 */
using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

public class CologEventHandler : MonoBehaviour  
{
	/// <summary>
	/// Set in Awake, so the last instance to wake is the one reachable here.
	/// </summary>
	public static CologEventHandler instance;
	
	public bool _debugMode = false;
	public float _sendServerInterval = 10.0f;
	public int _eventLimitCount = 5000;
	
	protected int _protocolVersion = 2;
	/// <summary>
	/// Keyed by the plain event name, without the _BEGIN suffix. The value is the tick count
	/// PushEvent returned.
	/// </summary>
	protected Dictionary<string, long> _beginTimedEvents = new Dictionary<string, long>();
	
	protected string _cologServerAddress = string.Empty;
	protected string _gameId = string.Empty;
	protected string _versionName = string.Empty;
	protected string _bundleVersion = string.Empty;
	
	protected WWW2 _www;
	protected AESCipher _aesCipher;
	
	public CologEventHandler()
    {
    }
	
	public void Init(string cologServerAddress, string gameId, string versionName, string bundleVersion)
	{
		_cologServerAddress = cologServerAddress;
		_gameId = gameId;
		_versionName = versionName;
		_bundleVersion = bundleVersion;

		_aesCipher = new AESCipher("00000000000000000000000000000000", "00000000000000000000000000000000");
	}
	
	public void Event(string eventName, Dictionary<string, string> parameters)
	{
		PushEvent(eventName, parameters);
	}
	
	public void BeginTimedEvent(string eventName, Dictionary<string, string> parameters)
	{
		long beginTime = PushEvent(eventName + "_BEGIN", parameters);
		
		long tempInt;
		// Starting an event again replaces its earlier begin time.
		if(_beginTimedEvents.TryGetValue(eventName, out tempInt))
		{
			if(_debugMode)
				Debug.Log("Colog warning : 종료되지 않은 이벤트를 다시 시작했습니다. EventName=[" + eventName + "]");
			_beginTimedEvents.Remove(eventName);
		}
		_beginTimedEvents.Add(eventName, beginTime);
	}
	
	public void EndTimedEvent(string eventName, Dictionary<string, string> parameters)
	{
		long beginTime;
		// An end with no matching begin is dropped without logging anything.
		if(!_beginTimedEvents.TryGetValue(eventName, out beginTime))
			return;

		_beginTimedEvents.Remove(eventName);

		Dictionary<string, string> endParameters = new Dictionary<string,string>();
		// The caller's parameters are copied so that adding BEGIN_TICKS leaves the caller's
		// dictionary unchanged. A caller parameter already named BEGIN_TICKS makes Add throw.
		foreach(KeyValuePair<string, string> kv in parameters)
			endParameters.Add(kv.Key, kv.Value);
		endParameters.Add("BEGIN_TICKS", beginTime.ToString());
		
		PushEvent(eventName + "_END", endParameters);
	}
	
	private void Awake()
	{
		instance = this;
	}
	
	private void Start()
	{
		// 주기적으로 COLOG를 보내야 한다.
		InvokeRepeating("SendEvents", _sendServerInterval, _sendServerInterval);
	}
	
	public void SendEvents()
	{
		// While a request is in flight, nothing new is sent. A finished request is consumed on one
		// tick, and the next batch waits for a later tick.
		if(_www != null)
		{
			if(!_www.isDone)
				return;

			string result = Encoding.UTF8.GetString(_www.bytes).Trim();
			if(result == "1")
			{
				if(_debugMode)
					Debug.Log("COLOG 전송에 성공하였습니다.");
				
				// The saved batch is deleted only when the server answers "1". On any other answer
				// it stays and is resent on a later tick.
				PlayerPrefs.DeleteKey("COCOLOG_SENDING");
			}
			else
			{
				if(_debugMode)
					Debug.Log("COLOG 전송에 실패하였습니다. RESULT=" + result);
			}
			
			_www = null;
			
			return;
		}

        string sendingData;
        // A pending batch is resent as it is, and newly queued events wait until it succeeds.
        if (PlayerPrefs.HasKey("COCOLOG_SENDING") == true)
        {
            sendingData = PlayerPrefs.GetString("COCOLOG_SENDING");
            string encryptedData = _aesCipher.Encrypt(sendingData);
            byte[] bytes = Encoding.UTF8.GetBytes(encryptedData);
            _www = new WWW2(_cologServerAddress + _protocolVersion, bytes);

            if(_debugMode)
				Debug.Log("COLOG 전송을 다시 시작습니다.");
        }
        else
        {
		    int iCount = PlayerPrefs.GetInt("COCOLOG_COUNT", 0);
		    if(iCount < 1)
			    return;
    		
		    string json = "{\n";
		    json += string.Format("\t\"PROTOCOL_VER\":\"{0}\",\n", _protocolVersion);
		    json += string.Format("\t\"VER_NAME\":\"{0}\",\n", _versionName);
		    json += string.Format("\t\"BUNDLE_VERSION\":\"{0}\",\n", _bundleVersion);
        	
		    if(Application.platform == RuntimePlatform.WindowsEditor)
		    {
			    json += string.Format("\t\"UUID\":\"{0}\",\n", System.Environment.MachineName);
		    }
		    else
		    {
			    json += string.Format("\t\"UUID\":\"{0}\",\n", RalratiaBinding.getDeviceUUID());
		    }
        	
		    json += string.Format("\t\"GAME_ID\":\"{0}\",\n", _gameId);
		    json += "\t\"EVENTS\":[\n";
        	
		    // With two events, the first line ends with a comma and the last does not, so the
		    // array stays valid JSON.
		    for(int i=0; i < iCount; ++i)
		    {
			    json += "\t\t";
			    json += PlayerPrefs.GetString("COCOLOG_" + i);

			    if(i == iCount-1)
				    json += "\n";
			    else
				    json += ",\n";
		    }
        	
		    json += "\t]\n}";
    		
		    if(_debugMode)
				Debug.Log(json);
    		
		    // The batch is saved before the queue keys are deleted, so its events survive if the
		    // send fails.
		    PlayerPrefs.SetString("COCOLOG_SENDING", json);

		    string encryptedData = _aesCipher.Encrypt(json);
            byte[] bytes = Encoding.UTF8.GetBytes(encryptedData);
            _www = new WWW2(_cologServerAddress + _protocolVersion, bytes);
		    if(_debugMode)
			    Debug.Log("COLOG 전송을 시작습니다.");

		    for(int i=0; i < iCount; ++i)
		    {
			    string key = "COCOLOG_" + i;
			    if(PlayerPrefs.HasKey(key))
				    PlayerPrefs.DeleteKey(key);
		    }
        	
		    // Resetting the count makes PushEvent start again at COCOLOG_0.
		    PlayerPrefs.SetInt("COCOLOG_COUNT", 0);
        }
	}
	
	private long PushEvent(string eventName, Dictionary<string, string> parameters)
	{
		// TICKS is DateTime.UtcNow.Ticks, which counts 100-nanosecond intervals.
		long ticks = DateTime.UtcNow.Ticks;
		
		Dictionary<string, string> logParams = new Dictionary<string, string>();
		logParams.Add("EVENT", eventName);
		logParams.Add("TICKS", ticks.ToString());
		
		// A caller parameter named EVENT or TICKS makes Add throw.
		foreach(KeyValuePair<string, string> kv in parameters)
			logParams.Add(kv.Key, kv.Value);
		
		string json = logParams.toJson();
		
		if(_debugMode)
			Debug.Log("PushEvent json=[" + json + "]");
		
		int iCount = PlayerPrefs.GetInt("COCOLOG_COUNT", 0);
		// Past the limit the event is dropped, but its ticks are still returned, so timed events
		// keep working.
		if(iCount < _eventLimitCount)
		{
			PlayerPrefs.SetString("COCOLOG_" + iCount, json);
			PlayerPrefs.SetInt("COCOLOG_COUNT", iCount + 1);
		}
		else
		{
			if(_debugMode)
				Debug.Log("COLOG 쌓여있는 로그가 너무 많습니다. 무시되었습니다.");
		}
		
		return ticks;
	}
}
