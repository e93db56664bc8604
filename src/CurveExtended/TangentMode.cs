/*
 * Tangent modes with explicit values from 0 to 3; Editable is the zero default.
 */
namespace CurveExtended
{
    public enum TangentMode
    {
        Editable = 0,
        Smooth = 1,
        Linear = 2,
        Stepped = 3
    }
}
