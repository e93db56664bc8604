/*
 * Six screen anchor positions, used for IDebugTriggerService.Position.
 */
namespace SRDebugger
{
    public enum PinAlignment
    {
        TopLeft = 0,
        TopRight = 1,
        BottomLeft = 2,
        BottomRight = 3,
        CenterLeft = 4,
        CenterRight = 5
    }
}
