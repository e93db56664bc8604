/*
 * Receives the progress of sending a bug report as a float.
 */
namespace SRDebugger.Services
{
    public delegate void BugReportProgressCallback(float progress);
}
