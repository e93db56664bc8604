/*
 * A console log service: counts of errors, warnings and info entries, two entry lists, Clear, and
 * an Updated event.
 */
using System.Collections.Generic;

namespace SRDebugger.Services
{
    public interface IConsoleService
    {
        event ConsoleUpdatedEventHandler Updated;

        int ErrorCount { get; }
        int WarningCount { get; }
        int InfoCount { get; }

        IList<ConsoleEntry> Entries { get; }

        IList<ConsoleEntry> AllEntries { get; }

        void Clear();
    }
}
