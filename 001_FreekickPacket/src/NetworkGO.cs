/*
 * Runs one-shot request/reply exchanges with a purchase server: gift checks, item purchase
 * requests and purchase results. Each public entry point stores its inputs, sets the current
 * process and calls Connect. The first connection goes to the configured host on a vendor port and
 * only fetches server info; when it closes, OnClose reconnects on socket 1 to that server.
 * OnConnet sends the request for the current process, OnReceive reassembles and dispatches the
 * reply, and setting the process to Close makes the next close finish the exchange. Update pumps
 * the socket each frame and then fires the stored close callback once.
 */
using System;

using UnityEngine;

public class NetworkGO : MonoBehaviour
{
	/// <summary>
	/// Callback run from Update after an exchange ends, whether by reply, error message or socket
	/// error; retMessage, retBuySeq and retGiftValue hold the outcome when it runs.
	/// </summary>
	public delegate void CloseDele();
	
	public enum SelCode
	{
		SALE_CODE_NONE					= 0,
		SALE_CODE_FULL					= 1,
		SALE_CODE_DC					= 2,
		SALE_CODE_FREE					= 3,
		SALE_CODE_BIGI					= 4,
		SALE_CODE_W2P					= 5,
		SALE_CODE_LIMITED				= 6,
		SALE_CODE_APP_STORE				= 7,
		SALE_CODE_LGT_FREE_PAY			= 8,
		SALE_CODE_TRIAL					= 9,
		SALE_CODE_ANDROID				= 10,
		SALE_CODE_ANDROID_FREE			= 14,
		SALE_CODE_ANDROID_TRIAL_CHANGE_FORMAL = 33,
		SALE_CODE_ANDROID_TRIAL_FORMAL	= 34,
		SALE_CODE_MAX					= 35,
	}
	
	/// <summary>
	/// Close also means that no step remains: OnClose reconnects while the process is anything
	/// else, and ends the exchange once it is Close.
	/// </summary>
	public enum Process
	{
		ItemRequest							= 0,
		ItemResult							= 1,
		CheckGift							= 2,
		Close								= 3
	}
	
	public enum Vendor
	{
		SKT,
		KT,
		LGU,
		Android,
		iOS
	}

	/// <summary>
	/// Assigned in Awake, and the object is kept across scene loads.
	/// </summary>
	public static NetworkGO instance = null;
	public CloseDele _deleClose = null;

	private static String TestIP { get { return Setting.instance.GetStringValue("/setting/ralratia/ralratia_host"); } } // the carrier server is on the host the setting names
	private static String RealIP { get { return TestIP; } }

	/// <summary>
	/// Port of the first connection, chosen by vendor in Connect; later connections use the port
	/// carried in the server info.
	/// </summary>
	private const int IOS_Port = 17080;
	private const int GN_AN_Port = 17081;
	private const int KT_Port = 17082;
	private const int LGU_Port = 17083;
	private const int SKT_Port = 17084;

	public String retMessage
	{
		get
		{
			return _retMessage;
		}
	}

	public int retBuySeq
	{
		get
		{
			return _retBuySeq;
		}
	}

	public int retGiftValue
	{
		get
		{
			return _retGiftValue;
		}
	}

	public Process currentProcess
	{
		get
		{
			return _currentProcess;
		}
	}

	/// <summary>
	/// Stays null when an exchange succeeds; it is set to a server message or to error text when
	/// the exchange fails.
	/// </summary>
	private String _retMessage = null;
	private int _retBuySeq = 0;
	private int _retGiftValue = 0;

	private AsyncSocket.AsyncSocketInterface _sock = null;
	private Process _currentProcess = Process.Close;
	/// <summary>
	/// Cached from the first reply; once set, Connect skips the host lookup and goes straight to
	/// this server on socket 1 for every later exchange.
	/// </summary>
	private Network.GV_Packet.SCGetServerInfo _serverInfo = null;
	
	/*
	SKT:0, KT:1, LGU:2, Android:3, iOS:4
	*/
	public Vendor _vendor = Vendor.SKT;
	
