using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The abyss labyrinth: floors climbed so far, the next floor, the entry tickets with their
/// refill timer and the time left in the season. Entering goes to the ready screen of the next
/// floor; the reward list shows what each floor pays.
/// </summary>
public class AbyssMenu : UIMenu
{
    public Text mt_ClearStep;
    public Text mt_NextFloor;
    public Text mt_Ticket;
    public Text mt_TicketTime;
    public Text mt_RemainTime;
    public ButtonSound enterBtn;

    /// <summary>
    /// Map number of the abyss in abyssElementDic.
    /// </summary>
    public const int c_iAbyssMap = 6001;

    /// <summary>
    /// Stage numbers are the map number times 10000 plus the floor, e.g. 60010012 is floor 12.
    /// </summary>
    public static int StageNumOfFloor(int floor)
    {
        return c_iAbyssMap * 10000 + floor;
    }

    public void SettingMenu()
    {
        AbyssElement abyss = GetAbyss();
        if (abyss == null)
            return;

        int clearStep = abyss.ClearStep;
        int maxFloor = Mathf.Min(abyss.stageElement.Count, EpicTales.s_Instance.m_contentOpenMgr.iOpenAbyss);
        int nextFloor = Mathf.Min(clearStep + 1, maxFloor);

        mt_ClearStep.text = string.Format(Translation.GetStr(4179), clearStep);
        mt_NextFloor.text = string.Format(Translation.GetStr(4179), nextFloor);
        enterBtn.interactable = nextFloor > 0 && abyss.GetStageElement(StageNumOfFloor(nextFloor)) != null;

        RefreshTime();
    }

    AbyssElement GetAbyss()
    {
        if (!EpicTales.s_Instance.m_protoDataMgr.abyssElementDic.ContainsKey(c_iAbyssMap))
            return null;
        return EpicTales.s_Instance.m_protoDataMgr.abyssElementDic[c_iAbyssMap];
    }

    void Update()
    {
        if (EpicTales.s_Instance != null)
            RefreshTime();
    }

    void RefreshTime()
    {
        EpicTales tales = EpicTales.s_Instance;
        mt_Ticket.text = string.Format("{0}/{1}", tales.m_iAbyssTicket, tales.m_iBasicAbyss);
        mt_TicketTime.text = tales.m_iAbyssTicket >= tales.m_iBasicAbyss ? "MAX" : tales.RemainTimeToString3((int)Mathf.Max(0f, tales.m_fAbyssTime));

        AbyssElement abyss = GetAbyss();
        if (abyss != null)
        {
            float remain = abyss.remainTime - TimeManager.realtimeSinceStartup;
            mt_RemainTime.text = tales.RemainTimeToString2((int)Mathf.Max(0f, remain));
        }
    }

    /// <summary>
    /// Needs a ticket; the ready screen shows the floor and starts the party selection.
    /// </summary>
    public void ClickEnter()
    {
        if (EpicTales.s_Instance.m_iAbyssTicket <= 0)
        {
            UIManager.s_Instance.ShowPopup(POPUPNAME_E.NoticePopup, false);
            UIManager.s_Instance.m_NoticePopup.Setting(Translation.GetStr(2343));     // 입장권이 부족합니다.
            return;
        }

        UIManager.s_Instance.ShowMenu(MENUNAME_E.AbyssReadyMenu);
    }

    public void ClickRewardList()
    {
        UIManager.s_Instance.ShowPopup(POPUPNAME_E.AbyssRewardListPopup, false);
    }

    public void HideMenu()
    {
        UIManager.s_Instance.HideMenu(MENUNAME_E.AbyssMenu);
    }
}
