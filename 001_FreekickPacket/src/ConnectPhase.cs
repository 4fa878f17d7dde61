/*
 * Logs the user in to the game server. It opens the socket if needed, sends the session key and,
 * on a successful reply, sends the worn costume and moves to the ranking or matchup phase.
 * Connection results arrive through OnConnected and OnConnectFailed, and the login reply arrives
 * through ReplyConnectUser_Received, which ignores it once another phase is current.
 * OnEndAuthenticated arms a one-second timer that Update checks each frame and that resends the
 * connect request through ContinueAfterAuthentication.
 */
using CalviLor;
using UnityEngine;

[System.Serializable]
public class ConnectPhase : Phase
{
	/// <summary>
	/// Real-time moment at which to resend the connect request; -1, or any value not above 0, means
	/// nothing is scheduled.
	/// </summary>
	protected float _authTime = -1.0f;
	
    public override void Begin()
    {
        NetEventHandler network = NetEventHandler.instance;
        // When already connected the request goes out at once; otherwise it waits for OnConnected
        // after the socket connects.
        if (!network.socket.Connected)
        {
            network.BeginPopup(null, null, StringTable._instance.GetItem(StringTable.StringId.POP_RequestLogin_Title), StringTable._instance.GetItem(StringTable.StringId.POP_RequestLogin_Message));
			Debug.Log("ConnectPhase- ip : " + network._server_addr._ip.ToString() + " port : " + network._server_addr._port); 
            network.socket.Connect(network._server_addr._ip, network._server_addr._port);
		}
		else
		SendConnect();
		
		Debug.Log("ConnectPhase-Begin");
    }
	
	public override void Update()
	{
		// Time.realtimeSinceStartup ignores time scale, so the delay holds even when game time is
		// paused. It fires once because ContinueAfterAuthentication resets the time first.
		if(_authTime > 0.0f && Time.realtimeSinceStartup >= _authTime)
		ContinueAfterAuthentication();
	}


    public void OnConnected()
    {
        Debug.Log("NetEventHandler - Connection Succeeded");
        SendConnect();
    }
	
	public void OnEndAuthenticated()
	{
		// Example: a call at 12.3 seconds of real time resends the request on the first Update at
		// or after 13.3.
		_authTime = Time.realtimeSinceStartup + 1.0f;
	}
	public void ContinueAfterAuthentication()
	{
		// Cleared before the phase check so the timer cannot fire again even after this phase is
		// no longer current.
		_authTime = -1.0f;
		
        NetEventHandler network = NetEventHandler.instance;
		if(this != network.curPhase)
		return ;
		
        SendConnect();
	}
	
    protected void SendConnect()
    {
        NetEventHandler network = NetEventHandler.instance;
        // The wait popup is shown here too, so it is up whichever path led to sending.
        network.BeginPopup(null, null, StringTable._instance.GetItem(StringTable.StringId.POP_RequestLogin_Title), StringTable._instance.GetItem(StringTable.StringId.POP_RequestLogin_Message));

        string id = SaveData.GetID();
		
        // The request is built from the network handler's shared session key, passed by reference.
        FreekickPacket.RequestConnectUser packet = new FreekickPacket.RequestConnectUser(ref network._session_key);
        network.socket.Send(packet);
        Debug.Log("SendConnect - [SessionKey] sent");
    }

	
	protected void SendCostumeInfo()
	{
        NetEventHandler network = NetEventHandler.instance;

		FreekickPacket.UpdateCostume packet = new FreekickPacket.UpdateCostume();
		// Fills the packet's costume info in place (CostumeInfo is a class).
		FreekickPacket.CostumeInfo info = packet._costume;
		// Each worn item ID is looked up for the saved gender and narrowed to short for the
		// packet.
		info._face = (short)SaveData.GetWearedItemID(SaveData.GetGender(), (int)ShopItemInfo.ItemType.FACE);
		info._hair= (short)SaveData.GetWearedItemID(SaveData.GetGender(), (int)ShopItemInfo.ItemType.HAIR);
		info._skin= (short)SaveData.GetWearedItemID(SaveData.GetGender(), (int)ShopItemInfo.ItemType.SKIN);
		info._jersey= (short)SaveData.GetWearedItemID(SaveData.GetGender(), (int)ShopItemInfo.ItemType.SHIRT);
		info._pants= (short)SaveData.GetWearedItemID(SaveData.GetGender(), (int)ShopItemInfo.ItemType.PANTS);
		info._shoes= (short)SaveData.GetWearedItemID(SaveData.GetGender(), (int)ShopItemInfo.ItemType.SHOES);
		info._glove= (short)SaveData.GetWearedItemID(SaveData.GetGender(), (int)ShopItemInfo.ItemType.GLOVES);
		info._expression= (short)SaveData.GetWearedItemID(SaveData.GetGender(), (int)ShopItemInfo.ItemType.EXPRESSION);
		info._acc= (short)SaveData.GetWearedItemID(SaveData.GetGender(), (int)ShopItemInfo.ItemType.ACC);

		network.socket.Send(packet);
	}

