/*
 * One titled system information value, with a private flag.
 */
namespace SRDebugger.Services
{
    public interface ISystemInfo
    {
        string Title { get; }
        object Value { get; }

        bool IsPrivate { get; }
    }
}
