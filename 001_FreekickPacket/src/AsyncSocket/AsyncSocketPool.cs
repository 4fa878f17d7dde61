/*
 * Wraps a TCP socket in the .NET Begin/End asynchronous pattern and turns every outcome into an
 * event carrying the socket's id. Connect starts the connect, and OnConnectCallback stores the
 * socket in conn and starts a chain of receives: each completed receive raises Received and arms
 * the next. Send and Close start operations whose callbacks raise Sent and Closed. Every
 * exception, whether thrown when an operation starts or when it completes on a pool thread, is
 * caught and reported through ErrorOccured instead of propagating. The conn field is the shared
 * state: Send and Receive read it, while the connect callback, Close and a zero-byte receive write
 * it.
 */
using System;
using System.Net;
using System.Net.Sockets;
namespace AsyncSocket
{
	/// <summary>
	/// 각 에러의 메시지를 전달하기 위한 Event 정의
	/// </summary>
	public class AsyncSocketErrorEventArgs : System.EventArgs
	{
		/// <summary>
		/// The caught exception, passed on as is; it may come from starting an operation or from
		/// its End call inside a callback.
		/// </summary>
		private readonly System.Exception exception;
		private readonly int              id;
		
		public AsyncSocketErrorEventArgs(int id, System.Exception exception)
		{
			this.id = id;
			this.exception = exception;
		}

		public System.Exception AsyncSocketException
		{
			get { return exception; }
		}

		public int ID
		{
			get { return id; }
		}
	}

	/// <summary>
	/// 접속시 메시지 전송을 위한 Event 정의
	/// </summary>
	public class AsyncSocketConnectionEventArgs : System.EventArgs
	{
		private readonly int id;
		
		public AsyncSocketConnectionEventArgs(int id)
		{
			this.id = id;
		}

		public int ID
		{
			get { return id;}
		}
	}
	
	/// <summary>
	/// 메시지 발신에 대한 Event 정의
	/// </summary>
	public class AsyncSocketSendEventArgs : System.EventArgs
	{
		private readonly int id;
		private readonly int sendBytes;
		
		public AsyncSocketSendEventArgs(int id, int sendBytes)
		{
			this.id = id;
			this.sendBytes = sendBytes;
		}

		public int SendBytes
		{
			get { return sendBytes; }
		}

		public int ID
		{
			get { return id;}
		}
	}

	/// <summary>
	/// 메시지 수신에 대한 Event 정의
	/// </summary>
	public class AsyncSocketReceiveEventArgs : System.EventArgs
	{
		private readonly int id;
		private readonly int receiveBytes;
		/// <summary>
		/// The whole receive buffer, not a copy of the received part; only the first receiveBytes
		/// entries hold data from the read.
		/// </summary>
		private readonly Byte[] receiveData;
		
		public AsyncSocketReceiveEventArgs( int id, int receiveBytes, Byte[] receiveData )
		{
			this.id = id;
			this.receiveBytes = receiveBytes;
			this.receiveData = receiveData;
		}

		public int ReceiveBytes
		{
			get { return receiveBytes; }
		}

		public Byte[] ReceiveData
		{
			get { return receiveData; }
		}

		public int ID
		{
			get { return id;}
		}
	}
		
	/// <summary>
	/// 데이터 리시브시 사용할 State Object 
	/// </summary>
	public class StateObject
	{
		/// <summary>
		/// Size of the buffer each StateObject allocates, and so the most bytes a single receive
		/// can return.
		/// </summary>
		public const int BUFFER_SIZE = 8196;
		
		private Socket worker;
		/// <summary>
		/// Allocated once per StateObject; since Receive makes a new StateObject for every read, a
		/// buffer handed to Received is never overwritten by a later read.
		/// </summary>
		private byte[] buffer;
		
		public StateObject(Socket worker)
		{
			this.worker = worker;
			this.buffer = new byte[BUFFER_SIZE];
		}
		
		public Socket Worker
		{
			get{ return worker; }
			set{ worker = value; }
		}
		
		public byte[] Buffer
		{
			get{ return buffer; }
			set{ buffer = value; }
		}
		
		public int BufferSize
		{
			get{ return BUFFER_SIZE; }
		}
	}
	
	/// <summary>
	/// 서버 소켓에서 접속 수락시 필요한 Event 정의
	/// </summary>
	public class AsyncSocketAcceptEventArgs : System.EventArgs
	{
		private readonly Socket conn;
		
		public AsyncSocketAcceptEventArgs(Socket conn)
		{
			this.conn = conn;
		}
		
		public Socket Worker
		{
			get{ return conn; }
		}
	}
	
