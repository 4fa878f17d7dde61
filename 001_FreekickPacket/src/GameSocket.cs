/*
 * Carries packets over a TCP connection that may be upgraded to TLS, framing outgoing packets and
 * cutting incoming bytes into packets for a subclass. Socket callbacks run on I/O threads and do
 * not call the main-thread handlers directly. Instead they add AsyncEvent entries to _eventQ under
 * _cs, and Update, called from the game loop, runs those entries in order. Connect starts the
 * connection, the connected handler may call startSSL, and then receiving loops: each read appends
 * to _received, a parse method takes off every whole frame, and the next read starts. Sends go
 * through the _sending flag and _sendQ, so only one write is in flight at a time.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

using System;
using System.IO;
using System.Threading;
using System.Net.Sockets;
using System.Net.Security;
using System.Security.Cryptography.X509Certificates;

/// <summary>
/// Game socket.
/// </summary>
public abstract class GameSocket
{
	#region Protected Members
	/// <summary>
	/// The encrypted frame header is four ushorts (original length, encrypted length, two key
	/// indices) taking 8 bytes, plus the sequence, which EncryptSend writes as a 4-byte int, so 8 +
	/// 4 = 12 bytes come before the ciphertext.
	/// </summary>
	protected static readonly int ENC_HEADER_SIZE = 12;
	/// <summary>
	/// A plain packet starts with a ushort length and a ushort command. The length counts these 4
	/// bytes, so a valid length is at least 4.
	/// </summary>
	protected static readonly int HEADER_SIZE = 4;
	/// <summary>
	/// This is the size of the receive buffer, so unparsed leftover bytes plus one incomplete frame
	/// must fit in it.
	/// </summary>
	protected static readonly int MAX_PACKET = 8192;
	
	/// <summary>
	/// Every header field is XORed with this value on send and XORed again on receive, which
	/// restores the original number.
	/// </summary>
	protected static readonly ushort XOR_KEY = 168;

	protected TcpClient _tcpClient;

    protected SslStream _sslStream;

	/// <summary>
	/// Bytes from index 0 up to _receivedLen have arrived but are not parsed yet, and each read
	/// appends at _receivedLen.
	/// </summary>
	protected byte[] _received = new byte[MAX_PACKET];
	protected byte[] _decrypted;
	protected int _receivedLen;

	protected bool _authenticated;
	
	/// <summary>
	/// One stream and reader are reused for every packet. Each parse points the stream at a new
	/// buffer and range before createPacket reads it.
	/// </summary>
	protected CalviLor.ReadMemoryStream _packetStream;
	protected BinaryReader _packetReader;

    /// <summary>
    /// This is set from startSSL until the handshake completes. While it is set, asyncReceive
    /// starts no TLS read, because asyncAuthenticated starts the first read itself.
    /// </summary>
    protected bool _pendingAuthenticate;

    /// <summary>
    /// This flag selects both the send framing and the receive parser, so the two ends of the
    /// connection must use the same mode.
    /// </summary>
    protected bool _useCryptor = true;
	
	#endregion

	#region Properies 
	public bool UseCryptor { get { return _useCryptor; } set { _useCryptor = value; } }
	public virtual bool Connected 
	{ 
		get 
		{
			// The connection counts as up if either the TLS stream can still write or the raw
			// client reports connected.
			return (_sslStream != null && _sslStream.CanWrite) || (_tcpClient != null && _tcpClient.Connected);
		}
	}
	public bool Authenticated { get { return _authenticated; } }
	
	#endregion
	
	#region Public Methods
	/// <summary>
	/// The name stored here is later passed to the TLS handshake, which checks it against the
	/// server certificate.
	/// </summary>
	public GameSocket(string targetHost)
	{
        _targetHost = targetHost;

		// Reading starts after the connected handler, which may start TLS on the stream first.
		_connectedDelegate = new ConnectedDelegate( e=>{ this.onConnected(e); if( e == null && _tcpClient != null ) asyncReceive(); } );
		_disconnectedDelegate = new DisconnectedDelegate( this.disconnected );
		_handlePacketDelegate = new HandlePacketDelegate( this.onHandlePacket );
		_endAuthenticatedDelegate = new EndAuthenticatedDelegate( this.endAuthenticated );
		
		// The stream's data is replaced with SetData before each packet is read, so the buffer
		// given here is never the one packets are read from.
		_packetStream = new CalviLor.ReadMemoryStream( _decrypted );
		_packetReader = new BinaryReader( _packetStream );
	}
	
	public virtual void Update()
	{
		// _cs stays held while the handlers run, so I/O callbacks calling addEvent wait until the
		// batch ends. An event added by a handler on this thread goes into _eventQ and runs on the
		// next Update.
		lock( _cs )
		{
			_processQ.AddRange( _eventQ );
			_eventQ.Clear();
			// by index: a handler's Connect or Close clears the queue, which ends the loop
			for( int i = 0; i < _processQ.Count; ++i )
			{
				_processQ[i].Invoke();
			}
			_processQ.Clear();
		}
	}
	
	/// <summary>
	/// Events still queued from an earlier connection are dropped so they cannot run against the
	/// new one. BeginConnect reports its result to asyncConnected on a pool thread.
	/// </summary>
	public void Connect( string address, int port )
	{
		lock( _cs )
		{
			_eventQ.Clear();
			_processQ.Clear();
		}

		try 
		{
            _tcpClient = new TcpClient(AddressFamily.InterNetwork);
            _tcpClient.BeginConnect( address, port, new AsyncCallback(asyncConnected), this );
		}
		catch( SocketException e )
		{
			Debug.Log( string.Format( "[network] BeginConnect failed, ex:{0}", e.Message ) );
		}
	}

	public void Send( CalviLor.SendPacket packet )
	{
		if( _useCryptor )
		{
			EncryptSend( packet );
		}
		else
		{
			PublicSend(packet);
		}
	}
	
	/// <summary>
	/// Serializes the packet, encrypts it with two table keys picked at random, and sends a 12-byte
	/// header followed by the ciphertext. For example, a 20-byte packet that encrypts to 32 bytes
	/// goes out as a 44-byte frame, and the header carries 20 and 32, both XORed.
	/// </summary>
	public void EncryptSend( CalviLor.SendPacket packet )
	{
		MemoryStream ms = new MemoryStream( MAX_PACKET );
		BinaryWriter writer = new BinaryWriter( ms );
		packet.Write( writer );
		
		byte[] original = ms.ToArray();
		ushort originalLen = (ushort)original.Length;
		ushort encryptedLen = 0;
		
		// Random.Range with int arguments excludes the upper bound, so each index falls in 0 to
		// 998.
		ushort keyIndex1 = (ushort)UnityEngine.Random.Range( 0, 999 );
		ushort keyIndex2 = (ushort)UnityEngine.Random.Range( 0, 999 );
		
		AESCipher cipher = new AESCipher( KeyTable.Strings[keyIndex1], KeyTable.Strings[keyIndex2] );
		byte[] encrypted = null;
		cipher.Encrypt( ref encrypted, original );
		
		if( encrypted == null )
		{
			Debug.Log( string.Format( "[network] Send failed, encrypt error") );
			return;
		}
		
		encryptedLen = (ushort)encrypted.Length;
		//==============================
		MemoryStream sms = new MemoryStream( MAX_PACKET );
		BinaryWriter swriter = new BinaryWriter( sms );
		swriter.Write( (ushort)(originalLen ^ XOR_KEY) );
		swriter.Write( (ushort)(encryptedLen ^ XOR_KEY) );
		swriter.Write( (ushort)(keyIndex1 ^ XOR_KEY) );
		swriter.Write( (ushort)(keyIndex2 ^ XOR_KEY) );
		// int XOR ushort gives an int, so BinaryWriter writes 4 bytes here, which brings the
		// header to 12 bytes.
		swriter.Write( _sequenceIndex ^ XOR_KEY );
		swriter.Write( encrypted );
		
		Send( sms.ToArray() );
		
		// _sequenceIndex is static, so every GameSocket instance shares one counter.
		Interlocked.Increment( ref _sequenceIndex );
	}
	
	/// <summary>
	/// Sends the serialized bytes with no header added, so the packet's own Write output is all the
	/// peer receives.
	/// </summary>
	public void PublicSend( CalviLor.SendPacket packet )
	{
		MemoryStream ms = new MemoryStream( MAX_PACKET );
		BinaryWriter writer = new BinaryWriter( ms );
		packet.Write( writer );
		
		Send(ms.ToArray());
	}
	/// <summary>
	/// Drops the data with no error when the client is missing or disconnected. If no write is in
	/// flight it starts one; otherwise it queues the buffer, and asyncSendComplete sends the queued
	/// buffers in order.
	/// </summary>
	public void Send( byte[] data )
	{
        if (_tcpClient == null || _tcpClient.Connected == false)
        {
            return;
        }
        
        try
		{
			lock( _cs )
			{
				if( _sending == false )
				{
					_sending = true;
					asyncSend( data );
				}
				else
				{
					_sendQ.Enqueue( data );
				}	
			}
		}
		catch( Exception e )
		{
			Debug.Log( string.Format( "[network] send packet failed, ex:{0}", e.Message ) );
			// 실패하면 자동접속 끊기
			Close();
		}
    }

	/// <summary>
	/// Resets state, drops queued events and sends, and closes both streams. It queues no
	/// disconnected event, so onDisconnected is not called. Clearing _receivedLen discards any
	/// partial frame.
	/// </summary>
	public virtual void Close()
	{
		_pendingAuthenticate = false;
		_authenticated = false;

		_receivedLen = 0;
		
		lock( _cs )
		{
			_eventQ.Clear();
			_sendQ.Clear();
			_processQ.Clear();
		}

		if( _sslStream != null )
		{
			_sslStream.Close();
			_sslStream = null;
		}

		if( _tcpClient != null )
		{
			_tcpClient.Close();
			_tcpClient = null;
		}
    }
    #endregion

    #region Protected Methods
    /// <summary>
    /// Wraps the connected TCP stream in TLS. It is meant to be called from onConnected: the
    /// constructor's connected handler calls asyncReceive only after onConnected, and while
    /// _pendingAuthenticate is set that call starts no read.
    /// </summary>
    protected void startSSL()
    {
        _sslStream = new SslStream( _tcpClient.GetStream(), false, new RemoteCertificateValidationCallback(validateServerCertificate), null );
        try 
        {
            _pendingAuthenticate = true;
            _sslStream.BeginAuthenticateAsClient(_targetHost, new AsyncCallback(asyncAuthenticated), _sslStream);
        }
        catch (Exception e) 
        {
            Debug.Log("[network] TLSv1 authentication failed(BeginAuthenticateAsClient) - " + e.ToString());
            Close();
        }
    }

	/// <summary>
	/// This is the only way the I/O-thread callbacks hand work to the main thread.
	/// </summary>
	protected void addEvent( AsyncEvent e )
	{
		lock( _cs )
		{
			_eventQ.Add( e );
		}
	}
	#endregion
	
	#region Private Methods
	/// <summary>
	/// Runs on a pool thread. Success and failure both reach the connected delegate, with a null
	/// exception meaning success.
	/// </summary>
	private void asyncConnected(IAsyncResult ar)
	{
		try
		{
            _tcpClient.EndConnect(ar);
			
			_receivedLen = 0;

            addEvent(new AsyncEvent(_connectedDelegate, (Exception)null));
		}
		catch( Exception e )
		{
			addEvent( new AsyncEvent( _connectedDelegate, e ) );
		}
	}
	
	/// <summary>
	/// Reads into the free part of _received after the unparsed bytes. If the read cannot be
	/// started, that failure becomes a disconnected event.
	/// </summary>
	private void asyncReceive()
	{
		try
		{
            if( _sslStream != null )
            {
                if (_pendingAuthenticate == false)
                {
                    _sslStream.BeginRead(_received, _receivedLen, _received.Length - _receivedLen, new AsyncCallback(asyncReceived), _sslStream );
                }
            }
            else
            {
                NetworkStream networkStream = _tcpClient.GetStream();
                networkStream.BeginRead(_received, _receivedLen, _received.Length - _receivedLen, new AsyncCallback(asyncReceived), networkStream);
            }
        }
        catch( Exception e )
		{
			addEvent( new AsyncEvent( _disconnectedDelegate, e ) );
		}
	}
	
	/// <summary>
	/// Runs on the main thread through Update and sets the flag before the subclass hook runs, so
	/// the hook sees Authenticated as true.
	/// </summary>
	private void endAuthenticated()
	{
		_authenticated = true;

		onEndAuthenticated();
	}

	/// <summary>
	/// Runs on the main thread. The subclass hook runs first, while the streams are still set, and
	/// then the state is reset and both streams are closed.
	/// </summary>
	private void disconnected( Exception e )
	{
		onDisconnected( e );
		_authenticated = false;
        _pendingAuthenticate = false;

        _receivedLen = 0;

        if( _sslStream != null )
        {
            _sslStream.Close();
            _sslStream = null;
        }

        if( _tcpClient != null )
        {
            _tcpClient.Close();
            _tcpClient = null;
        }
    }
	
	/// <summary>
	/// EndRead is called on the stream passed as AsyncState, because that is the stream that
	/// started the read. A zero-byte read means the peer closed, and throwing turns that into a
	/// disconnected event. Parsing happens on this I/O thread, and then the next read is started.
	/// </summary>
	private void asyncReceived( IAsyncResult ar )
	{
        try 
        {
            int read = 0;
            if( ar.AsyncState is SslStream )
            {
                read = (ar.AsyncState as SslStream).EndRead(ar);
            }
            else if( ar.AsyncState is NetworkStream )
            {
                read = (ar.AsyncState as NetworkStream).EndRead(ar);
            }
			
			if( read == 0 )
			{
				throw new Exception("disconnected; received zero bytes");
			}
			
			_receivedLen += read;
			
			if( _useCryptor )
			{
				decryptParse();
			}
			else
			{
				publicParse();
			}
			
			asyncReceive();
		}
		catch( Exception e )
		{
			addEvent( new AsyncEvent( _disconnectedDelegate, e ) );
		}
	}

	/// <summary>
	/// Takes one frame per loop while at least a full header is buffered, and stops when the
	/// ciphertext is not fully in yet. For example, with _receivedLen 50 and encryptedLen 32, one
	/// frame of 12 + 32 = 44 bytes is parsed, and the remaining 6 bytes move to the front with
	/// _receivedLen set to 6. An exception here, including one from createPacket, ends the
	/// connection through asyncReceived.
	/// </summary>
	private void decryptParse()
	{
		int parsed = 0;
		while( parsed + ENC_HEADER_SIZE <= _receivedLen )
		{
			ushort originalLen = (ushort)(BitConverter.ToUInt16( _received, parsed ) ^ XOR_KEY);
			ushort encryptedLen = (ushort)(BitConverter.ToUInt16( _received, parsed + 2 ) ^ XOR_KEY);
			
			ushort keyIndex1 = (ushort)(BitConverter.ToUInt16( _received, parsed + 4 ) ^ XOR_KEY);
			ushort keyIndex2 = (ushort)(BitConverter.ToUInt16( _received, parsed + 6 ) ^ XOR_KEY);
			int sequence = (ushort)(BitConverter.ToUInt16( _received, parsed + 8 ) ^ XOR_KEY);
			
			if( _receivedLen < parsed + ENC_HEADER_SIZE + encryptedLen )
			{
				break;
			}
			
			// A new array is allocated for each frame. Its length is encryptedLen, which is the
			// upper limit checked below.
			_decrypted = new byte[encryptedLen];
			
			AESCipher cipher = new AESCipher( KeyTable.Strings[keyIndex1], KeyTable.Strings[keyIndex2] );
			cipher.Decrypt( ref _decrypted, _received, parsed + ENC_HEADER_SIZE, encryptedLen );
			
			// The decrypted bytes start with the plain header: the length, which includes the
			// header, then the command.
			ushort len = BitConverter.ToUInt16( _decrypted, 0 );
			ushort cmd = BitConverter.ToUInt16( _decrypted, 2 );
			
			// The length must cover the 4-byte header and fit inside the decrypted bytes.
			// Otherwise the throw becomes a disconnected event.
			if( len < HEADER_SIZE || _decrypted.Length < len )
			{
				throw new Exception( string.Format( "invalid packet length, len:{0}, parsed:{1} receivedLen:{2}", len, parsed, _receivedLen ) );	
			}
			
			_packetStream.SetData( _decrypted );
			// The reader sees the body from offset 4 up to offset len.
			_packetStream.SetRange( HEADER_SIZE, len );
			
			CalviLor.ReceivedPacket packet = createPacket( cmd, _packetReader );
			// The packet is handled twice: right away on this I/O thread, and later on the main
			// thread through the queued event.
			onAsyncHandlePacket( cmd, packet );
			
			addEvent( new AsyncEvent( _handlePacketDelegate, cmd, packet ) );
			
			parsed += ENC_HEADER_SIZE + encryptedLen;
		}
		
		// Moving the incomplete frame to the front lets the next read append after it.
		if( 0 < parsed )
		{
			if( parsed == _receivedLen )
			{
				_receivedLen = 0;
			}
			else if( parsed < _receivedLen )
			{
				// compaction
				Buffer.BlockCopy( _received, parsed, _received, 0, _receivedLen - parsed );
				_receivedLen -= parsed;
			}
			else
			{
				// in this case, something wrong
				throw new Exception( string.Format( "invalid parsed length, parsed:{0} receivedLen:{1}", parsed, _receivedLen ) );	
			}
		}
	}
	
	/// <summary>
	/// Each frame here is len bytes, header included. With _receivedLen 10 and a first len of 6,
	/// the body is bytes 4 to 6 and parsed becomes 6. If the next header says 8, only 4 bytes are
	/// present, so the loop stops and those 4 bytes are moved to the front. Errors from
	/// createPacket are logged and the frame is skipped, unlike decryptParse.
	/// </summary>
	private void publicParse()
	{
		Debug.Log("[publicParse] start");
		int parsed = 0;
		while( parsed + GameSocket.HEADER_SIZE <= _receivedLen )
		{
            ushort len = BitConverter.ToUInt16(_received, parsed );
            ushort cmd = BitConverter.ToUInt16(_received, parsed + 2);
			Debug.Log("[publicParse] len : " + len + " / cmd : " + cmd);
			
			// A frame longer than the whole receive buffer could never arrive completely, so the
			// loop throws here instead of waiting.
			if( len < HEADER_SIZE || _received.Length < len )
			{
				Debug.Log("if (len < HEADER_SIZE || _received.Length < len)");
				throw new Exception( string.Format( "invalid packet length, len:{0}, parsed:{1} receivedLen:{2}", len, parsed, _receivedLen ) );	
			}
			
			if( _receivedLen < len + parsed )
			{
				Debug.Log("if (_receivedLen < len + parsed)");
				break;
			}
			
			try 
			{
				_packetStream.SetData( _received );
				// Offsets are absolute positions in _received, because the packet is read in place
				// without being copied out.
				_packetStream.SetRange( parsed + HEADER_SIZE, parsed + len );
				
				CalviLor.ReceivedPacket packet = createPacket( cmd, _packetReader );
				onAsyncHandlePacket( cmd, packet );
				
				addEvent( new AsyncEvent( _handlePacketDelegate, cmd, packet ) );
			}
			catch (Exception e)
			{
				Debug.Log("createPacket exception : " + e.ToString());
			}
			
			parsed += len;
		}
		
		if( 0 < parsed )
		{
			if( parsed == _receivedLen )
			{
				_receivedLen = 0;
			}
			else if( parsed < _receivedLen )
			{
				// compaction
				Buffer.BlockCopy( _received, parsed, _received, 0, _receivedLen - parsed );
				_receivedLen -= parsed;
			}
			else
			{
				// in this case, something wrong
				throw new Exception( string.Format( "invalid parsed length, parsed:{0} receivedLen:{1}", parsed, _receivedLen ) );	
			}
		}
	}
	
	/// <summary>
	/// The caller holds _cs and has already set _sending. The write goes to the TLS stream when
	/// there is one, and otherwise to the raw network stream.
	/// </summary>
	private void asyncSend( byte[] data )
	{
        if( _sslStream != null )
        {
        	_sslStream.BeginWrite( data, 0, data.Length, new AsyncCallback(asyncSendComplete), _sslStream );
        }
        else
        {
        	NetworkStream networkStream = _tcpClient.GetStream();
        	networkStream.BeginWrite( data, 0, data.Length, new AsyncCallback(asyncSendComplete), networkStream);
        }
    }

    /// <summary>
    /// Under _cs, either the next queued buffer is started or _sending is cleared, which keeps
    /// writes in order with one in flight. On failure _sending is cleared, and the queued buffers
    /// stay until Close.
    /// </summary>
    private void asyncSendComplete( IAsyncResult ar )
    {
        try
        {
            if( ar.AsyncState is SslStream )
            {
				(ar.AsyncState as SslStream).EndWrite(ar);
			}
			else if( ar.AsyncState is NetworkStream )
			{
				(ar.AsyncState as NetworkStream).EndWrite(ar);
			}
			
            lock( _cs )
            {
                if( _sendQ.Count <= 0 )
                {
                    _sending = false;
                }
                else
                {
                    asyncSend( _sendQ.Dequeue() );
                }
            }
        }
        catch( Exception )
        {
            _sending = false;
        }
    }

    /// <summary>
    /// Accepts the server certificate only when there are no policy errors. Any other result fails
    /// the handshake, which asyncAuthenticated reports as a disconnect.
    /// </summary>
    private bool validateServerCertificate(object sender, X509Certificate certificate, X509Chain chain, SslPolicyErrors sslPolicyErrors)
    {
        return sslPolicyErrors == SslPolicyErrors.None;
    }

    /// <summary>
    /// After the handshake succeeds, this clears the pending flag, queues the authenticated event,
    /// and starts the first TLS read, which asyncReceive skipped earlier.
    /// </summary>
    private void asyncAuthenticated( IAsyncResult ar )
    {
        try
        {
            SslStream ss = ar.AsyncState as SslStream;
            ss.EndAuthenticateAsClient( ar );

            _pendingAuthenticate = false;

            addEvent( new AsyncEvent( _endAuthenticatedDelegate ) );
			
			_sslStream.BeginRead(_received, _receivedLen, _received.Length - _receivedLen, new AsyncCallback(asyncReceived), _sslStream );
        }
        catch( Exception e )
        {
            addEvent(new AsyncEvent(_disconnectedDelegate, e));
        }
   	}

	/// <summary>
	/// Writes the TLS stream's authentication, signing and encryption state to the log.
	/// </summary>
	private static void DisplaySecurityServices( SslStream stream )
	{
		Debug.Log( string.Format( "[cert] Is authenticated: {0} as server? {1}", stream.IsAuthenticated, stream.IsServer ) );
		Debug.Log( string.Format( "[cert] IsSigned: {0}", stream.IsSigned ) );
		Debug.Log( string.Format( "[cert] Is Encrypted: {0}", stream.IsEncrypted ) );
	}
	private static void DisplayStreamProperties(SslStream stream)
	{
		Debug.Log(string.Format( "[cert] Can read: {0}, write {1}", stream.CanRead, stream.CanWrite));
		Debug.Log(string.Format("[cert] Can timeout: {0}", stream.CanTimeout));
	}
	
	private static void DisplayCertificateInformation(SslStream stream)
	{
		Debug.Log(String.Format("[cert] Certificate revocation list checked: {0}", stream.CheckCertRevocationStatus));
		
		X509Certificate localCertificate = stream.LocalCertificate;
		if (stream.LocalCertificate != null)
		{
			Debug.Log(string.Format("[cert] Local cert was issued to {0} and is valid from {1} until {2}.", localCertificate.Subject,
                    localCertificate.GetEffectiveDateString(), localCertificate.GetExpirationDateString()));
		}
		else
		{
			Debug.Log(string.Format("[cert] Local certificate is null.", ""));
		}
		X509Certificate remoteCertificate = stream.RemoteCertificate;
		if (stream.RemoteCertificate != null)
		{
			Debug.Log(string.Format("[cert] Remote cert was issued to {0} and is valid from {1} until {2}.", remoteCertificate.Subject,
                    remoteCertificate.GetEffectiveDateString(), remoteCertificate.GetExpirationDateString()));
		}
		else
		{
			Debug.Log(string.Format("Remote certificate is null.", ""));
		}
	}
	#endregion
	
	#region Private Members
	/// <summary>
	/// This lock guards _eventQ, _processQ, _sendQ and _sending.
	/// </summary>
	protected object _cs = new object();
	
	protected List<AsyncEvent> _eventQ = new List<AsyncEvent>();
	protected List<AsyncEvent> _processQ = new List<AsyncEvent>();
	protected Queue<byte[]> _sendQ = new Queue<byte[]>();
	
	protected bool _sending;                      
	
	protected static int _sequenceIndex;
    #endregion
    
    #region Events
    /// <summary>
    /// Stores a delegate and its arguments, and DynamicInvoke matches them at run time. Passing
    /// (Exception)null makes a one-element array holding null. A bare null would leave the params
    /// array itself null and give a one-parameter delegate no argument.
    /// </summary>
    protected class AsyncEvent
	{
		private Delegate _event;
		private object[] _params;
		
		public AsyncEvent( Delegate evt, params object[] ps )
		{
			_event = evt;
			_params = ps;
		}
		
		public void Invoke()
		{
			_event.DynamicInvoke( _params );	
		}
	}
	
	protected delegate void ConnectedDelegate( Exception e );
	protected abstract void onConnected( Exception e );
	protected ConnectedDelegate _connectedDelegate;
	
	protected delegate void DisconnectedDelegate( Exception e );
	protected abstract void onDisconnected( Exception e );
	protected DisconnectedDelegate _disconnectedDelegate;
	
	protected delegate void HandlePacketDelegate( ushort cmd, CalviLor.ReceivedPacket packet );
	protected abstract void onHandlePacket( ushort cmd, CalviLor.ReceivedPacket packet );
	protected HandlePacketDelegate _handlePacketDelegate;

	protected delegate void EndAuthenticatedDelegate();
	protected abstract void onEndAuthenticated();
	protected EndAuthenticatedDelegate _endAuthenticatedDelegate;

	/// <summary>
	/// This hook runs on the receive thread for every packet, before the main-thread copy is
	/// handled.
	/// </summary>
	protected abstract void onAsyncHandlePacket( ushort cmd, CalviLor.ReceivedPacket packet );
	
	/// <summary>
	/// Called on the receive thread with a reader limited to the packet body, so it must read
	/// everything it needs before the next frame replaces the stream's data.
	/// </summary>
	protected abstract CalviLor.ReceivedPacket createPacket( ushort cmd, BinaryReader b );
    #endregion

    #region
    protected string _targetHost = string.Empty;
    #endregion
}
