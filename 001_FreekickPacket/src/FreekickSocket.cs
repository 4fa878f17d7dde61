/*
 * Three GameSocket subclasses each run one server connection from the Unity main loop.
 * FreekickSocket is the long-lived game link. It routes each received command id to a phase object
 * on the shared NetEventHandler, sends a ping on a fixed interval, and treats an unanswered ping
 * as a lost connection. BrirarenSocket and LinkageSocket are one-shot: Start connects on a worker
 * thread, onConnected sends a single request, and the reply handler sets _reserveClose so the next
 * Update closes the socket. Each class sets _forceDisconnect before Close so that its
 * onDisconnected treats the close as intended and skips the error path.
 */
using UnityEngine;
using System.IO;
using System.Diagnostics;
using System.Collections.Generic;

using FreekickPacket;
using CalviLor;

public class FreekickSocket : GameSocket
{
	/// <summary>
	/// The useCryptor argument is stored in the base field _useCryptor and defaults to true; the
	/// other two socket classes always turn it off.
	/// </summary>
	public FreekickSocket( NetEventHandler handler, bool useCryptor = true ) : base( "zenviragames.com" ) {
		this._handler           = handler;
		this._useCryptor = useCryptor;
	}

	NetEventHandler _handler;
	int _packetCounter = 0;

	/// <summary>
	/// Set only by ForceDisconnect. While it is set, onDisconnected returns before showing the
	/// popup and onConnected does not report a failure; onConnected clears it afterwards.
	/// </summary>
	bool _forceDisconnect = false;
	public bool forceDisconnect { get { return _forceDisconnect;} }

	/// <summary>
	/// Lets callers ask for a close that happens on the next Update call instead of inside the
	/// current call.
	/// </summary>
	bool _reserveClose = false;
	public bool ReserveClose {
		get{ return _reserveClose; }
		set{ _reserveClose = value; }
	}

	/// <summary>
	/// Seconds between pings. Because WAIT_PING is shorter, the timeout check can fire before the
	/// next ping resets the timestamps. Example: a ping sent at 100s with no reply trips the
	/// timeout just after 125s, before the next ping would be due at 130s.
	/// </summary>
	readonly float PING_DELAY = 30f;
	readonly float WAIT_PING = 25f;
	/// <summary>
	/// -1 means nothing has been sent or received on the current connection; onDisconnected
	/// restores both to -1.
	/// </summary>
	float _lastPingSent = -1f;
	float _lastPingReceived = -1f;

	// Public Interface
	public void ForceDisconnect(){
		// The flag is set before Close so that the disconnect callback sees an intended close.
		this._forceDisconnect = true;
		this.Close();
	}


	// vitual Function
	protected override void onConnected( System.Exception e ){
		// A null exception means the connect succeeded. Outside the login phase, every phase is
		// routed to _connectPhase, so any other current phase is handled as a reconnect.
		if( e == null ){
			if( this._handler.curPhase == this._handler._loginPhase ){
				this._handler._loginPhase.OnConnected();
			}else{
				this._handler._connectPhase.OnConnected();
			}
		}else if( this._forceDisconnect == false ){
			if( this._handler.curPhase == this._handler._loginPhase ){
				this._handler._loginPhase.OnConnectFailed( e );
			}else{
				this._handler._connectPhase.OnConnectFailed( e );
			}
		}

		// Cleared after every attempt, whatever the outcome, so a later unexpected disconnect
		// shows the popup again.
		this._forceDisconnect = false;
	}

