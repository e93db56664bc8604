using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// A control that shows the shared item tooltip (ToolTipWindowMgr) while it is held down. On
/// press, the subclass fills the tooltip in PrefareDownEvent and sets isShowActive; the tooltip
/// is then placed beside this control on the anchor side and shown until the press ends.
/// </summary>
public class ToolTipButton : MonoBehaviour, IPointerDownHandler
{
    /// <summary>Side of the control the tooltip appears on.</summary>
    public enum ToolTipAnchor
    {
        TopLeft,
        TopRight,
        BottomLeft,
        BottomRight
    }

    public ToolTipAnchor anchor = ToolTipAnchor.TopRight;
    /// <summary>Extra shift of the tooltip from its anchored place.</summary>
    public Vector2 offset = Vector2.zero;

    /// <summary>Set by PrefareDownEvent: whether this press shows the tooltip.</summary>
    protected bool isShowActive;

    private bool mb_Showing;

    /// <summary>
    /// Fills the tooltip for this control and sets isShowActive. The base shows nothing; the
    /// subclasses decide from their own data.
    /// </summary>
    protected virtual void PrefareDownEvent()
    {
        isShowActive = false;
    }

    public void OnPointerDown(PointerEventData eventData)
    {
        ShowToolTip();
    }

    /// <summary>Prepares and shows the tooltip as a press would.</summary>
    public void ShowToolTip()
    {
        SubInfoTooltip toolTip = ToolTipWindowMgr.getToolTip;
        if (toolTip == null)
            return;
        isShowActive = false;
        PrefareDownEvent();
        if (!isShowActive)
            return;
        RectTransform rect = transform as RectTransform;
        if (rect != null)
            toolTip.LayoutCalculate(anchor, rect, offset);
        toolTip.Show();
        mb_Showing = true;
    }

    /// <summary>Closes the tooltip this control opened.</summary>
    public void HideToolTip()
    {
        if (!mb_Showing)
            return;
        mb_Showing = false;
        SubInfoTooltip toolTip = ToolTipWindowMgr.getToolTip;
        if (toolTip != null)
            toolTip.Close();
    }

    void LateUpdate()
    {
        // The tooltip stays only while the press lasts.
        if (mb_Showing && Input.GetMouseButtonUp(0))
            HideToolTip();
    }

    void OnDisable()
    {
        HideToolTip();
    }
}
