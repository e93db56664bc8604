/*
 * Holds the debugger version as a string constant.
 */
namespace SRDebugger
{
    public static class VersionInfo
    {
        public const string Version = "1.4.3";
    }
}
