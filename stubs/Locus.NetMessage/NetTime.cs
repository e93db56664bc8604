// Part of the Locus.NetMessage stand-in: real (unscaled) time for timeouts.
using System.Diagnostics;

namespace Locus.NetMessage
{
	internal static class NetTime
	{
		static readonly Stopwatch s_clock = Stopwatch.StartNew();

		/// <summary>Real seconds since the library was loaded.</summary>
		public static double Now { get { return s_clock.Elapsed.TotalSeconds; } }
	}
}
