// Stand-in for Lidgren's NetConnection as the game reaches it through Locus.NetMessage: the
// client end of one TCP connection to a server (see NetWire for the wire format). A socket
// thread connects, runs the handshake and reads frames; everything it learns is posted to the
// main thread (NetDispatcher), where Status changes, callbacks run and responses complete.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;

namespace Locus.NetMessage
{
	/// <summary>
	/// One connection to a server. Created by ClientPeer.ConnectToServer.
	/// </summary>
	public class NetConnection
	{
		readonly NetPeerConfiguration m_config;
		readonly INetListener m_listener;
		readonly string m_devToken;
		readonly string m_hail;
		readonly string m_host;
		readonly object m_sendLock = new object();
		readonly Dictionary<int, ResponseBase> m_pending = new Dictionary<int, ResponseBase>();

		// Shared with the socket thread (under m_sendLock).
		TcpClient m_client;
		Stream m_stream;
		int m_generation;
		CancellationTokenSource m_cancel;
		Timer m_pingTimer;

		int m_nextRequestId;
		volatile bool m_pingsPaused;

		internal NetConnection(NetPeerConfiguration config, INetListener listener, string devToken, string host, int port, string hail)
		{
			m_config = config;
			m_listener = listener;
			m_devToken = devToken ?? string.Empty;
			m_hail = hail ?? string.Empty;
			m_host = host;
			RemoteEndPoint = new IPEndPoint(ResolveAddress(host), port);
			Status = NetConnectionStatus.None;
		}

		/// <summary>State as seen from the main thread.</summary>
		public NetConnectionStatus Status { get; private set; }

		/// <summary>The server's address and port.</summary>
		public IPEndPoint RemoteEndPoint { get; private set; }

		/// <summary>The listener given to ConnectToServer; it receives callbacks and RPCs.</summary>
		public INetListener Listener { get { return m_listener; } }

		/// <summary>Connection id the server gave in its welcome (0 before).</summary>
		public int RemoteId { get; private set; }

		/// <summary>Reason passed with the last disconnect.</summary>
		public string DisconnectReason { get; private set; }

		/// <summary>True when the game closed the connection itself (Disconnect).</summary>
		internal bool ClosedLocally { get; private set; }

		public bool IsConnected()
		{
			return Status == NetConnectionStatus.Connected;
		}

		public NetConnectionStatus GetStatus()
		{
			return Status;
		}

		/// <summary>
		/// Closes the connection with reason "0", the code the game treats as a deliberate,
		/// silent disconnect.
		/// </summary>
		public void Disconnect()
		{
			Disconnect("0");
		}

		/// <summary>
		/// Tells the server the reason and closes the connection. Status becomes Disconnecting at
		/// once and Disconnected on the next dispatch, when pending operations fail with
		/// Disconnected and the listener's OnDisconnected(reason) runs.
		/// </summary>
		public void Disconnect(string reason)
		{
			if (Status == NetConnectionStatus.Disconnected || Status == NetConnectionStatus.Disconnecting || Status == NetConnectionStatus.None)
				return;
			Status = NetConnectionStatus.Disconnecting;
			ClosedLocally = true;
			int generation;
			lock (m_sendLock)
			{
				if (m_stream != null)
				{
					try
					{
						NetOutgoingMessage body = new NetOutgoingMessage();
						body.Write(reason ?? string.Empty);
						NetWire.WriteFrame(m_stream, FrameKind.Disconnect, body);
					}
					catch (Exception)
					{
						// The socket is going away anyway.
					}
				}
				generation = ++m_generation;
				CloseTransport();
			}
			NetDispatcher.Post(() => OnTransportDisconnected(generation, reason));
		}

		public override string ToString()
		{
			return "[NetConnection to " + RemoteEndPoint + " " + Status + "]";
		}

		#region Connecting

		/// <summary>Starts connecting (main thread); attempts is the number of handshake tries.</summary>
		internal void Connect(int attempts)
		{
			int generation;
			CancellationToken token;
			lock (m_sendLock)
			{
				generation = ++m_generation;
				CloseTransport();
				m_cancel = new CancellationTokenSource();
				token = m_cancel.Token;
			}
			Status = NetConnectionStatus.InitiatedConnect;
			DisconnectReason = null;
			ClosedLocally = false;
			NetDispatcher.Track(this);
			Thread thread = new Thread(() => Run(generation, Math.Max(1, attempts), token));
			thread.IsBackground = true;
			thread.Name = "NetConnection " + RemoteEndPoint;
			thread.Start();
		}