	private String _phoneNumber = null;
	private String _phoneModel = null;
	private String _UUID = null;
	private String _UDID = null;
	private String _gameVer = null;
	private String _itemName = null;
	private String _itemPayCode = null;
	private int _itemPrice = 0;
	
	private String _lvStage = null;
	private int _curSlot = 0;
	
	private bool _testServer = false;
	
	private int _gameID	= 0;
	private int _itemSeq = 0;
	private int _itemNameSeq = 0;
	private byte _saleCode = 0;
	
	private byte _result = 0;
	private int _errCode = 0;
	private int _subErrCode = 0;

	//Android
	private String _appID = null;
	private byte _companyCode = 0;
	
	private byte[]	_packet = null;
	private int _packetLength = 0;
	/// <summary>
	/// True when no partial packet is pending; OnReceive starts a new buffer only then.
	/// </summary>
	private bool _packetEnded = true;
	
	/// <summary>
	/// Set when an exchange ends, either by a close with the process at Close or by an error on the
	/// current socket; Update consumes it.
	/// </summary>
	private bool _done = false;
	/// <summary>
	/// Id of the socket whose errors still count; -1 after a deliberate close, so a later error
	/// from that socket is ignored.
	/// </summary>
	private int _currentSocket = -1;

	/// <summary>
	/// Reads the device ids and settings once; the vendor stays SKT if the setting matches none of
	/// the listed names.
	/// </summary>
	private void Awake()
	{
		instance = this;
		useGUILayout = false;
	    DontDestroyOnLoad(this);
		
		_phoneNumber = RalratiaADBinding.getPhoneNumber();
		_phoneModel = SystemInfo.deviceModel;
		_UUID = RalratiaADBinding.getAndroidID();
		_UDID = RalratiaADBinding.getDeviceID();

		_gameVer = Setting.instance.GetStringValue("/setting/build/version/bundle");

		String sVendor = Setting.instance.GetStringValue("/setting/ralratia/vendor");
		switch(sVendor)
		{
		case "SKT":
			_vendor = Vendor.SKT;
			break;
		case "KT":
			_vendor = Vendor.KT;
			break;
		case "LGT":
			_vendor = Vendor.LGU;
			break;
		case "GOOGLE":
			_vendor = Vendor.Android;
			break;
		}
		
		_testServer = Setting.instance.GetBoolValue("/setting/ralratia/network_test_server");
		_saleCode = (byte)Setting.instance.GetIntValue("/setting/ralratia/sales_code");
		_gameID = Setting.instance.GetIntValue("/setting/ralratia/ralratia_game_id");

		_appID = Setting.instance.GetStringValue("/setting/ralratia/aid");
		
		_deleClose = null;
	}
	
	/// <summary>
	/// Pumps the socket so its events are delivered, then runs the stored close callback once and
	/// clears it.
	/// </summary>
	void Update()
	{
		if (_sock != null)
		{
			_sock.Update();
		}
		
		if(_done == true)
		{
			if(_deleClose != null)
			{
				_deleClose();
				_deleClose = null;
			}
			
			_done = false;
		}
	}
	
	/// <summary>
	/// Socket id 0 is the lookup connection and id 1 is the service connection; the server info
	/// returned on socket 0 supplies the address for socket 1.
	/// </summary>
	private void Connect()
	{
		Debug.Log("[UNITY] NetworkGO.cs - Connect()");

		if(_serverInfo != null)
		{
			CreateSocket(1);
			_sock.Connect(_appID, _serverInfo.IP, _serverInfo.Port);
			return;
		}
		
		CreateSocket(0);
		
		// Falls back to the SKT port for any vendor not listed below.
		short port = SKT_Port;
		switch(_vendor)
		{
			case Vendor.SKT:
				port = SKT_Port;
				break;
			case Vendor.KT:
				port = KT_Port;
				break;
			case Vendor.LGU:
				port = LGU_Port;
				break;
			case Vendor.Android:
				port = GN_AN_Port;
				break;
			case Vendor.iOS:
				port = IOS_Port;
				break;
		}

		if(_testServer == true)
		{
			Debug.Log(_appID + ":" + TestIP + ":" + port);
			_sock.Connect(_appID, TestIP, port);
		}
		else
		{
			Debug.Log(_appID + ":" + RealIP + ":" + port);
			_sock.Connect(_appID, RealIP, port);
		}
	}
	
