using UnityEngine;

/// <summary>
/// Base of every popup window that UIManager creates from "Prefabs/UI/Popup/". UIManager calls
/// Init once after instantiating the prefab, Show each time the popup opens and Hide when it
/// closes; the popup itself decides what it refreshes by overriding Show and Hide.
/// </summary>
public class UIPopup : MonoBehaviour
{
    /// <summary>
    /// One-time setup after the prefab was instantiated and parented under the popup grid: the
    /// clone was created at UIManager's off-screen creation point, so it is brought back to the
    /// grid's origin at unit scale, and it stays hidden until Show.
    /// </summary>
    public virtual void Init()
    {
        transform.localPosition = Vector3.zero;
        transform.localScale = Vector3.one;
        gameObject.SetActive(false);
    }

    /// <summary>
    /// Opens the popup. Subclasses fill their contents and then call base.Show().
    /// </summary>
    public virtual void Show()
    {
        gameObject.SetActive(true);
        transform.SetAsLastSibling();
    }

    /// <summary>
    /// Closes the popup. With bToolTip set, the shared item tooltip that may be open over the
    /// popup is closed as well.
    /// </summary>
    public virtual void Hide(bool bToolTip = true)
    {
        if (bToolTip)
        {
            SubInfoTooltip toolTip = ToolTipWindowMgr.getToolTip;
            if (toolTip != null)
                toolTip.Close();
        }
        gameObject.SetActive(false);
    }
}
