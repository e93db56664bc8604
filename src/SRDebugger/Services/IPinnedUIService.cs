/*
 * Pins and unpins OptionDefinition entries, with an optional order that defaults to -1, and
 * toggles profiler pinning.
 */
using SRDebugger.Internal;

namespace SRDebugger.Services
{
    public interface IPinnedUIService
    {
        bool IsProfilerPinned { get; set; }

        void Pin(OptionDefinition option, int order = -1);
        void Unpin(OptionDefinition option);
        bool HasPinned(OptionDefinition option);
    }
}
