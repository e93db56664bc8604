/*
 * Notice shown for a raid reward. Cancel only deactivates it, while going to the post also closes
 * the boss raid claim popup, hides the blue island and challenge menus, then opens the mail menu
 * and sets it up.
 */
using UnityEngine;

public class RaidRewardReceivePopup : UIPopup 
{
	public void HidePopup()
	{
		this.gameObject.SetActive(false);
	}

	public void ClickGoToPost()
	{
		HidePopup();

        UIManager.s_Instance.HidePopup(POPUPNAME_E.BossRaidClaimPopup);
        UIManager.s_Instance.HideMenu(MENUNAME_E.BlueIslandMenu, false);
        UIManager.s_Instance.HideMenu(MENUNAME_E.ChallengeMenu, false);
        UIManager.s_Instance.ShowMenu(MENUNAME_E.MailMenu);
        UIManager.s_Instance.m_MailMenu.SettingMenu();
	}

    public void ClickCancle()
    {
        this.gameObject.SetActive(false);
    }
}
