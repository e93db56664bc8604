// Stand-in for the Locus.NetMessage [LidRPC] marker.
using System;

namespace Locus.NetMessage
{
	/// <summary>
	/// Marks a method the remote side may call by name (see NetMethod).
	/// </summary>
	[AttributeUsage(AttributeTargets.Method, Inherited = true, AllowMultiple = false)]
	public class LidRPCAttribute : Attribute
	{
		public LidRPCAttribute()
		{
			Condition = LidCond.None;
		}

		public LidRPCAttribute(LidCond condition)
		{
			Condition = condition;
		}

		public LidCond Condition { get; private set; }
	}
}
