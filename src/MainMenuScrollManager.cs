using UnityEngine;

/// <summary>
/// Horizontal drag scrolling of the lobby: dragging moves scrollTarget between x 0 and
/// targetMaxPosX (negative, the width of the lobby beyond the screen). mainEffect is the lobby's
/// ambient effect, which MainMenuCharManager hides while a menu or popup is open.
/// </summary>
public class MainMenuScrollManager : MonoBehaviour
{
    public static MainMenuScrollManager sInstance;

    public Transform scrollTarget;
    /// <summary>Leftmost x of scrollTarget.</summary>
    public float targetMaxPosX = -1366f;
    public GameObject mainEffect;
    /// <summary>Target units moved per screen pixel dragged.</summary>
    public float dragRatio = 1f;

    private bool mb_Dragging;
    private Vector3 mv3_LastMouse;

    void Awake()
    {
        sInstance = this;
    }

    void OnDestroy()
    {
        if (sInstance == this)
            sInstance = null;
    }

    void Update()
    {
        if (scrollTarget == null)
            return;
        if (Input.GetMouseButtonDown(0))
        {
            mb_Dragging = true;
            mv3_LastMouse = Input.mousePosition;
        }
        else if (Input.GetMouseButtonUp(0))
        {
            mb_Dragging = false;
        }
        else if (mb_Dragging)
        {
            Vector3 mouse = Input.mousePosition;
            MoveBy((mouse.x - mv3_LastMouse.x) * dragRatio);
            mv3_LastMouse = mouse;
        }
    }

    /// <summary>Moves the lobby by dx, kept within 0..targetMaxPosX.</summary>
    public void MoveBy(float dx)
    {
        Vector3 pos = scrollTarget.localPosition;
        pos.x = Mathf.Clamp(pos.x + dx, Mathf.Min(targetMaxPosX, 0f), Mathf.Max(targetMaxPosX, 0f));
        scrollTarget.localPosition = pos;
    }
}
