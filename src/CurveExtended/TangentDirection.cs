/*
 * A two-way side choice, Left or Right, numbered 0 and 1 by default.
 */
namespace CurveExtended
{
    public enum TangentDirection
    {
        Left,
        Right
    }
}
