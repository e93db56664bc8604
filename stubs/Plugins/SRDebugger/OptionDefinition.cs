// Stand-in for SRDebugger.Internal.OptionDefinition (named by the services interfaces in src).
namespace SRDebugger.Internal
{
	/// <summary>
	/// One option shown in the debugger's options tab.
	/// </summary>
	public class OptionDefinition
	{
		public OptionDefinition(string name, string category, int sortPriority)
		{
			Name = name;
			Category = category;
			SortPriority = sortPriority;
		}

		public string Name { get; private set; }
		public string Category { get; private set; }
		public int SortPriority { get; private set; }
	}
}
