/*
 * Asks the player whether to accept a rival match challenge from the player in challengerInfo,
 * which must be set before Begin, and refuses on its own after 15 seconds of real time. Begin
 * pauses a non-menu game, remembers the current UI panel and start time, and opens an
 * accept/refuse popup. Update rewrites the popup title with the remaining seconds. RequestOK sends
 * a success reply. RequestCancel, also reached by the back button and the timeout, sends a
 * refusal, and RestorePrevState unpauses and returns to the previous phase.
 */
using System;
using UnityEngine;

[Serializable]
public class MatchRequestPhase : Phase {
    protected const float AUTO_REFUSE_TIME = 15.0f; // sec.

    protected FreekickPacket.ScoreInfo _challengerInfo;
    protected UIPanelBase _lastUIPanel;
    /// <summary>
    /// Not reset in Begin, so a new request refreshes the title on its first Update unless under a
    /// second has passed since the last refresh.
    /// </summary>
    protected float _beginTime;
    protected float _lastCountdownTime;

    public FreekickPacket.ScoreInfo     challengerInfo { get { return _challengerInfo; } set { _challengerInfo = value; } }


    // Virtuals //
    public override void Begin ()
    {
        NetEventHandler nethandler = NetEventHandler.instance;

        if (GameManager.instance.curStateID != (int)GameManager.GameStateID.MENU) {
            GameManager.instance.Pause(true);
        }

        _lastUIPanel = nethandler._uiPanelManager.CurrentPanel;
        _beginTime = Time.realtimeSinceStartup;
        nethandler.BeginPopup( new PopupWindow.Func1(RequestOK),
                                new PopupWindow.Func1(RequestCancel),
                                StringTable._instance.GetItem(StringTable.StringId.POP_BeginMatchRequest_Title),
                                string.Format(StringTable._instance.GetItem(StringTable.StringId.POP_BeginMatchRequest_Message), _challengerInfo._id));
    }

    public override void Update ()
    {
        float curTime = Time.realtimeSinceStartup;
        if (curTime - _beginTime > AUTO_REFUSE_TIME) {
            RequestCancel();
        }
        else {
            if (curTime - _lastCountdownTime >= 1.0f) {
                // Remaining seconds are truncated; after 3.4 seconds it shows 11.
                PopupWindow._instance._popupTitle.Refresh(new object[]{ "Time left to auto refuse : " + (int)(AUTO_REFUSE_TIME - (curTime - _beginTime))});
                _lastCountdownTime = curTime;
            }
        }
    }


    // Events
    public void RestorePrevState()
    {
        if (GameManager.instance.curStateID != (int)GameManager.GameStateID.MENU) {
            GameManager.instance.Pause(false);
        }

        NetEventHandler nethandler = NetEventHandler.instance;
        // The saved panel is brought back only when there is no previous phase.
        if (nethandler.lastPhase == null) {
            nethandler._uiPanelManager.BringIn(_lastUIPanel);
        }

        nethandler.BeginPhase(nethandler.lastPhase);
        _lastUIPanel = null;
    }

    public void RequestOK ()
    {
        NetEventHandler nethandler = NetEventHandler.instance;

        // After a successful reply the info is cleared but the phase stays. If it is still current
        // when the timeout passes, RequestCancel finds null and only restores the previous state,
        // sending no refusal.
        if (_challengerInfo == null) {
            Debug.Log("Challenger Info is null!! (MatchRequestPhase.RequestOK)");
            RestorePrevState();
            return;
        }

        FreekickPacket.ReplyConfirmRivalMatch packet = new FreekickPacket.ReplyConfirmRivalMatch();
        packet._result = (byte)FreekickPacket.RivalMatchResult.RIVALMATCHRESULT_SUCCESS;
        nethandler.socket.Send(packet);
        _challengerInfo = null;
    }

    public void RequestCancel ()
    {
        // The null check also means repeated cancels send one refusal at most.
        if (_challengerInfo == null) {
            Debug.Log("Challenger Info is null!! (MatchRequestPhase.RequestCancel)");
            RestorePrevState();
            return;
        }

        SendRefuse(_challengerInfo);
        _challengerInfo = null;

        RestorePrevState();
    }
    

    public override void OnBackButton()
    {
        base.OnBackButton();

        RequestCancel();
    }
    

    // Helpers //
    public void SendRefuse (FreekickPacket.ScoreInfo challengerInfo) 
    {
        NetEventHandler nethandler = NetEventHandler.instance;

        FreekickPacket.ReplyConfirmRivalMatch packet = new FreekickPacket.ReplyConfirmRivalMatch();
        packet._result = (byte)FreekickPacket.RivalMatchResult.RIVALMATCHRESULT_REFUSED;
        nethandler.socket.Send(packet);
    }
}