	// Connnection closed
	protected override void onDisconnected( System.Exception e ){
		
		UnityEngine.Debug.Log("_forceDisconnect=" + _forceDisconnect);

		// Resetting to -1 makes the first Update after a reconnect send a ping at once and
		// disables the timeout check until then.
		_lastPingSent = -1f;
		_lastPingReceived = -1f;
		
		UnityEngine.Debug.Log(string.Format("[network], disconnected, ex:{0}", e.Message ));
		if( this._forceDisconnect ){
			UnityEngine.Debug.Log("[network], _forceDisconnect");
			return;
		}
		// Reads the static NetEventHandler.instance rather than _handler. The popup's first
		// argument is handler.ReturnToBase, and the exception message is formatted into the
		// localized text.
		NetEventHandler handler = NetEventHandler.instance;
		handler.BeginPopup(
			handler.ReturnToBase,
			null,
			StringTable._instance.GetItem( StringTable.StringId.SOCKET_DisconnectException_Title ),
			string.Format( StringTable._instance.GetItem( StringTable.StringId.SOCKET_DisconnectException_Message ), e.Message ) );
	}


	protected override void onEndAuthenticated() {
		UnityEngine.Debug.Log("onEndAuthenticated");
		// Forwarded to the login phase regardless of curPhase.
		this._handler._loginPhase.OnEndAuthenticated();
	}


	// Update : connection check
	public override void Update (){
		base.Update ();

		// The flag is cleared before ForceDisconnect so the close runs only once per request.
		if( this._reserveClose ){
			this._reserveClose = false;
			this.ForceDisconnect();
		}
		
		if (Connected)
		{
			float cur_time = Time.realtimeSinceStartup;
			// A ping goes out when none has been sent on this connection or more than PING_DELAY
			// seconds have passed. Clearing _lastPingReceived makes the timeout check below wait
			// for the reply to this ping. The packet carries the rendered frame count and the
			// reachability enum cast to a byte.
			if (_lastPingSent < 0f || PING_DELAY < cur_time - _lastPingSent)
			{
				_lastPingSent = cur_time;
				_lastPingReceived = -1f;

				UnityEngine.NetworkReachability network_type = UnityEngine.Application.internetReachability;
				this.Send(new FreekickPacket.Ping(Time.renderedFrameCount, (byte)network_type));
			}

			// Timeout: a ping was sent, no reply has arrived since, and more than WAIT_PING
			// seconds have elapsed. The socket is closed without setting _forceDisconnect, and the
			// title-return popup is shown.
			if (0f < _lastPingSent && _lastPingReceived < 0f && WAIT_PING < cur_time - _lastPingSent)
			{
				this.Close();
				PopupWindow._instance.Begin(
					GUIEventHandler1.instance.OnBackToTitle,
					null,
					StringTable._instance.GetItem(StringTable.StringId.POP_Disconnected_Title),
					StringTable._instance.GetItem(StringTable.StringId.POP_Disconnected_Message),
					true
				);
			}
		}
	}
	

