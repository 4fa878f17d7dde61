/*
 * Forwards calls from Unity to methods of the current Android activity through JNI, covering
 * banners, the Ralratia Live features, the offerwall, store purchase dialogs, device identifiers,
 * a push-permission flag and local notifications. The static constructor reads
 * Application.platform once. Every method compares against that value and, off Android, returns at
 * once with a default: nothing, false, 0, null, or a fixed string for the phone number. On Android
 * each call looks up UnityPlayer.currentActivity, calls a Java method by name, and releases both
 * JNI references through using.
 */
using UnityEngine;

/// <summary>
/// All members are static; instances carry no state.
/// </summary>
public class RalratiaADBinding 
{
	/// <summary>
	/// Numbered error codes from 1999 up, with gaps at 2004, 2006 and 2007.
	/// </summary>
	public const int HND_ERR_INIT = 1999;
	public const int HND_ERR_AUTH = 2000;
	public const int HND_ERR_ITEMINFO = 2001;
	public const int HND_ERR_ITEMQUERY = 2002;
	public const int HND_ERR_ITEMPURCHASE = 2003;
	public const int HND_ERR_DATA = 2005;
	public const int HND_ERR_NORMALTIMEOUT = 2008;
	
	// Common IAP(Multistore) callback
	public const int IAP_ACK_OK = 0x01;
	/// <summary>
	/// Bit values 0x01 and 0x02, so they can be combined without overlapping.
	/// </summary>
	public const int IAP_SAVE = 0x02;

	/// <summary>
	/// Cached by the static constructor, so each wrapper tests a field instead of querying
	/// Application.platform on every call.
	/// </summary>
	private static RuntimePlatform _platform;

	// for Gift
	public const int LIVE_EVENT_LOGIN_START = 0x00;			//로그인 시작될때
	/// <summary>
	/// Progress codes: login in 0x00..0x01, phone book in 0x10..0x20, activity view in
	/// 0x0100..0x0101.
	/// </summary>
	public const int LIVE_EVENT_LOGIN_SUCCESS = 0x01;		// 로그인 성공
	public const int LIVE_PHONEBOOK_PROCESS_START = 0x10;	// 전화번호부를 수집하기 전에 호출됩니다.
	public const int LIVE_PHONEBOOK_PROCESS_SUCCESS = 0x11;	// 전화번호부 수집이 끝나고 업로드 시작하기 전에 호출됩니다.
	public const int LIVE_PHONEBOOK_PROCESS_END = 0x20;		// 전화번호부 업로드가 최종 끝났을 때, 호출됩니다.
	public const int LIVE_ACTIVITY_START = 0x0100;			// Ralratia Live ActivityView를 시작할 때, 호출됩니다.
	public const int LIVE_ACTIVITY_END = 0x0101;			// Ralratia Live ActivityView를 종료할 때, 호출됩니다
	
	/// <summary>
	/// Failure codes are the negatives of the matching progress ranges, with -0x1111 set apart for
	/// the server case.
	/// </summary>
	public const int LIVE_EVENT_LOGIN_FAIL = -0x01;	// 로그인 실패시
	public const int LIVE_EVENT_LOGIN_CANCEL = -0x02;	// 로그인 취소시
	public const int LIVE_PHONEBOOK_PROCESS_FAIL = -0x10;	// 전화번호부 수집 실패시, 호출됩니다.
	
	public const int LIVE_SERVER_UNAVAILABLE = -0x1111;	// Ralratia Live 서버 연동 실패시 호출됩니다. SDK Log에 상세 에러코드과 정보가 표시됩니다.


	public RalratiaADBinding()
	{ }
	
	/// <summary>
	/// Runs once before the first use of any static member, so _platform is set before any wrapper
	/// checks it.
	/// </summary>
	static RalratiaADBinding()
	{
		_platform = Application.platform;
	}

