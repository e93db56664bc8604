// Stand-in for the SimpleJSON node-tree JSON library (the older API with JSONClass), namespace SimpleJSON.
// Parsing hands on to System.Text.Json; every value is kept as text (JSONData), as SimpleJSON
// does, and read through Value or the implicit string conversion. A missing member or index
// gives a placeholder node that compares equal to null. A value node's ToString() is its plain
// text; objects and arrays give JSON text.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Text.Json;

namespace SimpleJSON
{
	/// <summary>
	/// Entry point: JSON.Parse(text).
	/// </summary>
	public static class JSON
	{
		public static JSONNode Parse(string aJSON)
		{
			return JSONNode.Parse(aJSON);
		}
	}

	/// <summary>
	/// A node of the tree: an object (JSONClass), an array (JSONArray) or a value (JSONData).
	/// </summary>
	public abstract class JSONNode
	{
		static readonly JsonDocumentOptions s_options = new JsonDocumentOptions
		{
			AllowTrailingCommas = true,
			CommentHandling = JsonCommentHandling.Skip,
		};

		/// <summary>Parses JSON text; null when the text is empty, throws on invalid JSON.</summary>
		public static JSONNode Parse(string aJSON)
		{
			if (string.IsNullOrEmpty(aJSON) || aJSON.Trim().Length == 0)
				return null;
			using (JsonDocument document = JsonDocument.Parse(aJSON, s_options))
				return FromElement(document.RootElement);
		}

		static JSONNode FromElement(JsonElement element)
		{
			switch (element.ValueKind)
			{
				case JsonValueKind.Object:
				{
					JSONClass obj = new JSONClass();
					foreach (JsonProperty property in element.EnumerateObject())
						obj.Add(property.Name, FromElement(property.Value));
					return obj;
				}
				case JsonValueKind.Array:
				{
					JSONArray array = new JSONArray();
					foreach (JsonElement item in element.EnumerateArray())
						array.Add(FromElement(item));
					return array;
				}
				case JsonValueKind.String:
					return new JSONData(element.GetString());
				case JsonValueKind.Null:
				case JsonValueKind.Undefined:
					return new JSONData(null);
				default:
					// Numbers and booleans keep their JSON text ("12", "1.5", "true").
					return new JSONData(element.GetRawText(), false);
			}
		}

		public virtual JSONNode this[int aIndex]
		{
			get { return new JSONLazyCreator(); }
		}

		public virtual JSONNode this[string aKey]
		{
			get { return new JSONLazyCreator(); }
		}

		/// <summary>The text of a value node; empty for other nodes.</summary>
		public virtual string Value
		{
			get { return string.Empty; }
		}

		/// <summary>Number of members or elements (0 for a value).</summary>
		public virtual int Count
		{
			get { return 0; }
		}

		/// <summary>This node as an object, or null when it is not one.</summary>
		public virtual JSONClass AsObject
		{
			get { return this as JSONClass; }
		}

		/// <summary>This node as an array, or null when it is not one.</summary>
		public virtual JSONArray AsArray
		{
			get { return this as JSONArray; }
		}

		/// <summary>Adds a child (objects and arrays only).</summary>
		public virtual void Add(string aKey, JSONNode aItem)
		{
			throw new InvalidOperationException("Cannot add members to a " + GetType().Name);
		}

		/// <summary>True for nodes that stand for "nothing": missing members and JSON null.</summary>
		internal virtual bool IsNull
		{
			get { return false; }
		}

		internal abstract void WriteTo(Utf8JsonWriter writer);

		/// <summary>JSON text of the node.</summary>
		public string ToJSON()
		{
			using (MemoryStream stream = new MemoryStream())
			{
				using (Utf8JsonWriter writer = new Utf8JsonWriter(stream))
					WriteTo(writer);
				return Encoding.UTF8.GetString(stream.ToArray());
			}
		}

		public static implicit operator JSONNode(string s)
		{
			return new JSONData(s);
		}

		public static implicit operator string(JSONNode d)
		{
			return (d == null) ? null : d.Value;
		}

		public static bool operator ==(JSONNode a, object b)
		{
			bool aNull = ReferenceEquals(a, null) || a.IsNull;
			JSONNode bNode = b as JSONNode;
			bool bNull = ReferenceEquals(b, null) || (!ReferenceEquals(bNode, null) && bNode.IsNull);
			if (aNull || bNull)
				return aNull && bNull;
			return ReferenceEquals(a, b);
		}

		public static bool operator !=(JSONNode a, object b)
		{
			return !(a == b);
		}

		public override bool Equals(object obj)
		{
			return this == obj;
		}

