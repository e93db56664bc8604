// Stand-in for UnityEngine.WrapMode: how animations and curves behave past their ends.
namespace UnityEngine
{
    /// <summary>Behaviour of an animation or curve outside its time range (Unity's values).</summary>
    public enum WrapMode
    {
        Default = 0,
        Once = 1,
        Clamp = 1,
        Loop = 2,
        PingPong = 4,
        ClampForever = 8
    }
}
