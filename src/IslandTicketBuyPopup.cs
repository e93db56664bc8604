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
    public int ticketGemCost = 50;

    TICKET_TYPE m_Type;

    public void SettingPopup(TICKET_TYPE type)
    {
        m_Type = type;
        mi_TicketIcon.sprite = type == TICKET_TYPE.BLUE_TICKET ? blueTicketSprite : redTicketSprite;
        mt_HaveCount.text = (type == TICKET_TYPE.BLUE_TICKET ? EpicTales.s_Instance.m_iBlueIslandTicket : EpicTales.s_Instance.m_iRedIslandTicket).ToString();
        mt_Cost.text = ticketGemCost.ToString("n0");
    }

    /// <summary>
    /// The gem check runs here; the client has no ticket purchase operation, so a player who can
    /// pay is told it is not available.
    /// </summary>
    public void ClickBuy()
    {
        if (EpicTales.s_Instance.m_iGem < ticketGemCost)
        {
            HidePopup();
            UIManager.s_Instance.ShowPopup(POPUPNAME_E.TermsNotSatisfyPopup, false);
            UIManager.s_Instance.m_TermsNotSatisfyPopup.SettingPopup(TermsNotSatisfyKind_E.Gem);
            return;
        }

        HidePopup();
        UIManager.s_Instance.ShowPopup(POPUPNAME_E.NoticePopup, false);
        UIManager.s_Instance.m_NoticePopup.Setting(Translation.GetStr(20004));
    }

    public void HidePopup()
    {
        UIManager.s_Instance.HidePopup(POPUPNAME_E.IslandTicketBuyPopup);
    }
}
