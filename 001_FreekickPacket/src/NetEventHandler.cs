/*
 * Central MonoBehaviour for the online game flow, reachable through the static instance set in
 * Awake. It owns a game socket and a login socket plus a list of BrirarenSocket objects, and pumps
 * all of them every frame before updating the current Phase. Phases are inspector-assigned objects
 * switched through BeginPhase, which ends the old phase before beginning the new one. Server
 * lists, the ranking server address and notices are fetched over WWW2 in three steps: a Request
 * call, IsDone polling until true, then a Parse call that always leaves an empty root rather than
 * throwing when something fails. UI button handlers either forward to a phase object or open a
 * popup.
 */
using UnityEngine;
using System;
using System.IO;
using System.Xml;
using System.Xml.Serialization;
using System.Collections.Generic;
using System.Text;

using CalviLor;
using FreekickPacket;
using JalraZo;

public class NetEventHandler : MonoBehaviour {
	/// <summary>
	/// XmlSerializer maps _type and _redirectPage to attributes of the root element and reads each
	/// _serverList entry as a child element.
	/// </summary>
	[Serializable]
	public class ServerListRoot
	{
		[XmlAttribute]
		public string _type = null;
		[XmlAttribute]
		public string _redirectPage = null;
		public List<Server> _serverList = new List<Server>();
	}
	
	[Serializable]
	public class Server
	{
		/// <summary>
		/// Any element missing from the XML keeps these defaults, so an absent _isAlive reads as
		/// false and an absent _port as 0.
		/// </summary>
		public string _name = string.Empty;
		public string _ip = string.Empty;
		public int    _port = 0;
		public int    _id = 0;
		
		public bool _isAlive = false;
		public int  _loginPercent = 0;
	}

	/// <summary>
	/// Length bounds for account id and password; nothing in this class enforces them.
	/// </summary>
	public const int ID_MIN = 4;
	public const int ID_MAX = 16;
	public const int PW_MIN = 6;
	public const int PW_MAX = 16;
	
	// embedded
	[NonSerialized] public Guid _session_key = new Guid();
	[NonSerialized] public ServerAddress _server_addr = new ServerAddress();
	/// <summary>
	/// These start as 0 and an empty string, and no method here assigns them.
	/// </summary>
	[NonSerialized] public int _matchingServerPort = 0;
	[NonSerialized] public int _matchingServerID = 0;
	[NonSerialized] public string _matchingServerIP = string.Empty;
	
	// external
	public UIPanelManager _uiPanelManager;
	/// <summary>
	/// ReturnToBase brings this panel in when ranking mode is on.
	/// </summary>
	public UIPanel _statPanel;
	
	/// <summary>
	/// Every phase reference is handed to BeginPhase; an unassigned one passes null, which ends the
	/// current phase and leaves no phase running.
	/// </summary>
	public ConnectPhase _connectPhase;
	public OfflinePhase _offlinePhase;
	public LoginPhase _loginPhase;
	public JoinPhase _joinPhase;
	public RankingPhase _rankingPhase;
	public MatchupPhase _matchupPhase;
	public AddRivalPhase _addRivalPhase;
	public RivalMenuPhase _rivalMenuPhase;
	public MatchRequestPhase _matchRequestPhase;
	public MatchReadyPhase _matchReadyPhase;
	public GameplayPhase _gameplayPhase;
	public MatchResultPhase _matchResultPhase;
	public SelectCountryPhase _selectCountryPhase;
	public SelectServerPhase _selectServerPhase;

	public NoticePhase _noticePhase;	
	
	/// <summary>
	/// Both ranking buttons and the matchup button enter the flow through this phase.
	/// </summary>
	public WarningParse _warningPhase;	
	public GetRankingServerAddrPhase _getRankingAddrPhase;
	
	public GameObject _oppenentPrefab;
	public GameObject _oppenentWPrefab;

	/// <summary>
	/// The opponent models, genders, costume and grade-up flags are exposed for other components;
	/// no method in this class writes them.
	/// </summary>
	[HideInInspector]
	public GameObject  _oppenentKicker = null;
	[HideInInspector]
	public int  _oppenentKickerGender = 0;
	[HideInInspector]
	public GameObject  _oppenentGK = null;
	[HideInInspector]
	public int  _oppenentGKGender = 0;
	[HideInInspector]
	public GameObject  _oppenentAttacker = null;
	[HideInInspector]
	public int  _oppenentAttackerGender = 0;
	[HideInInspector]
	public FreekickPacket.CostumeInfo  _opponentCostume = null;
    [HideInInspector]
	public bool _gradeUpChance = false;
	[HideInInspector]
	public bool _opponentGradeUpChance = false;

