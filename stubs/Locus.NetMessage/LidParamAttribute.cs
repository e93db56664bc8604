// Stand-in for the Locus.NetMessage [LidParam] marker.
using System;

namespace Locus.NetMessage
{
	/// <summary>
	/// Marks the fields and properties of a class that go over the wire. A class without any
	/// marked member sends its public fields and public read/write properties instead.
	/// </summary>
	[AttributeUsage(AttributeTargets.Field | AttributeTargets.Property, Inherited = true, AllowMultiple = false)]
	public class LidParamAttribute : Attribute
	{
	}
}
