// Part of the Locus.NetMessage stand-in: the framing shared by the client and server sides.
//
// Wire format (TCP, no encryption: the stand-in only runs on loopback, so the "Encrypted"
// variants send the same bytes as the plain ones and only carry a flag):
//   frame   = Int32 length (little-endian, counts kind + body) , byte kind , body
//   Hello     (client->server) string protocol, string appId, string devToken, string hail,
//                              float connectionTimeout, bool clientSendsPings
//   Welcome   (server->client) Int32 connection id
//   Operation (client->server) Int32 request id, string name, bool encrypted, values
//   Response  (server->client) Int32 request id, sbyte return code, values
//   Rpc       (both ways)      string name, bool encrypted, values
//   Disconnect(both ways)      string reason
//   Ping / Pong (both ways)    empty
// "values" is NetValueCodec.WriteValues: Int32 count, then tagged values.
using System;
using System.IO;

namespace Locus.NetMessage
{
	internal enum FrameKind : byte
	{
		Hello = 1,
		Welcome = 2,
		Operation = 3,
		Response = 4,
		Rpc = 5,
		Disconnect = 6,
		Ping = 7,
		Pong = 8,
	}

	internal static class NetWire
	{
		public const string Protocol = "LocusNet/1";

		/// <summary>Largest frame accepted (guards against a corrupt length).</summary>
		public const int MaxFrameBytes = 64 * 1024 * 1024;

		/// <summary>Writes one frame; the caller holds the stream's send lock.</summary>
		public static void WriteFrame(Stream stream, FrameKind kind, NetOutgoingMessage body)
		{
			int bodyLength = body == null ? 0 : body.LengthBytes;
			byte[] frame = new byte[5 + bodyLength];
			int length = bodyLength + 1;
			frame[0] = (byte)length;
			frame[1] = (byte)(length >> 8);
			frame[2] = (byte)(length >> 16);
			frame[3] = (byte)(length >> 24);
			frame[4] = (byte)kind;
			if (bodyLength > 0)
				Buffer.BlockCopy(body.Buffer_, 0, frame, 5, bodyLength);
			stream.Write(frame, 0, frame.Length);
			stream.Flush();
		}

		/// <summary>
		/// Reads one frame. Returns false when the stream ends cleanly before a frame starts;
		/// throws IOException when it ends inside one or the read times out.
		/// </summary>
		public static bool ReadFrame(Stream stream, out FrameKind kind, out byte[] body)
		{
			kind = 0;
			body = null;
			byte[] header = new byte[4];
			if (!ReadExactly(stream, header, 4, true))
				return false;
			int length = header[0] | (header[1] << 8) | (header[2] << 16) | (header[3] << 24);
			if (length < 1 || length > MaxFrameBytes)
				throw new IOException("Bad frame length " + length);
			byte[] frame = new byte[length];
			ReadExactly(stream, frame, length, false);
			kind = (FrameKind)frame[0];
			body = new byte[length - 1];
			Buffer.BlockCopy(frame, 1, body, 0, length - 1);
			return true;
		}

		static bool ReadExactly(Stream stream, byte[] buffer, int count, bool endAllowed)
		{
			int read = 0;
			while (read < count)
			{
				int n = stream.Read(buffer, read, count - read);
				if (n <= 0)
				{
					if (read == 0 && endAllowed)
						return false;
					throw new EndOfStreamException("Connection closed inside a frame");
				}
				read += n;
			}
			return true;
		}
	}
}
