using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The cooperative (friends) menu with three tabs: 0 the friend list, 1 recruitment (received
/// requests and recommended players) and 2 the friendship point shop. The friend list is loaded
/// on every visit, since recruitment leaves existing friends out of its recommendations.
/// </summary>
public class CooperativeMenu : UIMenu
{
    public CooperativeMemberMenu cooperativeMemberMenu;
    public RecruitmentMenu recruitmentMenu;
    public FriendShopMenu friendShopMenu;

    public GameObject recruitmentNoti;
    public Image[] menuBtnImages;
    public Sprite enableBtnSprite;
    public Sprite disableBtnSprite;
    public Text mt_FriendShip;

    /// <summary>
    /// Tab to show; kept between visits.
    /// </summary>
    [HideInInspector]
    public int currentBtnNum = 0;

    public void SettingMenu()
    {
        recruitmentNoti.SetActive(EpicTales.s_Instance.bReqFriend);
        mt_FriendShip.text = EpicTales.s_Instance.m_iFriendShip.ToString("n0");

        cooperativeMemberMenu.SettingMenu();
        ShowTab(currentBtnNum);
    }

    public void ClickMenuBtn(int btnNum)
    {
        currentBtnNum = btnNum;
        ShowTab(btnNum);
    }

    void ShowTab(int btnNum)
    {
        cooperativeMemberMenu.gameObject.SetActive(btnNum == 0);
        recruitmentMenu.gameObject.SetActive(btnNum == 1);
        friendShopMenu.gameObject.SetActive(btnNum == 2);

        if (btnNum == 1)
            recruitmentMenu.SettingMenu();

        if (menuBtnImages != null)
        {
            for (int i = 0; i < menuBtnImages.Length; i++)
                menuBtnImages[i].sprite = i == btnNum ? enableBtnSprite : disableBtnSprite;
        }
    }

    public void HideMenu()
    {
        UIManager.s_Instance.HideMenu(MENUNAME_E.CooperativeMenu);
    }
}