    public void OnConnectFailed(System.Exception e)
    {
        Debug.Log("NetEventHandler - Connection Failed!! - " + e.ToString());
        NetEventHandler network = NetEventHandler.instance;
        // After a failed connect, closing the popup returns to base.
        network.BeginPopup(network.ReturnToBase, null, StringTable._instance.GetItem(StringTable.StringId.POP_ReplyLoginFailed_Title), StringTable._instance.GetItem(StringTable.StringId.POP_ReplyLoginFailed_Message));
    }

    public void ReplyConnectUser_Received(FreekickPacket.ReplyConnectUser data)
    {
		
        NetEventHandler network = NetEventHandler.instance;
        // Replies that arrive after the user has left this phase are dropped.
        if (this != network.curPhase)
            return;

		Debug.Log("ConnectPhase-ReplyConnectUser_Received");
        if (data._result == (int)FreekickPacket.LoginUserResult.LOGINUSERRESULT_SUCCESS)
        {
			Debug.Log("ConnectPhase-LOGINUSERRESULT_SUCCESS");
			// Login on this server succeeded, so the separate login socket is marked to close.
			network.loginSocket.ReserveClose = true;
            
			// 코스튬 정보 전송 
			SendCostumeInfo();
			
            // 성공했으면 matchupPhase로 이동
			// 랭킹에서 진입했다면, rankingPhase로
			if(network.rankingMode)
			network.BeginPhase(network._rankingPhase);
			else
            	network.BeginPhase(network._matchupPhase);
        }
        else if (data._result == (int)FreekickPacket.LoginUserResult.LOGINUSERRESULT_NO_ID)
        {
            // A missing ID sends the user to the join phase once the popup closes.
            network.BeginPopup(network.BeginJoinPhase, null, StringTable._instance.GetItem(StringTable.StringId.POP_ReplyLoginFailed_NoId_Title), StringTable._instance.GetItem(StringTable.StringId.POP_ReplyLoginFailed_NoId_Message));
        }
        else if (data._result == (int)FreekickPacket.LoginUserResult.LOGINUSERRESULT_INVALID_ID_PASSWORD)
        {
            // Only this failure offers two outcomes: the first callback goes to the join phase and
            // the second returns to base.
            network.BeginPopup(network.BeginJoinPhase, network.ReturnToBase, StringTable._instance.GetItem(StringTable.StringId.POP_ReplyLoginFailed_InvalidIdPassword_Title), StringTable._instance.GetItem(StringTable.StringId.POP_ReplyLoginFailed_InvalidIdPassword_Message));
        }
        else if (data._result == (int)FreekickPacket.LoginUserResult.LOGINUSERRESULT_INVALID_VERSION)
        {
            network.BeginPopup(network.ReturnToBase, null, StringTable._instance.GetItem(StringTable.StringId.POP_ReplyLoginFailed_InvalidVersion_Title), StringTable._instance.GetItem(StringTable.StringId.POP_ReplyLoginFailed_InvalidVersion_Message));
        }
        else if (data._result == (int)FreekickPacket.LoginUserResult.LOGINUSERRESULT_ALREADY_LOGINED)
        {
            network.BeginPopup(network.ReturnToBase, null, StringTable._instance.GetItem(StringTable.StringId.POP_ReplyLoginFailed_AlreadyLogined_Title), StringTable._instance.GetItem(StringTable.StringId.POP_ReplyLoginFailed_AlreadyLogined_Message));
        }
        else if (data._result == (int)FreekickPacket.LoginUserResult.LOGINUSERRESULT_BLOCKED_DEVICE)
        {
            network.BeginPopup(network.ReturnToBase, null, StringTable._instance.GetItem(StringTable.StringId.POP_ReplyLoginFailed_BlockedDevice_Title), StringTable._instance.GetItem(StringTable.StringId.POP_ReplyLoginFailed_BlockedDevice_Message));
        }
        else if (data._result == (int)FreekickPacket.LoginUserResult.LOGINUSERRESULT_INTERNAL_ERROR)
        {
            network.BeginPopup(network.ReturnToBase, null, StringTable._instance.GetItem(StringTable.StringId.POP_ReplyLoginFailed_InternalError_Title), StringTable._instance.GetItem(StringTable.StringId.POP_ReplyLoginFailed_InternalError_Message));
        }
        else
        {
            // Result codes not handled above get a generic popup, and the raw code is logged.
            network.BeginPopup(network.ReturnToBase, null, StringTable._instance.GetItem(StringTable.StringId.POP_ReplyLoginFailed_UnknownError_Title), StringTable._instance.GetItem(StringTable.StringId.POP_ReplyLoginFailed_UnknownError_Message));
            Debug.Log("ReplyLoginUser_Received : Unknown Error - " + data._result);
        }
    }

    public override bool isOnlinePhase()
    {
        return false;
    }
}
