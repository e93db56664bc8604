// Stand-in for Lidgren's NetOutgoingMessage (reached through Locus.NetMessage): a growing byte
// buffer with the Write overloads custom serializers use. Byte-aligned, little-endian; strings are
// UTF-8 with an Int32 byte count (null is written as an empty string, as in Lidgren).
using System;
using System.Net;
using System.Text;

namespace Locus.NetMessage
{
	/// <summary>
	/// Buffer a message is written into.
	/// </summary>
	public class NetOutgoingMessage
	{
		byte[] m_data;
		int m_length;

		public NetOutgoingMessage() : this(64)
		{
		}

		public NetOutgoingMessage(int initialCapacity)
		{
			m_data = new byte[Math.Max(initialCapacity, 16)];
		}

		/// <summary>Number of bytes written so far.</summary>
		public int LengthBytes { get { return m_length; } }

		/// <summary>Copy of the written bytes.</summary>
		public byte[] ToArray()
		{
			byte[] result = new byte[m_length];
			Buffer.BlockCopy(m_data, 0, result, 0, m_length);
			return result;
		}

		internal byte[] Buffer_ { get { return m_data; } }

		void Ensure(int more)
		{
			int need = m_length + more;
			if (need <= m_data.Length)
				return;
			int size = m_data.Length * 2;
			while (size < need)
				size *= 2;
			Array.Resize(ref m_data, size);
		}

		public void Write(bool value)
		{
			Write((byte)(value ? 1 : 0));
		}

		public void Write(byte value)
		{
			Ensure(1);
			m_data[m_length++] = value;
		}

		public void Write(sbyte value)
		{
			Write((byte)value);
		}

		public void Write(short value)
		{
			Write((ushort)value);
		}

		public void Write(ushort value)
		{
			Ensure(2);
			m_data[m_length++] = (byte)value;
			m_data[m_length++] = (byte)(value >> 8);
		}

		public void Write(int value)
		{
			Write((uint)value);
		}

		public void Write(uint value)
		{
			Ensure(4);
			m_data[m_length++] = (byte)value;
			m_data[m_length++] = (byte)(value >> 8);
			m_data[m_length++] = (byte)(value >> 16);
			m_data[m_length++] = (byte)(value >> 24);
		}

		public void Write(long value)
		{
			Write((ulong)value);
		}

		public void Write(ulong value)
		{
			Write((uint)value);
			Write((uint)(value >> 32));
		}

		public void Write(float value)
		{
			Write(BitConverter.SingleToInt32Bits(value));
		}

		public void Write(double value)
		{
			Write(BitConverter.DoubleToInt64Bits(value));
		}

		public void Write(string value)
		{
			if (string.IsNullOrEmpty(value))
			{
				Write(0);
				return;
			}
			byte[] bytes = Encoding.UTF8.GetBytes(value);
			Write(bytes.Length);
			Write(bytes);
		}

		/// <summary>Writes the bytes as they are, without a length.</summary>
		public void Write(byte[] source)
		{
			if (source == null)
				throw new ArgumentNullException("source");
			Write(source, 0, source.Length);
		}

		public void Write(byte[] source, int offset, int count)
		{
			Ensure(count);
			Buffer.BlockCopy(source, offset, m_data, m_length, count);
			m_length += count;
		}

		/// <summary>Writes the address bytes (with their count) and the port.</summary>
		public void Write(IPEndPoint endPoint)
		{
			if (endPoint == null)
				throw new ArgumentNullException("endPoint");
			byte[] address = endPoint.Address.GetAddressBytes();
			Write((byte)address.Length);
			Write(address);
			Write((ushort)endPoint.Port);
		}
	}
}