	// 상단 배너
	public static void showNewsBanner(bool show)
	{
		// Editor and non-Android builds skip the JNI call, which needs an Android runtime.
		if (_platform != RuntimePlatform.Android)
			return;
		
		// Both objects wrap JNI references; using releases them when the call returns, so a fresh
		// lookup happens on every call.
		using(AndroidJavaClass player = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
		{
			using(AndroidJavaObject activity = player.GetStatic<AndroidJavaObject>("currentActivity"))
			{
				// One bool picks between two separate Java methods rather than passing the flag
				// through.
				if (show == true)
					activity.Call("showNewsBanner");
				else
					activity.Call("hideNewsBanner");							
			}
		}
	}
	
	public static void showRalratiaLive(bool bShow)
	{
		if (_platform != RuntimePlatform.Android)
			return;
		
		using(AndroidJavaClass player = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
		{
			using(AndroidJavaObject activity = player.GetStatic<AndroidJavaObject>("currentActivity"))
			{
				if(bShow == true)
					activity.Call("showRalratiaLive");
				else
					activity.Call("hideRalratiaLive");
			}
		}
	}

	public static void requestRalratiaGift(GameObject listener)
	{
		if (_platform != RuntimePlatform.Android)
			return;

		using(AndroidJavaClass player = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
		{
			using(AndroidJavaObject activity = player.GetStatic<AndroidJavaObject>("currentActivity"))
			{
				// Only the GameObject's name crosses to Java; a null listener throws
				// NullReferenceException here, before any Java call.
				activity.Call("requestRalratiaGift", listener.name);
			}
		}	
	}

	// 오퍼월
	public static bool getOfferwallEnabled ()
	{
		// Off Android the offerwall is reported as disabled.
		if (_platform != RuntimePlatform.Android)
			return false;
		
		using(AndroidJavaClass player = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
		{
			using(AndroidJavaObject activity = player.GetStatic<AndroidJavaObject>("currentActivity"))
			{
				// Call<bool> converts the Java boolean result to a C# bool.
				return activity.Call<bool>("GetOfferwallEnabled");
			}
		}	
	}
	
	public static string CPIValueToEncodeBase64 (string strValue)
	{
		// The Base64 work is done on the Java side; off Android callers receive null, not an
		// encoded string.
		if (_platform != RuntimePlatform.Android)
			return null;
		
		using(AndroidJavaClass player = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
		{
			using(AndroidJavaObject activity = player.GetStatic<AndroidJavaObject>("currentActivity"))
			{
				return activity.Call<string>("CPIValueToEncodeBase64", strValue);
			}
		}	
	}
	
	public static string CPIValueToDecodeBase64 (string strValue)
	{
		if (_platform != RuntimePlatform.Android)
			return null;
		
		using(AndroidJavaClass player = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
		{
			using(AndroidJavaObject activity = player.GetStatic<AndroidJavaObject>("currentActivity"))
			{
				// Decoding also happens in Java, with the same null result off Android.
				return activity.Call<string>("CPIValueToDecodeBase64", strValue);
			}
		}	
	}


	// T스토어 결제
	public static void PopPurchaseTStore (GameObject listener, string payCode )
	{
		if (_platform != RuntimePlatform.Android)
			return;

		using(AndroidJavaClass player = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
		{
			using(AndroidJavaObject activity = player.GetStatic<AndroidJavaObject>("currentActivity"))
			{
				// Each store variant calls a differently named activity method with the same two
				// arguments: listener name and pay code.
				activity.Call("PopPurchaseTStore", listener.name, payCode);
			}
		}	
	}

	public static void PopPurchaseGoogleStore (GameObject listener, string payCode )
	{
		if (_platform != RuntimePlatform.Android)
			return;

		using(AndroidJavaClass player = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
		{
			using(AndroidJavaObject activity = player.GetStatic<AndroidJavaObject>("currentActivity"))
			{
				// The Java method name here is popPurchaseDlg, not a name matching this wrapper.
				activity.Call("popPurchaseDlg", listener.name, payCode);
			}
		}	
	}

	public static void PopPurchaseKTStore (GameObject listener, string payCode )
	{
		if (_platform != RuntimePlatform.Android)
			return;

		using(AndroidJavaClass player = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
		{
			using(AndroidJavaObject activity = player.GetStatic<AndroidJavaObject>("currentActivity"))
			{
				activity.Call("popPurchaseKT", listener.name, payCode);
			}
		}	
	}
	
	public static void PopPurchaseLGUStore (GameObject listener, string payCode)
	{
		if (_platform != RuntimePlatform.Android)
			return;

		using(AndroidJavaClass player = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
		{
			using(AndroidJavaObject activity = player.GetStatic<AndroidJavaObject>("currentActivity"))
			{
				activity.Call("popPurchaseLGU", listener.name, payCode);
			}
		}	
	}

	public static string getPhoneNumber()
	{
		// Off Android this getter returns a fixed eleven-digit string rather than null, unlike the
		// other identifier getters.
		if (_platform != RuntimePlatform.Android)
			return "01012345678";
		
		using(AndroidJavaClass player = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
		{
			using(AndroidJavaObject activity = player.GetStatic<AndroidJavaObject>("currentActivity"))
			{
				return activity.Call<string>("getPhoneNumber");
			}
		}		
	}

	public static string getAndroidID()
	{
		// The identifier getters from here down return null off Android.
		if (_platform != RuntimePlatform.Android)
			return null;
		
		using(AndroidJavaClass player = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
		{
			using(AndroidJavaObject activity = player.GetStatic<AndroidJavaObject>("currentActivity"))
			{
				return activity.Call<string>("getAndroidID");
			}
		}
	}
	
	public static string getDeviceID()
	{
		if (_platform != RuntimePlatform.Android)
			return null;
		
		using(AndroidJavaClass player = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
		{
			using(AndroidJavaObject activity = player.GetStatic<AndroidJavaObject>("currentActivity"))
			{
				return activity.Call<string>("getDeviceID");
			}
		}	
	}

	public static string getMacAddress()
	{
		if (_platform != RuntimePlatform.Android)
			return null;
		
		using(AndroidJavaClass player = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
		{
			using(AndroidJavaObject activity = player.GetStatic<AndroidJavaObject>("currentActivity"))
			{
				return activity.Call<string>("getMacAddress");
			}
		}	
	}

	public static string getLanguage()
	{
		if (_platform != RuntimePlatform.Android)
			return null;
		
		using(AndroidJavaClass player = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
		{
			using(AndroidJavaObject activity = player.GetStatic<AndroidJavaObject>("currentActivity"))
			{
				return activity.Call<string>("getLanguage");
			}
		}	
	}
	
	public static bool isUserAcceptC2dm()
	{
		if (_platform != RuntimePlatform.Android)
			return false;
		
		using(AndroidJavaClass player = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
		{
			using(AndroidJavaObject activity = player.GetStatic<AndroidJavaObject>("currentActivity"))
			{
				// Off Android the flag reads as false and setUserAcceptC2dm does nothing, so the
				// two never disagree there.
				return activity.Call<bool>("isUserAcceptC2dm");
			}
		}	
	}
	
	public static void setUserAcceptC2dm(bool isAccept)
	{
		if (_platform != RuntimePlatform.Android)
			return;
		
		using(AndroidJavaClass player = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
		{
			using(AndroidJavaObject activity = player.GetStatic<AndroidJavaObject>("currentActivity"))
			{
				activity.Call("setUserAcceptC2dm", isAccept);
			}
		}	
		
	}

	public static byte[] getRalratiaLiveID()
	{
		if (_platform != RuntimePlatform.Android)
			return null;
		
		using(AndroidJavaClass player = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
		{
			using(AndroidJavaObject activity = player.GetStatic<AndroidJavaObject>("currentActivity"))
			{
				// Call<byte[]> converts the returned Java byte array to a C# array.
				return activity.Call<byte[]>("getRalratiaLiveID");
			}
		}
	}
	
	public static byte[] getRalratiaLivePW()
	{
		if (_platform != RuntimePlatform.Android)
			return null;
		
		using(AndroidJavaClass player = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
		{
			using(AndroidJavaObject activity = player.GetStatic<AndroidJavaObject>("currentActivity"))
			{
				return activity.Call<byte[]>("getRalratiaLivePW");
			}
		}	
	}

	// 0-logout, 1-login(no accept), 2-login
	public static int isRalratiaLiveLogined()
	{
		// Off Android this reports 0, the logged-out value in the comment above.
		if (_platform != RuntimePlatform.Android)
			return 0;
		
		using(AndroidJavaClass player = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
		{
			using(AndroidJavaObject activity = player.GetStatic<AndroidJavaObject>("currentActivity"))
			{
				return activity.Call<int>("isRalratiaLiveLogined");
			}
		}		
	}
	
	public static void requestRalratiaLiveLogin(GameObject listener)
	{
		if (_platform != RuntimePlatform.Android)
			return;
		
		using(AndroidJavaClass player = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
		{
			using(AndroidJavaObject activity = player.GetStatic<AndroidJavaObject>("currentActivity"))
			{
				// As with the gift request, only the listener's name is passed.
				activity.Call("requestRalratiaLiveLogin", listener.name);
			}
		}		
	}
	
	public static void requestRalratiaLiveOpen(GameObject listener)
	{
		if (_platform != RuntimePlatform.Android)
			return;
		
		using(AndroidJavaClass player = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
		{
			using(AndroidJavaObject activity = player.GetStatic<AndroidJavaObject>("currentActivity"))
			{
				// No argument is passed to Java here, unlike requestRalratiaLiveLogin.
				activity.Call("requestRalratiaLiveOpen");
			}
		}	
	}

	public static void GameExit()
	{
		if (_platform != RuntimePlatform.Android)
			return;

		using(AndroidJavaClass player = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
		{
			using(AndroidJavaObject activity = player.GetStatic<AndroidJavaObject>("currentActivity"))
			{
				// The exit itself is left to the Java method; off Android the call does nothing.
				activity.Call("GameExit");
			}
		}	
	}

	// 오퍼월 버튼 표시 토글
	public static void showOfferButton (bool bShow)
	{
		if (_platform != RuntimePlatform.Android)
			return;
		
		using(AndroidJavaClass player = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
		{
			using(AndroidJavaObject activity = player.GetStatic<AndroidJavaObject>("currentActivity"))
			{
				// Shows or hides the offerwall button through two separate Java methods.
				if(bShow == true)
					activity.Call("showOfferButton");
				else
					activity.Call("hideOfferButton");
			}
		}	
	}

	public static void ShowOfferScreen ()
	{
		if (_platform != RuntimePlatform.Android)
			return;
		
		using(AndroidJavaClass player = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
		{
			using(AndroidJavaObject activity = player.GetStatic<AndroidJavaObject>("currentActivity"))
			{
				activity.Call("ShowOfferScreen");
			}
		}	
	}

	// 로컬 푸시
	public static void setLocalPushNotification(int iPushID, string strTitle, string strSender, string strMessage, string strCallBackURL, int iSeconds)
	{
		if (_platform != RuntimePlatform.Android)
			return;
		
		using(AndroidJavaClass player = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
		{
			using(AndroidJavaObject activity = player.GetStatic<AndroidJavaObject>("currentActivity"))
			{
				// The six arguments go to Java in this order; iSeconds is passed as a plain int.
				activity.Call("setLocalPushNotification", iPushID, strTitle, strSender, strMessage, strCallBackURL, iSeconds);
			}
		}		
	}
	
	public static void cancelLocalPushNotification(int iPushID)
	{
		if (_platform != RuntimePlatform.Android)
			return;
		
		using(AndroidJavaClass player = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
		{
			using(AndroidJavaObject activity = player.GetStatic<AndroidJavaObject>("currentActivity"))
			{
				// The same iPushID used when scheduling identifies the notification to cancel.
				activity.Call("cancelLocalPushNotification", iPushID);
			}
		}		
	}
}
