// Stand-in for the Locus.NetMessage custom serializer registry.
using System;
using System.Collections.Concurrent;

namespace Locus.NetMessage
{
	/// <summary>
	/// Custom read/write functions for types the reflection serializer should not take apart
	/// (Vector3, IPEndPoint, chat records...). Both ends of a connection must register the same
	/// functions. Types with a built-in encoding (primitives, string, decimal, DateTime, TimeSpan,
	/// enums, byte[]) keep that encoding even when registered, so every value on the wire stays
	/// self-describing; registering them is harmless.
	/// </summary>
	public static class NetSerializers
	{
		internal sealed class Entry
		{
			public Func<NetIncomingMessage, object> Read;
			public Action<object, NetOutgoingMessage> Write;
		}

		static readonly ConcurrentDictionary<Type, Entry> s_entries = new ConcurrentDictionary<Type, Entry>();

		/// <summary>
		/// Registers (or replaces) the functions used for values of exactly type T.
		/// </summary>
		public static void AddSerializer<T>(Func<NetIncomingMessage, T> read, Action<T, NetOutgoingMessage> write)
		{
			if (read == null)
				throw new ArgumentNullException("read");
			if (write == null)
				throw new ArgumentNullException("write");
			s_entries[typeof(T)] = new Entry
			{
				Read = msg => read(msg),
				Write = (value, msg) => write((T)value, msg),
			};
		}

		/// <summary>True when a custom serializer is registered for the type.</summary>
		public static bool HasSerializer(Type type)
		{
			return type != null && s_entries.ContainsKey(type);
		}

		internal static Entry Find(Type type)
		{
			Entry entry;
			return type != null && s_entries.TryGetValue(type, out entry) ? entry : null;
		}
	}
}