		/// <summary>
		/// Closes the connection without callbacks (the peer is going away, so nobody reads its
		/// messages any more); pending operations fail with Disconnected.
		/// </summary>
		internal void Shutdown()
		{
			lock (m_sendLock)
			{
				if (m_stream != null)
				{
					try
					{
						NetOutgoingMessage body = new NetOutgoingMessage();
						body.Write("0");
						NetWire.WriteFrame(m_stream, FrameKind.Disconnect, body);
					}
					catch (Exception)
					{
					}
				}
				++m_generation;
				CloseTransport();
			}
			if (Status != NetConnectionStatus.Disconnected)
			{
				Status = NetConnectionStatus.Disconnected;
				ClosedLocally = true;
				DisconnectReason = "0";
			}
			FailPending(OPRErrorCode.Disconnected);
			NetDispatcher.Untrack(this);
		}

		/// <summary>Pauses or resumes the client's keep-alive pings (app in background).</summary>
		internal void SetPingsPaused(bool paused)
		{
			m_pingsPaused = paused;
		}

		static IPAddress ResolveAddress(string host)
		{
			IPAddress address;
			if (string.IsNullOrEmpty(host))
				return IPAddress.None;
			if (IPAddress.TryParse(host, out address))
				return address;
			try
			{
				IPAddress[] found = Dns.GetHostAddresses(host);
				foreach (IPAddress candidate in found)
					if (candidate.AddressFamily == AddressFamily.InterNetwork)
						return candidate;
				if (found.Length > 0)
					return found[0];
			}
			catch (Exception e)
			{
				NetLog.Warn("cannot resolve " + host + ": " + e.Message);
			}
			return IPAddress.None;
		}

		static int Milliseconds(float seconds)
		{
			double ms = seconds * 1000.0;
			if (ms < 1)
				return 1;
			if (ms > int.MaxValue)
				return int.MaxValue;
			return (int)ms;
		}

		bool IsCurrent(int generation)
		{
			lock (m_sendLock)
				return generation == m_generation;
		}

		// Socket thread.
		void Run(int generation, int attempts, CancellationToken token)
		{
			string failReason = "Failed to establish connection - no response from remote host";
			int interval = Milliseconds(m_config.ResendHandshakeInterval);
			for (int attempt = 0; attempt < attempts; attempt++)
			{
				if (token.IsCancellationRequested)
					return;
				DateTime started = DateTime.UtcNow;
				TcpClient client = null;
				try
				{
					if (RemoteEndPoint.Address.Equals(IPAddress.None))
						throw new SocketException((int)SocketError.HostNotFound);
					client = new TcpClient(RemoteEndPoint.AddressFamily);
					client.NoDelay = true;
					if (!client.ConnectAsync(RemoteEndPoint.Address, RemoteEndPoint.Port).Wait(interval, token))
						throw new TimeoutException("connect timed out");
					NetworkStream stream = client.GetStream();
					lock (m_sendLock)
					{
						if (generation != m_generation)
						{
							client.Close();
							return;
						}
						m_client = client;
						m_stream = stream;
						NetOutgoingMessage hello = new NetOutgoingMessage();
						hello.Write(NetWire.Protocol);
						hello.Write(m_config.AppIdentifier);
						hello.Write(m_devToken);
						hello.Write(m_hail);
						hello.Write(m_config.ConnectionTimeout);
						hello.Write(m_config.UseSendPing);
						NetWire.WriteFrame(stream, FrameKind.Hello, hello);
					}

					stream.ReadTimeout = interval;
					FrameKind kind;
					byte[] body;
					if (!NetWire.ReadFrame(stream, out kind, out body))
						throw new IOException("closed during handshake");
					if (kind == FrameKind.Disconnect)
					{
						string refused = new NetIncomingMessage(body).ReadString();
						lock (m_sendLock)
						{
							if (generation == m_generation)
								CloseTransport();
						}
						NetDispatcher.Post(() => OnTransportDisconnected(generation, refused));
						return;
					}
					if (kind != FrameKind.Welcome)
						throw new IOException("unexpected handshake answer " + kind);
					int remoteId = new NetIncomingMessage(body).ReadInt32();

					stream.ReadTimeout = Milliseconds(m_config.ConnectionTimeout);
					NetDispatcher.Post(() => OnTransportConnected(generation, remoteId));
					if (m_config.UseSendPing)
						StartPingTimer(generation);
					ReceiveLoop(generation, stream, token);
					return;
				}
				catch (Exception e)
				{
					if (token.IsCancellationRequested)
						return;
					lock (m_sendLock)
					{
						if (generation != m_generation)
							return;
						if (m_client == client)
							CloseTransport();
					}
					if (client != null)
						client.Close();
					failReason = "Failed to establish connection - " + (e is AggregateException && e.InnerException != null ? e.InnerException.Message : e.Message);
					int left = interval - (int)(DateTime.UtcNow - started).TotalMilliseconds;
					if (attempt + 1 < attempts && left > 0 && token.WaitHandle.WaitOne(left))
						return;
				}
			}
			NetDispatcher.Post(() => OnTransportDisconnected(generation, failReason));
		}

