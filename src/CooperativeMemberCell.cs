using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One friend: portrait, level, name, guild and the time since the friend was last on, with a
/// button that removes the friend.
/// </summary>
public class CooperativeMemberCell : MonoBehaviour
{
    public Image charImage;
    public Text levelText;
    public Text nameText;
    public Text guildText;
    public Text connectTimeText;

    FriendSystem.MyFriend myFriend;

    public void OnVisible(CooperativeMemberCellInfo info)
    {
        myFriend = info.myFriend;

        levelText.text = myFriend.level.ToString();
        nameText.text = myFriend.fName;
        guildText.text = string.IsNullOrEmpty(myFriend.GName) ? "-" : myFriend.GName;

        int icon = myFriend.LordIcon > 10000 ? myFriend.LordIcon : 11001;
        charImage.sprite = EpicTales.s_Instance.getHeroIcon(EpicTales.s_Instance.m_protoDataMgr.heroElementDic[icon].heroIcon);

        connectTimeText.text = EpicTales.s_Instance.GetConnectedTime(FriendMgr.s_Instance.GetPassedTime(myFriend.conTime));
    }

    public void ClickDelete()
    {
        if (myFriend != null)
            UIManager.s_Instance.m_CooperativeMenu.cooperativeMemberMenu.SendDelete(myFriend.fId);
    }
}
