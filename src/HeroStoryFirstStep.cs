using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// First page of the hero story: the tickets left, the time until they refill, and the battle
/// power of the six strongest heroes that the opponents are matched to. Starting spends a ticket
/// and loads the opponents through the hero story menu.
/// </summary>
public class HeroStoryFirstStep : MonoBehaviour
{
    public Text mt_Ticket;
    public Text mt_RefreshTime;
    public Text mt_BattlePower;
    public ButtonSound startBtn;

    public void SettingPage()
    {
        mt_Ticket.text = EpicTales.s_Instance.m_iHeroStoryTicket.ToString();
        mt_BattlePower.text = EpicTales.s_Instance.GetTopBattlePower(6).ToString("n0");
        startBtn.interactable = EpicTales.s_Instance.m_iHeroStoryTicket > 0;
        RefreshTime();
    }

    void Update()
    {
        if (EpicTales.s_Instance != null)
            RefreshTime();
    }

    void RefreshTime()
    {
        float remain = EpicTales.s_Instance.m_fDailyInitTime - TimeManager.realtimeSinceStartup;
        mt_RefreshTime.text = EpicTales.s_Instance.RemainTimeToString2((int)Mathf.Max(0f, remain));
    }

    public void ClickStart()
    {
        UIManager.s_Instance.m_HeroStoryMenu.ClickNextBtn();
    }
}
