/*
 * Shows a keypad for the given PIN digits and reports through a callback. Input blocking and
 * cancelling both default to true.
 */
using System.Collections.Generic;

namespace SRDebugger.Services
{
    public interface IPinEntryService
    {
        bool IsShowingKeypad { get; }

        void ShowPinEntry(IList<int> requiredPin, string message, PinEntryCompleteCallback callback, bool blockInput = true, bool allowCancel = true);
    }
}
