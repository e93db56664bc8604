/*
 * Tells the caller of ShowPinEntry whether a valid PIN was entered.
 */
namespace SRDebugger.Services
{
    public delegate void PinEntryCompleteCallback(bool validPinEntered);
}