	// internal
	protected Phase _curPhase = null;
	protected Phase _lastPhase = null;
	
	protected FreekickSocket _socket = null;
	protected FreekickSocket _login_socket = null;
	
	protected WWW2 _serverListWWW = null;
	protected ServerListRoot _serverListRoot = null;
	
	protected NoticeListRoot _noticeListRoot = null;
	protected WWW2 _noticeListWWW = null;
	
	protected WWW2 _rankingServerWWW = null;
	protected ServerListRoot _rankingServerRoot = null;
	
	// normal & redirect socket
	protected List<BrirarenSocket> _briraren_sockets = new List<BrirarenSocket>();
	protected List<BrirarenSocket> _remove_briraren_sockets = new List<BrirarenSocket>();
	
	/// <summary>
	/// Starts true; the ranking buttons set it true, OnMatchupButton sets it false, and
	/// ReturnToBase branches on it.
	/// </summary>
	protected bool _rankingMode = true;
	
	/// <summary>
	/// Holds 50 slots until SetMatchupSituationTable swaps in another array.
	/// </summary>
	protected int[] _matchupSituationTable = new int[50];
	
	// for convinience
	public static NetEventHandler instance = null;
	
	public Phase curPhase { get { return _curPhase; } }
	public Phase lastPhase { get { return _lastPhase; } }
	public FreekickSocket socket { get { return _socket; } }
	public FreekickSocket loginSocket { get { return _login_socket; } }
	public bool rankingMode { 
		get { return _rankingMode; }
		set { _rankingMode = value; }
	}
	
	public ServerListRoot serverListRoot { get { return _serverListRoot; } }
	public NoticeListRoot noticeListRoot { get { return _noticeListRoot; } }
	public ServerListRoot rankingServerRoot { get { return _rankingServerRoot; } }
	
	/// <summary>
	/// Returns false instead of throwing while _socket is null, which can only happen before Awake.
	/// </summary>
	public bool socketConnected {
		get {
			if( _socket == null ) {
				return false;
			}
			
			return _socket.Connected;
		}
	}
	
	public int[] matchupSituationTable { get { return _matchupSituationTable; } }
	
	public bool loginSocketConnected {
		get {
			if( _login_socket == null ) {
				return false;
			}
			
			return _login_socket.Connected;
		}
	}
	
	// Awake is called with World Prefab instancing
	public void Awake() {
		// Update and ReturnToBase use both sockets without null checks, so they depend on these
		// being created here before the first frame.
		_socket = new FreekickSocket( this, true );
		_login_socket = new FreekickSocket( this, true );
		instance = this;
	}
	
	// Use this for initialization
	public void Start () 
	{
	}
	
	// Update is called once per frame
	public void Update () 
	{
		// The sockets are pumped before the phase update, so the phase sees this frame's socket
		// state.
		_socket.Update();
		_login_socket.Update();
		
		// remove finished socket
		foreach( BrirarenSocket socket in _remove_briraren_sockets ) {
			_briraren_sockets.Remove( socket );
		}
		_remove_briraren_sockets.Clear();
		
		// update all briraren socket
		foreach( BrirarenSocket socket in _briraren_sockets ) {
			socket.Update();
		}
		
		if( _curPhase != null ) {
			_curPhase.Update();
			
			// While the game socket is flagged forceDisconnect, the lost-connection checks are
			// skipped entirely.
			if( _socket.forceDisconnect == false ) {
				if( _curPhase.isOnlinePhase() ) {
					// 접속 던졌는지 확인
					if( _curPhase.isAuthPhase() == true && loginSocketConnected == false ) {
						_login_socket.ForceDisconnect();
						BeginPhase( _offlinePhase );
						
						PopupWindow._instance.Begin( GUIEventHandler1.instance.OnBackToTitle, null, StringTable._instance.GetItem( StringTable.StringId.POP_Disconnected_Title ), StringTable._instance.GetItem( StringTable.StringId.POP_Disconnected_Message ), true );
					} else if( socketConnected == false ) {
						_socket.ForceDisconnect();
						PopupWindow._instance.Begin( GUIEventHandler1.instance.OnBackToTitle, null, StringTable._instance.GetItem( StringTable.StringId.POP_Disconnected_Title ), StringTable._instance.GetItem( StringTable.StringId.POP_Disconnected_Message ), true );
					}
				}
			}
		}
	}
	