	// Received packet handler
	protected override void onHandlePacket( ushort cmd, ReceivedPacket packet ){
		// Most commands go to a fixed phase object no matter what curPhase is; only chat depends
		// on the current phase.
		switch( cmd ){
		case ServerInfo.ID:	this._handler._loginPhase.ServerInfo_Received((ServerInfo)packet); break;
		case ReplyLoginUser.ID:	this._handler._loginPhase.ReplyLoginUser_Received((ReplyLoginUser)packet); break;

		case ReplyConnectUser.ID:	this._handler._connectPhase.ReplyConnectUser_Received((ReplyConnectUser)packet); break;
		case ReplyCreateUser.ID:	this._handler._joinPhase.ReplyCreateUser_Received((ReplyCreateUser)packet); break;
		case ReplyUpdateScoreChart.ID:	this._handler._rankingPhase.ReplyUpdateScoreChart_Received((ReplyUpdateScoreChart)packet); break;
		case ReplyScoreChart.ID:	this._handler._rankingPhase.ReplyScoreChart_Received((ReplyScoreChart)packet);break;
		case ReplyRivalList.ID:	this._handler._matchupPhase.ReplyRivalList_Received((ReplyRivalList)packet); break;
		case ReplyAddRival.ID:  this._handler._addRivalPhase.ReplyAddRival_Received((ReplyAddRival)packet); break;
		case ReplyDeleteRival.ID:	this._handler._rivalMenuPhase.ReplyDeleteRival_Received((ReplyDeleteRival)packet);break;
		case ReplyRivalMatch.ID:	this._handler._rivalMenuPhase.ReplyRivalMatch_Received((ReplyRivalMatch)packet);break;
		case ReplyQuickMatchFailed.ID:	this._handler._matchupPhase.ReplyQuickMatchFailed_Received((ReplyQuickMatchFailed)packet); break;

		case RequestConfirmRivalMatch.ID:	this._handler.RequestConfirmRivalMatch_Received((RequestConfirmRivalMatch)packet); break;
		
		case BroadcastMatchAgreement.ID:	this._handler._matchReadyPhase.BroadcastMatchAgreement_Received((BroadcastMatchAgreement)packet); break;
		case BroadcastMatchReady.ID:	this._handler._matchReadyPhase.BroadcastMatchReady_Received((BroadcastMatchReady)packet); break;

		case BroadcastMatchExit.ID:	this._handler._matchReadyPhase.BroadcastMatchExit_Received((BroadcastMatchExit)packet); break;

		case LoadGame.ID:	this._handler._gameplayPhase.LoadGame_Received((LoadGame)packet); break;
		
		case StartGame.ID:	this._handler._gameplayPhase.StartGame_Received((StartGame)packet); break;
		case BroadcastKick.ID:	this._handler._gameplayPhase.BroadcastKick_Received((BroadcastKick)packet); break;
		
		case BroadcastGameResult.ID:	this._handler._matchResultPhase.BroadcastGameResult_Received((BroadcastGameResult)packet); break;

		case ReplyGameData.ID:	this._handler._matchupPhase.ReplyGameData_Received((ReplyGameData)packet); break;

		case ReplyKick.ID:	this._handler._gameplayPhase.ReplyKick_Received((ReplyKick)packet); break;

		// Chat reaches only the gameplay or match-ready phase, whichever is current, and is
		// dropped in every other phase.
		case BroadcastChatMsg.ID:	
			if (this._handler.curPhase == this._handler._gameplayPhase)
				this._handler._gameplayPhase.Broadcast_Received((BroadcastChatMsg)packet);
			else if (this._handler.curPhase == this._handler._matchReadyPhase)
				this._handler._matchReadyPhase.Broadcast_Received((BroadcastChatMsg)packet);
			break;
		
		case BroadcastAttackerShoot.ID:	this._handler._gameplayPhase.BroadcastAttackerShoot_Received((BroadcastAttackerShoot)packet); break;

		case FreekickPacket.Ping.ID:
		{
			// Latency is the realtimeSinceStartup difference in seconds. Example: sent at 100.00
			// and received at 100.25 gives 0.25. Recording the receive time also stops the timeout
			// check in Update.
			_lastPingReceived = UnityEngine.Time.realtimeSinceStartup;
			float ping = _lastPingReceived - _lastPingSent;
			FreekickPacket.Ping ping_packet = (FreekickPacket.Ping)packet;
			// The network type logged here is the byte echoed back in the reply, not a fresh
			// reading.
			UnityEngine.NetworkReachability network_type = (UnityEngine.NetworkReachability)ping_packet._network_type;
			if (network_type == UnityEngine.NetworkReachability.ReachableViaLocalAreaNetwork)
				UnityEngine.Debug.Log("[Ping] NetworkType : LAN / Latency : " + ping);
			else if (network_type == UnityEngine.NetworkReachability.ReachableViaCarrierDataNetwork)
				UnityEngine.Debug.Log("[Ping] NetworkType : CDN / Latency : " + ping);
			else
				UnityEngine.Debug.Log("[Ping] NetworkType : UNKNOWN / Latency : " + ping);

			// The received ping packet is wrapped in UpdatePing and sent back to the server.
			this.Send(new UpdatePing(ping_packet));
			break;
		}

		default:
			// Commands without a case fall through here, including ReceivedPacket types this
			// switch does not name.
			printPacket( packet );
			break;
		}
	}
	void printPacket( ReceivedPacket packet ) {
		// Counts the packets that reach the default branch.
		_packetCounter++;
		System.Type tt = packet.GetType();
		foreach( string str in ParseUtil.Print( packet ) ) {
		}
	}
	

