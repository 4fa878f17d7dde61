/*
 * Drives login against the matching server. Begin sends the login request at once if the socket is
 * connected, or else connects and waits. A successful connection continues straight away.
 * OnEndAuthenticated instead delays the same continuation by one second, which Update polls
 * through _authTime. The continuation may send the user to country selection or to the join phase
 * before any login is sent. Connection failures retry up to TRY_REQ_COUNT times. The login reply
 * stores the session key and server address, and on success starts the connect phase.
 */
using System;
using UnityEngine;

//====================================================================================================
//	LoginPhase.
//====================================================================================================
[System.Serializable]
public class LoginPhase : Phase
{
	public const short TRY_REQ_COUNT = 5;
	/// <summary>
	/// Counts reconnect attempts made from OnConnectFailed.
	/// </summary>
	protected short _tryRequestCount = 0;
    /// <summary>
    /// A negative value means no deferred authentication step is pending. Otherwise it holds the
    /// realtime moment at which Update runs ContinueAfterAuthentication.
    /// </summary>
    protected float _authTime = -1.0f;
	
	public override void	Begin()
	{
		NetEventHandler h = NetEventHandler.instance;
        if (h.loginSocket.Connected) {
            SendLogin();
        } else {
		    h.BeginPopup(null, null, StringTable._instance.GetItem(StringTable.StringId.POP_RequestLogin_Title), StringTable._instance.GetItem(StringTable.StringId.POP_RequestLogin_Message));
            h.loginSocket.Connect(h._matchingServerIP, h._matchingServerPort);
        }
	}
	
	public override void	Update()
	{
		// For example, if OnEndAuthenticated runs at realtime 12.3, _authTime becomes 13.3. The
		// first frame at or after 13.3 continues the login. The continuation sets _authTime back
		// to -1, so it runs only once.
		if(_authTime > 0 && Time.realtimeSinceStartup >= _authTime) {
			ContinueAfterAuthentication();
		}
	}

	public void		ServerInfo_Received(FreekickPacket.ServerInfo packet)
	{
	}
	
	public void OnConnected()
    {
        Debug.Log("NetEventHandler - Connection Succeeded");
		// The continuation checks the country and the saved ID before anything is sent.
		ContinueAfterAuthentication();
    }

	public void OnEndAuthenticated()
    {
        _authTime = Time.realtimeSinceStartup + 1.0f; 
    }

    public void ContinueAfterAuthentication()
    {
		// Clears the pending deadline first, so Update does not call this again, even when the
		// phase check below returns early.
		_authTime = -1.0f;
		NetEventHandler h = NetEventHandler.instance;
		
		if ( h.curPhase != this )
			return;
		
		string ctrText = SaveData.GetCountry();
		// An empty saved country takes priority over everything else, so country selection comes
		// before joining or logging in.
		if(ctrText.Length == 0)
		{
			h.BeginSelectCountryPhase();
			return;
		}
		
		// The ID slot is the same one JoinPhase writes to, picked the same way by ranking mode.
		string idText = h.rankingMode ? SaveData.GetRankingID() : SaveData.GetID();
		if(idText == String.Empty)
		{			
			h.BeginPhase(h._joinPhase);
			Debug.Log("LoginPhase::ContinueAfterAuthentication");
		}
		else 
		{
            SendLogin();
		}
	}

    /// <summary>
    /// Shows a waiting popup and sends the saved ID, the password and the protocol version. Server
    /// type 3 with the ranking index from settings is used in ranking mode. Otherwise server type 2
    /// is used with the matching server ID.
    /// </summary>
    protected void SendLogin()
    {
        NetEventHandler h = NetEventHandler.instance;
        h.BeginPopup(null, null, StringTable._instance.GetItem(StringTable.StringId.POP_RequestLogin_Title), StringTable._instance.GetItem(StringTable.StringId.POP_RequestLogin_Message));
        
	    string idText = h.rankingMode ? SaveData.GetRankingID() : SaveData.GetID();
		FreekickPacket.RequestLoginUser r = new FreekickPacket.RequestLoginUser();
		r._id = idText;
		r._pass = SaveData.GetPassword();
		r._pv = Setting.instance.GetIntValue("/setting/build/version/protocol");
		if(h.rankingMode) {
			r._server_identity._server_type = 3;
			r._server_identity._server_index = Setting.instance.GetIntValue("/setting/game/ranking_index");
			
		} else {
			r._server_identity._server_type = 2;
			r._server_identity._server_index = h._matchingServerID;
		}	
		
		h.loginSocket.Send(r);
        Debug.Log("ID:" + r._id);
    }
	
	protected void SendCostumeInfo()
	{
		NetEventHandler h = NetEventHandler.instance;
		FreekickPacket.UpdateCostume s = new FreekickPacket.UpdateCostume();
		FreekickPacket.CostumeInfo buf = s._costume;
        buf._face	= (short)SaveData.GetWearedItemID(SaveData.GetGender(), (int)ShopItemInfo.ItemType.FACE);
        buf._hair	= (short)SaveData.GetWearedItemID(SaveData.GetGender(), (int)ShopItemInfo.ItemType.HAIR);
        buf._skin	= (short)SaveData.GetWearedItemID(SaveData.GetGender(), (int)ShopItemInfo.ItemType.SKIN);
        buf._jersey	= (short)SaveData.GetWearedItemID(SaveData.GetGender(), (int)ShopItemInfo.ItemType.SHIRT);
        buf._pants	= (short)SaveData.GetWearedItemID(SaveData.GetGender(), (int)ShopItemInfo.ItemType.PANTS);
        buf._shoes	= (short)SaveData.GetWearedItemID(SaveData.GetGender(), (int)ShopItemInfo.ItemType.SHOES);
        buf._glove	= (short)SaveData.GetWearedItemID(SaveData.GetGender(), (int)ShopItemInfo.ItemType.GLOVES);
        buf._expression = (short)SaveData.GetWearedItemID(SaveData.GetGender(), (int)ShopItemInfo.ItemType.EXPRESSION);
        buf._acc	= (short)SaveData.GetWearedItemID(SaveData.GetGender(), (int)ShopItemInfo.ItemType.ACC);

		h.loginSocket.Send(s);
	}
	