		// Socket thread.
		void ReceiveLoop(int generation, Stream stream, CancellationToken token)
		{
			string reason;
			try
			{
				while (true)
				{
					FrameKind kind;
					byte[] body;
					if (!NetWire.ReadFrame(stream, out kind, out body))
					{
						reason = "Connection closed by remote host";
						break;
					}
					if (kind == FrameKind.Ping)
					{
						Send(generation, FrameKind.Pong, null);
						continue;
					}
					if (kind == FrameKind.Pong)
						continue;
					if (kind == FrameKind.Disconnect)
					{
						reason = new NetIncomingMessage(body).ReadString();
						break;
					}
					if (kind == FrameKind.Response || kind == FrameKind.Rpc)
					{
						FrameKind k = kind;
						byte[] b = body;
						NetDispatcher.Post(() => HandleFrame(generation, k, b));
						continue;
					}
					NetLog.Warn("unexpected frame " + kind + " from " + RemoteEndPoint);
				}
			}
			catch (Exception e)
			{
				if (token.IsCancellationRequested)
					return;
				IOException io = e as IOException;
				SocketException socket = io != null ? io.InnerException as SocketException : null;
				if (socket != null && socket.SocketErrorCode == SocketError.TimedOut)
					reason = "Connection timed out";
				else
					reason = "Connection reset - " + e.Message;
			}
			if (token.IsCancellationRequested)
				return;
			lock (m_sendLock)
			{
				if (generation != m_generation)
					return;
				CloseTransport();
			}
			NetDispatcher.Post(() => OnTransportDisconnected(generation, reason));
		}

		void StartPingTimer(int generation)
		{
			int period = Milliseconds(m_config.PingInterval);
			lock (m_sendLock)
			{
				if (generation != m_generation)
					return;
				if (m_pingTimer != null)
					m_pingTimer.Dispose();
				m_pingTimer = new Timer(_ =>
				{
					if (!m_pingsPaused)
						Send(generation, FrameKind.Ping, null);
				}, null, period, period);
			}
		}

		/// <summary>Writes a frame if the connection is still the given generation (any thread).</summary>
		bool Send(int generation, FrameKind kind, NetOutgoingMessage body)
		{
			lock (m_sendLock)
			{
				if (generation != m_generation || m_stream == null)
					return false;
				try
				{
					NetWire.WriteFrame(m_stream, kind, body);
					return true;
				}
				catch (Exception e)
				{
					// The receive loop notices the broken socket and reports the disconnect.
					NetLog.Warn("send to " + RemoteEndPoint + " failed: " + e.Message);
					return false;
				}
			}
		}

		// Caller holds m_sendLock.
		void CloseTransport()
		{
			if (m_cancel != null)
			{
				m_cancel.Cancel();
				m_cancel = null;
			}
			if (m_pingTimer != null)
			{
				m_pingTimer.Dispose();
				m_pingTimer = null;
			}
			if (m_client != null)
			{
				try
				{
					m_client.Close();
				}
				catch (Exception)
				{
				}
			}
			m_client = null;
			m_stream = null;
		}

		#endregion

		#region Main thread

