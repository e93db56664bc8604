using System.Collections;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Offers island entry tickets for gems when the player has none left: blue tickets for the
/// hunting islands, red tickets for the island boss raids.
/// </summary>
public class IslandTicketBuyPopup : UIPopup
{
    public enum TICKET_TYPE
    {
        BLUE_TICKET,
        RED_TICKET,
    }

    public Image mi_TicketIcon;
    public Sprite blueTicketSprite;
    public Sprite redTicketSprite;
    public Text mt_HaveCount;
    public Text mt_Cost;

    /// <summary>
    /// Gem price of one ticket.
    /// </summary>
    public const int TicketGemCost = 50;

    TICKET_TYPE m_Type;
    bool mb_Send = false;

    public void SettingPopup(TICKET_TYPE type)
    {
        m_Type = type;
        mi_TicketIcon.sprite = type == TICKET_TYPE.BLUE_TICKET ? blueTicketSprite : redTicketSprite;
        mt_HaveCount.text = (type == TICKET_TYPE.BLUE_TICKET ? EpicTales.s_Instance.m_iBlueIslandTicket : EpicTales.s_Instance.m_iRedIslandTicket).ToString();
        mt_Cost.text = TicketGemCost.ToString("n0");
    }

    /// <summary>
    /// Buys one ticket of the popup's type for gems; the server answers the tickets and gems now held.
    /// </summary>
    public void ClickBuy()
    {
        if (mb_Send)
            return;
        if (EpicTales.s_Instance.m_iGem < TicketGemCost)
        {
            HidePopup();
            UIManager.s_Instance.ShowPopup(POPUPNAME_E.TermsNotSatisfyPopup, false);
            UIManager.s_Instance.m_TermsNotSatisfyPopup.SettingPopup(TermsNotSatisfyKind_E.Gem);
            return;
        }

        mb_Send = true;
        StartCoroutine(CoBuyTicket());
    }

    IEnumerator CoBuyTicket()
    {
        var res = NetworkMgr.GameServer.SendOPREncrypted<int, int>("sendBuyIslandTicket", m_Type);
        yield return res.WaitUntilDoneWithLoadingBar();

        if (res.IsSucceeded)
        {
            if (m_Type == TICKET_TYPE.BLUE_TICKET)
                EpicTales.s_Instance.m_iBlueIslandTicket = res.Result1;
            else
                EpicTales.s_Instance.m_iRedIslandTicket = res.Result1;
            EpicTales.s_Instance.m_iGem = res.Result2;

            HidePopup();
            if (UIManager.s_Instance.m_BlueIslandMenu != null && UIManager.s_Instance.m_BlueIslandMenu.gameObject.activeInHierarchy)
                UIManager.s_Instance.m_BlueIslandMenu.RefreshMenu();
        }
        else if (res.ReturnCode == (sbyte)ErrorCode.NotEnoughGem)
        {
            HidePopup();
            UIManager.s_Instance.ShowPopup(POPUPNAME_E.TermsNotSatisfyPopup, false);
            UIManager.s_Instance.m_TermsNotSatisfyPopup.SettingPopup(TermsNotSatisfyKind_E.Gem);
        }
        else
        {
            NetworkMgr.Instance.ProcessError(res);
        }
        mb_Send = false;
    }

    public void HidePopup()
    {
        UIManager.s_Instance.HidePopup(POPUPNAME_E.IslandTicketBuyPopup);
    }
}
