// Stand-in for the SimpleJson library's static SimpleJson class. Parsing hands on to
// System.Text.Json and the result is converted to SimpleJson's shapes: JsonObject, JsonArray,
// string, long (integers), double (other numbers), bool and null.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Runtime.Serialization;
using System.Text;
using System.Text.Json;

namespace SimpleJson
{
	public static class SimpleJson
	{
		/// <summary>
		/// Comments and trailing commas are accepted here, whereas SimpleJson's own parser rejects
		/// them as invalid JSON.
		/// </summary>
		static readonly JsonDocumentOptions s_options = new JsonDocumentOptions
		{
			AllowTrailingCommas = true,
			CommentHandling = JsonCommentHandling.Skip,
		};

		/// <summary>Parses JSON text; throws SerializationException when it is not valid JSON.</summary>
		public static object DeserializeObject(string json)
		{
			object result;
			if (TryDeserializeObject(json, out result))
				return result;
			throw new SerializationException("Invalid JSON string");
		}

		/// <summary>Parses JSON text; false (and null) when it is not valid JSON.</summary>
		public static bool TryDeserializeObject(string json, out object result)
		{
			result = null;
			if (json == null)
				return false;
			try
			{
				using (JsonDocument document = JsonDocument.Parse(json, s_options))
					result = Convert(document.RootElement);
				return true;
			}
			catch (JsonException)
			{
				return false;
			}
		}

		static object Convert(JsonElement element)
		{
			switch (element.ValueKind)
			{
				case JsonValueKind.Object:
				{
					JsonObject obj = new JsonObject();
					foreach (JsonProperty property in element.EnumerateObject())
						obj[property.Name] = Convert(property.Value);
					return obj;
				}
				case JsonValueKind.Array:
				{
					JsonArray array = new JsonArray(element.GetArrayLength());
					foreach (JsonElement item in element.EnumerateArray())
						array.Add(Convert(item));
					return array;
				}
				case JsonValueKind.String:
					return element.GetString();
				case JsonValueKind.Number:
				{
					string raw = element.GetRawText();
					long integer;
					if (raw.IndexOfAny(new[] { '.', 'e', 'E' }) < 0 && long.TryParse(raw, NumberStyles.Integer, CultureInfo.InvariantCulture, out integer))
						return integer;
					return element.GetDouble();
				}
				case JsonValueKind.True:
					return true;
				case JsonValueKind.False:
					return false;
				default:
					return null;
			}
		}

		/// <summary>Writes a value (maps, lists, strings, numbers, bools, null) as JSON text.</summary>
		public static string SerializeObject(object value)
		{
			using (MemoryStream stream = new MemoryStream())
			{
				using (Utf8JsonWriter writer = new Utf8JsonWriter(stream))
					Write(writer, value);
				return Encoding.UTF8.GetString(stream.ToArray());
			}
		}

		static void Write(Utf8JsonWriter writer, object value)
		{
			if (value == null)
			{
				writer.WriteNullValue();
				return;
			}
			if (value is string)
			{
				writer.WriteStringValue((string)value);
				return;
			}
			if (value is bool)
			{
				writer.WriteBooleanValue((bool)value);
				return;
			}
			IDictionary<string, object> map = value as IDictionary<string, object>;
			if (map != null)
			{
				writer.WriteStartObject();
				foreach (KeyValuePair<string, object> pair in map)
				{
					writer.WritePropertyName(pair.Key);
					Write(writer, pair.Value);
				}
				writer.WriteEndObject();
				return;
			}
			IEnumerable list = value as IEnumerable;
			if (list != null)
			{
				writer.WriteStartArray();
				foreach (object item in list)
					Write(writer, item);
				writer.WriteEndArray();
				return;
			}
			switch (Type.GetTypeCode(value.GetType()))
			{
				case TypeCode.SByte:
				case TypeCode.Byte:
				case TypeCode.Int16:
				case TypeCode.UInt16:
				case TypeCode.Int32:
				case TypeCode.UInt32:
				case TypeCode.Int64:
					writer.WriteNumberValue(System.Convert.ToInt64(value, CultureInfo.InvariantCulture));
					return;
				case TypeCode.UInt64:
					writer.WriteNumberValue((ulong)value);
					return;
				case TypeCode.Single:
				case TypeCode.Double:
				case TypeCode.Decimal:
					writer.WriteNumberValue(System.Convert.ToDouble(value, CultureInfo.InvariantCulture));
					return;
			}
			// Any other object becomes its invariant string, whereas SimpleJson writes a plain
			// object's public members as a JSON object.
			writer.WriteStringValue(System.Convert.ToString(value, CultureInfo.InvariantCulture));
		}
	}
}
