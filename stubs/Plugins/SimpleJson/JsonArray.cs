// Stand-in for the SimpleJson library's JsonArray.
using System.Collections.Generic;

namespace SimpleJson
{
	/// <summary>
	/// A parsed JSON array. ToString gives the JSON text.
	/// </summary>
	public class JsonArray : List<object>
	{
		public JsonArray()
		{
		}

		public JsonArray(int capacity) : base(capacity)
		{
		}

		public override string ToString()
		{
			return SimpleJson.SerializeObject(this);
		}
	}
}