	// Received packet handler ( AsyncThread )
	// ex) file io operation
	protected override void onAsyncHandlePacket( ushort cmd, ReceivedPacket packet ){}


	// create ReceivedPacket by command_id
	protected override ReceivedPacket createPacket( ushort cmd, System.IO.BinaryReader b ){
		// Maps the command id to a packet object through PacketList; all three socket classes
		// share this.
		return PacketList.CreatePacket( cmd, b );
	}
}

/// <summary>
/// One-shot socket that sends a single item-registration packet for one in-app item id, read from
/// Setting, and then closes after the server's reply.
/// </summary>
public class BrirarenSocket : GameSocket
{
	public BrirarenSocket( NetEventHandler handler ) : base( "zenviragames.com" ) {
		this._handler      	= handler;
		this._useCryptor	= false;
	}
	
	NetEventHandler _handler;
	int _packetCounter = 0;
	
	bool _forceDisconnect = false;
	public bool forceDisconnect { get { return _forceDisconnect;} }
	
	bool _reserveClose = false;
	public bool ReserveClose {
		get{ return _reserveClose; }
		set{ _reserveClose = value; }
	}
	
	/// <summary>
	/// Non-null after the first Start and never cleared, so each instance connects at most once.
	/// </summary>
	System.Threading.Thread _connect_thread;
	List<FreekickPacket.ItemInfo> _itemList = new List<FreekickPacket.ItemInfo>();
	FreekickPacket.ServerAddress _connect_addr = new FreekickPacket.ServerAddress();
	
	/// <summary>
	/// Key into the /setting/game/iap/ paths for seq and price, and the source of the item name
	/// bytes.
	/// </summary>
	string _iapId = string.Empty;
	
	// Public Interface
	public void ForceDisconnect(){
		this._forceDisconnect = true;
		this.Close();
	}
	
	public void Start(string address, int port, string iapId)
	{
		UnityEngine.Debug.Log("[Connect BrirarenSocket] address : " + address + ", port : " + port.ToString());
		
		if (_connect_thread == null)
		{
			_connect_addr._ip = address;
			_connect_addr._port = (ushort)port;
			
			_connect_thread = new System.Threading.Thread(new System.Threading.ThreadStart(ConnectThreadMain));
			_connect_thread.Start();
			
			this._iapId = iapId;
		}
	}
	
	/// <summary>
	/// Runs on the worker thread, so Connect is not executed on the thread that called Start.
	/// </summary>
	void ConnectThreadMain()
	{
		this.Connect(_connect_addr._ip, _connect_addr._port);
	}
	
	
	// vitual Function
	protected override void onConnected( System.Exception e ){
		// the connect thread ends once Connect returns (Thread.Abort is not supported on .NET)
		_forceDisconnect = false;
		
		// On success the registration packet is sent at once. A failure is only logged, and the
		// handler is not told.
		if( e == null ){
			UnityEngine.Debug.Log("BrirarenSocket - Connection Succeeded");

			Send_CS_BUY_ITEM_REG_V2();
		}else{
			UnityEngine.Debug.Log("BrirarenSocket - Connection Failed!! - " + e.ToString());
		}

	}
	
