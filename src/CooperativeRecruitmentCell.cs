/*
 * Fills one scrolled row of a friend-request or recommendation list from a
 * CooperativeRecruitmentCellInfo and turns its button clicks into calls on the cooperative menu's
 * RecruitmentMenu, passing the stored reqFriend.fId. OnVisible must run before any click handler,
 * since every handler reads the reqFriend it sets. The bRecomCell flag picks the buttons:
 * recommended rows show only add-friend, plus the test button inside the editor, while received
 * requests show accept and delete.
 */
using UnityEngine;
using UnityEngine.UI;
using FriendSystem;

public class CooperativeRecruitmentCell : MonoBehaviour
{
    /// <summary>
    /// Set by OnVisible and read by every click handler; hidden from the Inspector because it comes
    /// from the row data, not the scene.
    /// </summary>
    [HideInInspector] public FriendSystem.ReqFriend reqFriend;
    
    public Image charImage;
    public LocalizedText levelText;
    public LocalizedText nameText;
    public LocalizedText connectTimeText;
    public ButtonSound deleteBtn;
    public ButtonSound acceptBtn;
    public ButtonSound addFriendBtn;
    public GameObject testBtn;

    public void OnVisible(CooperativeRecruitmentCellInfo info)
    {
        reqFriend = info.reqFriend;
        levelText.text = reqFriend.level.ToString();
        nameText.text = reqFriend.fName;

        // Icon ids of 10000 or less are replaced with 11001 before the heroElementDic lookup
        // below, so such an entry is drawn with that hero's icon.
        if(reqFriend.LordIcon <= 10000)
            reqFriend.LordIcon = 11001;

		// The dictionary indexer throws KeyNotFoundException when the icon id has no entry.
		charImage.sprite = EpicTales.s_Instance.getHeroIcon(EpicTales.s_Instance.m_protoDataMgr.heroElementDic[reqFriend.LordIcon].heroIcon);

        if(info.bRecomCell)
        {
            deleteBtn.gameObject.SetActive(false);
            acceptBtn.gameObject.SetActive(false);
            addFriendBtn.gameObject.SetActive(true);
            testBtn.SetActive(UnityEngine.Application.isEditor);
        }
        else
        {
            addFriendBtn.gameObject.SetActive(false);
            deleteBtn.gameObject.SetActive(true);
            acceptBtn.gameObject.SetActive(true);
            testBtn.SetActive(false);
        }

        //connectedTime
        SetConnectedTime();
    }

    // 수락
    public void ClickAccept()
    {
        UIManager.s_Instance.m_CooperativeMenu.recruitmentMenu.SendAccept(reqFriend.fId);
    }
    // 거절
    public void ClickReject()
    {
        UIManager.s_Instance.m_CooperativeMenu.recruitmentMenu.SendReject(reqFriend.fId);
    }
    // 요청
    public void ClickRequest()
    {
        UIManager.s_Instance.m_CooperativeMenu.recruitmentMenu.SendRequest(reqFriend.fId);
    }
    //Test
    public void ClickTest()
    {
        UIManager.s_Instance.m_CooperativeMenu.recruitmentMenu.SendTestRequest(reqFriend.fId);
    }

    private void SetConnectedTime()
    {
        // FriendMgr turns conTime into elapsed time, and EpicTales formats that elapsed time as
        // the label text.
        connectTimeText.text = EpicTales.s_Instance.GetConnectedTime(FriendMgr.s_Instance.GetPassedTime(reqFriend.conTime));
    }
}
