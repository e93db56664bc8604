/*
 * Shows one incoming chat message as a short-lived popup while the chat window is closed. Start
 * clones textObj under maskBg, caches its ChatTextCell and hides itself. SetInlineMsg drops
 * messages that should not appear, then shows the popup and starts a countdown. Update lowers that
 * countdown in real time and hides the popup when it runs out, or at once when the chat window
 * opens or the battle has finished.
 */
using UnityEngine;
using UnityEngine.UI;

public class ChatInline : MonoBehaviour {
    public GameObject maskBg;
    public GameObject textObj;
    ChatTextCell textCell;

    /// <summary>
    /// Real-time stamp of the previous tick, so the countdown uses TimeManager.realtimeSinceStartup
    /// differences and not frame-scaled time.
    /// </summary>
    float lastRealTime;
    /// <summary>
    /// Seconds the popup has left; zero or below means no countdown is running.
    /// </summary>
    float m_fActTime = 0f;
    float m_Time = 5f;

    void Start () {
        GameObject bg;
        bg = (GameObject)Instantiate(textObj);
        bg.transform.SetParent(maskBg.transform);
        bg.transform.localPosition = new Vector3(410f, 0, 0);
        bg.transform.localScale = Vector3.one;
        textCell = bg.GetComponent<ChatTextCell>();
        if (textCell.nickNameText != null)
            textCell.nicknameFitter = textCell.nickNameText.GetComponent<ContentSizeFitter>();
        this.gameObject.SetActive(false);
    }

	void Update () {
        if(EpicTales.s_Instance.onShowChatwindow)
        {
            m_fActTime = 0f;
            this.gameObject.SetActive(false);
            return;
        }
        if(BattleMgr.s_Instance != null)
        {
            if(BattleMgr.s_Instance.IsFinish())
            {
                m_fActTime = 0f;
                this.gameObject.SetActive(false);
                return;
            }
        }
        if(m_fActTime > 0)
        {
            // Example: with 5 seconds left and 0.5 real seconds since the last tick, 4.5 remain;
            // after about ten such ticks it reaches zero and the popup hides.
            m_fActTime -= (TimeManager.realtimeSinceStartup - lastRealTime);
            lastRealTime = TimeManager.realtimeSinceStartup;
            if (m_fActTime <= 0)
            {
                this.gameObject.SetActive(false);
            }
        }
    }

    public void SetInlineMsg(ChatConnObj.ChatMsg msg)
    {
        // The player's own messages never show inline.
        if (EpicTales.s_Instance.onShowChatwindow || msg.userId == EpicTales.s_Instance.m_Id)
            return;
        if (BattleMgr.s_Instance != null)
        {
            if (BattleMgr.s_Instance.IsFinish())
                return;
        }
        // Only messages with a non-negative userId go through the filters, which copy the chat
        // canvas's normal and guild toggles.
        if (msg.userId >= 0L)
        {
            if (EpicTales.s_Instance.chatCanvas.showOnNormalChat == false && (byte)msg.chatType == 0)
            {
                return;   // 채팅 버블에 있는 채팅 타입별, 노말채팅(3)이 0에 매칭되있다.
            }
            if (EpicTales.s_Instance.chatCanvas.showOnGuildChat == false && msg.chatType == eChatType.Guild)
            {
                return;
            }
            if (EpicTales.s_Instance.chatCanvas.showOnNormalChat == false && msg.chatType == eChatType.NormalTagged)
            {
                return;   // 채팅 버블에 있는 채팅 타입별, 노말채팅(4)이 0에 매칭되있다.
            }
            if (EpicTales.s_Instance.chatCanvas.showOnGuildChat == false && msg.chatType == eChatType.GuildTagged)
            {
                return;   // 채팅 버블에 있는 채팅 타입별, 노말채팅(6)이 0에 매칭되있다.
            }
        }
        // Each accepted message restarts the full 5-second countdown, so a newer message extends
        // the display.
        m_fActTime = m_Time;
        lastRealTime = TimeManager.realtimeSinceStartup;
        this.gameObject.SetActive(true);
   
        ChatTextCellInfo textInfo = new ChatTextCellInfo(msg, false);
        textCell.OnVisible(textInfo);
    }
}