	/// <summary>
	/// The popup is closed, the old phase is ended, and only then is the new one begun. _lastPhase
	/// records the old value even when it is null. Passing the current phase ends and restarts the
	/// same object and makes _lastPhase equal _curPhase.
	/// </summary>
	public void BeginPhase( Phase phase )
	{
		Debug.Log( "BeginPhase " + phase );
		
		PopupWindow._instance.End();
		
		if( _curPhase != null ) {
			_curPhase.End();
		}
		
		_lastPhase = _curPhase;
		_curPhase = phase;
		
		if( _curPhase != null )  {
			_curPhase.Begin();
		}
	}
	
	public void BeginPopup( PopupWindow.Func1 funcOK, PopupWindow.Func1 funcCancel,
					string msgTitle, string msgText )
	{
		PopupWindow._instance.Begin( funcOK, funcCancel, msgTitle, msgText );
	}
	
	public void EndPopup()
	{
		PopupWindow._instance.End();
	}
	
	public void BeginJoinPhase() {
		BeginPhase( _joinPhase );
	}
	
	public void BeginLoginPhase() {
		BeginPhase( _loginPhase );
	}
	
	public void BeginMatchupPhase() {
		BeginPhase( _matchupPhase );
	}
	
	public void BeginAddRivalPhase() {
		BeginPhase( _addRivalPhase );
	}
	
	public void BeginMatchResultPhase() {
		BeginPhase( _matchResultPhase );
	}
	
	public void BeginSelectCountryPhase() {
		BeginPhase( _selectCountryPhase );
	}
	
	public void BeginSelectServerPhase() {
		BeginPhase( _selectServerPhase );
	}
	
	public void BeginNoticePhase() {
		BeginPhase( _noticePhase );
	}

	public void BeginRankingAddrPhase() {
		BeginPhase( _getRankingAddrPhase );
	}
	
	/// <summary>
	/// In ranking mode only the stat panel changes, with no phase switch. Both sockets are marked
	/// ReserveClose rather than force-disconnected.
	/// </summary>
	public void ReturnToBase() {
		if( _rankingMode ) {
			_uiPanelManager.BringIn( _statPanel );
		} else {
			BeginPhase( _offlinePhase );
		}
		
		_socket.ReserveClose = true;
		_login_socket.ReserveClose = true;
	}
	
	public void RequestNoticeList() {
		// The placeholders are replaced with the language id's ToString and the protocol version;
		// string.Replace leaves the URL unchanged if a placeholder is missing.
		string noticeStr = Setting.instance.GetStringValue( "/setting/game/notice_url" );
		noticeStr = noticeStr.Replace( "#localeValue#", StringTable._instance._defaultLangId.ToString() );
		noticeStr = noticeStr.Replace( "#versionValue#", Setting.instance.GetStringValue( "/setting/build/version/protocol" ) );
		
		_noticeListWWW = new WWW2( noticeStr );
		Debug.Log( "notice_url = " + noticeStr  );
	}
	
	/// <summary>
	/// Returns false until RequestNoticeList has created the request.
	/// </summary>
	public bool IsDoneNoticeList() {
		if( _noticeListWWW == null ) {
			return false;
		}
		
		return _noticeListWWW.isDone;
	}
	
