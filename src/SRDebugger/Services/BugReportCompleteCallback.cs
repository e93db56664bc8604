/*
 * Reports whether sending a bug report succeeded, along with an error message.
 */
namespace SRDebugger.Services
{
    public delegate void BugReportCompleteCallback(bool didSucceed, string errorMessage);
}