	/// <summary>
	/// Replaces _sock with a new client and wires all its events to this object; _currentSocket
	/// records which id's errors still count.
	/// </summary>
	private void CreateSocket(int id)
	{
		_sock = new AsyncSocket.AsyncSocketClient(id);
		_sock.OnConnet += OnConnet;
		_sock.OnClose += OnClose;
		_sock.OnSend += OnSend;
		_sock.OnReceive += OnReceive;
		_sock.OnError += OnError;
		
		_currentSocket=id;
	}

	/// <summary>
	/// The reply sets retGiftValue, which stays 0 if the exchange fails.
	/// </summary>
	public void CheckGift(CloseDele deleClose)
	{
		_done = false;
		_deleClose = deleClose;
		_retGiftValue = 0;
		_retMessage = null;
		
		_currentProcess = Process.CheckGift;
		Connect();
	}
	
	//상품 구매 요청
	public void BuyItemRequest(	int itemSeq,
								int itemNameSeq,
								String itemName,
								String itemPayCode,
								int itemPrice,
								String lvStage,
								int curSlot,
								CloseDele deleClose)
	{
		_itemSeq = itemSeq;
		_itemNameSeq = itemNameSeq;
		_itemName = itemName;
		_itemPayCode = itemPayCode;
		_itemPrice = itemPrice;
		
		_lvStage = lvStage;	//채팅서버에 보낼 형식: Lv01Stg01(Lv단계, Stg단계)
		_curSlot = curSlot;	//채팅서버에 보낼 형식:	누나가 식당 도와줄 때 필요
		
		// Loads the buy sequence saved by TStoreSucceeded, or 0 if none was saved; it is sent in
		// the request and then replaced by the sequence the server returns.
		_retBuySeq = PlayerPrefs.GetInt("RBS", 0);
		
		_done = false;
		_deleClose = deleClose;
		_retMessage = null;
		
		_currentProcess = Process.ItemRequest;
		Connect();
	}

	//T-Store 결과
	public void TStoreSucceeded()
	{
		// Persists the server-assigned sequence from the last request so the next BuyItemRequest
		// sends it.
		PlayerPrefs.SetInt("RBS", _retBuySeq);
	}

	//상품 구매 결과
	public void BuyItemResult(	byte result,
								int errCode,
								int subErrCode,
								CloseDele deleClose)
	{
		Debug.Log("[UNITY] NetworkGO.cs - BuyItemResult()");

		// Stored for OnConnet; the carrier result packet reuses _retBuySeq from the preceding
		// request.
		_result = result;
		_errCode = errCode;
		_subErrCode = subErrCode;
		
		_done = false;
		_deleClose = deleClose;
		_retMessage = null;
		
		_currentProcess = Process.ItemResult;
		Connect();
	}

	/// <summary>
	/// With the Android or iOS vendor, OnConnet builds a registration packet from these item fields
	/// when the process is ItemResult; carrier vendors send the result packet instead.
	/// </summary>
	public void BuyItemResultGB(String itemName,
								String itemPayCode,
								int itemPrice,
								String lvStage,
								int curSlot,
								CloseDele deleClose)
	{
		Debug.Log("[UNITY] NetworkGO.cs - BuyItemResult()");

		_itemName = itemName;
		_itemPayCode = itemPayCode;
		_itemPrice = itemPrice;
		_lvStage = lvStage;
		_curSlot = curSlot;

		Debug.Log("_itemName = " + _itemName);
		Debug.Log("_itemPayCode = " + _itemPayCode);
		Debug.Log("_itemPrice = " + itemPrice);
		Debug.Log("_lvStage = " + _lvStage);
		Debug.Log("_curSlot = " + _curSlot);

		_done = false;
		_deleClose = deleClose;
		_retMessage = null;
		
		_currentProcess = Process.ItemResult;
		Connect();
	} 