	/// <summary>
	/// Does nothing before a request has been made. Otherwise a transfer error, an empty or
	/// whitespace-only body, or any deserialization exception each leave an empty NoticeListRoot,
	/// so the property is non-null after this call. The server-list and ranking parsers below
	/// follow the same rules.
	/// </summary>
	public void ParseNoticeList() {
		if( _noticeListWWW == null ) {
			return;
		}
		
		if( _noticeListWWW.error != null ) {
		   _noticeListRoot = new NoticeListRoot();
		   Debug.Log( _noticeListWWW.error );
		   return;
		}
		
		string xmlStr = Encoding.UTF8.GetString( _noticeListWWW.bytes ).Trim();
		if( xmlStr.Length == 0 ) {
			_noticeListRoot = new NoticeListRoot();
			return;
		}
		
		try {
		    StringReader textReader = new StringReader(xmlStr);
		    XmlTextReader xmlReader = new XmlTextReader(textReader);
		    // A null XmlResolver stops the reader from resolving external resources named in the
		    // document.
		    xmlReader.XmlResolver = null;
		    XmlSerializer deserializer = new XmlSerializer( typeof( NoticeListRoot ) );
		    _noticeListRoot = (NoticeListRoot)deserializer.Deserialize(xmlReader);
		} catch {
			_noticeListRoot = new NoticeListRoot();
		}
	}
	
	public void RequestServerList() {
		string webStr = Setting.instance.GetStringValue( "/setting/game/web_url" );
		// The same web_url template serves the ranking lookup, which puts "FreekickRanking" in the
		// #type# slot instead.
		webStr = webStr.Replace( "#type#", "Freekick" );
		
		_serverListWWW = new WWW2( webStr );
		Debug.Log( "webURL = " + webStr  );
	}
	
	public bool IsDoneServerList() {
		if( _serverListWWW == null ) {
			return false;
		}
		
		return _serverListWWW.isDone;
	}
	
	public void ParseServerList() {
		if( _serverListWWW == null ) {
			return;
		}
		
		if( _serverListWWW.error != null ) {
		   _serverListRoot = new ServerListRoot();
		   Debug.Log( _serverListWWW.error );
		   return;
		}
		
		string xmlStr = Encoding.UTF8.GetString( _serverListWWW.bytes ).Trim();
		if( xmlStr.Length == 0 ) {
			_serverListRoot = new ServerListRoot();
			return;
		}
		
		try {
		    StringReader textReader = new StringReader(xmlStr);
		    XmlTextReader xmlReader = new XmlTextReader(textReader);
		    xmlReader.XmlResolver = null;
		    XmlSerializer deserializer = new XmlSerializer( typeof( ServerListRoot ) );
		    _serverListRoot = (ServerListRoot)deserializer.Deserialize(xmlReader);
		} catch {
			_serverListRoot = new ServerListRoot();
		}
	}
	
	/// <summary>
	/// The result is parsed into a ServerListRoot too, so the ranking address response has the same
	/// XML shape as the server list.
	/// </summary>
	public void RequestRankingServerAddr() {
		string webStr = Setting.instance.GetStringValue( "/setting/game/web_url" );
		webStr = webStr.Replace( "#type#", "FreekickRanking" );
		
		_rankingServerWWW = new WWW2( webStr );
		Debug.Log( "webURL = " + webStr  );
	}
	
	public bool IsDoneRankingServerAddr() {
		if( _rankingServerWWW == null ) {
			return false;
		}
		
		return _rankingServerWWW.isDone;
	}
	
	public void ParseRankingServerAddr() {
		if( _rankingServerWWW == null ) {
			return;
		}
		
		if( _rankingServerWWW.error != null ) {
		   _rankingServerRoot = new ServerListRoot();
		   Debug.Log( _rankingServerWWW.error );
		   return;
		}
		
		string xmlStr = Encoding.UTF8.GetString( _rankingServerWWW.bytes ).Trim();
		if( xmlStr.Length == 0 ) {
			_rankingServerRoot = new ServerListRoot();
			return;
		}
		
		try {
		    StringReader textReader = new StringReader(xmlStr);
		    XmlTextReader xmlReader = new XmlTextReader(textReader);
		    xmlReader.XmlResolver = null;
		    XmlSerializer deserializer = new XmlSerializer( typeof( ServerListRoot ) );
		    _rankingServerRoot = (ServerListRoot)deserializer.Deserialize(xmlReader);
		} catch {
			_rankingServerRoot = new ServerListRoot();
		}
	}
	