		public override int GetHashCode()
		{
			return base.GetHashCode();
		}
	}

	/// <summary>
	/// A JSON object; enumerates its members as name/node pairs in document order.
	/// </summary>
	public class JSONClass : JSONNode, IEnumerable<KeyValuePair<string, JSONNode>>
	{
		readonly List<KeyValuePair<string, JSONNode>> m_members = new List<KeyValuePair<string, JSONNode>>();

		public override JSONNode this[string aKey]
		{
			get
			{
				foreach (KeyValuePair<string, JSONNode> pair in m_members)
					if (pair.Key == aKey)
						return pair.Value;
				return new JSONLazyCreator();
			}
		}

		public override JSONNode this[int aIndex]
		{
			get
			{
				if (aIndex < 0 || aIndex >= m_members.Count)
					return new JSONLazyCreator();
				return m_members[aIndex].Value;
			}
		}

		public override int Count
		{
			get { return m_members.Count; }
		}

		/// <summary>Adds the member, replacing an existing one of the same name.</summary>
		public override void Add(string aKey, JSONNode aItem)
		{
			JSONNode item = ReferenceEquals(aItem, null) ? new JSONData(null) : aItem;
			for (int i = 0; i < m_members.Count; i++)
			{
				if (m_members[i].Key == aKey)
				{
					m_members[i] = new KeyValuePair<string, JSONNode>(aKey, item);
					return;
				}
			}
			m_members.Add(new KeyValuePair<string, JSONNode>(aKey, item));
		}

		public IEnumerator<KeyValuePair<string, JSONNode>> GetEnumerator()
		{
			return m_members.GetEnumerator();
		}

		IEnumerator IEnumerable.GetEnumerator()
		{
			return GetEnumerator();
		}

		internal override void WriteTo(Utf8JsonWriter writer)
		{
			writer.WriteStartObject();
			foreach (KeyValuePair<string, JSONNode> pair in m_members)
			{
				writer.WritePropertyName(pair.Key);
				pair.Value.WriteTo(writer);
			}
			writer.WriteEndObject();
		}

		public override string ToString()
		{
			return ToJSON();
		}
	}

	/// <summary>
	/// A JSON array.
	/// </summary>
	public class JSONArray : JSONNode, IEnumerable<JSONNode>
	{
		readonly List<JSONNode> m_items = new List<JSONNode>();

		public override JSONNode this[int aIndex]
		{
			get
			{
				if (aIndex < 0 || aIndex >= m_items.Count)
					return new JSONLazyCreator();
				return m_items[aIndex];
			}
		}

		public override int Count
		{
			get { return m_items.Count; }
		}

		public void Add(JSONNode aItem)
		{
			m_items.Add(ReferenceEquals(aItem, null) ? new JSONData(null) : aItem);
		}

		public override void Add(string aKey, JSONNode aItem)
		{
			Add(aItem);
		}

		public IEnumerator<JSONNode> GetEnumerator()
		{
			return m_items.GetEnumerator();
		}

		IEnumerator IEnumerable.GetEnumerator()
		{
			return GetEnumerator();
		}

		internal override void WriteTo(Utf8JsonWriter writer)
		{
			writer.WriteStartArray();
			foreach (JSONNode item in m_items)
				item.WriteTo(writer);
			writer.WriteEndArray();
		}

		public override string ToString()
		{
			return ToJSON();
		}
	}

	/// <summary>
	/// A value, kept as its text (null for JSON null).
	/// </summary>
	public class JSONData : JSONNode
	{
		readonly string m_data;
		readonly bool m_isString;

		public JSONData(string aData)
		{
			m_data = aData;
			m_isString = true;
		}

		internal JSONData(string aData, bool isString)
		{
			m_data = aData;
			m_isString = isString;
		}

		public override string Value
		{
			get { return m_data; }
		}

		internal override bool IsNull
		{
			get { return m_data == null; }
		}

		internal override void WriteTo(Utf8JsonWriter writer)
		{
			if (m_data == null)
				writer.WriteNullValue();
			else if (m_isString)
				writer.WriteStringValue(m_data);
			else
				writer.WriteRawValue(m_data);
		}

		public override string ToString()
		{
			return m_data ?? string.Empty;
		}
	}

	/// <summary>
	/// What a missing member or index gives: empty, and equal to null.
	/// </summary>
	public class JSONLazyCreator : JSONNode
	{
		internal override bool IsNull
		{
			get { return true; }
		}

		internal override void WriteTo(Utf8JsonWriter writer)
		{
			writer.WriteNullValue();
		}

		public override string ToString()
		{
			return string.Empty;
		}
	}
}