	// Connnection closed
	protected override void onDisconnected( System.Exception e ){
		UnityEngine.Debug.Log(string.Format("[BrirarenSocket], disconnected, ex:{0}", e.Message ));
		if( this._forceDisconnect ){
			UnityEngine.Debug.Log("[BrirarenSocket], _forceDisconnect");
			return;
		}

		// Only an unintended disconnect removes this socket from the handler. The normal close
		// after the reply goes through ForceDisconnect and returns early above.
		_handler.RemoveBrirarenSocket(this);
	}
	
	
	protected override void onEndAuthenticated() {
		UnityEngine.Debug.Log("BrirarenSocket-onEndAuthenticated");
	}
	
	
	// Update : connection check
	public override void Update (){
		base.Update ();
		
		if( this._reserveClose ){
			this._reserveClose = false;
			this.ForceDisconnect();
		}
	}
	
	
	// Received packet handler
	protected override void onHandlePacket( ushort cmd, ReceivedPacket packet ){
		UnityEngine.Debug.Log("RECV PACKER : " + cmd);
		switch( cmd ){
		// The only handled command. The packet is cast with as, so a packet of another type
		// arrives as null.
		case 529:	Recv_CS_BUY_ITEM_REG_V2(packet as FreekickPacket.Briraren_SC_BUY_ITEM_REG_V2); break;
		default:
			UnityEngine.Debug.Log("unhandle packet, command_id : " + cmd.ToString() );
			break;
		}
	}
	
	public void Recv_CS_BUY_ITEM_REG_V2(FreekickPacket.Briraren_SC_BUY_ITEM_REG_V2 data)
	{
		UnityEngine.Debug.Log("Recv_CS_BUY_ITEM_REG_V2 ack=" + data._ack);
		
		// The reply ends the exchange; the close is deferred to the next Update.
		this._reserveClose = true;
	}
	
	
	void printPacket( ReceivedPacket packet ) {
		_packetCounter++;
		System.Type tt = packet.GetType();
		foreach( string str in ParseUtil.Print( packet ) ) {
			UnityEngine.Debug.Log(string.Format(
				"[received] {0}({1}) : {2}",
				tt.Name,
				_packetCounter,
				str
			));
		}
	}
	
	
	// Received packet handler ( AsyncThread )
	// ex) file io operation
	protected override void onAsyncHandlePacket( ushort cmd, ReceivedPacket packet ){}
	
	
	// create ReceivedPacket by command_id
	protected override ReceivedPacket createPacket( ushort cmd, System.IO.BinaryReader b ){
		return PacketList.CreatePacket( cmd, b );
	}
	
	protected void Send_CS_BUY_ITEM_REG_V2()
	{
		UnityEngine.Debug.Log("Send_CS_BUY_ITEM_REG_V2 iapId=" + this._iapId);
		
		FreekickPacket.Briraren_CS_BUY_ITEM_REG_V2 packet = new FreekickPacket.Briraren_CS_BUY_ITEM_REG_V2();
		// Both _phoneNumber and _udid are filled from getPhoneNumber, which reads
		// RalratiaBindingHelper.GetUUID in this class.
		packet._phoneNumber = getPhoneNumber();
		packet._udid = getPhoneNumber();
		packet._phoneModel = getPhoneModel();
		packet._gid = Setting.instance.GetIntValue("/setting/ralratia/ralratia_game_id");
		packet._itemName = getItemName();
		packet._itemPrice = getItemPrice();
		packet._itemPayCode = getItemSeq();
		// The setting is read as an int and truncated to a byte.
		packet._saleCode = (byte)Setting.instance.GetIntValue("/setting/ralratia/sales_code");
		packet._appId = getAid();
		// 5 on Android, 4 on every other platform.
		packet._companyCode = (byte)(UnityEngine.Application.platform == UnityEngine.RuntimePlatform.Android ? 5 : 4);
	    Send( packet );
	}
	
