using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One mail in full: title, sender, text and attachment. Its button claims the attachment, or
/// deletes the mail once the attachment was taken, through MailMenu.GetMailBtn; MailMenu closes
/// the popup when the server answered.
/// </summary>
public class MailDetailPopup : UIPopup
{
    public Text mt_Title;
    public Text mt_Sender;
    public Text mt_Body;
    public AchievementRewardItem attachItem;
    public LocalizedText mt_BtnText;

    PostSystem.Post m_Post;

    public void SettingPopup(PostSystem.Post post)
    {
        m_Post = post;

        mt_Title.text = post.title;
        mt_Sender.text = post.sName;
        mt_Body.text = post.body;

        bool bAttach = !post.bTakeAttach && post.postAttachList != null && post.postAttachList.Count > 0;
        attachItem.gameObject.SetActive(bAttach);
        if (bAttach)
            attachItem.SettingItem(post.postAttachList[0].vnum, post.postAttachList[0].data0, false);

        // "완료 하기" once claimed (delete), "획득 완료" style claim otherwise.
        mt_BtnText.text = post.bTakeAttach ? Translation.GetStr(6058) : Translation.GetStr(6060);
    }

    public void ClickGet()
    {
        if (m_Post == null)
            return;
        UIManager.s_Instance.m_MailMenu.GetMailBtn(m_Post);
    }

    public void HidePopup()
    {
        UIManager.s_Instance.HidePopup(POPUPNAME_E.MailDetailPopup);
    }
}