	private void OnReceive(object sender, AsyncSocket.AsyncSocketReceiveEventArgs e)
	{
		Debug.Log("[UNITY] NetworkGO.cs - OnReceive()");

		// The length is read from the header of every chunk, but it is used only when a new packet
		// starts.
		short totalLen = Network.GV_Packet.GetLengthFromHeader(e.ReceiveData);
		if(_packetEnded == true)
		{
			// Example: header length 100 and a first chunk of 60 bytes give a 100-byte buffer with
			// 60 filled, still pending; a 40-byte chunk then completes it, while a 50-byte chunk
			// overflows the remaining 40 and drops the packet. A length of zero or less, or a
			// chunk longer than its header length, is dropped at once.
			if(totalLen <= 0 || e.ReceiveBytes > totalLen)
			{
				DropPacket();
				return;
			}

			_packet = new byte[totalLen];
			Array.Copy(e.ReceiveData, 0, _packet, 0, e.ReceiveBytes);
			_packetLength = e.ReceiveBytes;
			
			if(totalLen != e.ReceiveBytes)
			{
				_packetEnded = false;
				return;
			}
		}
		else
		{
			if(e.ReceiveBytes > _packet.Length - _packetLength)
			{
				DropPacket();
				return;
			}

			Array.Copy(e.ReceiveData, 0, _packet, _packetLength, e.ReceiveBytes);
			_packetLength += e.ReceiveBytes;
			
			if(_packetLength != _packet.Length)
			{
				return;
			}
			
			_packetEnded = true;
		}
		
		short cmd = Network.GV_Packet.GetCommandFromHeader(_packet);
		sbyte rn = Network.GV_Packet.GetAckFromHeader(_packet);
		Debug.Log("Length = " + _packet.Length + " Command = " + cmd.ToString("X") + " Ack = " + rn);
		
		// Any non-OK ack ends the exchange; the message comes from the vendor table, or is
		// requested from the server when the table has no entry.
		if(rn != Network.GV_Packet.ACK_OK)
		{
			_retMessage = GetErrorString(rn);

			_sock.Close();
			return;
		}
			
		// Commands not listed here are ignored and leave the socket open.
		switch(cmd)
		{
			//메시지
			case Network.GV_Packet.PG_SC_GET_EXCEPTION_MESSAGE:
			{
				Network.GV_Packet.SCGetExceptionMessage rp = new Network.GV_Packet.SCGetExceptionMessage(_packet);
				_retMessage = rp.Message;
				_currentProcess = Process.Close;
				_currentSocket = -1;
				_sock.Close();
				break;
			}
			//네트워크 정보
			case Network.GV_Packet.PG_SC_GET_SERVER_INFO_V1:
			{
				// The process is left unchanged, so the close below makes OnClose reconnect to
				// this server and carry out the actual request.
				Network.GV_Packet.SCGetServerInfo rp = new Network.GV_Packet.SCGetServerInfo(_packet);
				_serverInfo = rp;
				_currentSocket = -1;
				_sock.Close();
				break;
			}
			//상품구매	요청
			case Network.GV_Packet.PG_SC_BUY_ITEM_ANDROID_REQUEST_V3:
			{
				Network.GV_Packet.SCBuyItemAndroidRequest rp = new Network.GV_Packet.SCBuyItemAndroidRequest(_packet);
				
				// Kept in memory only; TStoreSucceeded is what saves it for later requests.
				_retBuySeq = rp.BuySeq;
				
				_currentProcess = Process.Close;
				_currentSocket = -1;
				_sock.Close();
				break;
			}
			//상품구매	요청
			case Network.GV_Packet.PG_SC_BUY_ITEM_REG_V3:
			{
				_currentProcess = Process.Close;
				_currentSocket = -1;
				_sock.Close();
				break;
			}
			//상품구매	결과
			case Network.GV_Packet.PG_SC_BUY_ITEM_ANDROID_RESULT_V3:
			{
				_currentProcess = Process.Close;
				_currentSocket = -1;
				_sock.Close();
				break;
			}
			//선물
			case Network.GV_Packet.PG_SC_REQUEST_GIFT:
			{
				Network.GV_Packet.SCRequestGift rp = new Network.GV_Packet.SCRequestGift(_packet);

				_retGiftValue = rp.gift_value;
				
				_currentProcess = Process.Close;
				_currentSocket = -1;
				_sock.Close();
				break;
			}
		}
	}
	
