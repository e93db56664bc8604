/*
 * A callback that is told whether an action succeeded.
 */
namespace SRDebugger
{
    public delegate void ActionCompleteCallback(bool success);
}