	public void MakeMatchupSituationTable() {
		// The upper score bound grows linearly with the saved matchup level, while the lower bound
		// is fixed at factor 1.
		int matchupLevel = SaveData.GetMatchupLevel();
		int minScore = Constants.instance._selectSituationLevelFactor1;
		int maxScore = matchupLevel * Constants.instance._selectSituationLevelFactor1 * Constants.instance._selectSituationLevelFactor2 + Constants.instance._selectSituationLevelFactor3;
		
		for( int i = 0; i < _matchupSituationTable.Length; ++i ) {
			// Random.Range with int arguments excludes its maximum, so the +1 makes maxScore
			// reachable, and /100*100 rounds down to a multiple of 100. With factors 100, 2 and 50
			// at level 3, maxScore is 3*100*2+50 = 650, and a roll of 437 becomes 400.
			int randScore = UnityEngine.Random.Range( minScore, maxScore + 1 ) / 100 * 100;
			_matchupSituationTable[i] = GameManager.instance.GetRandomSituationsOfScore( randScore );
		}
	}
	
	/// <summary>
	/// Stores the caller's array reference without copying it; its length may differ from 50, and a
	/// later MakeMatchupSituationTable fills whatever length it has.
	/// </summary>
	public void SetMatchupSituationTable( int[] table ) {
		_matchupSituationTable = table;
	}
	
	public void OnPopCommonOK() {
		PopupWindow._instance.Event_OK();
	}
	
	public void OnPopCommonCancel() {
	    PopupWindow._instance.Event_Cancel();
	}

	public void OnPopCustom() {
        PopupWindow._instance.Event_Custom();
	}
	
	public void OnRankingButtonInStatsPanel() {
		// Only on iPhone, an unreachable network opens a popup whose OK re-runs this handler and
		// whose cancel does nothing.
		if( Application.platform == RuntimePlatform.IPhonePlayer ) {
			if( ReachabilityIOSBinding.reachabilityIOSForInternet() == ReachabilityIOSBinding.NetworkStatus.NotReachable ) {
				// 인터넷 연결이 불가능함
				PopupWindow._instance.Begin( OnRankingButtonInStatsPanel, 
                                        () => { return; }, 
                                        StringTable._instance.GetItem( StringTable.StringId.POP_NoOnline_Title ), 
                                        StringTable._instance.GetItem( StringTable.StringId.POP_NoOnline_Message ) );
				return;
			}
		}
		
		// Both sockets are force-disconnected before the warning phase begins; the result-panel
		// button does the same but skips the reachability check.
		_socket.ForceDisconnect();
		_login_socket.ForceDisconnect();
		
		_rankingMode = true;
		BeginPhase( _warningPhase );
	}

	public void OnRankingButtonInResultPanel() {
		_socket.ForceDisconnect();
		_login_socket.ForceDisconnect();
		
		_rankingMode = true;
		BeginPhase( _warningPhase );
	}
	
	public void OnArcadeRankButton() {
		_rankingPhase.Event_ArcadeRankButton();
	}
	
	public void OnTimeAtkRankButton() {
		_rankingPhase.Event_TimeAtkRankButton();
	}
	
	public void OnJoinOK() {
		_joinPhase.Event_OK();
	}
	
	public void OnSelectCountryOK() {
		_selectCountryPhase.Event_OK();
	}
	
	public void OnSelectCountryCancel() {
		ReturnToBase();
	}

	public void OnJoinCancel() {
		ReturnToBase();
	}
	
	public void OnMatchupButton() {
		
		// The game mode is switched before the reachability check, so it changes even when the
		// popup stops the rest.
		GameManager.instance.SelectMode( (int)GameManager.GameModeID.MATCHUP );
		
		if( Application.platform == RuntimePlatform.IPhonePlayer ) {
			if( ReachabilityIOSBinding.reachabilityIOSForInternet() == ReachabilityIOSBinding.NetworkStatus.NotReachable ) {
				// 인터넷 연결이 불가능함
				PopupWindow._instance.Begin( OnMatchupButton, 
				    			() => { return; }, 
					            StringTable._instance.GetItem( StringTable.StringId.POP_NoOnline_Title ), 
				    				StringTable._instance.GetItem( StringTable.StringId.POP_NoOnline_Message ) );
				return;
			}
		}
		
		_rankingMode = false;
		
		// The play count rises only after the check passes; unlike the ranking buttons, this path
		// leaves both sockets as they are.
		SaveData.IncreaseMatchupPlayCount();
		BeginPhase( _warningPhase );
		
		FlurryLogger.OnModeMatchup();
	}
	
	public void RefreshRivalList() {
		_matchupPhase.RefreshRivalList();
	}
	
	public void OnAddRival() {
		_addRivalPhase.OnAddRival();
	}

