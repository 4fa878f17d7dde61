/*
 * Handles account creation for the join screen. Begin resets the panel and Update keeps the typed
 * ID upper-case. Event_OK checks the ID length, opens a waiting popup and sends a create-user
 * request over the login socket. ReplyCreateUser_Received then closes that popup and acts on the
 * server's answer. On success it saves the ID and hands control to the login phase. On failure it
 * either shows an error on the panel or shows a popup that returns to base.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

//====================================================================================================
//	JoinPhase.
//====================================================================================================
[System.Serializable]
public class JoinPhase : Phase
{
	/// <summary>
	/// Shows the join panel and clears the error text, the typed ID and the input field, so a fresh
	/// entry always starts empty.
	/// </summary>
	public override void	Begin()
	{
		NetEventHandler h = NetEventHandler.instance;
		
		h._uiPanelManager.BringIn(_joinPanel);

		_joinErrorMsg.Refresh("");
		_joinID.Text = "";
		_joinTextField.Text = "";
    }
	
	public override void	Update()
	{
		base.Update();
		
		// Upper-cases the shown ID on every frame. The text sent to the server and the text saved
		// on success are both lower-cased later.
		_joinID.Text = _joinID.Text.ToUpper();
	}
	
	public void		Event_OK()
	{
		NetEventHandler h = NetEventHandler.instance;
				
		// Upper-cases again in case the button is pressed before the next Update runs.
		_joinID.Text = _joinID.Text.ToUpper();
		string text = _joinID.Text;
		
		// Accepted lengths run from ID_MIN to ID_MAX inclusive. Each error message puts the
		// violated bound into its format string.
		if ( text.Length < NetEventHandler.ID_MIN )
		{
			_joinErrorMsg.Refresh( string.Format( StringTable._instance.GetItem(StringTable.StringId.AddRival_ErrorMessage_TooShort), NetEventHandler.ID_MIN ) );
		}
		else if ( text.Length > NetEventHandler.ID_MAX )
		{
			_joinErrorMsg.Refresh( string.Format( StringTable._instance.GetItem(StringTable.StringId.AddRival_ErrorMessage_TooLong), NetEventHandler.ID_MAX ) );
		}
		else
		{
			// The popup stays open until ReplyCreateUser_Received calls EndPopup.
			h.BeginPopup(null,h.ReturnToBase, StringTable._instance.GetItem(StringTable.StringId.POP_RequestCreateUser_Title), StringTable._instance.GetItem(StringTable.StringId.POP_RequestCreateUser_Message));
			
			FreekickPacket.RequestCreateUser s = new FreekickPacket.RequestCreateUser();
			s._id = text.ToLower();
			s._pass = SaveData.GetPassword();
			s._country = SaveData.GetCountry();
			// Any platform other than iPhone is reported as the Android device type.
			s._device_type = Application.platform == RuntimePlatform.IPhonePlayer ? (byte)FreekickPacket.DeviceType.DEVICETYPE_IOS : (byte)FreekickPacket.DeviceType.DEVICETYPE_ANDROID;
			s._device_id = getUUID();
			// Sends the protocol version read from the build settings, which the server can reject
			// with CREATEUSERRESULT_INVALID_VERSION.
			s._pv = Setting.instance.GetIntValue("/setting/build/version/protocol");
			
			h.loginSocket.Send(s);
		}
	}
	
	public void		ReplyCreateUser_Received(FreekickPacket.ReplyCreateUser data)
	{
		NetEventHandler h = NetEventHandler.instance;
				
		// Closes the waiting popup before the phase check, so it also closes when the phase has
		// already changed.
		h.EndPopup();
		
		if ( h.curPhase != this )
			return;
		
		Debug.Log("JoinPhase::ReplyCreateUser_Received");
		
		if ( data._result == (int)FreekickPacket.CreateUserResult.CREATEUSERRESULT_SUCCESS )
		{
			// Saves the ID as it was sent, lower-cased. Ranking mode stores it in its own slot,
			// which LoginPhase later reads back.
			string idText = _joinID.Text.ToLower();
			
			if(h.rankingMode)
				SaveData.SetRankingID(idText);
			else
				SaveData.SetID(idText);
			
			// The login phase then finds the saved ID and sends a login request.
			h.BeginPhase(h._loginPhase);
		}
		else if ( data._result == (int)FreekickPacket.CreateUserResult.CREATEUSERRESULT_DUPLICATED_ID )
		{
			h._uiPanelManager.BringIn(_joinPanel);
			_joinErrorMsg.Refresh( StringTable._instance.GetItem(StringTable.StringId.Join_ErrorMessage_AlreadyAdded) );
		}
		
		else if ( data._result == (int)FreekickPacket.CreateUserResult.CREATEUSERRESULT_INVALID_ID_PASSWORD_FORMAT )
		{
			h._uiPanelManager.BringIn(_joinPanel);
			_joinErrorMsg.Refresh( StringTable._instance.GetItem(StringTable.StringId.Join_ErrorMessage_InvalidIdPasswordFormat) );
		}
		
		else if ( data._result == (int)FreekickPacket.CreateUserResult.CREATEUSERRESULT_ALREADY_LOGINED )
		{
			h._uiPanelManager.BringIn(_joinPanel);
			_joinErrorMsg.Refresh( StringTable._instance.GetItem(StringTable.StringId.Join_ErrorMessage_AlreadyLogined) );
		}
		
		else if ( data._result == (int)FreekickPacket.CreateUserResult.CREATEUSERRESULT_INVALID_VERSION )
		{
			// Version and blocked-device failures cannot be fixed by typing a different ID, so
			// they go to a popup instead of back to the panel.
			h.BeginPopup(h.ReturnToBase,null, StringTable._instance.GetItem(StringTable.StringId.POP_ReplyCreateUserFailed_InvalidVersion_Title), StringTable._instance.GetItem(StringTable.StringId.POP_ReplyCreateUserFailed_InvalidVersion_Message));
		}
		else if ( data._result == (int)FreekickPacket.CreateUserResult.CREATEUSERRESULT_INTERNAL_ERROR )
		{
			h._uiPanelManager.BringIn(_joinPanel);
			_joinErrorMsg.Refresh( StringTable._instance.GetItem(StringTable.StringId.Join_ErrorMessage_InternalError) );
		}
		else if ( data._result == (int)FreekickPacket.CreateUserResult.CREATEUSERRESULT_BLOCKED_DEVICE )
		{
			h.BeginPopup(h.ReturnToBase,null, StringTable._instance.GetItem(StringTable.StringId.POP_ReplyLoginFailed_BlockedDevice_Title), StringTable._instance.GetItem(StringTable.StringId.POP_ReplyLoginFailed_BlockedDevice_Message));	
		}
		else
		{
			h._uiPanelManager.BringIn(_joinPanel);
			_joinErrorMsg.Refresh( StringTable._instance.GetItem(StringTable.StringId.Join_ErrorMessage_UnknownError) );
			Debug.Log("ReplyCreateUser_Received : Unknown Error - " + data._result);
		}
	}
	
	private static List<byte> getDeviceId()
	{
		List<byte> byteArray;
		
		try {
		byteArray = new List<byte>(stringToByteArray(SaveData.GetPassword()));
		}catch(FormatException) {
			byteArray = new List<byte>();
		}
		
        while (byteArray.Count < 64)
            byteArray.Add(0);

        if (64 < byteArray.Count)
            byteArray.RemoveRange(64, byteArray.Count - 64);

        return byteArray;
		
	}

    /// <summary>
    /// Turns each pair of hex digits into one byte. An odd-length string gets one extra byte for
    /// its last lone digit: "abc" gives 2 bytes, read from "ab" and "c". Any non-hex character
    /// makes Convert.ToByte throw a FormatException.
    /// </summary>
    private static byte[] stringToByteArray(string hex)
    {
		Debug.Log("stringToByteArray length="+hex.Length);
		
        int numberChars = hex.Length;
		
        byte[] bytes = new byte[(numberChars + 1) / 2];
		
		
		
        for (int i = 0; i < numberChars; i += 2)
		{
			string textt;
			
			if(hex.Length < i + 2) {
				textt = hex.Substring(i, 1);
			}
			else {
				textt = hex.Substring(i, 2);
			}
            
			bytes[i / 2] = Convert.ToByte(textt, 16);
        }
		
		
        return bytes;
    }
	
    /// <summary>
    /// Returns the device UUID as ASCII bytes, padded with zeros or cut to exactly 64 bytes. A
    /// 36-character UUID, for example, becomes 36 bytes followed by 28 zeros.
    /// </summary>
    protected List<byte> getUUID()
    {
		List<byte> byteArray;
		
		try {
			byteArray = new List<byte>(System.Text.Encoding.ASCII.GetBytes(RalratiaBindingHelper.GetUUID()));
		}
		catch(FormatException) {
			byteArray = new List<byte>();
		}
		
        while (byteArray.Count < 64)
            byteArray.Add(0);

        if (64 < byteArray.Count)
            byteArray.RemoveRange(64, byteArray.Count - 64);

        return byteArray;
    }
	
	public override bool	isOnlinePhase()
	{
		return false;
	}
	
	public UIPanel		_joinPanel;
	public SpriteText	_joinID;	
	public SpriteTextHelper	_joinErrorMsg;	
	public UITextField	_joinTextField;
}
