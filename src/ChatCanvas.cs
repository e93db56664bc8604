using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class ChatCanvas : MonoBehaviour
{
    public List<ChatTextCell> notiTextList = new List<ChatTextCell>();
    public GameObject chatContent;
    public Camera uiRenderCamera;
    [HideInInspector]
    public ChatMgr chatMgr;
    [HideInInspector]
    public ChatConnObj chatConn;

    public ChatInline inlineChat;

    public int chatMaxSize = 100;

    public InputField bodyInputField;    // 채팅 내용 입력 필드
    public InputField channelInputField; // 채팅방 채널 입력 필드
    public InputField channelChanger;

    public Text[] ChannelLabel; // 채팅방 채널
    bool onShowChatwindow = false;
    bool onShowChatStamp = false;
    public ChatTextCell textCell;
    public GameObject background;

    public ReuseableScroller textScroller;

    public Image normalTabBtn;
    public Image guildTabBtn;

    public GameObject focusUserPopup;
    public GameObject focusUserPopupBg;
    public LocalizedText focusUserNickname;
    public LocalizedText focusUserGuildName;
    public Image focusUserPortrait;
    public Text focusUserLevel;

    public bool showOnNormalChat = true;
    public bool showOnGuildChat = false;

    public Image NormalChatCheck;
    public Image GuildChatCheck;

    public Sprite disableTab;
    public Sprite enableTab;

    public Sprite bubbleWhite;
    public Sprite bubbleYellow;

    public Text guildName;  // 채팅창_길드명

    public List<ChatStampTab> chatStampTabList = new List<ChatStampTab>();    // 채팅창_이모티콘창_탭 리스트
    public GameObject stampPopup;   // 채팅창_이모티콘창
    public GameObject chatStampBg;  // 채팅창_이모티콘 선택 배경
    public List<GameObject> chatStamp1List = new List<GameObject>();    // 채팅창_이모티콘1 리스트
    public List<GameObject> chatStamp2List = new List<GameObject>();    // 채팅창_이모티콘2 리스트
    public List<GameObject> chatStamp3List = new List<GameObject>();    // 채팅창_이모티콘3 리스트
    int selectStampIdx = 0; // 선택된 이모티콘의 번호
    TouchScreenKeyboard onShowKeyboard;

    long focusedId;

    void Start()
    {
        chatContent.SetActive(false);
        background.SetActive(false);
        if (stampPopup != null)
        {
            SetStampTab(0);
            stampPopup.SetActive(false);
            chatStampBg.SetActive(false);
        }

        if (normalTabBtn != null)
            normalTabBtn.sprite = enableTab;
        if (guildTabBtn != null)
            guildTabBtn.sprite = disableTab;
        if (EpicTales.s_Instance.myGuildId > 0)
        {
            showOnGuildChat = true;
            if (GuildChatCheck != null)
                GuildChatCheck.gameObject.SetActive(showOnGuildChat);
        }

        if (RootSingleTone.s_Instance != null)
        {
            this.chatConn = RootSingleTone.s_Instance.GetChatConnObj();
            chatConn.OnInjectChatMgr(this);

            if (GoodsCanvas.s_Instance != null)
                GoodsCanvas.s_Instance.SettingChatCnt(chatConn.totalChatCnt);
        }
        else
        {
            GameObject data_find = GameObject.Find("chatConn");
            if (data_find != null)
            {
                chatConn = data_find.GetComponent<ChatConnObj>();
                return;
            }
            GameObject chatRoom = new GameObject("chatConn");
            ChatConnObj chatPo = chatRoom.AddComponent<ChatConnObj>();
            chatPo.DummyChatMgrConn(this);
            chatConn = chatRoom.GetComponent<ChatConnObj>();
            chatConn.chatMaxSize = chatMaxSize;
        }
    }

    public void RefreshRoomMsg()
    {
        this.textScroller.Clear();
        Vector3 scale = Vector3.one;
        scale.x = uiRenderCamera.pixelWidth / 1366f;

        for (int i = 0; i < chatConn.ChatTextCount; i++)
        {
            ChatConnObj.ChatMsg msg = chatConn.GetMsgElement(i);
            // 시스템 메세지는?
            if (msg.userId >= 0L)
            {
                if (showOnNormalChat == false && (byte)msg.chatType == 0)
                {
                    continue;   // 채팅 버블에 있는 채팅 타입별, 노말채팅(3)이 0에 매칭되있다.
                }
                if (showOnGuildChat == false && msg.chatType == eChatType.Guild)
                {
                    continue;
                }
                if (showOnNormalChat == false && msg.chatType == eChatType.NormalTagged)
                {
                    continue;   // 채팅 버블에 있는 채팅 타입별, 노말채팅(4)이 0에 매칭되있다.
                }
                if (showOnGuildChat == false && msg.chatType == eChatType.GuildTagged)
                {
                    continue;   // 채팅 버블에 있는 채팅 타입별, 노말채팅(6)이 0에 매칭되있다.
                }
            }
            ChatTextCellInfo textInfo = new ChatTextCellInfo(msg, true); 
            float width;
            float height = 0;
            textCell.GetCalcedWidth(textInfo, out width, out height);
            textInfo.nicknameWidth = width;
            textInfo.contentWidth = height;
            this.textScroller.Add(textInfo);
            msg.subStringIndex = 0;
        }
        this.textScroller.FocusIndex(textScroller.Count);
    }

    // 시스템 메세지
    public void OnSystemMessage(string msg, eChatType type)
    {
        for (int i = 0; i < notiTextList.Count; i++)
        {
            notiTextList[i].gameObject.SetActive(false);
        }
        notiTextList[0].gameObject.SetActive(true);
        ChatTextCellInfo textInfo = new ChatTextCellInfo(msg, type);
        notiTextList[0].OnNotiTextVisible(textInfo);
    }

    public int ChatChannel
    {
        set
        {
            for (int i = 0; i < ChannelLabel.Length; i++)
            {
                ChannelLabel[i].text = string.Format(Translation.GetStr(2026), value);
            }
            if (channelInputField != null)
            {
                channelInputField.text = value.ToString();
            }
        }
    }

    public void SendTestText()
    {
        if (ChatMgr.ChatServer == null)
        {
            if (bodyInputField != null)
            {
                bodyInputField.text = string.Empty;
            }
            return;
        }

        string messageToSend = string.Empty;
        if (bodyInputField != null && bodyInputField.text.Length > 0)
        {
            messageToSend = EpicTales.s_Instance.m_playerName + ":" + EpicTales.s_Instance.m_iLordIcon + "::" + bodyInputField.text;
            bodyInputField.text = string.Empty;
        }
        else
        {
            // do nothing
            return;
        }

        if (!chatConn.RequestSendMessage)
        {
            bodyInputField.text = string.Empty;
            DBG.Log("Hey you can't more chat");
            RefreshRoomMsg();
            return;
        }

        if (!chatConn.PublishMessage(messageToSend))
        {
            DBG.LogWarning("message sends fail");
        }
        bodyInputField.text = string.Empty;
    }
    
    // 이모티컨_전송버튼
    public void SendStampText(int stampIdx)
    {
        if (chatStampBg != null && this.selectStampIdx != stampIdx)
        {
            for (int i = 0; i < chatStamp1List.Count; i++)
            {
                chatStamp1List[i].transform.localScale = Vector3.one;
            }
            for (int i = 0; i < chatStamp2List.Count; i++)
            {
                chatStamp2List[i].transform.localScale = Vector3.one;
            }
            for (int i = 0; i < chatStamp3List.Count; i++)
            {
                chatStamp3List[i].transform.localScale = Vector3.one;
            }
            if (stampIdx > 200)
                chatStamp3List[stampIdx - 201].transform.localScale = Vector3.one * 1.2f;
            else if (stampIdx > 100)
                chatStamp2List[stampIdx - 101].transform.localScale = Vector3.one * 1.2f;
            else
                chatStamp1List[stampIdx - 1].transform.localScale = Vector3.one * 1.2f;

            chatStampBg.SetActive(true);
            this.selectStampIdx = stampIdx;
        }
        else
        {
            string sStamp;
            if (stampIdx > 200)
                sStamp = "Stamp3_" + (stampIdx - 200);
            else if (stampIdx > 100)
                sStamp = "Stamp2_" + (stampIdx - 100);
            else
                sStamp = "Stamp1_" + stampIdx;
            string messageToSend = EpicTales.s_Instance.m_playerName + ":" + EpicTales.s_Instance.m_iLordIcon + ":" + sStamp + ":" + bodyInputField.text;

            if (!chatConn.RequestSendMessage)
            {
                bodyInputField.text = string.Empty;
                DBG.Log("Hey you can't more chat");
                RefreshRoomMsg();
                return;
            }

            if (!chatConn.PublishMessage(messageToSend))
            {
                DBG.LogWarning("message sends fail");
            }
            bodyInputField.text = string.Empty;

            SelectStampClear();
            onShowChatStamp = false;
            stampPopup.SetActive(onShowChatStamp);
        }
    }

    // 이모티콘 선택초기화
    public void SelectStampClear()
    {
        for (int i = 0; i < chatStamp1List.Count; i++)
        {
            chatStamp1List[i].transform.localScale = Vector3.one;
        }
        for (int i = 0; i < chatStamp2List.Count; i++)
        {
            chatStamp2List[i].transform.localScale = Vector3.one;
        }
        for (int i = 0; i < chatStamp3List.Count; i++)
        {
            chatStamp3List[i].transform.localScale = Vector3.one;
        }
        this.selectStampIdx = 0;
        chatStampBg.SetActive(false);
    }

    public void SendTagMsg(eChatType chatType, eNoticeType noticeType, eSummonType summonType, bool bHero, int iGrade, int iItemId, string descText = "")
    {
    }

    public void SetGuildCheck()
    {
        showOnGuildChat = true;
        if (GuildChatCheck != null)
            GuildChatCheck.gameObject.SetActive(showOnGuildChat);
    }

    public void ClickFilterNormalChat()
    {
        showOnNormalChat = !showOnNormalChat;
        if (NormalChatCheck != null)
            NormalChatCheck.gameObject.SetActive(showOnNormalChat);
        RefreshRoomMsg();
    }
    public void ClickFilterGuildChat()
    {
        if (EpicTales.s_Instance.myGuildId <= 0)
        {
            UIManager.s_Instance.ShowPopup(POPUPNAME_E.NoticePopup);
            UIManager.s_Instance.m_NoticePopup.Setting(Translation.GetStr(390));
            return;
        }
        showOnGuildChat = !showOnGuildChat;
        if (GuildChatCheck != null)
            GuildChatCheck.gameObject.SetActive(showOnGuildChat);
        RefreshRoomMsg();
    }

    public void ShowChangeChanel()
    {
        if (TouchScreenKeyboard.isSupported)
        {
            onShowKeyboard = TouchScreenKeyboard.Open(chatConn.CurrentChannel.ToString(), TouchScreenKeyboardType.NumberPad);
        }
        else
        {
            channelChanger.gameObject.SetActive(true);
        }
    }

    public void StampShow()
    {
        if (onShowChatStamp == true)
            onShowChatStamp = false;
        else
            onShowChatStamp = true;
        stampPopup.SetActive(onShowChatStamp);
    }

    public void SetStampTab(int idx)
    {
        for (int i = 0; i < chatStampTabList.Count; i++)
        {
            if (i == idx)
                chatStampTabList[i].SetStamp(true);
            else
                chatStampTabList[i].SetStamp(false);
        }
    }

    public void InputChangeChannel()
    {
        if (channelInputField != null && ChatMgr.ChatServer != null)
        {
            ChangeChanel(channelInputField.text);
            channelChanger.gameObject.SetActive(false);
        }
    }

    private void ChangeChanel(string changeChanel)
    {
        if (changeChanel != null & ChatMgr.ChatServer != null)
        {
            if (changeChanel.Equals(string.Empty))
            {
                changeChanel = chatConn.CurrentChannel.ToString();
            }
            int targetChannel = 1;
            if (int.TryParse(changeChanel, out targetChannel))
            {
                chatConn.TryChangeNormalChannel(targetChannel);
            }
        }
    }

    public void ShowChatWindow()
    {
        chatConn.RefreshGuildInfo();

        if (NetworkMgr.isJpMode)
        {
            if (EpicTales.s_Instance.myGuildId <= 0)
            {
                if (UIManager.s_Instance != null)
                {
#if UNITY_ANDROID
                    UIManager.s_Instance.ShowPopup(POPUPNAME_E.NoticePopup);
                    UIManager.s_Instance.m_NoticePopup.Setting(Translation.GetStr(390));
#else
                UIManager.s_Instance.ShowPopup(POPUPNAME_E.NoticePopup_ios);
                UIManager.s_Instance.m_NoticePopup_ios.Setting(Translation.GetStr(390));
#endif
                }
                return;
            }
            guildName.text = EpicTales.s_Instance.myGuildName;
        }
        else
        {
            if (EpicTales.s_Instance.myGuildId <= 0)
            {
                SwitchContext("normal");
                if (guildTabBtn != null)
                    guildTabBtn.sprite = disableTab;
                showOnGuildChat = false;
                if (GuildChatCheck != null)
                    GuildChatCheck.gameObject.SetActive(showOnGuildChat);
            }
        }
        EpicTales.s_Instance.onShowChatwindow = !onShowChatwindow;
        if (focusUserPopup != null)
            focusUserPopup.SetActive(false);

        if (onShowChatwindow)
        {
            if (chatContent != null)
            {
                this.textScroller.Clear();
                this.textScroller.RefreshAll();
                onShowChatwindow = false;
                chatContent.SetActive(false);
            }
            if (background != null)
            {
                background.SetActive(false);
            }
            if (stampPopup != null)
            {
                onShowChatStamp = false;
                stampPopup.SetActive(onShowChatStamp);
            }
        }
        else
        {
            if (chatContent != null)
            {
                onShowChatwindow = true;
                chatContent.SetActive(true);
            }
            if (background != null)
            {
                background.SetActive(true);
            }
            if (stampPopup != null)
            {
                onShowChatStamp = false;
                stampPopup.SetActive(onShowChatStamp);
            }

            chatConn.totalChatCnt = 0;
            if (GoodsCanvas.s_Instance != null)
                GoodsCanvas.s_Instance.SettingChatCnt(chatConn.totalChatCnt);
            RefreshRoomMsg();
        }
        if (ChannelLabel != null)
        {
            this.ChatChannel = this.chatConn.CurrentChannel;
        }
    }

    public void SwitchContext(string context)
    {
        if (context.Equals("guild"))
        {
            chatConn.RefreshGuildInfo();
            if (EpicTales.s_Instance.myGuildId <= 0)
            {
#if UNITY_ANDROID
                UIManager.s_Instance.ShowPopup(POPUPNAME_E.NoticePopup);
                UIManager.s_Instance.m_NoticePopup.Setting(Translation.GetStr(390));
#else
                UIManager.s_Instance.ShowPopup(POPUPNAME_E.NoticePopup_ios);
                UIManager.s_Instance.m_NoticePopup_ios.Setting(Translation.GetStr(390));
#endif
                return;
            }

            if (normalTabBtn != null)
                normalTabBtn.sprite = disableTab;
            if (guildTabBtn != null)
                guildTabBtn.sprite = enableTab;
        }
        else
        {
            if (normalTabBtn != null)
                normalTabBtn.sprite = enableTab;
            if (guildTabBtn != null)
                guildTabBtn.sprite = disableTab;
        }
        chatConn.switchContext(context);
    }

    public void ToggleOnFocusPopup(bool onActive, long userId, string nickName, string guildName, int heroIcon, int level)
    {
        if(onActive)
        {
            if (focusUserPopup != null)
                focusUserPopup.SetActive(true);
            if (focusUserPopup != null)
                focusUserPopupBg.SetActive(true);
            focusUserNickname.text = nickName;
            focusUserGuildName.text = guildName;
            if (heroIcon <= 10000)
                heroIcon = 11001;
            focusUserPortrait.sprite = EpicTales.s_Instance.getHeroIcon(EpicTales.s_Instance.m_protoDataMgr.heroElementDic[heroIcon].heroIcon);
            focusUserLevel.text = "Lv." + level;
            focusedId = userId;
        } else
        {
            if (focusUserPopup != null)
                focusUserPopup.SetActive(false);
            if (focusUserPopup != null)
                focusUserPopupBg.SetActive(false);
        }
    }

    public void HideFocusUserPopup()
    {
        focusUserPopup.SetActive(false);
        focusUserPopupBg.SetActive(false);
    }

    public void RequireMakeFriendMessage()
    {
        StartCoroutine(FriendMgr.s_Instance.requestFriendOPR(focusedId, DoneMakeFriend));
    }
    private void DoneMakeFriend(sbyte retCode)
    {
        if (EpicTales.s_Instance.FriendErrorCheck(retCode))
        {
            DBG.Log("OK");

#if UNITY_ANDROID
            UIManager.s_Instance.ShowPopup(POPUPNAME_E.NoticePopup);
            UIManager.s_Instance.m_NoticePopup.Setting(Translation.GetStr(391));
#else
            UIManager.s_Instance.ShowPopup(POPUPNAME_E.NoticePopup_ios);
            UIManager.s_Instance.m_NoticePopup_ios.Setting(Translation.GetStr(391));
#endif
        }
        if (EpicTales.s_Instance.m_iQuestStep < 8)
            EpicTales.s_Instance.QuestUpdate(8, 1);
    }

    public void RequireJoinGuildMessage()
    {
    }

    void Update()
    {
        if (onShowKeyboard == null)
        {
            return;
        }
        if (TouchScreenKeyboard.isSupported && onShowKeyboard.done)
        {
            ChangeChanel(onShowKeyboard.text);
            onShowKeyboard = null;
        }
    }
}
