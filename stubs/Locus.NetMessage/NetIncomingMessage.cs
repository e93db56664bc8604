// Stand-in for Lidgren's NetIncomingMessage (reached through Locus.NetMessage): reads back what
// NetOutgoingMessage wrote, in the same order and encoding.
using System;
using System.Net;
using System.Text;

namespace Locus.NetMessage
{
	/// <summary>
	/// Buffer a received message is read from. Reading past the end throws.
	/// </summary>
	public class NetIncomingMessage
	{
		readonly byte[] m_data;
		readonly int m_end;
		int m_position;

		public NetIncomingMessage(byte[] data) : this(data, 0, data == null ? 0 : data.Length)
		{
		}

		public NetIncomingMessage(byte[] data, int offset, int count)
		{
			if (data == null)
				throw new ArgumentNullException("data");
			m_data = data;
			m_position = offset;
			m_end = offset + count;
		}

		/// <summary>Number of bytes in the message.</summary>
		public int LengthBytes { get { return m_end; } }

		/// <summary>Bytes not read yet.</summary>
		public int RemainingBytes { get { return m_end - m_position; } }

		void Need(int count)
		{
			if (m_position + count > m_end)
				throw new InvalidOperationException("Trying to read past the buffer size - likely caused by mismatching Write/Reads, different size or order.");
		}

		public byte ReadByte()
		{
			Need(1);
			return m_data[m_position++];
		}

		public sbyte ReadSByte()
		{
			return (sbyte)ReadByte();
		}

		public bool ReadBoolean()
		{
			return ReadByte() != 0;
		}

		public ushort ReadUInt16()
		{
			Need(2);
			ushort value = (ushort)(m_data[m_position] | (m_data[m_position + 1] << 8));
			m_position += 2;
			return value;
		}

		public short ReadInt16()
		{
			return (short)ReadUInt16();
		}

		public uint ReadUInt32()
		{
			Need(4);
			uint value = (uint)(m_data[m_position] | (m_data[m_position + 1] << 8) | (m_data[m_position + 2] << 16) | (m_data[m_position + 3] << 24));
			m_position += 4;
			return value;
		}

		public int ReadInt32()
		{
			return (int)ReadUInt32();
		}

		public ulong ReadUInt64()
		{
			ulong low = ReadUInt32();
			ulong high = ReadUInt32();
			return low | (high << 32);
		}

		public long ReadInt64()
		{
			return (long)ReadUInt64();
		}

		public float ReadFloat()
		{
			return BitConverter.Int32BitsToSingle(ReadInt32());
		}

		public float ReadSingle()
		{
			return ReadFloat();
		}

		public double ReadDouble()
		{
			return BitConverter.Int64BitsToDouble(ReadInt64());
		}

		public string ReadString()
		{
			// In this stub the byte count is a fixed four-byte little-endian Int32, while Lidgren
			// writes string lengths as a variable-length integer of one to five bytes, so the two
			// string formats do not match.
			int length = ReadInt32();
			if (length < 0)
				throw new InvalidOperationException("Negative string length " + length);
			if (length == 0)
				return string.Empty;
			Need(length);
			string value = Encoding.UTF8.GetString(m_data, m_position, length);
			m_position += length;
			return value;
		}

		public byte[] ReadBytes(int count)
		{
			Need(count);
			byte[] result = new byte[count];
			Buffer.BlockCopy(m_data, m_position, result, 0, count);
			m_position += count;
			return result;
		}

		public IPEndPoint ReadIPEndPoint()
		{
			int length = ReadByte();
			byte[] address = ReadBytes(length);
			int port = ReadUInt16();
			return new IPEndPoint(new IPAddress(address), port);
		}
	}
}
