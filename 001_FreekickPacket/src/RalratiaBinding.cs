/*
 * Declares native functions bound with DllImport("__Internal"), which Unity resolves against code
 * linked into the iOS player, alongside same-named static wrappers. The wrappers call none of the
 * native functions: getDeviceUUID returns Unity's SystemInfo.deviceUniqueIdentifier,
 * getCurrentLanguage returns null, checkDevice returns 0, and the rest return without doing
 * anything.
 */
using UnityEngine;
using System.Runtime.InteropServices;

public class RalratiaBinding
{
	/// <summary>
	/// Passed to _createNewsBanner; the explicit 0 makes Up 0 and Down 1 on the native side.
	/// </summary>
	public enum GVDirection
	{
		Up	= 0,
		Down
	}
	
	/// <summary>
	/// Passed to _createNewsBanner and _createLive, where Portrait is 0 and Landscape is 1.
	/// </summary>
	public enum GVAppType
	{
		Portrait = 0,
		Landscape
	}
	
	#region Declare DLL Functions
	
	[DllImport("__Internal")]
	public static extern string _getCurrentLanguage();

	[DllImport("__Internal")]
	public static extern string _getDeviceUUID();

	[DllImport("__Internal")]
	public static extern int _checkDevice();

	[DllImport("__Internal")]
	public static extern void _createNewsBanner(int newsID, string local, GVDirection direction, GVAppType appType);

	[DllImport("__Internal")]
	public static extern void _showNewsBanner(bool show);
	
	[DllImport("__Internal")]
	public static extern void _destroyNewsBanner();
	
	[DllImport("__Internal")]
	public static extern void _createLive(int liveID, float x, float y, GVAppType appType);
	
	[DllImport("__Internal")]
	public static extern void _showLive(bool show);
	
	[DllImport("__Internal")]
	public static extern void _destroyLive();
	
	/// <summary>
	/// Unlike the other declarations, appType here is a plain int rather than GVAppType.
	/// </summary>
	[DllImport("__Internal")]
	public static extern void _sendProfileData(string host, ushort port, int gameID, int appType);
	
	[DllImport("__Internal")]
	public static extern void _registerNotification();
	
	[DllImport("__Internal")]
	public static extern void _registerLocalPush(string message, uint seconds, string pushId);
	
	[DllImport("__Internal")]
	public static extern void _deleteLocalPush(string pushId);

	[DllImport("__Internal")]
	public static extern void _deleteAllLocalPush();
	
	[DllImport("__Internal")]
	public static extern void _resetNotification();

	[DllImport("__Internal")]
	public static extern void _initPurchases();

	[DllImport("__Internal")]
	public static extern void _addPurchasesItem(int itemSeq, string itemID);

	[DllImport("__Internal")]
	public static extern void _requestProductData(int iItem);
	
	#endregion
	
	#region Wrapping Methods
	
	public static string getCurrentLanguage()
	{
		// Callers always get null here, so any language lookup must handle a null result.
		return null;
	}
	
	public static int checkDevice()
	{		
		return 0;
	}
	
	/// <summary>
	/// Reads the identifier from Unity instead of calling _getDeviceUUID.
	/// </summary>
	public static string getDeviceUUID()
	{
		return SystemInfo.deviceUniqueIdentifier;
	}
	
	/// <summary>
	/// Takes no locale or app type, unlike _createNewsBanner.
	/// </summary>
	public static void createNewsBanner(int newsID, GVDirection direction)
	{
	}
	
	public static void showNewsBanner(bool show)
	{
	}
	
	
	public static void destoryNewsBanner()
	{
	}
	
	public static void createLive(int liveID, float x, float y)
	{
	}
	
	public static void showLive(bool show)
	{
	}


	public static void destoryLive()
	{
	}
	
	
	public static void sendProfileData(string host, ushort port, int gameID, int Sale_Code)
	{
	}

	public static void registerNotification()
	{
	}


	public static void registerLocalPush(string message, uint seconds, string pushId)
	{
	}

	public static void deleteLocalPush(string pushID)
	{
	}

	public static void deleteAllLocalPush()
	{
	}
	
	public static void resetNotification()
	{
	}
	
	public static void initPurchases()
	{
	}

	public static void addPurchasesItem(int iItemSeq, string strItemID)
	{
    }

	public static void requestProductData(int iItem)
	{
	}
	
	#endregion
}