	/// <summary>
	/// Returns the item's seq setting as ASCII bytes in a field of exactly 12 bytes. Example: "A1"
	/// gives 0x41, 0x31 followed by ten zeros.
	/// </summary>
	protected List<byte> getItemSeq()
	{
		List<byte> result;
		
		string item_seq = Setting.instance.GetStringValue("/setting/game/iap/" + this._iapId + "/seq");
		try
		{
			result = new List<byte>(System.Text.Encoding.ASCII.GetBytes(item_seq));
		}
		catch (System.FormatException)
		{
			result = new List<byte>();
		}
		
		// Pads with zeros or cuts the bytes so the packet field always has its fixed size.
		NormalizeList(ref result, 12);
		
		return result;
	}
	
	/// <summary>
	/// Same encoding as getItemSeq, but the aid setting goes into a fixed 20-byte field.
	/// </summary>
	protected List<byte> getAid()
	{
		List<byte> result;
		
		string aid = Setting.instance.GetStringValue("/setting/ralratia/aid");
		try
		{
			result = new List<byte>(System.Text.Encoding.ASCII.GetBytes(aid));
		}
		catch (System.FormatException)
		{
			result = new List<byte>();
		}
		
		NormalizeList(ref result, 20);
		
		return result;
	}

	/// <summary>
	/// The item id itself, as ASCII, in a fixed 40-byte field.
	/// </summary>
	protected List<byte> getItemName()
	{
		List<byte> result;
		try
		{
			result = new List<byte>(System.Text.Encoding.ASCII.GetBytes(this._iapId));
		}
		catch (System.FormatException)
		{
			result = new List<byte>();
		}
		
		NormalizeList(ref result, 40);
		
		return result;
	}
	
	/// <summary>
	/// Unity's device model string in a fixed 20-byte field; characters outside ASCII become '?'
	/// under the default ASCII encoder.
	/// </summary>
	protected List<byte> getPhoneModel()
	{
		List<byte> result;
		try
		{
			result = new List<byte>(System.Text.Encoding.ASCII.GetBytes(UnityEngine.SystemInfo.deviceModel));
		}
		catch (System.FormatException)
		{
			result = new List<byte>();
		}
		
		NormalizeList(ref result, 20);
		
		return result;
	}
	
	/// <summary>
	/// RalratiaBindingHelper.GetUUID as ASCII in a fixed 64-byte field.
	/// </summary>
	protected List<byte> getPhoneNumber()
	{
		List<byte> result;
		try
		{
			result = new List<byte>(System.Text.Encoding.ASCII.GetBytes(RalratiaBindingHelper.GetUUID()));
		}
		catch (System.FormatException)
		{
			result = new List<byte>();
		}
		
		NormalizeList(ref result, 64);
		
		return result;
	}
	
	/// <summary>
	/// Adding 0.5 before the int cast rounds non-negative prices half up. Example: 2.5 becomes 3.0
	/// and then 3, while 2.49 becomes 2.99 and then 2.
	/// </summary>
	protected int getItemPrice()
	{
		double price = Setting.instance.GetDoubleValue("/setting/game/iap/" + this._iapId + "/price");
		price += 0.5;
		return (int)price;
	}
	
	/// <summary>
	/// Changes the list in place so that Count equals length exactly. Example with length 4: [1,2]
	/// becomes [1,2,0,0], and [1,2,3,4,5,6] becomes [1,2,3,4].
	/// </summary>
	protected void NormalizeList(ref List<byte> src, int length)
	{
		while (src.Count < length)
		{
			src.Add(0);
		}
		
		if (length < src.Count)
		{
			src.RemoveRange(length, src.Count - length);
		}
	}

}

/// <summary>
/// One-shot socket that asks the server for gifts, stores any returned items through SaveData, and
/// then closes after the reply.
/// </summary>
public class LinkageSocket : GameSocket
{
	public LinkageSocket( NetEventHandler handler ) : base( "zenviragames.com" ) {
		this._handler      	= handler;
		this._useCryptor	= false;
	}
	
	NetEventHandler _handler;
	int _packetCounter = 0;
	