		void OnTransportConnected(int generation, int remoteId)
		{
			if (!IsCurrent(generation) || Status != NetConnectionStatus.InitiatedConnect)
				return;
			RemoteId = remoteId;
			Status = NetConnectionStatus.Connected;
			if (m_listener != null)
				m_listener.OnConnected();
		}

		void OnTransportDisconnected(int generation, string reason)
		{
			if (!IsCurrent(generation) || Status == NetConnectionStatus.Disconnected)
				return;
			lock (m_sendLock)
				CloseTransport();
			Status = NetConnectionStatus.Disconnected;
			DisconnectReason = reason;
			FailPending(OPRErrorCode.Disconnected);
			NetDispatcher.Untrack(this);
			if (m_listener != null)
				m_listener.OnDisconnected(reason);
		}

		void HandleFrame(int generation, FrameKind kind, byte[] body)
		{
			if (!IsCurrent(generation) || Status != NetConnectionStatus.Connected)
				return;
			NetIncomingMessage msg = new NetIncomingMessage(body);
			if (kind == FrameKind.Response)
			{
				int requestId = msg.ReadInt32();
				sbyte returnCode = msg.ReadSByte();
				ResponseBase response;
				if (!m_pending.TryGetValue(requestId, out response))
					return; // Timed out before the answer came.
				m_pending.Remove(requestId);
				object[] results;
				try
				{
					results = NetValueCodec.ReadValues(msg);
				}
				catch (Exception e)
				{
					NetLog.Error("cannot read the answer to " + response.Operation, e);
					response.Fail(OPRErrorCode.ServerError);
					return;
				}
				response.Complete(returnCode, results);
				return;
			}

			string name = msg.ReadString();
			msg.ReadBoolean(); // encrypted flag: nothing to undo on loopback
			object[] args = NetValueCodec.ReadValues(msg);
			NetMethod.Invoke(m_listener, name, args, true);
		}

		/// <summary>Sends an operation and registers its response (main thread).</summary>
		internal void SendOperation(ResponseBase response, string operation, object[] args, bool encrypted)
		{
			if (Status != NetConnectionStatus.Connected)
			{
				response.Fail(OPRErrorCode.Disconnected);
				return;
			}
			int requestId = ++m_nextRequestId;
			NetOutgoingMessage body = new NetOutgoingMessage();
			body.Write(requestId);
			body.Write(operation ?? string.Empty);
			body.Write(encrypted);
			NetValueCodec.WriteValues(body, args);

			response.Deadline = NetTime.Now + Math.Max(0.001, m_config.OperationTimeout);
			m_pending[requestId] = response;
			int generation;
			lock (m_sendLock)
				generation = m_generation;
			Send(generation, FrameKind.Operation, body);
		}

		/// <summary>Sends an RPC to the server (main thread); dropped when not connected.</summary>
		internal void SendRpc(string name, object[] args, bool encrypted)
		{
			if (Status != NetConnectionStatus.Connected)
			{
				NetLog.Warn("RPC " + name + " dropped: " + this);
				return;
			}
			NetOutgoingMessage body = new NetOutgoingMessage();
			body.Write(name ?? string.Empty);
			body.Write(encrypted);
			NetValueCodec.WriteValues(body, args);
			int generation;
			lock (m_sendLock)
				generation = m_generation;
			Send(generation, FrameKind.Rpc, body);
		}

		/// <summary>Fails the operations whose timeout has passed (main thread).</summary>
		internal void CheckTimeouts(double now)
		{
			if (m_pending.Count == 0)
				return;
			List<int> expired = null;
			foreach (KeyValuePair<int, ResponseBase> pair in m_pending)
			{
				if (pair.Value.Deadline <= now)
				{
					if (expired == null)
						expired = new List<int>();
					expired.Add(pair.Key);
				}
			}
			if (expired == null)
				return;
			foreach (int requestId in expired)
			{
				ResponseBase response = m_pending[requestId];
				m_pending.Remove(requestId);
				response.Fail(OPRErrorCode.TimeOut);
			}
		}

		void FailPending(OPRErrorCode code)
		{
			if (m_pending.Count == 0)
				return;
			List<ResponseBase> pending = new List<ResponseBase>(m_pending.Values);
			m_pending.Clear();
			foreach (ResponseBase response in pending)
				response.Fail(code);
		}

		#endregion
	}
}
