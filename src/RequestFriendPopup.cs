/*
 * Runs a two-step friend request popup for the player named in BattleMgr. SettingPopup shows the
 * request message with a close button. The first ClickRequestBtn starts FriendMgr's request
 * coroutine, and DoneMakeFriend swaps in the result message, hides the close button and sets
 * bRequest, so the next click only closes the popup.
 */
using UnityEngine;
using UnityEngine.UI;

public class RequestFriendPopup : MonoBehaviour {

    public Text msg;
    public Text okBtnText;
    public GameObject closeBtn;

    /// <summary>
    /// Stays false until a server reply arrives, and decides whether the OK button sends the
    /// request or closes the popup.
    /// </summary>
    private bool bRequest = false;

    public void SettingPopup()
    {
        bRequest = false;
        SettingMsg();
        okBtnText.text = Translation.GetStr(4382);
        closeBtn.SetActive(true);
    }

    private void SettingMsg()
    {
        msg.text = string.Format(Translation.GetStr(4381), BattleMgr.s_Instance.m_sFriendName);
    }

    public void ClickRequestBtn()
    {
        if (bRequest)
        {
            HidePopup();
            return;
        }

        // With no connection the click does nothing and the popup stays in its request state.
        if (NetworkMgr.IsConnected())
        {
            StartCoroutine(FriendMgr.s_Instance.requestFriendOPR(BattleMgr.s_Instance.m_lfriendId, DoneMakeFriend));
        }
    }

    private void DoneMakeFriend(sbyte retCode)
    {
        string msgStr = string.Empty;

        if (retCode == 0)
        {
            msgStr = Translation.GetStr(391);
        }
        else if (retCode == 125)
        {
            msgStr = Translation.GetStr(296);
        }
        else if (retCode == 1)
        {
            msgStr = Translation.GetStr(309);
        }
        else if (retCode == 3)
        {
            msgStr = Translation.GetStr(311);
        }
        else if (retCode == 5)
        {
            msgStr = Translation.GetStr(313);
        }
        else if (retCode == 6)
        {
            msgStr = Translation.GetStr(314);
        }
        else if (retCode == 8)
        {
            msgStr = Translation.GetStr(315);
        }
        else if (retCode == 9)
        {
            msgStr = Translation.GetStr(316);
        }
        else if (retCode == 12)
        {
            msgStr = Translation.GetStr(318);
        }
        else if (retCode == 102)
        {
            msgStr = Translation.GetStr(307);
        }
        else if (retCode == 103)
        {
            msgStr = Translation.GetStr(308);
        }
        else
        {
            // These three codes open the shared warning popup instead of a message and leave msg
            // empty. Any other unlisted code is logged and shown as ERROR.
            if (retCode == 104)
            {
                EpicTales.s_Instance.warningPopup.Setting(ConnectWarningState_E.DailyInit, "");
            }
            else if (retCode == 100)
            {
                EpicTales.s_Instance.warningPopup.Setting(ConnectWarningState_E.Restart, "");
            }
            else if (retCode == 109)
            {
                EpicTales.s_Instance.warningPopup.Setting(ConnectWarningState_E.KickAll, "");
            }
            else
            {
                DBG.Log(retCode);
                msgStr = "ERROR";
            }
        }

        msg.text = msgStr;
        okBtnText.text = Translation.GetStr(10139);
        closeBtn.SetActive(false);
        bRequest = true;
        

        // The quest update runs after every reply, whatever the return code.
        if (EpicTales.s_Instance.m_iQuestStep < 8)
            EpicTales.s_Instance.QuestUpdate(8, 1);
    }

    public void HidePopup()
    {
        this.gameObject.SetActive(false);
    }
}
