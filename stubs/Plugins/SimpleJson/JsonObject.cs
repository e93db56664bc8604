// Stand-in for the SimpleJson library's JsonObject (a JSON object as a string-keyed map).
using System.Collections;
using System.Collections.Generic;

namespace SimpleJson
{
	/// <summary>
	/// A parsed JSON object: member names to values (string, long, double, bool, null,
	/// JsonObject or JsonArray), in document order. ToString gives the JSON text.
	/// </summary>
	public class JsonObject : IDictionary<string, object>
	{
		readonly Dictionary<string, object> m_members = new Dictionary<string, object>();
		readonly List<string> m_order = new List<string>();

		public object this[string key]
		{
			get { return m_members[key]; }
			set
			{
				if (!m_members.ContainsKey(key))
					m_order.Add(key);
				m_members[key] = value;
			}
		}

		public int Count { get { return m_members.Count; } }

		public bool IsReadOnly { get { return false; } }

		/// <summary>
		/// A copy of the names in insertion order; SimpleJson returns its dictionary's live key
		/// collection.
		/// </summary>
		public ICollection<string> Keys { get { return m_order.ToArray(); } }

		public ICollection<object> Values
		{
			get
			{
				List<object> values = new List<object>(m_order.Count);
				foreach (string key in m_order)
					values.Add(m_members[key]);
				return values;
			}
		}

		public bool ContainsKey(string key)
		{
			return m_members.ContainsKey(key);
		}

		public bool TryGetValue(string key, out object value)
		{
			return m_members.TryGetValue(key, out value);
		}

		public void Add(string key, object value)
		{
			m_members.Add(key, value);
			m_order.Add(key);
		}

		public bool Remove(string key)
		{
			if (!m_members.Remove(key))
				return false;
			m_order.Remove(key);
			return true;
		}

		public void Clear()
		{
			m_members.Clear();
			m_order.Clear();
		}

		void ICollection<KeyValuePair<string, object>>.Add(KeyValuePair<string, object> item)
		{
			Add(item.Key, item.Value);
		}

		bool ICollection<KeyValuePair<string, object>>.Contains(KeyValuePair<string, object> item)
		{
			object value;
			return m_members.TryGetValue(item.Key, out value) && Equals(value, item.Value);
		}

		void ICollection<KeyValuePair<string, object>>.CopyTo(KeyValuePair<string, object>[] array, int arrayIndex)
		{
			foreach (KeyValuePair<string, object> pair in this)
				array[arrayIndex++] = pair;
		}

		bool ICollection<KeyValuePair<string, object>>.Remove(KeyValuePair<string, object> item)
		{
			return ((ICollection<KeyValuePair<string, object>>)this).Contains(item) && Remove(item.Key);
		}

		/// <summary>
		/// Walks a copy of the names, so adding members mid-loop does not throw here, unlike
		/// SimpleJson, whose dictionary enumerator throws.
		/// </summary>
		public IEnumerator<KeyValuePair<string, object>> GetEnumerator()
		{
			foreach (string key in m_order.ToArray())
				yield return new KeyValuePair<string, object>(key, m_members[key]);
		}

		IEnumerator IEnumerable.GetEnumerator()
		{
			return GetEnumerator();
		}

		public override string ToString()
		{
			return SimpleJson.SerializeObject(this);
		}
	}
}
