// Stand-in for the Locus.NetMessage ClientPeer: the MonoBehaviour that owns a client's
// connections (see NetConnection) and, in Update, runs on the main thread what their socket
// threads received: status changes, OnConnected/OnDisconnected, [LidRPC] calls and answers.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using UnityEngine;

namespace Locus.NetMessage
{
	/// <summary>
	/// A client network peer. StartPeer once, then ConnectToServer for each server.
	/// </summary>
	public class ClientPeer : MonoBehaviour
	{
		NetPeerConfiguration m_config;
		readonly List<NetConnection> m_connections = new List<NetConnection>();
		string m_addressSnapshot;
		DateTime m_pausedAt;
		bool m_paused;

		/// <summary>
		/// Milliseconds the application may stay in the background; a longer pause closes the
		/// connections when it comes back (0 = never).
		/// </summary>
		public int BackgroundDisconnectTimeout { get; set; }

		/// <summary>Stop sending keep-alive pings while the application is in the background.</summary>
		public bool UseBackgroundPingDisable { get; set; }

		/// <summary>The configuration given to StartPeer (null before).</summary>
		public NetPeerConfiguration Configuration { get { return m_config; } }

		/// <summary>Starts the peer; the configuration is copied.</summary>
		public void StartPeer(NetPeerConfiguration config)
		{
			if (config == null)
				throw new ArgumentNullException("config");
			m_config = config.Clone();
			m_addressSnapshot = LocalAddresses();
		}

		/// <summary>
		/// Starts connecting to ip:port and returns the connection at once (Status
		/// InitiatedConnect). The listener's OnConnected runs when the server accepts the
		/// handshake; OnDisconnected(reason) when it refuses, cannot be reached after
		/// MaximumHandshakeAttempts tries, or the connection closes later. Server RPCs call the
		/// listener's [LidRPC] methods.
		/// </summary>
		public NetConnection ConnectToServer(INetListener listener, string devToken, string ip, int port, string hail)
		{
			if (m_config == null)
				throw new InvalidOperationException("Call StartPeer before ConnectToServer");
			NetConnection connection = new NetConnection(m_config, listener, devToken, ip, port, hail);
			// A new connection for a listener supersedes its older ones.
			m_connections.RemoveAll(old => old.Listener == listener && old.Status == NetConnectionStatus.Disconnected);
			m_connections.Add(connection);
			connection.Connect(m_config.MaximumHandshakeAttempts);
			return connection;
		}

		/// <summary>
		/// Retry after a lost connection: each listener's latest connection that was dropped
		/// (not closed by the game itself) connects again, trying the handshake up to count
		/// times. The same NetConnection object is reused.
		/// </summary>
		public void SetRetryConnectGlue(int count)
		{
			foreach (NetConnection connection in LatestConnections())
			{
				if (connection.Status != NetConnectionStatus.Disconnected || connection.ClosedLocally)
					continue;
				connection.Connect(Math.Max(1, count));
			}
		}

		/// <summary>
		/// True when the machine's network addresses changed since StartPeer or the last check
		/// (for example after switching from Wi-Fi to mobile data).
		/// </summary>
		public bool CheckIPEnvChange()
		{
			string current = LocalAddresses();
			bool changed = m_addressSnapshot != null && current != m_addressSnapshot;
			m_addressSnapshot = current;
			return changed;
		}

		/// <summary>
		/// Runs the network work queued for the main thread; ClientPeer.Update does this every
		/// frame (useful where no frames run).
		/// </summary>
		public static void DispatchMessages()
		{
			NetDispatcher.Drain();
		}

		void Update()
		{
			NetDispatcher.Drain();
		}

		void OnApplicationPause(bool paused)
		{
			if (paused == m_paused)
				return;
			m_paused = paused;
			if (paused)
			{
				m_pausedAt = DateTime.UtcNow;
				if (UseBackgroundPingDisable)
					foreach (NetConnection connection in m_connections)
						connection.SetPingsPaused(true);
				return;
			}

			foreach (NetConnection connection in m_connections)
				connection.SetPingsPaused(false);
			double away = (DateTime.UtcNow - m_pausedAt).TotalMilliseconds;
			if (BackgroundDisconnectTimeout > 0 && away > BackgroundDisconnectTimeout)
			{
				foreach (NetConnection connection in m_connections.ToArray())
					if (connection.Status == NetConnectionStatus.Connected || connection.Status == NetConnectionStatus.InitiatedConnect)
						connection.Disconnect("Background timeout");
			}
		}

		void OnDestroy()
		{
			foreach (NetConnection connection in m_connections.ToArray())
				connection.Shutdown();
			m_connections.Clear();
		}

		IEnumerable<NetConnection> LatestConnections()
		{
			Dictionary<object, NetConnection> latest = new Dictionary<object, NetConnection>();
			foreach (NetConnection connection in m_connections)
				latest[(object)connection.Listener ?? connection] = connection;
			return latest.Values.ToArray();
		}

		static string LocalAddresses()
		{
			try
			{
				List<string> addresses = new List<string>();
				foreach (NetworkInterface adapter in NetworkInterface.GetAllNetworkInterfaces())
				{
					if (adapter.OperationalStatus != OperationalStatus.Up)
						continue;
					foreach (UnicastIPAddressInformation info in adapter.GetIPProperties().UnicastAddresses)
						if (info.Address.AddressFamily == AddressFamily.InterNetwork || info.Address.AddressFamily == AddressFamily.InterNetworkV6)
							addresses.Add(info.Address.ToString());
				}
				addresses.Sort(StringComparer.Ordinal);
				return string.Join(",", addresses);
			}
			catch (Exception)
			{
				return string.Empty;
			}
		}
	}
}
