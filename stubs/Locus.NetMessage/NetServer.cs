// Part of the Locus.NetMessage stand-in: the server end of the same wire (NetWire), for the
// server stand-in (stubs/GameServer) and for tests. The real library's server side is not known;
// this is the smallest API that lets a program answer the client.
//
// Server-side API
//   var server = new NetServer(port);            // listens on 127.0.0.1:port (0 = any free port)
//   server.Approve    = conn => null;            // optional: return a reason string to refuse
//   server.Connected += conn => ...;             // handshake accepted (conn.DevToken, conn.Hail)
//   server.Disconnected += (conn, reason) => ...;
//   server.OperationReceived = request => {      // one operation from a client
//       string op   = request.Operation;         // e.g. "sendLordInfoOPR"
//       object[] a  = request.Args;              // decoded as the client serialised them
//       int level   = request.Arg<int>(0);       // an argument converted to a type
//       request.Reply(0, lordInfo, "x", 1f, (byte)0, (byte)0);   // return code + results
//   };
//   server.RpcReceived = (conn, name, args) => ...;              // client SendRPC/SendRPCEncrypted
//   server.Start();  ...  conn.SendRPC("OnKick", 1);  ...  server.Stop();
//
// - Handlers run on the server's socket threads, one at a time (a server-wide lock), so handler
//   code needs no locking of its own. They must not block waiting for another client.
// - Reply may be called later from any thread (keep the request); an operation whose handler
//   returns without replying and without calling request.Defer() is answered with
//   OPRErrorCode.ServerError (-1), and so is one whose handler throws.
// - Results are written with NetValueCodec: any value the client can read (primitives, enums,
//   DateTime, lists, dictionaries, [LidParam] classes, registered custom types), or a
//   Dictionary<string, object> standing for a class's members. The client converts each result
//   to the type it expects (an int can answer a Response<sbyte>, a List<object> a List<int>).
// - Custom serializers (NetSerializers) used by the client must be registered here too.
// - A client that does not send keep-alive pings is pinged at half its ConnectionTimeout.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;

namespace Locus.NetMessage
{
	/// <summary>
	/// Listens on the loopback interface and serves clients speaking the NetWire protocol.
	/// </summary>
	public class NetServer : IDisposable
	{
		readonly IPAddress m_address;
		readonly int m_requestedPort;
		readonly object m_handlerLock = new object();
		readonly List<ServerConnection> m_connections = new List<ServerConnection>();
		TcpListener m_listener;
		Thread m_acceptThread;
		volatile bool m_running;
		int m_nextId;

		/// <summary>A server on 127.0.0.1:port (port 0 picks a free port; see Port after Start).</summary>
		public NetServer(int port) : this(IPAddress.Loopback, port)
		{
		}

		public NetServer(IPAddress address, int port)
		{
			m_address = address ?? IPAddress.Loopback;
			m_requestedPort = port;
		}

		/// <summary>The port listened on (known after Start).</summary>
		public int Port { get; private set; }

		/// <summary>Returns null to accept a handshake, or the reason to refuse it.</summary>
		public Func<ServerConnection, string> Approve;

		/// <summary>A client finished the handshake.</summary>
		public event Action<ServerConnection> Connected;

		/// <summary>A client is gone (the reason it gave, or what happened to the socket).</summary>
		public event Action<ServerConnection, string> Disconnected;

		/// <summary>Handles an operation; must Reply (now or later) or it is answered ServerError.</summary>
		public Action<ServerRequest> OperationReceived;

		/// <summary>Handles an RPC sent by a client.</summary>
		public Action<ServerConnection, string, object[]> RpcReceived;

		/// <summary>Clients connected now.</summary>
		public ServerConnection[] Connections
		{
			get
			{
				lock (m_connections)
					return m_connections.ToArray();
			}
		}

		public void Start()
		{
			if (m_running)
				return;
			m_listener = new TcpListener(m_address, m_requestedPort);
			m_listener.Start();
			Port = ((IPEndPoint)m_listener.LocalEndpoint).Port;
			m_running = true;
			m_acceptThread = new Thread(AcceptLoop);
			m_acceptThread.IsBackground = true;
			m_acceptThread.Name = "NetServer accept " + Port;
			m_acceptThread.Start();
		}

		/// <summary>Stops listening and closes every connection (reason "server stopped").</summary>
		public void Stop()
		{
			if (!m_running)
				return;
			m_running = false;
			try
			{
				m_listener.Stop();
			}
			catch (Exception)
			{
			}
			foreach (ServerConnection connection in Connections)
				connection.Disconnect("server stopped");
		}

		public void Dispose()
		{
			Stop();
		}

		void AcceptLoop()
		{
			while (m_running)
			{
				TcpClient client;
				try
				{
					client = m_listener.AcceptTcpClient();
				}
				catch (Exception)
				{
					if (!m_running)
						return;
					continue;
				}
				client.NoDelay = true;
				ServerConnection connection = new ServerConnection(this, Interlocked.Increment(ref m_nextId), client);
				Thread thread = new Thread(() => Serve(connection));
				thread.IsBackground = true;
				thread.Name = "NetServer connection " + connection.Id;
				thread.Start();
			}
		}