	/// <summary>
	/// Resets the reassembly state and ends the exchange with a generic network error; the close
	/// then completes it in OnClose.
	/// </summary>
	private void DropPacket()
	{
		_packetEnded = true;
		_packetLength = 0;
		_retMessage = "네트워크 에러";
		_currentProcess = Process.Close;
		_currentSocket = -1;
		_sock.Close();
	}
	
	private void OnError(object sender, AsyncSocket.AsyncSocketErrorEventArgs e)
	{
		// Errors from a socket that is no longer current are ignored.
		if(_currentSocket == e.ID)
		{
			_retMessage = "네트워크 에러";
		
			_done = true;
			_sock = null;
		}
	}

	private void OnConnet(object sender, AsyncSocket.AsyncSocketConnectionEventArgs e)
	{
		// Vendors before Android in the enum (SKT, KT, LGU) are identified by phone number and the
		// rest by UUID.
		if(_currentProcess == Process.CheckGift)
		{
			if(_vendor < Vendor.Android)
			{
				_sock.Send(EncodePacket(new Network.GV_Packet.CSRequestGift(_phoneNumber, _gameID, _saleCode).Packet));
			}
			else
			{
				_sock.Send(EncodePacket(new Network.GV_Packet.CSRequestGift(_UUID, _gameID, _saleCode).Packet));
			}
			
			return;
		}
		
		// With the Android or iOS vendor, an ItemRequest sends nothing on connect.
		if(_vendor == Vendor.SKT || _vendor == Vendor.KT || _vendor == Vendor.LGU)
		{
			switch(_currentProcess)
			{
				case Process.ItemRequest:
					_sock.Send(EncodePacket(new Network.GV_Packet.CSBuyItemAndroidRequest(	
																							_UUID,
																							_phoneNumber,
																							_UDID,
																							_phoneModel,
																							_gameVer,
																							_saleCode,
																							_gameID,
																							_itemName,
																							_itemPayCode,
																							_itemPrice,
																							_lvStage,
																							_curSlot,
																							_retBuySeq).Packet));
					break;
				case Process.ItemResult:
					Debug.Log("[UNITY] NetworkGO.cs - Send : CSBuyItemTStoreResult");
					_sock.Send(EncodePacket(new Network.GV_Packet.CSBuyItemAndroidResult(	
																							_UUID,
																							_phoneNumber,
																							_UDID,
																							_gameID,
																							_retBuySeq,
																							_result,
																							_errCode,
																							_subErrCode).Packet));
					break;
			}
		}
		else if(_vendor == Vendor.Android || _vendor == Vendor.iOS)
		{
			switch(_currentProcess)
			{
				case Process.ItemResult:
					Debug.Log("[UNITY] NetworkGO.cs - Send : CSBuyItemReg");
					_sock.Send(EncodePacket(new Network.GV_Packet.CSBuyItemReg(	_UUID,
																				_phoneNumber,
																				_UDID,
																				_phoneModel,
																				_gameID,
																				_itemName,
																				_itemPrice,
																				_itemPayCode,
																				_saleCode,
																				_appID,
																				_gameVer,
																				_lvStage,
																				_curSlot,
																				_companyCode).Packet));
					break;
			}
		}
		
		return;
	}

	/// <summary>
	/// A process other than Close here means the lookup connection has just ended, so it reconnects
	/// on socket 1 using the cached server info, which must already be set.
	/// </summary>
	private void OnClose(object sender, AsyncSocket.AsyncSocketConnectionEventArgs e)
	{
		if(_currentProcess != Process.Close)
		{
			CreateSocket(1);
			_sock.Connect(_appID, _serverInfo.IP, _serverInfo.Port);
		}
		else
		{
			_done = true;
			_sock = null;
			_currentSocket=-1;
		}
	}
	
