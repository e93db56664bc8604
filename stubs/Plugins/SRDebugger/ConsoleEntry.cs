// Stand-in for SRDebugger.Services.ConsoleEntry (named by IConsoleService in src).
namespace SRDebugger.Services
{
	/// <summary>
	/// One line of the debugger's console; repeated messages raise Count.
	/// </summary>
	public class ConsoleEntry
	{
		public string Message;
		public string StackTrace;
		public int Count = 1;
	}
}