		void Serve(ServerConnection connection)
		{
			string reason = "Connection closed by remote host";
			bool welcomed = false;
			try
			{
				Stream stream = connection.Stream;
				FrameKind kind;
				byte[] body;
				if (!NetWire.ReadFrame(stream, out kind, out body) || kind != FrameKind.Hello)
					throw new IOException("no handshake");
				NetIncomingMessage hello = new NetIncomingMessage(body);
				string protocol = hello.ReadString();
				connection.AppIdentifier = hello.ReadString();
				connection.DevToken = hello.ReadString();
				connection.Hail = hello.ReadString();
				float timeout = hello.ReadFloat();
				bool clientPings = hello.ReadBoolean();
				if (protocol != NetWire.Protocol)
				{
					connection.Refuse("unsupported protocol " + protocol);
					return;
				}

				string refusal = null;
				if (Approve != null)
				{
					lock (m_handlerLock)
						refusal = Approve(connection);
				}
				if (refusal != null)
				{
					connection.Refuse(refusal);
					return;
				}

				lock (m_connections)
					m_connections.Add(connection);
				NetOutgoingMessage welcome = new NetOutgoingMessage();
				welcome.Write(connection.Id);
				connection.SendFrame(FrameKind.Welcome, welcome);
				welcomed = true;
				if (!clientPings && timeout > 0)
					connection.StartPings(timeout / 2);
				Raise(() =>
				{
					Action<ServerConnection> handler = Connected;
					if (handler != null)
						handler(connection);
				});

				while (true)
				{
					if (!NetWire.ReadFrame(stream, out kind, out body))
						break;
					NetIncomingMessage msg = new NetIncomingMessage(body);
					switch (kind)
					{
						case FrameKind.Ping:
							connection.SendFrame(FrameKind.Pong, null);
							break;
						case FrameKind.Pong:
							break;
						case FrameKind.Disconnect:
							reason = msg.ReadString();
							return;
						case FrameKind.Operation:
							HandleOperation(connection, msg);
							break;
						case FrameKind.Rpc:
						{
							string name = msg.ReadString();
							msg.ReadBoolean(); // encrypted flag: nothing to undo on loopback
							Raise(() =>
							{
								object[] args = NetValueCodec.ReadValues(msg);
								if (RpcReceived != null)
									RpcReceived(connection, name, args);
							});
							break;
						}
						default:
							NetLog.Warn("server: unexpected frame " + kind + " from connection " + connection.Id);
							break;
					}
				}
			}
			catch (Exception e)
			{
				if (connection.ClosedLocally)
					reason = connection.LocalReason;
				else
					reason = "Connection reset - " + e.Message;
			}
			finally
			{
				if (connection.ClosedLocally)
					reason = connection.LocalReason;
				connection.Close();
				if (welcomed)
				{
					lock (m_connections)
						m_connections.Remove(connection);
					string finalReason = reason;
					Raise(() =>
					{
						Action<ServerConnection, string> handler = Disconnected;
						if (handler != null)
							handler(connection, finalReason);
					});
				}
			}
		}

		void HandleOperation(ServerConnection connection, NetIncomingMessage msg)
		{
			int requestId = msg.ReadInt32();
			string operation = msg.ReadString();
			bool encrypted = msg.ReadBoolean();
			ServerRequest request = null;
			lock (m_handlerLock)
			{
				try
				{
					object[] args = NetValueCodec.ReadValues(msg);
					request = new ServerRequest(connection, requestId, operation, encrypted, args);
					if (OperationReceived == null)
						throw new InvalidOperationException("no OperationReceived handler");
					OperationReceived(request);
					if (!request.Replied && !request.Deferred)
					{
						NetLog.Warn("server: operation " + operation + " was not answered");
						request.Reply((sbyte)OPRErrorCode.ServerError);
					}
				}
				catch (Exception e)
				{
					NetLog.Error("server: operation " + operation + " failed", e);
					if (request == null)
						request = new ServerRequest(connection, requestId, operation, encrypted, new object[0]);
					if (!request.Replied)
						request.Reply((sbyte)OPRErrorCode.ServerError);
				}
			}
		}

		void Raise(Action action)
		{
			lock (m_handlerLock)
			{
				try
				{
					action();
				}
				catch (Exception e)
				{
					NetLog.Error("server: handler failed", e);
				}
			}
		}
	}

	/// <summary>
	/// A client as the server sees it.
	/// </summary>
	public class ServerConnection
	{
		readonly NetServer m_server;
		readonly TcpClient m_client;
		readonly object m_sendLock = new object();
		Timer m_pingTimer;
		bool m_closed;

		internal ServerConnection(NetServer server, int id, TcpClient client)
		{
			m_server = server;
			m_client = client;
			Id = id;
			Stream = client.GetStream();
			RemoteEndPoint = (IPEndPoint)client.Client.RemoteEndPoint;
		}

