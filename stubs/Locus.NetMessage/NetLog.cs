// Part of the Locus.NetMessage stand-in: the library's own diagnostics (to the console, from any
// thread).
using System;

namespace Locus.NetMessage
{
	internal static class NetLog
	{
		public static void Info(string text)
		{
			Console.WriteLine("[Locus.NetMessage] " + text);
		}

		public static void Warn(string text)
		{
			Console.WriteLine("[Locus.NetMessage] warning: " + text);
		}

		public static void Error(string text, Exception e)
		{
			Console.WriteLine("[Locus.NetMessage] error: " + text + (e != null ? " : " + e : string.Empty));
		}
	}
}
