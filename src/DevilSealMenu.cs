/*
 * Shows and hides three popup panels over a shared modal backdrop. Each Show method activates one
 * panel and the backdrop without touching the other panels, so several can be open at once;
 * HideAllPopup deactivates every panel and then the backdrop.
 */
using UnityEngine;
using GuildSystem;
using UnityEngine.UI;

public class DevilSealMenu : MonoBehaviour
{
    public Image modalImage;
    public Image contributionPopupBG;
    public Image indemnificationPopupBG;
    public Image devilSealPopupBG;

    public void SettingMenu()
    {

    }

    public void ShowDevilSealPopup()
    {
        devilSealPopupBG.gameObject.SetActive(true);
        SwitchModalImage(true);
    }

    public void ShowContributionPopup()
    {
        contributionPopupBG.gameObject.SetActive(true);
        SwitchModalImage(true);
    }

    public void ShowIndemnificationPopupBG()
    {
        indemnificationPopupBG.gameObject.SetActive(true);
        SwitchModalImage(true);
    }

    public void HideAllPopup()
    {
        contributionPopupBG.gameObject.SetActive(false);
        indemnificationPopupBG.gameObject.SetActive(false);
        devilSealPopupBG.gameObject.SetActive(false);

        SwitchModalImage(false);
    }

    /// <summary>
    /// The backdrop is toggled only here, which keeps it in step with the panel calls above.
    /// </summary>
    void SwitchModalImage(bool flag)
    {
        modalImage.gameObject.SetActive(flag);
    }
}