	public void OnConnectFailed(System.Exception e)
    {
        Debug.Log("NetEventHandler - Connection Failed!! - " + e.ToString());
		// Each failure while the count is from 0 to 4 increments it and reconnects, which allows
		// five retries. Once the count reaches 5, the next failure shows the failure popup
		// instead.
		if ( LoginPhase.TRY_REQ_COUNT > _tryRequestCount )
		{
			++_tryRequestCount;
			NetEventHandler h = NetEventHandler.instance;
			h.loginSocket.Connect(h._matchingServerIP, h._matchingServerPort);
		}
		else
		{
			NetEventHandler h = NetEventHandler.instance;
			h.BeginPopup(h.ReturnToBase, null, StringTable._instance.GetItem(StringTable.StringId.POP_ReplyLoginFailed_Title), StringTable._instance.GetItem(StringTable.StringId.POP_ReplyLoginFailed_Message));
		}
    }

	public void		ReplyLoginUser_Received(FreekickPacket.ReplyLoginUser data)
	{
		NetEventHandler h = NetEventHandler.instance;
		if ( h.curPhase != this )
			return;
		
		// The session key and server address are stored before the result is checked, so they are
		// overwritten even when login fails.
		h._session_key = data._session_key;
		h._server_addr = data._server_addr;
        Debug.Log("[SessionKey]: received");
        Debug.Log("[Addr] ip: " + data._server_addr._ip);
        Debug.Log("[Addr] port: " + data._server_addr._port);
        Debug.Log("[Result] value: " + data._result);
		if ( data._result == (int)FreekickPacket.LoginUserResult.LOGINUSERRESULT_SUCCESS )
		{
			Debug.Log("LoginPhase-LOGINUSERRESULT_SUCCESS");
			// The connect phase uses the session key and address stored above.
			h.BeginPhase(h._connectPhase);
		}
		else if ( data._result == (int)FreekickPacket.LoginUserResult.LOGINUSERRESULT_NO_ID )
		{
			// A missing ID leads to a popup whose callback begins the join phase, so the user can
			// create an account.
			h.BeginPopup(h.BeginJoinPhase, null, StringTable._instance.GetItem(StringTable.StringId.POP_ReplyLoginFailed_NoId_Title), StringTable._instance.GetItem(StringTable.StringId.POP_ReplyLoginFailed_NoId_Message));
		}
		else if ( data._result == (int)FreekickPacket.LoginUserResult.LOGINUSERRESULT_INVALID_ID_PASSWORD )
		{
			// A wrong ID or password offers two callbacks: begin the join phase or return to base.
			h.BeginPopup(h.BeginJoinPhase, h.ReturnToBase, StringTable._instance.GetItem(StringTable.StringId.POP_ReplyLoginFailed_InvalidIdPassword_Title), StringTable._instance.GetItem(StringTable.StringId.POP_ReplyLoginFailed_InvalidIdPassword_Message));
		}
		else if ( data._result == (int)FreekickPacket.LoginUserResult.LOGINUSERRESULT_INVALID_VERSION )
		{
			h.BeginPopup(h.ReturnToBase, null,	StringTable._instance.GetItem(StringTable.StringId.POP_ReplyLoginFailed_InvalidVersion_Title), StringTable._instance.GetItem(StringTable.StringId.POP_ReplyLoginFailed_InvalidVersion_Message));
		}
		else if ( data._result == (int)FreekickPacket.LoginUserResult.LOGINUSERRESULT_ALREADY_LOGINED )
		{
			h.BeginPopup(h.ReturnToBase, null, StringTable._instance.GetItem(StringTable.StringId.POP_ReplyLoginFailed_AlreadyLogined_Title), StringTable._instance.GetItem(StringTable.StringId.POP_ReplyLoginFailed_AlreadyLogined_Message));
		}
		else if ( data._result == (int)FreekickPacket.LoginUserResult.LOGINUSERRESULT_BLOCKED_DEVICE )
		{
			h.BeginPopup(h.ReturnToBase, null, StringTable._instance.GetItem(StringTable.StringId.POP_ReplyLoginFailed_BlockedDevice_Title), StringTable._instance.GetItem(StringTable.StringId.POP_ReplyLoginFailed_BlockedDevice_Message));
		}
		else if ( data._result == (int)FreekickPacket.LoginUserResult.LOGINUSERRESULT_INTERNAL_ERROR )
		{
			h.BeginPopup(h.ReturnToBase, null, StringTable._instance.GetItem(StringTable.StringId.POP_ReplyLoginFailed_InternalError_Title), StringTable._instance.GetItem(StringTable.StringId.POP_ReplyLoginFailed_InternalError_Message));
		}
		else
		{
			// Any result code not handled above is logged with its number for diagnosis.
			h.BeginPopup(h.ReturnToBase, null, StringTable._instance.GetItem(StringTable.StringId.POP_ReplyLoginFailed_UnknownError_Title), 	StringTable._instance.GetItem(StringTable.StringId.POP_ReplyLoginFailed_UnknownError_Message));
			Debug.Log("ReplyLoginUser_Received : Unknown Error - " + data._result);
		}
	}
	
	public override bool	isOnlinePhase()
	{		
		return false;
	}
}
