/*
 * Fills one row of a chat list from a ChatTextCellInfo and reacts to taps on the sender's name.
 * OnVisible picks the message color by chat type and then builds one of two layouts. When
 * NetworkMgr.isJpMode is set, it builds a bubble with an icon, local time and optional stamp, with
 * separate own-message and other-sender sides. Otherwise it builds a single "nickname :" line
 * whose message width comes from GetCalcedWidth. OnClickID uses the stored info to look the sender
 * up on the game server through CoSearchFriend, then opens the chat canvas's focus popup.
 */
using System;
using System.Collections;
using Locus.NetMessage;
using UnityEngine;
using UnityEngine.UI;

public class ChatTextCell : MonoBehaviour
{
    /// <summary>
    /// Backing field for ChatType only; OnVisible reads info.chatType instead, so setting ChatType
    /// does not change how a row is drawn.
    /// </summary>
    private eChatType chatType;
    /// <summary>
    /// Puts the date on one line and the 24-hour time with seconds below it.
    /// </summary>
    private const string DefaultDateTimeFormat = "yyyy-MM-dd\nHH:mm:ss";
    public ChatTextCellInfo info;
    /// <summary>
    /// Layout for messages from other senders; mineObj holds the mirrored layout for the local
    /// player's own messages, and in bubble mode exactly one of the two is active.
    /// </summary>
    public GameObject otherObj;
    public Text nickNameText;
    public Text msgText;
    public Text timeText;
    public Image charImg;
    public Image stamp;
    public Image msgObj;
    public GameObject mineObj;
    public Text nickNameMineText;
    public Text msgMineText;
    public Text timeMineText;
    public Image charMineImg;
    public Image stampMine;
    public Image msgMineObj;
    /// <summary>
    /// Filled in Start, or on first use by the private GetCalcedWidth; stays null when the nickname
    /// text has no ContentSizeFitter.
    /// </summary>
    [HideInInspector]
    public ContentSizeFitter nicknameFitter = null;

    public eChatType ChatType
    {
        get { return chatType; }
        set { chatType = value; }
    }

