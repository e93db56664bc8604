// Stand-in for SRDebugger.Services.BugReport (named by IBugReportService in src).
using System.Collections.Generic;

namespace SRDebugger.Services
{
	/// <summary>
	/// What a bug report sends: the user's text and the console log.
	/// </summary>
	public class BugReport
	{
		public List<ConsoleEntry> ConsoleLog;
		public string Email;
		public string UserDescription;
	}
}
