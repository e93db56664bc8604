// Stand-in for SRDebugger's settings asset (SRDebugger.Settings.Instance).
namespace SRDebugger
{
	/// <summary>
	/// The debugger's switches. There is no debug panel in this build: it is enabled but not
	/// loaded at start-up unless AutoLoad is set.
	/// </summary>
	public class Settings
	{
		static readonly Settings s_instance = new Settings();

		public static Settings Instance { get { return s_instance; } }

		public bool IsEnabled { get; set; } = true;

		public bool AutoLoad { get; set; }
	}
}
