using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One row of the mail list (MailMenu's scroller): title, sender and the first attachment. A tap
/// opens the mail in MailDetailPopup, whose button claims the attachment or deletes the mail.
/// </summary>
public class MailCell : MonoBehaviour
{
    public Text titleText;
    public Text senderText;
    public Text attachText;

    PostSystem.Post m_Post;

    public void OnVisible(PostSystem.Post post)
    {
        m_Post = post;

        titleText.text = post.title;
        senderText.text = post.sName;

        bool bAttach = !post.bTakeAttach && post.postAttachList != null && post.postAttachList.Count > 0;
        attachText.gameObject.SetActive(bAttach);
        if (bAttach)
            attachText.text = string.Format("{0} x{1}", TYPE_COMMON.FindType(post.postAttachList[0].vnum), post.postAttachList[0].data0.ToString("n0"));
    }

    public void ClickCell()
    {
        if (m_Post == null)
            return;
        UIManager.s_Instance.ShowPopup(POPUPNAME_E.MailDetailPopup);
        UIManager.s_Instance.m_MailDetailPopup.SettingPopup(m_Post);
    }
}
