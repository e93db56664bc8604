// Part of the Locus.NetMessage stand-in: the reflection serializer that puts operation
// arguments, results and RPC arguments on the wire, and the conversions that fit a received value
// to the type its reader expects.
//
// Every value is written with a one-byte tag, so the receiver can rebuild it without knowing what
// the sender meant: null, primitives, string, decimal, DateTime (ticks and kind), TimeSpan,
// enums (type and value), byte[], arrays, lists, dictionaries, values of registered custom
// serializers (type and length-prefixed bytes) and other classes/structs as (member name, value)
// pairs. A class sends its [LidParam] fields and properties; a class with none sends its public
// fields and public read/write properties. Types are named by full name (generic types by their
// definition and arguments) and looked up in the loaded assemblies; a class whose type cannot be
// found arrives as a Dictionary<string, object> of its members. ConvertTo then reshapes a value to
// the type expected: numbers between numeric types and enums, lists between list/array types,
// dictionaries between dictionary types, and member maps or objects into the expected class.
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace Locus.NetMessage
{
	/// <summary>
	/// Encodes and decodes wire values and converts decoded values to expected types.
	/// </summary>
	public static class NetValueCodec
	{
		const int MaxDepth = 64;

		enum Tag : byte
		{
			Null = 0,
			Bool = 1,
			Byte = 2,
			SByte = 3,
			Int16 = 4,
			UInt16 = 5,
			Int32 = 6,
			UInt32 = 7,
			Int64 = 8,
			UInt64 = 9,
			Single = 10,
			Double = 11,
			Decimal = 12,
			Char = 13,
			String = 14,
			DateTime = 15,
			TimeSpan = 16,
			Enum = 17,
			Bytes = 18,
			Array = 19,
			List = 20,
			Dictionary = 21,
			Object = 22,
			Custom = 23,
		}

		// Type descriptor kinds.
		const byte TypeNamed = 0;
		const byte TypeGeneric = 1;
		const byte TypeArray = 2;
		const byte TypeUnknown = 3;

		/// <summary>
		/// A member that goes over the wire.
		/// </summary>
		internal sealed class Member
		{
			public string Name;
			public Type Type;
			public Func<object, object> Get;
			public Action<object, object> Set;
		}

		static readonly ConcurrentDictionary<Type, Member[]> s_members = new ConcurrentDictionary<Type, Member[]>();
		static readonly ConcurrentDictionary<string, Type> s_types = new ConcurrentDictionary<string, Type>();

		#region Writing

		/// <summary>Writes a count followed by each value.</summary>
		public static void WriteValues(NetOutgoingMessage msg, object[] values)
		{
			if (values == null)
			{
				msg.Write(0);
				return;
			}
			msg.Write(values.Length);
			for (int i = 0; i < values.Length; i++)
				WriteValue(msg, values[i], 0);
		}

		/// <summary>Writes one tagged value.</summary>
		public static void WriteValue(NetOutgoingMessage msg, object value)
		{
			WriteValue(msg, value, 0);
		}

		static void WriteValue(NetOutgoingMessage msg, object value, int depth)
		{
			if (depth > MaxDepth)
				throw new InvalidOperationException("Value nests deeper than " + MaxDepth + " levels (a reference cycle?)");

			if (value == null)
			{
				msg.Write((byte)Tag.Null);
				return;
			}

			Type type = value.GetType();

			if (type.IsEnum)
			{
				msg.Write((byte)Tag.Enum);
				WriteType(msg, type);
				msg.Write(EnumToInt64(value));
				return;
			}

			switch (Type.GetTypeCode(type))
			{
				case TypeCode.Boolean: msg.Write((byte)Tag.Bool); msg.Write((bool)value); return;
				case TypeCode.Byte: msg.Write((byte)Tag.Byte); msg.Write((byte)value); return;
				case TypeCode.SByte: msg.Write((byte)Tag.SByte); msg.Write((sbyte)value); return;
				case TypeCode.Int16: msg.Write((byte)Tag.Int16); msg.Write((short)value); return;
				case TypeCode.UInt16: msg.Write((byte)Tag.UInt16); msg.Write((ushort)value); return;
				case TypeCode.Int32: msg.Write((byte)Tag.Int32); msg.Write((int)value); return;
				case TypeCode.UInt32: msg.Write((byte)Tag.UInt32); msg.Write((uint)value); return;
				case TypeCode.Int64: msg.Write((byte)Tag.Int64); msg.Write((long)value); return;
				case TypeCode.UInt64: msg.Write((byte)Tag.UInt64); msg.Write((ulong)value); return;
				case TypeCode.Single: msg.Write((byte)Tag.Single); msg.Write((float)value); return;
				case TypeCode.Double: msg.Write((byte)Tag.Double); msg.Write((double)value); return;
				case TypeCode.Char: msg.Write((byte)Tag.Char); msg.Write((ushort)(char)value); return;
				case TypeCode.String: msg.Write((byte)Tag.String); msg.Write((string)value); return;
				case TypeCode.Decimal:
				{
					msg.Write((byte)Tag.Decimal);
					int[] bits = decimal.GetBits((decimal)value);
					for (int i = 0; i < 4; i++)
						msg.Write(bits[i]);
					return;
				}
				case TypeCode.DateTime:
				{
					DateTime date = (DateTime)value;
					msg.Write((byte)Tag.DateTime);
					msg.Write(date.Ticks);
					msg.Write((byte)date.Kind);
					return;
				}
			}

			if (type == typeof(TimeSpan))
			{
				msg.Write((byte)Tag.TimeSpan);
				msg.Write(((TimeSpan)value).Ticks);
				return;
			}

			if (type == typeof(byte[]))
			{
				byte[] bytes = (byte[])value;
				msg.Write((byte)Tag.Bytes);
				msg.Write(bytes.Length);
				msg.Write(bytes);
				return;
			}

			NetSerializers.Entry custom = NetSerializers.Find(type);
			if (custom != null)
			{
				NetOutgoingMessage body = new NetOutgoingMessage();
				custom.Write(value, body);
				msg.Write((byte)Tag.Custom);
				WriteType(msg, type);
				msg.Write(body.LengthBytes);
				msg.Write(body.Buffer_, 0, body.LengthBytes);
				return;
			}

			if (type.IsArray)
			{
				Array array = (Array)value;
				if (array.Rank != 1)
					throw new NotSupportedException("Only one-dimensional arrays can be sent: " + type);
				msg.Write((byte)Tag.Array);
				WriteType(msg, type.GetElementType());
				msg.Write(array.Length);
				foreach (object item in array)
					WriteValue(msg, item, depth + 1);
				return;
			}

			IDictionary dictionary = value as IDictionary;
			if (dictionary != null)
			{
				msg.Write((byte)Tag.Dictionary);
				WriteType(msg, type);
				msg.Write(dictionary.Count);
				foreach (DictionaryEntry entry in dictionary)
				{
					WriteValue(msg, entry.Key, depth + 1);
					WriteValue(msg, entry.Value, depth + 1);
				}
				return;
			}

			IList list = value as IList;
			if (list != null)
			{
				msg.Write((byte)Tag.List);
				WriteType(msg, type);
				msg.Write(list.Count);
				foreach (object item in list)
					WriteValue(msg, item, depth + 1);
				return;
			}

			Member[] members = GetMembers(type);
			msg.Write((byte)Tag.Object);
			WriteType(msg, type);
			msg.Write(members.Length);
			for (int i = 0; i < members.Length; i++)
			{
				msg.Write(members[i].Name);
				WriteValue(msg, members[i].Get(value), depth + 1);
			}
		}

		static long EnumToInt64(object value)
		{
			Type underlying = Enum.GetUnderlyingType(value.GetType());
			if (underlying == typeof(ulong))
				return unchecked((long)Convert.ToUInt64(value, CultureInfo.InvariantCulture));
			return Convert.ToInt64(value, CultureInfo.InvariantCulture);
		}

		static void WriteType(NetOutgoingMessage msg, Type type)
		{
			if (type == null || type == typeof(object))
			{
				msg.Write(TypeUnknown);
				return;
			}
			if (type.IsArray)
			{
				msg.Write(TypeArray);
				WriteType(msg, type.GetElementType());
				return;
			}
			if (type.IsGenericType && !type.IsGenericTypeDefinition)
			{
				Type[] args = type.GetGenericArguments();
				msg.Write(TypeGeneric);
				msg.Write(type.GetGenericTypeDefinition().FullName);
				msg.Write((byte)args.Length);
				for (int i = 0; i < args.Length; i++)
					WriteType(msg, args[i]);
				return;
			}
			msg.Write(TypeNamed);
			msg.Write(type.FullName);
		}

		#endregion

		#region Reading

		/// <summary>Reads a count followed by that many values, as WriteValues wrote them.</summary>
		public static object[] ReadValues(NetIncomingMessage msg)
		{
			int count = msg.ReadInt32();
			if (count < 0)
				throw new InvalidOperationException("Negative value count " + count);
			object[] values = new object[count];
			for (int i = 0; i < count; i++)
				values[i] = ReadValue(msg, 0);
			return values;
		}

		/// <summary>Reads one tagged value.</summary>
		public static object ReadValue(NetIncomingMessage msg)
		{
			return ReadValue(msg, 0);
		}

		static object ReadValue(NetIncomingMessage msg, int depth)
		{
			if (depth > MaxDepth)
				throw new InvalidOperationException("Value nests deeper than " + MaxDepth + " levels");

			Tag tag = (Tag)msg.ReadByte();
			switch (tag)
			{
				case Tag.Null: return null;
				case Tag.Bool: return msg.ReadBoolean();
				case Tag.Byte: return msg.ReadByte();
				case Tag.SByte: return msg.ReadSByte();
				case Tag.Int16: return msg.ReadInt16();
				case Tag.UInt16: return msg.ReadUInt16();
				case Tag.Int32: return msg.ReadInt32();
				case Tag.UInt32: return msg.ReadUInt32();
				case Tag.Int64: return msg.ReadInt64();
				case Tag.UInt64: return msg.ReadUInt64();
				case Tag.Single: return msg.ReadFloat();
				case Tag.Double: return msg.ReadDouble();
				case Tag.Char: return (char)msg.ReadUInt16();
				case Tag.String: return msg.ReadString();
				case Tag.Decimal:
				{
					int[] bits = new int[4];
					for (int i = 0; i < 4; i++)
						bits[i] = msg.ReadInt32();
					return new decimal(bits);
				}
				case Tag.DateTime:
				{
					long ticks = msg.ReadInt64();
					DateTimeKind kind = (DateTimeKind)msg.ReadByte();
					return new DateTime(ticks, kind);
				}
				case Tag.TimeSpan: return new TimeSpan(msg.ReadInt64());
				case Tag.Enum:
				{
					Type type = ReadType(msg);
					long raw = msg.ReadInt64();
					if (type != null && type.IsEnum)
						return Enum.ToObject(type, raw);
					return raw;
				}
				case Tag.Bytes: return msg.ReadBytes(msg.ReadInt32());
				case Tag.Custom:
				{
					Type type = ReadType(msg);
					int length = msg.ReadInt32();
					byte[] body = msg.ReadBytes(length);
					NetSerializers.Entry custom = NetSerializers.Find(type);
					if (custom == null)
						throw new InvalidOperationException("No serializer registered on this side for " + (type != null ? type.FullName : "an unknown type"));
					return custom.Read(new NetIncomingMessage(body));
				}
				case Tag.Array:
				{
					Type elementType = ReadType(msg) ?? typeof(object);
					int count = ReadCount(msg);
					Array array = Array.CreateInstance(elementType, count);
					for (int i = 0; i < count; i++)
						array.SetValue(ConvertTo(ReadValue(msg, depth + 1), elementType), i);
					return array;
				}
				case Tag.List:
				{
					Type type = ReadType(msg);
					int count = ReadCount(msg);
					List<object> items = new List<object>(count);
					for (int i = 0; i < count; i++)
						items.Add(ReadValue(msg, depth + 1));
					if (type == null || !CanCreate(type))
						return items;
					return ConvertTo(items, type);
				}
				case Tag.Dictionary:
				{
					Type type = ReadType(msg);
					int count = ReadCount(msg);
					Dictionary<object, object> pairs = new Dictionary<object, object>(count);
					for (int i = 0; i < count; i++)
					{
						object key = ReadValue(msg, depth + 1);
						object value = ReadValue(msg, depth + 1);
						if (key != null)
							pairs[key] = value;
					}
					if (type == null || !CanCreate(type))
						return pairs;
					return ConvertTo(pairs, type);
				}
				case Tag.Object:
				{
					Type type = ReadType(msg);
					int count = ReadCount(msg);
					Dictionary<string, object> fields = new Dictionary<string, object>(count);
					for (int i = 0; i < count; i++)
					{
						string name = msg.ReadString();
						fields[name] = ReadValue(msg, depth + 1);
					}
					if (type == null || !CanCreate(type))
						return fields;
					return FromMembers(fields, type);
				}
				default:
					throw new InvalidOperationException("Unknown value tag " + (byte)tag);
			}
		}

		static int ReadCount(NetIncomingMessage msg)
		{
			int count = msg.ReadInt32();
			if (count < 0 || count > msg.RemainingBytes)
				throw new InvalidOperationException("Bad element count " + count);
			return count;
		}

		static Type ReadType(NetIncomingMessage msg)
		{
			byte kind = msg.ReadByte();
			switch (kind)
			{
				case TypeUnknown:
					return null;
				case TypeNamed:
					return FindType(msg.ReadString());
				case TypeArray:
				{
					Type element = ReadType(msg);
					return element == null ? null : element.MakeArrayType();
				}
				case TypeGeneric:
				{
					Type definition = FindType(msg.ReadString());
					int count = msg.ReadByte();
					Type[] args = new Type[count];
					bool known = definition != null;
					for (int i = 0; i < count; i++)
					{
						args[i] = ReadType(msg);
						if (args[i] == null)
							known = false;
					}
					if (!known)
						return null;
					try
					{
						return definition.MakeGenericType(args);
					}
					catch (ArgumentException)
					{
						return null;
					}
				}
				default:
					throw new InvalidOperationException("Unknown type descriptor " + kind);
			}
		}

		/// <summary>Finds a type by full name in the loaded assemblies (null if none has it).</summary>
		public static Type FindType(string fullName)
		{
			if (string.IsNullOrEmpty(fullName))
				return null;
			Type found;
			if (s_types.TryGetValue(fullName, out found))
				return found;
			found = Type.GetType(fullName, false);
			if (found == null)
			{
				foreach (Assembly assembly in AppDomain.CurrentDomain.GetAssemblies())
				{
					found = assembly.GetType(fullName, false);
					if (found != null)
						break;
				}
			}
			// Misses are not cached: the assembly may be loaded later.
			if (found != null)
				s_types[fullName] = found;
			return found;
		}

		static bool CanCreate(Type type)
		{
			return !type.IsAbstract && !type.IsInterface && !type.ContainsGenericParameters;
		}

		#endregion

		#region Conversion

		/// <summary>Converts a decoded value to T (see ConvertTo(object, Type)).</summary>
		public static T ConvertTo<T>(object value)
		{
			return (T)ConvertTo(value, typeof(T));
		}

		/// <summary>
		/// Fits a decoded value to the expected type. Null becomes the type's default. Throws
		/// InvalidCastException when the value cannot be made into that type.
		/// </summary>
		public static object ConvertTo(object value, Type type)
		{
			if (type == null || type == typeof(object))
				return value;
			if (value == null)
				return type.IsValueType ? Activator.CreateInstance(type) : null;
			if (type.IsInstanceOfType(value))
				return value;

			Type underlying = Nullable.GetUnderlyingType(type);
			if (underlying != null)
				return ConvertTo(value, underlying);

			if (type.IsEnum)
			{
				string text = value as string;
				if (text != null)
					return Enum.Parse(type, text, true);
				if (value is IConvertible)
					return Enum.ToObject(type, value.GetType().IsEnum ? EnumToInt64(value) : Convert.ToInt64(value, CultureInfo.InvariantCulture));
			}

			if (type == typeof(DateTime))
			{
				if (value is long)
					return new DateTime((long)value);
				if (value is string)
					return DateTime.Parse((string)value, CultureInfo.InvariantCulture, DateTimeStyles.RoundtripKind);
			}

			if (type == typeof(TimeSpan))
			{
				if (value is long)
					return new TimeSpan((long)value);
				if (value is string)
					return TimeSpan.Parse((string)value, CultureInfo.InvariantCulture);
			}

			if (type == typeof(string))
			{
				if (value is IConvertible)
					return Convert.ToString(value, CultureInfo.InvariantCulture);
			}

			if (type.IsPrimitive || type == typeof(decimal))
			{
				if (value.GetType().IsEnum)
					value = EnumToInt64(value);
				if (value is IConvertible)
					return Convert.ChangeType(value, type, CultureInfo.InvariantCulture);
			}

			if (type.IsArray && !(value is string))
			{
				IEnumerable source = value as IEnumerable;
				if (source != null)
				{
					Type elementType = type.GetElementType();
					List<object> items = new List<object>();
					foreach (object item in source)
						items.Add(ConvertTo(item, elementType));
					Array array = Array.CreateInstance(elementType, items.Count);
					for (int i = 0; i < items.Count; i++)
						array.SetValue(items[i], i);
					return array;
				}
			}

			Type dictionaryType;
			Type keyType;
			Type valueType;
			if (FindDictionaryInterface(type, out dictionaryType, out keyType, out valueType) && value is IDictionary)
			{
				Type concrete = CanCreate(type) ? type : typeof(Dictionary<,>).MakeGenericType(keyType, valueType);
				IDictionary target = (IDictionary)CreateInstance(concrete);
				foreach (DictionaryEntry entry in (IDictionary)value)
					target[ConvertTo(entry.Key, keyType)] = ConvertTo(entry.Value, valueType);
				return target;
			}

			Type listElement;
			if (FindListInterface(type, out listElement) && value is IEnumerable && !(value is string) && !(value is IDictionary))
			{
				Type concrete = CanCreate(type) ? type : typeof(List<>).MakeGenericType(listElement);
				IList target = (IList)CreateInstance(concrete);
				foreach (object item in (IEnumerable)value)
					target.Add(ConvertTo(item, listElement));
				return target;
			}

			if (!type.IsPrimitive && type != typeof(string) && CanCreate(type))
			{
				IDictionary<string, object> fields = value as IDictionary<string, object>;
				if (fields != null)
					return FromMembers(fields, type);
				IDictionary looseFields = value as IDictionary;
				if (looseFields != null)
				{
					Dictionary<string, object> named = new Dictionary<string, object>();
					foreach (DictionaryEntry entry in looseFields)
						if (entry.Key != null)
							named[entry.Key.ToString()] = entry.Value;
					return FromMembers(named, type);
				}
				Type valueTypeOfValue = value.GetType();
				if (!valueTypeOfValue.IsPrimitive && !(value is string) && !(value is IEnumerable))
					return FromMembers(ToMembers(value), type);
			}

			throw new InvalidCastException("Cannot convert a " + value.GetType().FullName + " to " + type.FullName);
		}

		static bool FindDictionaryInterface(Type type, out Type dictionaryType, out Type keyType, out Type valueType)
		{
			dictionaryType = null;
			keyType = null;
			valueType = null;
			if (!typeof(IDictionary).IsAssignableFrom(type) && !(type.IsGenericType && type.GetGenericTypeDefinition() == typeof(IDictionary<,>)))
				return false;
			foreach (Type candidate in SelfAndInterfaces(type))
			{
				if (candidate.IsGenericType && candidate.GetGenericTypeDefinition() == typeof(IDictionary<,>))
				{
					Type[] args = candidate.GetGenericArguments();
					dictionaryType = candidate;
					keyType = args[0];
					valueType = args[1];
					return true;
				}
			}
			dictionaryType = typeof(IDictionary);
			keyType = typeof(object);
			valueType = typeof(object);
			return CanCreate(type);
		}

		static bool FindListInterface(Type type, out Type elementType)
		{
			elementType = null;
			foreach (Type candidate in SelfAndInterfaces(type))
			{
				if (candidate.IsGenericType)
				{
					Type definition = candidate.GetGenericTypeDefinition();
					if (definition == typeof(IList<>) || definition == typeof(ICollection<>) || definition == typeof(IEnumerable<>) || definition == typeof(IReadOnlyList<>) || definition == typeof(IReadOnlyCollection<>))
					{
						elementType = candidate.GetGenericArguments()[0];
						// A concrete type must also take items through IList.
						return !CanCreate(type) || typeof(IList).IsAssignableFrom(type);
					}
				}
			}
			if (typeof(IList).IsAssignableFrom(type) && CanCreate(type))
			{
				elementType = typeof(object);
				return true;
			}
			return false;
		}

		static IEnumerable<Type> SelfAndInterfaces(Type type)
		{
			yield return type;
			foreach (Type candidate in type.GetInterfaces())
				yield return candidate;
		}

		static object CreateInstance(Type type)
		{
			if (type.IsValueType)
				return Activator.CreateInstance(type);
			ConstructorInfo ctor = type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
			if (ctor != null)
				return ctor.Invoke(null);
			return RuntimeHelpers.GetUninitializedObject(type);
		}

		/// <summary>Builds an instance of type from member values found by name.</summary>
		static object FromMembers(IDictionary<string, object> fields, Type type)
		{
			object instance = CreateInstance(type);
			Member[] members = GetMembers(type);
			for (int i = 0; i < members.Length; i++)
			{
				Member member = members[i];
				object raw;
				if (member.Set == null || !fields.TryGetValue(member.Name, out raw))
					continue;
				member.Set(instance, ConvertTo(raw, member.Type));
			}
			return instance;
		}

		static Dictionary<string, object> ToMembers(object value)
		{
			Member[] members = GetMembers(value.GetType());
			Dictionary<string, object> fields = new Dictionary<string, object>(members.Length);
			for (int i = 0; i < members.Length; i++)
				fields[members[i].Name] = members[i].Get(value);
			return fields;
		}

		#endregion

		#region Members

		/// <summary>
		/// The wire members of a type: [LidParam] fields and properties of the type and its bases
		/// (the most derived declaration of a name wins), or, when there are none, the public
		/// instance fields and public read/write properties.
		/// </summary>
		internal static Member[] GetMembers(Type type)
		{
			return s_members.GetOrAdd(type, CollectMembers);
		}

		static Member[] CollectMembers(Type type)
		{
			List<Member> marked = new List<Member>();
			HashSet<string> seen = new HashSet<string>();
			const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

			for (Type current = type; current != null && current != typeof(object); current = current.BaseType)
			{
				foreach (PropertyInfo property in current.GetProperties(flags))
				{
					if (property.GetIndexParameters().Length != 0 || !Attribute.IsDefined(property, typeof(LidParamAttribute), true))
						continue;
					if (!seen.Add(property.Name))
						continue;
					Member member = FromProperty(property);
					if (member != null)
						marked.Add(member);
				}
				foreach (FieldInfo field in current.GetFields(flags))
				{
					if (!field.IsDefined(typeof(LidParamAttribute), true) || !seen.Add(field.Name))
						continue;
					marked.Add(FromField(field));
				}
			}

			if (marked.Count > 0)
			{
				marked.Reverse();
				return marked.ToArray();
			}

			List<Member> plain = new List<Member>();
			foreach (FieldInfo field in type.GetFields(BindingFlags.Instance | BindingFlags.Public))
			{
				if (field.IsInitOnly || !seen.Add(field.Name))
					continue;
				plain.Add(FromField(field));
			}
			foreach (PropertyInfo property in type.GetProperties(BindingFlags.Instance | BindingFlags.Public))
			{
				if (property.GetIndexParameters().Length != 0 || property.GetGetMethod() == null || property.GetSetMethod() == null)
					continue;
				if (!seen.Add(property.Name))
					continue;
				Member member = FromProperty(property);
				if (member != null)
					plain.Add(member);
			}
			return plain.ToArray();
		}

		static Member FromField(FieldInfo field)
		{
			return new Member
			{
				Name = field.Name,
				Type = field.FieldType,
				Get = field.GetValue,
				Set = field.IsInitOnly ? null : new Action<object, object>(field.SetValue),
			};
		}

		static Member FromProperty(PropertyInfo property)
		{
			MethodInfo getter = property.GetGetMethod(true);
			if (getter == null)
				return null;
			MethodInfo setter = property.GetSetMethod(true);
			return new Member
			{
				Name = property.Name,
				Type = property.PropertyType,
				Get = target => property.GetValue(target, null),
				Set = setter == null ? null : new Action<object, object>((target, value) => property.SetValue(target, value, null)),
			};
		}

		#endregion
	}
}