	bool _forceDisconnect = false;
	public bool forceDisconnect { get { return _forceDisconnect;} }
	
	bool _reserveClose = false;
	public bool ReserveClose {
		get{ return _reserveClose; }
		set{ _reserveClose = value; }
	}
	
	System.Threading.Thread _connect_thread;
	List<FreekickPacket.ItemInfo> _itemList = new List<FreekickPacket.ItemInfo>();
	FreekickPacket.ServerAddress _connect_addr = new FreekickPacket.ServerAddress();
	
	// Public Interface
	public void ForceDisconnect(){
		this._forceDisconnect = true;
		this.Close();
	}
	
	/// <summary>
	/// Unlike BrirarenSocket.Start, there is no item id to store; the request is built entirely
	/// from settings.
	/// </summary>
	public void Start(string address, int port)
	{
		UnityEngine.Debug.Log("[Connect LinkageServer] address : " + address + ", port : " + port.ToString());
		
		if (_connect_thread == null)
		{
			_connect_addr._ip = address;
			_connect_addr._port = (ushort)port;
			
			_connect_thread = new System.Threading.Thread(new System.Threading.ThreadStart(ConnectThreadMain));
			_connect_thread.Start();
		}
	}
	
	void ConnectThreadMain()
	{
		this.Connect(_connect_addr._ip, _connect_addr._port);
	}
	
	
	// vitual Function
	protected override void onConnected( System.Exception e ){
		// the connect thread ends once Connect returns (Thread.Abort is not supported on .NET)
		_forceDisconnect = false;
		
		// On success the gift request is sent at once; a failure is only logged.
		if( e == null ){
			UnityEngine.Debug.Log("LinkageSocket - Connection Succeeded");
			
			SendRequestGift();
		}else{
			UnityEngine.Debug.Log("LinkageSocket - Connection Failed!! - " + e.ToString());
		}
		
	}
	
	// Connnection closed
	protected override void onDisconnected( System.Exception e ){
		UnityEngine.Debug.Log(string.Format("[LinkageSocket], disconnected, ex:{0}", e.Message ));
		// Unlike BrirarenSocket, even an unexpected disconnect is only logged, and the handler is
		// not asked to remove this socket.
		if( this._forceDisconnect ){
			UnityEngine.Debug.Log("[LinkageSocket], _forceDisconnect");
			return;
		}
	}
	
	
	protected override void onEndAuthenticated() {
		UnityEngine.Debug.Log("LinkageSocket-onEndAuthenticated");
	}
	
	
	// Update : connection check
	public override void Update (){
		base.Update ();
		
		if( this._reserveClose ){
			this._reserveClose = false;
			this.ForceDisconnect();
		}
	}
	
	
	// Received packet handler
	protected override void onHandlePacket( ushort cmd, ReceivedPacket packet ){
		switch( cmd ){
		case FreekickPacket.ReplyGift.ID:	this.ReplyGift_Received(packet as FreekickPacket.ReplyGift); break;
		default:
			UnityEngine.Debug.Log("unhandle packet, command_id : " + cmd.ToString() );
			break;
		}
	}
	