	/// <summary>
	/// 필수 기능(접속, 발신, 종료 등등)을 정의한 interface
	/// </summary>
	public class AsyncSocketInterface : AsyncSocketClass
	{
		public AsyncSocketInterface() {}
		
		/// <summary>
		/// These base versions only report success or do nothing; AsyncSocketClient overrides
		/// Connect, Send and Close, while Update stays a no-op.
		/// </summary>
		public virtual bool Connect( string aid, string hostAddress, int port )
		{
			return true;
		}

		public virtual bool Send(byte[] buffer)
		{
			return true;
		}
		
		public virtual void Close() {}
		public virtual void Update() {}
	}

	/// <summary>
	/// AsyncSocketInterface 를 이용해 Connect, Close, Send, Receive 등등의 함수 정의
	/// </summary>
	public class AsyncSocketClient : AsyncSocketInterface
	{
		/// <summary>
		/// Null until a connect completes, and set back to null by Close or by a zero-byte receive;
		/// Send and Receive fail through ErrorOccured while it is null.
		/// </summary>
		private Socket conn;

		/// <summary>
		/// 생성자
		/// </summary>
		/// <param name="id">소켓 번호</param>
		public AsyncSocketClient(int id)
		{
			this.id = id;
		}
		
		/// <summary>
		/// 생성자
		/// </summary>
		/// <param name="id">소켓 번호</param>
		/// <param name="conn">소켓 정보</param>
		public AsyncSocketClient(int id, Socket conn)
		{
			// Nothing starts reading a socket passed in here; only OnConnectCallback calls
			// Receive, so the caller must call Receive itself.
			this.id = id;
			this.conn = conn;
		}

		/// <summary>
		/// 접속에 사용하는 소켓
		/// </summary>
		public Socket Connection
		{
			get
			{ 
				return conn;
			}
			
			set
			{ 
				conn = value; 
			}
		}
		
		/// <summary>
		/// 서버 접속에 필요한 설정을 하는 함수
		/// </summary>
		/// <param name="hostAddress">서버 주소</param>
		/// <param name="port">포트 주소</param>
		public override bool Connect( string aid, string hostAddress, int port )
		{
		   try
		   {
				// Only the first address returned for the host is tried; if the lookup fails or
				// yields nothing, the exception is caught below and Connect returns false.
				IPAddress[] ipAddress = Dns.GetHostAddresses(hostAddress);
				IPEndPoint listener = new IPEndPoint(ipAddress[0], port);
				Socket conn = new Socket(listener.AddressFamily, SocketType.Stream, ProtocolType.Tcp);
				// The socket lives only as the async state until OnConnectCallback stores it, so
				// true from Connect means the attempt has started, not that it succeeded; the
				// outcome arrives later as Connected or ErrorOccured.
				conn.BeginConnect(listener, new AsyncCallback(OnConnectCallback), conn);
		   }
		   catch( System.Exception exception )
		   {
				AsyncSocketErrorEventArgs eventArgs = new AsyncSocketErrorEventArgs(id, exception);
				ErrorOccured( eventArgs );
				return false;
		   }
		   
		   return true;
		}

		/// <summary>
		/// 서버 접속 이벤트를 처리하는 함수. 접속 후 Receive를 호출하여 
		/// 수신을 시작하고 Connected 를 호출한다.
		/// </summary>
		private void OnConnectCallback( IAsyncResult ar )
		{
			try
			{
				Socket conn = (Socket) ar.AsyncState;
				conn.EndConnect( ar );
				// conn must be set before Receive, which reads this.conn to build its StateObject;
				// reading is armed before Connected handlers run.
				this.conn = conn;
				Receive();

				AsyncSocketConnectionEventArgs eventArgs = new AsyncSocketConnectionEventArgs(id);
				Connected(eventArgs);
			}
			catch( System.Exception exception )
			{
				AsyncSocketErrorEventArgs eventArgs = new AsyncSocketErrorEventArgs(id, exception);
				ErrorOccured(eventArgs);
			}
		}

		/// <summary>
		/// 서버로부터 받는 데이터를 처리하는 함수
		/// </summary>
		public void Receive()
		{
			try
			{
				// With conn null, Worker is null and BeginReceive throws a NullReferenceException,
				// which is reported through ErrorOccured.
				StateObject so = new StateObject(conn);
				so.Worker.BeginReceive( so.Buffer, 0, so.BufferSize,
										SocketFlags.None, new AsyncCallback(OnReceiveCallBack), so );
			}
			catch (System.Exception exception)
			{
				AsyncSocketErrorEventArgs eventArgs = new AsyncSocketErrorEventArgs(id, exception);
				ErrorOccured(eventArgs);
			}
		}
		