		/// <summary>Number given in the handshake (1, 2, ... per server).</summary>
		public int Id { get; private set; }

		/// <summary>The client's NetPeerConfiguration app identifier.</summary>
		public string AppIdentifier { get; internal set; }

		/// <summary>The device token the client connected with.</summary>
		public string DevToken { get; internal set; }

		/// <summary>The hail text the client connected with.</summary>
		public string Hail { get; internal set; }

		public IPEndPoint RemoteEndPoint { get; private set; }

		/// <summary>Free slot for the server program (e.g. its account object).</summary>
		public object Tag { get; set; }

		public bool IsConnected
		{
			get
			{
				lock (m_sendLock)
					return !m_closed;
			}
		}

		internal Stream Stream { get; private set; }
		internal bool ClosedLocally { get; private set; }
		internal string LocalReason { get; private set; }

		/// <summary>Pushes an RPC; the client calls its listener's [LidRPC] method of that name.</summary>
		public void SendRPC(string method, params object[] args)
		{
			NetOutgoingMessage body = new NetOutgoingMessage();
			body.Write(method ?? string.Empty);
			body.Write(false);
			NetValueCodec.WriteValues(body, args);
			SendFrame(FrameKind.Rpc, body);
		}

		/// <summary>Closes the connection; the client's OnDisconnected gets the reason.</summary>
		public void Disconnect(string reason)
		{
			lock (m_sendLock)
			{
				if (m_closed)
					return;
				ClosedLocally = true;
				LocalReason = reason ?? string.Empty;
				try
				{
					NetOutgoingMessage body = new NetOutgoingMessage();
					body.Write(LocalReason);
					NetWire.WriteFrame(Stream, FrameKind.Disconnect, body);
				}
				catch (Exception)
				{
				}
				CloseLocked();
			}
		}

		public override string ToString()
		{
			return "[ServerConnection " + Id + " " + DevToken + "]";
		}

		internal void Refuse(string reason)
		{
			Disconnect(reason);
		}

		internal void SendFrame(FrameKind kind, NetOutgoingMessage body)
		{
			lock (m_sendLock)
			{
				if (m_closed)
					return;
				try
				{
					NetWire.WriteFrame(Stream, kind, body);
				}
				catch (Exception e)
				{
					NetLog.Warn("server: send to connection " + Id + " failed: " + e.Message);
				}
			}
		}

		internal void StartPings(float intervalSeconds)
		{
			int period = (int)Math.Min(int.MaxValue, Math.Max(50.0, intervalSeconds * 1000.0));
			lock (m_sendLock)
			{
				if (m_closed)
					return;
				m_pingTimer = new Timer(_ => SendFrame(FrameKind.Ping, null), null, period, period);
			}
		}

		internal void Close()
		{
			lock (m_sendLock)
				CloseLocked();
		}

		void CloseLocked()
		{
			if (m_closed)
				return;
			m_closed = true;
			if (m_pingTimer != null)
				m_pingTimer.Dispose();
			try
			{
				m_client.Close();
			}
			catch (Exception)
			{
			}
		}
	}

	/// <summary>
	/// One operation received by the server, answered with Reply.
	/// </summary>
	public class ServerRequest
	{
		readonly int m_requestId;

		internal ServerRequest(ServerConnection connection, int requestId, string operation, bool encrypted, object[] args)
		{
			Connection = connection;
			m_requestId = requestId;
			Operation = operation;
			Encrypted = encrypted;
			Args = args;
		}

		public ServerConnection Connection { get; private set; }

		/// <summary>The operation name the client sent.</summary>
		public string Operation { get; private set; }

		/// <summary>True for SendOPREncrypted (nothing is actually encrypted on loopback).</summary>
		public bool Encrypted { get; private set; }

		/// <summary>The arguments as decoded (types as the client sent them).</summary>
		public object[] Args { get; private set; }

		public bool Replied { get; private set; }

		internal bool Deferred { get; private set; }

		/// <summary>Argument i converted to T (default when missing).</summary>
		public T Arg<T>(int index)
		{
			if (index < 0 || index >= Args.Length)
				return default(T);
			return NetValueCodec.ConvertTo<T>(Args[index]);
		}

		/// <summary>Marks the request as answered later (by a Reply from any thread).</summary>
		public void Defer()
		{
			Deferred = true;
		}

		/// <summary>Answers the operation: return code (0 = success) and the results in order.</summary>
		public void Reply(sbyte returnCode, params object[] results)
		{
			lock (this)
			{
				if (Replied)
					throw new InvalidOperationException("operation " + Operation + " already answered");
				Replied = true;
			}
			NetOutgoingMessage body = new NetOutgoingMessage();
			body.Write(m_requestId);
			body.Write(returnCode);
			NetValueCodec.WriteValues(body, results);
			Connection.SendFrame(FrameKind.Response, body);
		}

		/// <summary>Answers with return code 0 and the results.</summary>
		public void Succeed(params object[] results)
		{
			Reply(0, results);
		}
	}
}