	public void ReplyGift_Received(FreekickPacket.ReplyGift data)
	{
		UnityEngine.Debug.Log("ReplyGift_Received");
		
		// The raw result is cast to RecvGiftResult. Only success stores items, one PushGiftItem
		// call per ItemInfo; the listed error codes and any unlisted value are only logged.
		switch ((FreekickPacket.RecvGiftResult)data._result)
		{
		case FreekickPacket.RecvGiftResult.RECVGIFTRESULT_SUCCESS:
			UnityEngine.Debug.Log("[ItemCount] : " + data._itemCount.ToString());
			foreach (FreekickPacket.ItemInfo item in data._itemList)
			{
				SaveData.PushGiftItem(item._itemIndex, item._itemAmount);
				UnityEngine.Debug.Log("[ItemIndex] : " + item._itemIndex + " / [ItemAmount] : " + item._itemAmount);
			}
			break;
		case FreekickPacket.RecvGiftResult.RECVGIFTRESULT_DATA_RANGE_OVER:
		case FreekickPacket.RecvGiftResult.RECVGIFTRESULT_INVALID_DATA:
		case FreekickPacket.RecvGiftResult.RECVGIFTRESULT_NOT_EXIST_DATA:
		case FreekickPacket.RecvGiftResult.RECVGIFTRESULT_INTERNAL:
		case FreekickPacket.RecvGiftResult.RECVGIFTRESULT_UNKNOWN_ERROR:
			UnityEngine.Debug.Log("error : " + data._result.ToString() );
			break;
		default:
			UnityEngine.Debug.Log("unhandle ReplyGift result : " + data._result.ToString() );
			break;
		}
		
		// The close is reserved whatever the result, so one reply always ends the connection.
		this._reserveClose = true;
	}
	
	void printPacket( ReceivedPacket packet ) {
		_packetCounter++;
		System.Type tt = packet.GetType();
		foreach( string str in ParseUtil.Print( packet ) ) {
		}
	}
	
	
	// Received packet handler ( AsyncThread )
	// ex) file io operation
	protected override void onAsyncHandlePacket( ushort cmd, ReceivedPacket packet ){}
	
	
	// create ReceivedPacket by command_id
	protected override ReceivedPacket createPacket( ushort cmd, System.IO.BinaryReader b ){
		return PacketList.CreatePacket( cmd, b );
	}
	
	protected void SendRequestGift()
	{
		UnityEngine.Debug.Log("SendRequestGift");
		
		FreekickPacket.RequestGift packet = new FreekickPacket.RequestGift();
		// A boolean setting chooses between the phone-number bytes and the UUID bytes; both are 64
		// bytes long.
		packet._uuid = Setting.instance.GetBoolValue("/setting/ralratia/linkage_use_phone_number") ? this.getPhoneNumber() : this.getDeviceId();
		packet._gameId = Setting.instance.GetIntValue("/setting/ralratia/ralratia_game_id");
		packet._saleCode = (byte)Setting.instance.GetIntValue("/setting/ralratia/sales_code");

		Send(packet);
	}
	
	/// <summary>
	/// Same fixed 64-byte ASCII layout as NormalizeList produces, written out inline: zero padding
	/// up to 64, then cutting anything beyond.
	/// </summary>
	protected List<byte> getDeviceId()
	{
		List<byte> deviceId;
		try
		{
			deviceId = new List<byte>(System.Text.Encoding.ASCII.GetBytes(RalratiaBindingHelper.GetUUID()));
		}

		catch (System.FormatException)
		{
			deviceId = new List<byte>();
		}
		while (deviceId.Count < 64)
		{
			deviceId.Add(0);
		}
		if (64 < deviceId.Count)
		{
			deviceId.RemoveRange(64, deviceId.Count - 64);
		}
		return deviceId;
	}
	
	/// <summary>
	/// Reads RalratiaBindingHelper.GetPhoneNumber, unlike BrirarenSocket.getPhoneNumber, which
	/// reads GetUUID, and shapes it into the same 64-byte field.
	/// </summary>
	protected List<byte> getPhoneNumber()
	{
		List<byte> phoneNumber;
		try
		{
			phoneNumber = new List<byte>(System.Text.Encoding.ASCII.GetBytes(RalratiaBindingHelper.GetPhoneNumber()));
			
		}
		catch (System.FormatException)
		{
			phoneNumber = new List<byte>();
		}
		while (phoneNumber.Count < 64)
		{
			phoneNumber.Add(0);
		}
		if (64 < phoneNumber.Count)
		{
			phoneNumber.RemoveRange(64, phoneNumber.Count - 64);
		}
		return phoneNumber;
	}
}