		/// <summary>
		/// 데이터 수신 이벤트를 처리하는 함수. 수신 후 EndReceive 함수와 AsyncSocketReceiveEventArgs 구조체를 이용하여
		/// Received 를 호출한다. 
		/// </summary>
		private void OnReceiveCallBack( IAsyncResult ar )
		{
			try
			{
				StateObject so = (StateObject) ar.AsyncState;
				int read = so.Worker.EndReceive( ar );

				AsyncSocketReceiveEventArgs eventArgs = new AsyncSocketReceiveEventArgs( id, read, so.Buffer );
				if( read > 0 )
				{
					Received(eventArgs);
					// Arming the next read only after Received returns keeps at most one receive
					// pending per connection, so data reaches handlers in order.
					Receive();
				}
				// 0 bytes: the other side closed. After our own Close() conn is already let go and
				// OnCloseCallBack raises Closed.
				else if( so.Worker == this.conn )
				{
					this.conn = null;
					so.Worker.Close();
					Closed(new AsyncSocketConnectionEventArgs(id));
				}
			}
			catch( System.Exception exception)
			{
				AsyncSocketErrorEventArgs eventArgs = new AsyncSocketErrorEventArgs(id, exception);
				ErrorOccured(eventArgs);
			}
		}
		
		/// <summary>
		/// 서버에 데이터 전송을 처리하는 함수
		/// </summary>
		public override bool Send( byte[] buffer )
		{
			try
			{
				// Copying conn into a local makes the callback's async state the exact socket the
				// send began on, even if Close clears the field meanwhile.
				Socket conn = this.conn;
				conn.BeginSend( buffer, 0, buffer.Length, SocketFlags.None, new AsyncCallback(OnSendCallBack), conn );
			}
			catch(System.Exception exception)
			{
				AsyncSocketErrorEventArgs eventArgs = new AsyncSocketErrorEventArgs(id, exception);
				ErrorOccured(eventArgs);
				return false;
			}
			// True only means the send was queued; the byte count that EndSend reports arrives
			// later through Sent.
			return true;
		}
		
		/// <summary>
		/// 데이터 전송 이벤트를 처리하는 함수. 전송 완료 후 EndSend 함수와 AsyncSocketSendEventArgs 구조체를 이용하여
		/// Sent 를 호출한다.
		/// </summary>
		private void OnSendCallBack( IAsyncResult ar )
		{
			try
			{
				Socket conn = (Socket) ar.AsyncState;
				int sendBytes = conn.EndSend( ar );
				AsyncSocketSendEventArgs eventArgs = new AsyncSocketSendEventArgs( id, sendBytes );
				Sent(eventArgs);
			}
			catch(System.Exception exception)
			{
				AsyncSocketErrorEventArgs eventArgs = new AsyncSocketErrorEventArgs(id, exception);
				ErrorOccured(eventArgs);
			}
		}
		
		/// <summary>
		/// 서버와의 접속을 해제하는 함수
		/// </summary>
		public override void Close()
		{
			try
			{
				Socket conn = this.conn;
				// Clearing the field before shutting down makes a pending receive that completes
				// with zero bytes skip its own close, and makes a second Close throw on the null
				// local and report through ErrorOccured.
				this.conn = null;
				conn.Shutdown( SocketShutdown.Both );
				conn.BeginDisconnect( false, new AsyncCallback(OnCloseCallBack), conn );
			}
			catch( System.Exception exception )
			{
				AsyncSocketErrorEventArgs eventArgs = new AsyncSocketErrorEventArgs(id, exception);
				ErrorOccured(eventArgs);
			}
		}
		
		/// <summary>
		/// 서버 접속 해제 이벤트를 처리하는 함수. 해제 완료 후 EndDisconnect ,Close 함수와 AsyncSocketConnectionEventArgs 를
		/// 이용하여 Closed 를 호출한다.
		/// </summary>
		private void OnCloseCallBack( IAsyncResult ar )
		{
			try
			{
				Socket conn = (Socket) ar.AsyncState;
				conn.EndDisconnect( ar );

				// EndDisconnect only finishes the disconnect, so Close is still needed to release
				// the socket before Closed is raised.
				conn.Close();
			
				AsyncSocketConnectionEventArgs eventArgs = new AsyncSocketConnectionEventArgs( id );
				Closed(eventArgs);
			}
			catch( System.Exception exception )
			{
				AsyncSocketErrorEventArgs eventArgs = new AsyncSocketErrorEventArgs(id, exception);
				ErrorOccured(eventArgs);
			}
		}
	}
}