	private void OnSend(object sender, AsyncSocket.AsyncSocketSendEventArgs e)
	{
	}
	
	/// <summary>
	/// Maps a negative ack to user-facing text for the carrier vendors. When nothing matches, it
	/// asks the server for its message, returns null, and the reply arrives as an exception-message
	/// packet. When a message is found, it ends the exchange here by closing the socket with the
	/// process at Close.
	/// </summary>
	public String GetErrorString(int ack)
	{
		String s = null;

		switch(_vendor)
		{
			case Vendor.SKT:
				switch(ack)
				{
					case -1: //잠시 후 구매 바람
						s = "현재 네트워크 접속이 원활하지 않습니다. 잠시 후 다시 이용 바랍니다. (-1)";
						break;
					case -2: //잠시 후 구매 바람
						s = "현재 네트워크 접속이 원활하지 않습니다. 잠시 후 다시 이용 바랍니다. (-2)";
						break;
					case -3: //DB empty
						s = "요청하신 데이터가 없습니다.";
						break;
					case -6: //월 구매 때
						s = "고객님은 월 구매한도로 인해 현재 사용이 불가하니, 다음달에 다시 이용하시기 바랍니다.";
						break;
					case -7: //일 구매 때
						s = "고객님은 일 구매한도로 인해 현재 사용이 불가하니, 내일 다시 이용하시기 바랍니다.";
						break;
				}
				break;
			case Vendor.KT:
				switch(ack)
				{
					case -1: //잠시 후 구매 바람
						s = "현재 네트워크 접속이 원활하지 않습니다. 잠시 후 다시 이용 바랍니다. (-1)";
						break;
					case -2: //잠시 후 구매 바람
						s = "현재 네트워크 접속이 원활하지 않습니다. 잠시 후 다시 이용 바랍니다. (-2)";
						break;
					case -3: //DB empty
						s = "요청하신 데이터가 없습니다.";
						break;
					case -6: //월 구매 때
						s = "고객님은 월 구매한도로 인해 현재 사용이 불가하니, 다음달에 다시 이용하시기 바랍니다.";
						break;
					case -7: //일 구매 때
						s = "고객님은 일 구매한도로 인해 현재 사용이 불가하니, 내일 다시 이용하시기 바랍니다.";
						break;
				}
				break;
			case Vendor.LGU:
				switch(ack)
				{
					case -1: //잠시 후 구매 바람
						s = "현재 네트워크 접속이 원활하지 않습니다. 잠시 후 다시 이용 바랍니다. (-1)";
						break;
					case -2: //잠시 후 구매 바람
						s = "현재 네트워크 접속이 원활하지 않습니다. 잠시 후 다시 이용 바랍니다. (-2)";
						break;
					case -3: //DB empty
						s = "요청하신 데이터가 없습니다.";
						break;
					case -6: //구매 한도
						s = "고객님은 구매 한도로 인해 구매가 불가능합니다.";
						break;
					case -7: //구매 한도
						s = "고객님은 구매 한도로 인해 구매가 불가능합니다.";
						break;
					case -8: //임직원
						s = "LGT임직원은 사용이 불가함을 양해바랍니다.문의처 help@partner.example";
						break;
					case -9: //단말기 확인
						s = "펌웨어 업그레이드 이후 사용하세요";
						break;
					case -10: //상한정액
						s = "정보료 상한금액이 초과되었습니다. 고객센터 [휴대폰:114/일반전화:1588-0010]";
						break;
				}
				break;
		}
		
		//get exception message
		if(s == null)
		{
			_sock.Send(EncodePacket(new Network.GV_Packet.CSGetExceptionMessage(_gameID, ack).Packet));
		}
		else
		{
			_currentProcess = Process.Close;
			_currentSocket = -1;
			_sock.Close();
		}
		
		return s;
	}
	
	/// <summary>
	/// Only KT traffic is Base64-encoded; every other vendor sends the raw bytes.
	/// </summary>
	public byte[] EncodePacket(byte[] packet)
	{
		if(_vendor == Vendor.KT)
		{
			return Network.GV_Packet.EncodeBase64(packet);
		}
		
		return packet;
	}
}
