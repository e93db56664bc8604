// Stand-in for UnityEngine.EventSystems.EventTrigger: a component that forwards pointer events (switched on and off by the game).
namespace UnityEngine.EventSystems
{
    /// <summary>Forwards UI events to listeners set up in the editor; headless the game only switches it on and off.</summary>
    public class EventTrigger : MonoBehaviour
    {
    }
}
