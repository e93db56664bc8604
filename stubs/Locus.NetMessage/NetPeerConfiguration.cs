// Stand-in for Lidgren's NetPeerConfiguration as exposed by the in-house Locus.NetMessage library
// (the Lidgren fork adds UseSendPing). Only the settings the game sets exist, plus OperationTimeout,
// a stand-in addition that bounds how long an operation waits for its answer.
using System;

namespace Locus.NetMessage
{
	/// <summary>
	/// Settings a ClientPeer is started with. All times are real seconds.
	/// </summary>
	public class NetPeerConfiguration
	{
		public NetPeerConfiguration(string appIdentifier)
		{
			if (string.IsNullOrEmpty(appIdentifier))
				throw new ArgumentException("App identifier must be at least one character long", "appIdentifier");
			AppIdentifier = appIdentifier;
		}

		/// <summary>Sent in the handshake; a server may refuse other applications.</summary>
		public string AppIdentifier { get; private set; }

		/// <summary>How many times the connect handshake is tried before the connection fails.</summary>
		public int MaximumHandshakeAttempts { get; set; } = 5;

		/// <summary>Seconds between handshake attempts (also the wait for each attempt's answer).</summary>
		public float ResendHandshakeInterval { get; set; } = 3.0f;

		/// <summary>Seconds without any incoming traffic after which the connection is dropped.</summary>
		public float ConnectionTimeout { get; set; } = 25.0f;

		/// <summary>Seconds between keep-alive pings sent by the client when UseSendPing is set.</summary>
		public float PingInterval { get; set; } = 4.0f;

		/// <summary>
		/// True: the client sends keep-alive pings every PingInterval. False: the server pings the
		/// client (at half the client's ConnectionTimeout) and the client answers.
		/// </summary>
		public bool UseSendPing { get; set; }

		/// <summary>
		/// Stand-in addition: seconds an operation waits for its answer before it completes with
		/// OPRErrorCode.TimeOut.
		/// </summary>
		public float OperationTimeout { get; set; } = 30.0f;

		internal NetPeerConfiguration Clone()
		{
			return (NetPeerConfiguration)MemberwiseClone();
		}
	}
}