    /// <summary>
    /// When nickNameText is not assigned this only logs, and the width code later falls back to
    /// fixed widths.
    /// </summary>
    private void Start()
    {
        if (nickNameText != null)
        {
            nicknameFitter = nickNameText.transform.GetComponent<ContentSizeFitter>();
        }
        else
        {
            DBG.Log("Not found nickname Text");
        }
    }
    /// <summary>
    /// Stores the info so OnClickID can use it later. Chat types not in the switch keep the text's
    /// current color. In the other-sender bubble branch the text is set to black afterwards, so the
    /// switch's result does not show there.
    /// </summary>
    public void OnVisible(ChatTextCellInfo _info)
    {
        info = _info;
        if (info.isSystem)
        {
            msgText.color = new Color(0.9f, 0.65f, 0f, 1f);
        }
        else
        {
            switch (info.chatType)
            {
                case eChatType.Normal:
                    // A Normal message whose userId is -2 gets pure red instead of white.
                    if(_info.userId == -2) //System
                    {
                        msgText.color = new Color(1, 0f, 0f, 1f);
                    }
                    else //Normal
                    {
                        msgText.color = new Color(1, 1f, 1f, 1f);
                    }
                    break;
                case eChatType.Guild:
                    msgText.color = new Color(1, 0.529f, 0.3f, 1f);
                    break;

                case eChatType.NormalTagged:
                    msgText.color = new Color(1, 1f, 1f, 1f);
                    break;

                case eChatType.GuildTagged:
                    msgText.color = new Color(1, 0.529f, 0.3f, 1f);
                    break;

                case eChatType.GM:
                    msgText.color = new Color(1, 0.98f, 0.51f, 1f);
                    break;

                case eChatType.Maintenance:
                    msgText.color = new Color(1, 0.98f, 0.51f, 1f);
                    break;
            }
        }

        float nicknameWidth;
        float contentWidth;
        if (NetworkMgr.isJpMode)
        {
            // A row counts as the player's own when its userId equals the local player's m_Id.
            if (info.userId == EpicTales.s_Instance.m_Id)
            {
                otherObj.SetActive(false);
                mineObj.SetActive(true);
                nickNameMineText.text = info.nickName;
                // Shifts info.time by the device's current offset from UTC: at UTC+9 the offset is
                // 32400 seconds, so 03:00 becomes 12:00.
                System.DateTime dt = info.time.AddSeconds((DateTime.Now - DateTime.UtcNow).TotalSeconds);
                timeMineText.text = dt.ToString(DefaultDateTimeFormat);
                // charIcon must parse as a decimal integer that is a key of heroElementDic;
                // otherwise int.Parse or the dictionary lookup throws and the rest of the row is
                // left unfilled.
                charMineImg.sprite = EpicTales.s_Instance.getHeroIcon(EpicTales.s_Instance.m_protoDataMgr.heroElementDic[int.Parse(info.charIcon)].heroIcon);
                msgMineObj.sprite = EpicTales.s_Instance.chatCanvas.bubbleWhite;
                // Without a stamp the bubble shows and the name and time sit at x -215. With a
                // stamp the bubble hides, the sprite loads from Texture/StampIcon/ plus the stamp
                // name, and the name and time move to x 145. Other senders use the mirrored values
                // 215 and -145.
                if (string.IsNullOrEmpty(info.stamp))
                {
                    stampMine.gameObject.SetActive(false);
                    msgMineObj.gameObject.SetActive(true);
                    nickNameMineText.gameObject.transform.localPosition = new Vector3(-215, nickNameMineText.gameObject.transform.localPosition.y, nickNameMineText.gameObject.transform.localPosition.z);
                    timeMineText.gameObject.transform.localPosition = new Vector3(-215, timeMineText.gameObject.transform.localPosition.y, timeMineText.gameObject.transform.localPosition.z);
                }
                else
                {
                    stampMine.gameObject.SetActive(true);
                    msgMineObj.gameObject.SetActive(false);
                    nickNameMineText.gameObject.transform.localPosition = new Vector3(145, nickNameMineText.gameObject.transform.localPosition.y, nickNameMineText.gameObject.transform.localPosition.z);
                    timeMineText.gameObject.transform.localPosition = new Vector3(145, timeMineText.gameObject.transform.localPosition.y, timeMineText.gameObject.transform.localPosition.z);
                    stampMine.sprite = BundleResources.Load<Sprite>("Texture/StampIcon/" + info.stamp);
                }


                // Tagged, GM and Maintenance text is shown as sent; every other type, Normal and
                // Guild included, passes through the slang filter first.
                if (info.chatType == eChatType.NormalTagged || info.chatType == eChatType.GuildTagged || info.chatType == eChatType.GM || info.chatType == eChatType.Maintenance)
                {
                    msgMineText.text = info.msg;
                }
                else
                {
                    string filter = EpicTales.s_Instance.slang.filter(info.msg);
                    msgMineText.text = filter;
                }
            }
            else
            {
                otherObj.SetActive(true);
                mineObj.SetActive(false);
                // Any userId of zero or below gets a fixed translated name, a fixed hero icon
                // entry and the bubbleYellow sprite, and never shows a stamp.
                if (info.userId <= 0)//system, GM, Maintenance
                {
                    nickNameText.text = Translation.GetStr(10156);
                    charImg.sprite = EpicTales.s_Instance.getHeroIcon(EpicTales.s_Instance.m_protoDataMgr.heroElementDic[15031].heroIcon);
                    msgObj.sprite = EpicTales.s_Instance.chatCanvas.bubbleYellow;
                    msgObj.gameObject.SetActive(true);
                    stamp.gameObject.SetActive(false);
                    nickNameText.gameObject.transform.localPosition = new Vector3(215, nickNameText.gameObject.transform.localPosition.y, nickNameText.gameObject.transform.localPosition.z);
                    timeText.gameObject.transform.localPosition = new Vector3(215, timeText.gameObject.transform.localPosition.y, timeText.gameObject.transform.localPosition.z);
                }
                else
                {
                    nickNameText.text = info.nickName;
                    charImg.sprite = EpicTales.s_Instance.getHeroIcon(EpicTales.s_Instance.m_protoDataMgr.heroElementDic[int.Parse(info.charIcon)].heroIcon);
                    msgObj.sprite = EpicTales.s_Instance.chatCanvas.bubbleWhite;
                    if (string.IsNullOrEmpty(info.stamp))
                    {
                        stamp.gameObject.SetActive(false);
                        msgObj.gameObject.SetActive(true);
                        nickNameText.gameObject.transform.localPosition = new Vector3(215, nickNameText.gameObject.transform.localPosition.y, nickNameText.gameObject.transform.localPosition.z);
                        timeText.gameObject.transform.localPosition = new Vector3(215, timeText.gameObject.transform.localPosition.y, timeText.gameObject.transform.localPosition.z);
                    }
                    else
                    {
                        stamp.gameObject.SetActive(true);
                        msgObj.gameObject.SetActive(false);
                        nickNameText.gameObject.transform.localPosition = new Vector3(-145, nickNameText.gameObject.transform.localPosition.y, nickNameText.gameObject.transform.localPosition.z);
                        timeText.gameObject.transform.localPosition = new Vector3(-145, timeText.gameObject.transform.localPosition.y, timeText.gameObject.transform.localPosition.z);
                        stamp.sprite = BundleResources.Load<Sprite>("Texture/StampIcon/" + info.stamp);
                    }
                }
                System.DateTime dt = info.time.AddSeconds((DateTime.Now - DateTime.UtcNow).TotalSeconds);
                timeText.text = dt.ToString(DefaultDateTimeFormat);
                // Overrides any color chosen above, so text from other senders in this mode is
                // always black.
                msgText.color = new Color(0, 0, 0, 1f);

                if (info.chatType == eChatType.NormalTagged || info.chatType == eChatType.GuildTagged || info.chatType == eChatType.GM || info.chatType == eChatType.Maintenance)
                {
                    msgText.text = info.msg;
                }
                else
                {
                    string filter = EpicTales.s_Instance.slang.filter(info.msg);
                    msgText.text = filter;
                }
            }
        }
        else
        {
            // The nickname is written before measuring so the ContentSizeFitter sizes this text;
            // GetCalcedWidth clears it again for system rows.
            nickNameText.text = info.nickName+" :";
            nickNameText.gameObject.SetActive(true);

            GetCalcedWidth(info, out nicknameWidth, out contentWidth );
            if (info.chatType == eChatType.NormalTagged || info.chatType == eChatType.GuildTagged || info.chatType == eChatType.GM || info.chatType == eChatType.Maintenance)
            {
                msgText.text = info.msg;
            }
            else
            {
                string filter = EpicTales.s_Instance.slang.filter(info.msg);
                msgText.text = filter;
            }
            if (!NetworkMgr.isJpMode)
                msgText.rectTransform.sizeDelta = new Vector2(contentWidth, msgText.rectTransform.sizeDelta.y);
        }
    }

