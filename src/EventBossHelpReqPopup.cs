/*
 * Shows the selected event boss's name and disables the help button when the player has no guild
 * (myGuildId not above 0). ClickHelp checks the guild again, sends the boss name as a tagged guild
 * chat message and closes the popup.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Asks the guild for help against the event boss shown in the detail menu; the request goes to
/// the guild chat channel.
/// </summary>
public class EventBossHelpReqPopup : UIPopup
{
    public Text mt_BossName;
    public GameObject mg_NoGuild;
    public ButtonSound helpBtn;

    public override void Show()
    {
        base.Show();

        bool bGuild = EpicTales.s_Instance.myGuildId > 0;
        mg_NoGuild.SetActive(!bGuild);
        helpBtn.interactable = bGuild;
        mt_BossName.text = BossName();
    }

    /// <summary>
    /// Resolves the name the same way the detail menu does, clamping selectBossIdx. It returns an
    /// empty string when the raid, its stages or the event menu are missing.
    /// </summary>
    static string BossName()
    {
        EventBossRaidElement raid = EventBossMenu.GetRaid();
        if (raid == null || raid.stageElement == null || raid.stageElement.Count == 0 || UIManager.s_Instance.m_EventBossMenu == null)
            return string.Empty;
        int idx = Mathf.Clamp(UIManager.s_Instance.m_EventBossMenu.selectBossIdx, 0, raid.stageElement.Count - 1);
        return Translation.GetStr(raid.stageElement[idx].StageNameID);
    }

    public void ClickHelp()
    {
        if (EpicTales.s_Instance.myGuildId <= 0)
            return;

        EpicTales.s_Instance.chatCanvas.SendTagMsg(eChatType.Guild, eNoticeType.GuildNotice, eSummonType.Special, true, 0, 0, BossName());
        HidePopup();
    }

    public void HidePopup()
    {
        UIManager.s_Instance.HidePopup(POPUPNAME_E.EventBossHelpReqPopup);
    }
}
