using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A tab of the achievement menu: selected and unselected looks plus a notification mark.
/// </summary>
public class AchievementTabBtn : MonoBehaviour
{
    /// <summary>Shown while the tab is selected.</summary>
    public GameObject onObj;
    /// <summary>Shown while the tab is not selected.</summary>
    public GameObject offObj;
    /// <summary>Mark for rewards waiting in this tab.</summary>
    public Image notiImg;

    private bool mb_Selected;

    public bool IsSelected
    {
        get { return mb_Selected; }
    }

    /// <summary>Shows the tab as selected (true) or not.</summary>
    public void SetActive(bool bSelected)
    {
        mb_Selected = bSelected;
        if (onObj != null)
            onObj.SetActive(bSelected);
        if (offObj != null)
            offObj.SetActive(!bSelected);
    }
}
