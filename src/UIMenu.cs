using UnityEngine;

/// <summary>
/// Base of the full-screen menus that UIManager creates from "Prefabs/UI/Menu/". UIManager calls
/// Init once after instantiating the prefab, activates the menu and then calls Show on every
/// visit; Hide closes it. Menus that carry an item tooltip rebuild it in ShowTooltip.
/// </summary>
public class UIMenu : MonoBehaviour
{
    /// <summary>
    /// One-time setup after the prefab was instantiated and parented under the menu grid: the
    /// clone was created at UIManager's off-screen creation point, so it is brought back to the
    /// grid's origin at unit scale.
    /// </summary>
    public virtual void Init()
    {
        transform.localPosition = Vector3.zero;
        transform.localScale = Vector3.one;
    }

    /// <summary>
    /// Called on every visit, after the menu was activated. The base makes sure the menu is
    /// active and sets up its tooltip.
    /// </summary>
    public virtual void Show()
    {
        if (!gameObject.activeSelf)
            gameObject.SetActive(true);
        ShowTooltip();
    }

    /// <summary>
    /// Closes the menu, together with the shared item tooltip if it is open.
    /// </summary>
    public virtual void Hide()
    {
        SubInfoTooltip toolTip = ToolTipWindowMgr.getToolTip;
        if (toolTip != null)
            toolTip.Close();
        gameObject.SetActive(false);
    }

    /// <summary>
    /// Creates or re-registers the menu's item tooltip. Menus without a tooltip keep this empty.
    /// </summary>
    public virtual void ShowTooltip()
    {
    }
}
