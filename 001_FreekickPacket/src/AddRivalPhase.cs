/*
 * Lets the player enter a rival's ID, checks it locally, sends an add-rival request and reacts to
 * the server's reply. Begin resets the panel. OnAddRival validates the ID and sends it.
 * ReplyAddRival_Received closes the waiting popup and then either shows a result popup that
 * returns to the matchup phase or reopens the panel with an error. The ID is kept upper-case on
 * screen and compared with the saved user ID in upper case, but it is sent lower-case.
 */
using CalviLor;
using UnityEngine;
using FreekickPacket;
using System;

[Serializable]
public class AddRivalPhase : Phase
{
	/// <summary>
	/// Panel brought in on Begin, and brought in again after replies that leave the user on this
	/// screen so they can correct the ID and retry.
	/// </summary>
	public UIPanel _addRivalPanel;
	// ID
    public SpriteText _addRivalID;
	public UITextField _addRivalIDTF;
	// Error Message
	public SpriteTextHelper _addRivalErrMsg;
	
    public override void Begin()
    {
        NetEventHandler network = NetEventHandler.instance;
        network._uiPanelManager.BringIn(_addRivalPanel);

        _addRivalErrMsg.Refresh(string.Empty);
		_addRivalIDTF.Text = string.Empty;
        _addRivalID.Text = StringTable._instance.GetItem(StringTable.StringId.AddRival_ID_TapHere);
    }
	
	public override void Update()
	{
		base.Update();
		// Runs every frame so typed lowercase letters show upper-case, which keeps the on-screen
		// text in the same case as the self-ID comparison in OnAddRival.
		_addRivalID.Text = _addRivalID.Text.ToUpper();
	}
	
    public void OnAddRival()
    {
		_addRivalID.Text = _addRivalID.Text.ToUpper();

        string addRivalID = _addRivalID.Text;
        string userID = SaveData.GetID().ToUpper();

        // Checks run in the order self, too short, too long, and the first one that fails shows
        // its message and sends nothing. For example, if ID_MIN were 4, "AB" would stop at the
        // second check with the message formatted with 4.
        if (addRivalID == userID)
        {
            _addRivalErrMsg.Refresh(StringTable._instance.GetItem(StringTable.StringId.AddRival_ErrorMessage_YourID));
            return;
        }

        if (addRivalID.Length < NetEventHandler.ID_MIN)
        {
            _addRivalErrMsg.Refresh(string.Format(StringTable._instance.GetItem(StringTable.StringId.AddRival_ErrorMessage_TooShort), NetEventHandler.ID_MIN));
            return;
        }

        if (addRivalID.Length > NetEventHandler.ID_MAX)
        {
            _addRivalErrMsg.Refresh(string.Format(StringTable._instance.GetItem(StringTable.StringId.AddRival_ErrorMessage_TooLong), NetEventHandler.ID_MAX));
            return;
        }
		
		NetEventHandler network = NetEventHandler.instance;
		
		// Wait popup with no callbacks; it stays up until ReplyAddRival_Received closes it.
		network.BeginPopup(null, null, StringTable._instance.GetItem(StringTable.StringId.POP_RequestAddRival_Title), StringTable._instance.GetItem(StringTable.StringId.POP_RequestAddRival_Message));

		FreekickPacket.RequestAddRival packet = new FreekickPacket.RequestAddRival();
		// Lower-cased for the request, undoing the upper-casing used for display and comparison.
		packet._id = addRivalID.ToLower();

		network.socket.Send(packet);
    }

    public void ReplyAddRival_Received(FreekickPacket.ReplyAddRival data)
    {
        // Closed first, whatever the result and whichever phase is current, so the wait popup
        // never outlives the reply.
        PopupWindow._instance.End();
		
		Debug.Log("ReplyAddRival_Received" + data._result.ToString());
		
        NetEventHandler network = NetEventHandler.instance;
		
        // Only while this phase is current does the reply change the screen. Unknown,
        // already-added and self IDs reopen the panel for a retry, while success, rival limit and
        // internal error go back to matchup through the popup callback. Any other result code only
        // closes the popup.
        if (this == network.curPhase)
        {
            if (data._result == (int)FreekickPacket.AddRivalResult.ADDRIVALRESULT_SUCCESS)
            {
                network.BeginPopup(network.BeginMatchupPhase, null, StringTable._instance.GetItem(StringTable.StringId.POP_RelpyAddRivalSuccess_Title), StringTable._instance.GetItem(StringTable.StringId.POP_RelpyAddRivalSuccess_Message));
            }
            else if (data._result == (int)FreekickPacket.AddRivalResult.ADDRIVALRESULT_UNKNOWN_ID)
            {
                network._uiPanelManager.BringIn(_addRivalPanel);
                _addRivalErrMsg.Refresh(StringTable._instance.GetItem(StringTable.StringId.AddRival_ErrorMessage_UnknownID));
            }
            else if (data._result == (int)FreekickPacket.AddRivalResult.ADDRIVALRESULT_ALREADY_ADDED)
            {
                network._uiPanelManager.BringIn(_addRivalPanel);
                _addRivalErrMsg.Refresh(StringTable._instance.GetItem(StringTable.StringId.AddRival_ErrorMessage_AlreadyAdded));
            }
            else if (data._result == (int)FreekickPacket.AddRivalResult.ADDRIVALRESULT_EXCEED_MAX_RIVAL_NUM)
            {
                network.BeginPopup(network.BeginMatchupPhase, null, StringTable._instance.GetItem(StringTable.StringId.POP_RelpyAddRivalFailed_ExceedMaxRivalNum_Title), StringTable._instance.GetItem(StringTable.StringId.POP_RelpyAddRivalFailed_ExceedMaxRivalNum_Message));
            }
            else if (data._result == (int)FreekickPacket.AddRivalResult.ADDRIVALRESULT_INTERNAL_ERROR)
            {
                network.BeginPopup(network.BeginMatchupPhase, null, StringTable._instance.GetItem(StringTable.StringId.POP_RelpyAddRivalFailed_InternalError_Title), StringTable._instance.GetItem(StringTable.StringId.POP_RelpyAddRivalFailed_InternalError_Message));
            }
            else if (data._result == (int)FreekickPacket.AddRivalResult.ADDRIVALRESULT_CANNOT_ADD_SELF)
            {
                network._uiPanelManager.BringIn(_addRivalPanel);
                _addRivalErrMsg.Refresh(StringTable._instance.GetItem(StringTable.StringId.AddRival_ErrorMessage_YourID));
            }
        }
		// 컬렉션에서 삭제된 직후라면 
        else
        {
            // Once the user has left this phase, only success is reported, and its empty callback
            // means closing the popup changes no phase.
            if (data._result == (int)FreekickPacket.AddRivalResult.ADDRIVALRESULT_SUCCESS)
            {
                network.BeginPopup(()=>{}, null, StringTable._instance.GetItem(StringTable.StringId.POP_RelpyAddRivalSuccess_Title), StringTable._instance.GetItem(StringTable.StringId.POP_RelpyAddRivalSuccess_Message));
            }
        }

        // The rival is added to the matchup list on every success, whichever phase is current,
        // using only the first element of each reply array.
        if (data._result == (int)FreekickPacket.AddRivalResult.ADDRIVALRESULT_SUCCESS)
        {
            network._matchupPhase.AddRivalToList(data._rival_winpoint[0], data._rival_status[0]);
        }
    }
	
    public override void OnBackButton()
    {
        base.OnBackButton();
        NetEventHandler.instance.BeginMatchupPhase();
    }
}