    /// <summary>
    /// Only swaps in the info and its raw message. Colors, layout and nickname from any earlier
    /// OnVisible call stay untouched, and the slang filter is skipped.
    /// </summary>
    public void OnNotiTextVisible(ChatTextCellInfo _info)
    {
        info = _info;
        msgText.text = _info.msg;
    }

    /// <summary>
    /// Does nothing for rows created with isShow false, for the player's own rows, or while
    /// NetworkMgr reports no connection. The lookup goes by nickname, not by userId.
    /// </summary>
    public void OnClickID()
    {
        if (info.isShow == false)
            return;
        if (info.userId == EpicTales.s_Instance.m_Id)
            return;
        DBG.Log("Current ID is: " + info.userId);

        if (NetworkMgr.IsConnected())
        {
            StartCoroutine(CoSearchFriend(info.nickName));
        }
    }

    /// <summary>
    /// Sends the name in an encrypted sendSearchFriendInfoOPR request and waits behind a loading
    /// bar. FriendErrorCheck judges the return code; on success the returned id, name, GName, lord
    /// icon and level open the focus popup, otherwise the code is only logged.
    /// </summary>
    public IEnumerator CoSearchFriend(string playerName)
    {
        var result = NetworkMgr.GameServer.SendOPREncrypted<FriendSystem.ReqFriend>("sendSearchFriendInfoOPR", playerName);
        yield return result.WaitUntilDoneWithLoadingBar();
        if(EpicTales.s_Instance.FriendErrorCheck(result.ReturnCode))
        {
            FriendSystem.ReqFriend tRes = result.Result;
            EpicTales.s_Instance.chatCanvas.ToggleOnFocusPopup(true, tRes.fId, tRes.fName, tRes.GName,
                                                                tRes.LordIcon, tRes.level);
        }
        else
        {
            DBG.Log(result.ReturnCode);
        }
    }

    /// <summary>
    /// System rows and rows without a nickname get nicknameWidth 0 and the full content width of
    /// 1350. Other rows are measured from the nickname text on screen.
    /// </summary>
    public void GetCalcedWidth(ChatTextCellInfo info, out float nicknameWidth, out float contentWidth)
    {
        if (!info.isSystem && !string.IsNullOrEmpty(info.nickName))
        {
            GetCalcedWidth(info.nickName, out nicknameWidth, out contentWidth);
        }
        else
        {
            nickNameText.text = string.Empty;
            nicknameWidth = 0;
            contentWidth = 1350;
        }
    }

    /// <summary>
    /// Forces the fitter to lay out the nickname now, reads its width and adds 5, then keeps
    /// another 5 as a gap: a 120-wide name gives 125 and 1350 - 130 = 1220. Without nickNameText it
    /// returns 0 and 1350; without a fitter it reads the width as it stands.
    /// </summary>
    void GetCalcedWidth(string nickName, out float nicknameWidth, out float contentWidth)
    {
        if (!string.IsNullOrEmpty(nickName))
        {
            if (nicknameFitter == null)
            {
                if (nickNameText == null)
                {
                    nicknameWidth = 0;
                    contentWidth = 1350;
                    return;
                }
                nicknameFitter = nickNameText.GetComponent<ContentSizeFitter>();
            }
            if (nicknameFitter != null)
            {
                nicknameFitter.SetLayoutHorizontal();
            }
            nicknameWidth = nickNameText.rectTransform.sizeDelta.x + 5;
            contentWidth = 1350 - (nicknameWidth + 5);
        }
        else
        {
            nickNameText.text = string.Empty;
            nicknameWidth = 0;
            contentWidth = 1350;
        }
    }

}
