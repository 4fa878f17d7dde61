using UnityEngine;

/// <summary>
/// The player's settings from the option screen, kept across runs. Sound and vibration are
/// stored in PlayerPrefs and default to on; the notification choice is SaveData's
/// NotificationEnable, which also tells the server.
/// </summary>
public class Option
{
	public static readonly Option instance = new Option();

	public bool soundON
	{
		get { return PlayerPrefs.GetInt( SaveData.version + "OptionSound", 1 ) != 0; }
		set { PlayerPrefs.SetInt( SaveData.version + "OptionSound", value ? 1 : 0 ); }
	}

	public bool vibrationON
	{
		get { return PlayerPrefs.GetInt( SaveData.version + "OptionVibration", 1 ) != 0; }
		set { PlayerPrefs.SetInt( SaveData.version + "OptionVibration", value ? 1 : 0 ); }
	}

	public bool notificationON
	{
		get { return SaveData.GetNotificationEnable(); }
		set { SaveData.SetNotificationEnable( value ); }
	}
}