	public void OnMatchResultAddRival() {
		_matchResultPhase.OnMatchResultAddRival();
	}
	
	public void OnRivalSelect() {
		// With no rival selected, this logs an empty error and stays in the current phase.
		if( MatchupRankingGroup._instance._rivalList.SelectedItem == null ) {
			Debug.LogError( string.Empty );
			return;
		}
		
		Transform selected = MatchupRankingGroup._instance._rivalList.SelectedItem.transform;
		RivalListItem item = selected.GetComponent<RivalListItem>();
		// The rival id is the lower-cased text of the list item's name label.
		_rivalMenuPhase._rivalID = item._nameSTH.lastString.ToLower();
		BeginPhase( _rivalMenuPhase );
	}
	
	public void OnDeleteRival() {
		_rivalMenuPhase.OnDeleteRival();
	}
	
	public void OnRivalQuickMatch() {
		_rivalMenuPhase.OnRivalQuickMatch();
	}
	
	public void OnQuickMatch() {
		// The energy popup opens only when both current energy and energy drinks are zero; either
		// one being nonzero proceeds to the quick match.
		if( SaveData.GetEnergyCurr() == 0 && SaveData.GetEnergyDrink() == 0 ) {
			// 캐쉬 -> 에너지 표시
			PopupWindow._instance.Begin( ()=> { GUIEventHandler1.instance.BeginCashToEnergy(); }, () => { return; }, StringTable._instance.GetItem( StringTable.StringId.POP_NotEnoughEnergyDrink_Title ),
				StringTable._instance.GetItem( StringTable.StringId.POP_NotEnoughEnergyDrink_Message ) );
		} else {
			_matchupPhase.OnQuickMatch();
		}
	}
	
	public void OnMatchupRank() {
		if( null != MatchupRankingGroup._instance ) {
			MatchupRankingGroup._instance.RequestRanking();
		}
	}
	
	public void OnMatchStart() {
		_matchReadyPhase.OnMatchStart();
	}
	
	public void OnMatchExit() {
		_matchReadyPhase.OnMatchExit();
	}
	
	public void OnMatchAddRival() {
		_matchReadyPhase.OnMatchAddRival();
	}
	
	public void OnMatchupCheatButton() {
		_matchupPhase.OnCheatButton();
	}
	
	public void OnSelectServerOK() {
		_selectServerPhase.OnOKButton();
	}
	
	public void OnSelectServerCancel() {
		_selectServerPhase.OnCancelButton();
	}
	
	public void OnNoticeOK() {
		_noticePhase.OnOKButton();
	}

	/// <summary>
	/// Additions take effect at once, while RemoveBrirarenSocket only queues the socket; it gets no
	/// more updates from the next frame on.
	/// </summary>
	public void AddBrirarenSocket( BrirarenSocket brirarenSocket ) {
		_briraren_sockets.Add( brirarenSocket );
	}
	
	public void RemoveBrirarenSocket( BrirarenSocket brirarenSocket ) {
		_remove_briraren_sockets.Add( brirarenSocket );
	}
	
	public void RequestConfirmRivalMatch_Received( RequestConfirmRivalMatch data ) {
		// While the match-request phase is already active, a new request is refused with the
		// requester's win points. Otherwise those win points are stored and the phase is started.
		if( _curPhase == _matchRequestPhase ) {
			_matchRequestPhase.SendRefuse( data._requester_winpoint );
		} else {
			_matchRequestPhase.challengerInfo = data._requester_winpoint;
			BeginPhase( _matchRequestPhase );
		}
	}
	
	/// <summary>
	/// Without explicit values these are numbered 0 to 3.
	/// </summary>
	public enum NoticeType
	{
		CommonNotice,
		EventNotice,
		UpdateNotice,
		LinkNotice
	}

	/// <summary>
	/// Deserialized the same way as ServerListRoot: _localeType is a root attribute and each notice
	/// is a child element whose missing fields keep their defaults.
	/// </summary>
	[Serializable]
	public class NoticeListRoot
	{
		[XmlAttribute]
		public string _localeType = null;
		public List<Notice> _noticeList = new List<Notice>();
	}
	
	[Serializable]
	public class Notice
	{
		public int _type = 0;
		public int _locale = 0;
		public string _text = string.Empty;
	}
}
