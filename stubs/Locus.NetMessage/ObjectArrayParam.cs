// Stand-in for the Locus.NetMessage loose-value array parameter.
namespace Locus.NetMessage
{
	/// <summary>
	/// A wire parameter holding values of mixed types; each element keeps its own type across the
	/// wire (an int stays a boxed int).
	/// </summary>
	public class ObjectArrayParam
	{
		public ObjectArrayParam()
		{
			data = new object[0];
			count = 0;
		}

		public ObjectArrayParam(object[] data)
		{
			this.data = data;
			count = data == null ? 0 : data.Length;
		}

		[LidParam]
		public object[] data;

		[LidParam]
		public int count;
	}
}
