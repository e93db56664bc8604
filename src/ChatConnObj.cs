/*
 * Keeps the client's chat state on one persistent component: it drives a ChatMgr connection,
 * receives its callbacks, and sorts messages into per-type lists plus one combined feed that the
 * ChatCanvas reads through ChatTextCount and GetMsgElement. Initialize must run first to create
 * the ChatMgr and register connection callbacks, and OnInjectChatMgr later binds a canvas and
 * registers message callbacks. Normal and guild lists are capped at chatMaxSize, and a trimmed
 * entry also leaves the combined feed. Sends pass the RequestSendMessage rate limit, then
 * PublishMessage, which reconnects and retries once. SetChatTotalCount keeps an unread counter
 * while the chat window is hidden.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using Locus.NetMessage;
using System;
using System.Net.NetworkInformation;
using System.Collections;
using System.Collections.Generic;

public class ChatConnObj : MonoBehaviour
{
    /// <summary>
    /// One chat line as stored in the lists below. The same instance can sit in several lists at
    /// once, so removals rely on reference equality. Every constructor stamps the current UTC time
    /// except the one that takes an explicit time, which cached history uses.
    /// </summary>
    public class ChatMsg
    {
        public long userId;
        public eChatType chatType;
        public string msg;
        public string nickName;
        public bool isSystem;
        public string charIcon;
        public DateTime time;
        public string stamp;

        /// <summary>
        /// Starts at -1, and nothing in this class changes it.
        /// </summary>
        public int subStringIndex = -1;

        public ChatMsg()
        {
            chatType = eChatType.Normal;
            msg = string.Empty;
            time = DateTime.UtcNow; // UtcNow
        }

        /// <summary>
        /// Used for notices in this class: userId -1 marks connection and system notices, -2 block
        /// notices, and 0 maintenance notices.
        /// </summary>
        public ChatMsg(long _userID, eChatType _chatType, string _msg, bool isNotify = false)
        {
            userId = _userID;
            chatType = _chatType;
            msg = _msg;
            isSystem = isNotify;
            nickName = string.Empty;
            charIcon = string.Empty;
            stamp = string.Empty;
            time = DateTime.UtcNow;
        }

        public ChatMsg(long _userID, eChatType _chatType, string _nickName, string _msg)
        {
            userId = _userID;
            chatType = _chatType;
            msg = _msg;
            isSystem = false;
            nickName = _nickName;
            charIcon = string.Empty;
            stamp = string.Empty;
            time = DateTime.UtcNow; // UtcNow
        }

        /// <summary>
        /// Used for chat lines parsed from a 'nick:icon:stamp:text' payload, with the fields in
        /// that order.
        /// </summary>
        public ChatMsg(long _userID, eChatType _chatType, string _nickName, string _charIcon, string _stamp, string _msg)
        {
            userId = _userID;
            chatType = _chatType;
            msg = _msg;
            isSystem = false;
            nickName = _nickName;
            charIcon = _charIcon;
            stamp = _stamp;
            time = DateTime.UtcNow; // UtcNow
        }

        public ChatMsg(long _userID, eChatType _chatType, string _nickName, string _charIcon, string _stamp, string _msg, DateTime _time)
        {
            userId = _userID;
            chatType = _chatType;
            msg = _msg;
            isSystem = false;
            nickName = _nickName;
            charIcon = _charIcon;
            stamp = _stamp;
            time = _time;
        }
    }

    /// <summary>
    /// Queue that drops its oldest item when full. The drop happens only when Enqueue is called
    /// through a LimitQueue-typed reference, because the method hides rather than overrides
    /// Queue&lt;T&gt;.Enqueue.
    /// </summary>
    public class LimitQueue<T> : Queue<T>
    {
        private int limit = -1;

        public LimitQueue(int limit) : base(limit)
        {
            this.limit = limit;
        }

        public int Limit
        {
            get { return limit; }
            set { limit = value; }
        }

        /// <summary>
        /// Removes at most one item per call: with limit 15 and 15 items, a 16th enqueue drops the
        /// oldest and Count stays 15. If Count already exceeds a lowered Limit, each enqueue swaps
        /// one item and Count does not shrink.
        /// </summary>
        public new void Enqueue(T item)
        {
            if (this.Count >= limit)
            {
                base.Dequeue();
            }

            base.Enqueue(item);
        }
    }

	/// <summary>
	/// Combined feed the canvas reads by index. It holds every entry of the normal and guild lists,
	/// plus connection, room-change and disconnect notices that are added only here and are not
	/// removed by the per-list trimming.
	/// </summary>
	private List<ChatMsg> totalChatList = new List<ChatMsg>();
	private List<ChatMsg> normalChatList = new List<ChatMsg>();
	/// <summary>
	/// Guild chat, guild activity logs and shared notices; emptied whenever the guild room changes.
	/// </summary>
	private List<ChatMsg> guildChatList = new List<ChatMsg>();
	/// <summary>
	/// Server system messages, kept out of the combined feed and capped at chatMaxSize; exposed
	/// only as a count through NotiTextCount.
	/// </summary>
	private List<ChatMsg> systemChatList = new List<ChatMsg>();

    /// <summary>
    /// Created or reused in Initialize. Several methods here use it without a null check, so
    /// Initialize or DummyChatMgrConn must have run first.
    /// </summary>
    private ChatMgr chatMgr;
    public ChatCanvas displayCanvas;

    /// <summary>
    /// Set by RequestSendMessage when the rate limit trips, and cleared there once more than 60
    /// seconds pass since beginBlockTime.
    /// </summary>
    private bool chatBlock = false;
    /// <summary>
    /// While true, every send request posts the blocked notice and is refused.
    /// </summary>
    private bool gmChatBlock = false;
    /// <summary>
    /// Seconds since startup, from TimeManager.realtimeSinceStartup, at which the current block
    /// began or was last extended.
    /// </summary>
    private float beginBlockTime = 0.0f;

    /// <summary>
    /// Makes the cached guild history from the first successful connect load only once, so
    /// reconnects do not duplicate it.
    /// </summary>
    private bool bFirstStart = true;

    /// <summary>
    /// Send times of the 15 most recent first-try normal-chat publishes, read by
    /// RequestSendMessage.
    /// </summary>
    private LimitQueue<float> myNormalPublishTime = new LimitQueue<float>(15);
    private LimitQueue<float> myGuildPublishTime = new LimitQueue<float>(15);

    /// <summary>
    /// Cap applied separately to the normal, guild and system lists; hidden in the Inspector but
    /// still public.
    /// </summary>
    [HideInInspector]
    public int chatMaxSize = 50;

    /// <summary>
    /// Number of normal sends within 60 seconds that triggers a block. It equals the queue limit,
    /// so the check only runs once the queue is full.
    /// </summary>
    readonly int chatBlockCount = 15;

    /// <summary>
    /// Unread counter shown by GoodsCanvas; raised by SetChatTotalCount and reset to zero when the
    /// guild room changes.
    /// </summary>
    public int totalChatCnt = 0;

    public int ChatTextCount
    {
        get { return totalChatList.Count; }
    }

    public int NotiTextCount
    {
        get { return systemChatList.Count; }
    }

    /// <summary>
    /// Indexes the combined feed; an index outside 0..ChatTextCount-1 throws
    /// ArgumentOutOfRangeException.
    /// </summary>
    public ChatMsg GetMsgElement(int i)
    {
        return totalChatList[i];
    }

    /// <summary>
    /// Does nothing in MainScene. Otherwise keeps this object across scene loads, reuses or adds a
    /// ChatMgr on the same GameObject, and registers connection callbacks before the connect
    /// coroutine starts so OnConnect is in place for the reply. Message callbacks are registered
    /// later by OnInjectChatMgr.
    /// </summary>
    public void Initialize()
    {
        if (SceneDefine.IsScene("MainScene"))
        {
            return;
        }

        DontDestroyOnLoad(this);
        GameObject target = gameObject;

        chatMgr = target.GetComponent<ChatMgr>();

        if (chatMgr == null)
        {
            chatMgr = target.AddComponent<ChatMgr>();
        }

        chatMgr.SetConnectionDelegate(OnConnect, OnDisconnect, OnChangeRoom);

        // The default send channel is guild chat when isJpMode is set and normal chat otherwise;
        // switchContext can change it later.
        if (NetworkMgr.isJpMode)
        {
            currentType = eChatType.Guild;
        }
        else
        {
            currentType = eChatType.Normal;
        }

		string userName = EpicTales.s_Instance.m_UserInfo.UserName;
		string country = EpicTales.s_Instance.m_UserInfo.Country;
		string nickName = EpicTales.s_Instance.m_playerName;
		long userId = EpicTales.s_Instance.m_Id;

		ChatUserInfo userInfo = new ChatUserInfo(userId, userName, country, nickName);

		// int.Parse throws FormatException if the server's AreaCode is not numeric, and this
		// happens before any connection starts.
		int networkAreaCode = int.Parse(RootSingleTone.s_Instance.m_NowConnectServer.AreaCode);
		int initialChatRoom = 1;
		// The guild room is the player's guild id, which is 0 after RefreshGuildInfo finds no
		// guild.
		int guildChatRoom = EpicTales.s_Instance.myGuildId;

		// On the server named "DEV SERVER", or in the editor, the host is the part of
		// HERO_SERVER_HOST before the first ':' (or a fixed address when it is unset), and area
		// code 111 replaces the parsed one. The chat port is the same in both branches.
		if (RootSingleTone.s_Instance.m_NowConnectServer.ServerName.Equals("DEV SERVER") || UnityEngine.Application.isEditor)
		{
			StartCoroutine(chatMgr.ConnectServer(target, string.IsNullOrEmpty(System.Environment.GetEnvironmentVariable("HERO_SERVER_HOST")) ? "203.0.113.10" : System.Environment.GetEnvironmentVariable("HERO_SERVER_HOST").Split(':')[0], RootSingleTone.s_Instance.m_NowConnectServer.ChatPort, 111, initialChatRoom, guildChatRoom, userInfo));
		}
		else
		{
			// 채팅서버 연결하면서 내 접속 정보를 알려준다.
			StartCoroutine(chatMgr.ConnectServer(target, RootSingleTone.s_Instance.m_NowConnectServer.ServerAddr, RootSingleTone.s_Instance.m_NowConnectServer.ChatPort, networkAreaCode, initialChatRoom, guildChatRoom, userInfo));
		}
    }

    /// <summary>
    /// Copies the guild id, name and master id from the alliance menu's last guild reply into
    /// EpicTales.s_Instance, and resets them to 0 and empty when there is no reply. Does nothing if
    /// the UI manager or alliance menu is absent. TryChangeGuildChannel compares against the id
    /// written here.
    /// </summary>
    public void RefreshGuildInfo()
    {
        if (UIManager.s_Instance != null)
        {
            if (UIManager.s_Instance.m_AllianceMenu != null)
            {
                if( UIManager.s_Instance.m_AllianceMenu.myGuildRecv == null )
                {
                    EpicTales.s_Instance.myGuildId = 0;
                    EpicTales.s_Instance.myGuildName = string.Empty;
                    EpicTales.s_Instance.myGuildMasterId = 0;
                }
                else
                {
                    EpicTales.s_Instance.myGuildId = UIManager.s_Instance.m_AllianceMenu.myGuildRecv.GId;
                    EpicTales.s_Instance.myGuildName = UIManager.s_Instance.m_AllianceMenu.myGuildRecv.GName;
                    EpicTales.s_Instance.myGuildMasterId = UIManager.s_Instance.m_AllianceMenu.myGuildRecv.MasterId;
                }
            }
        }
    }
    
    /// <summary>
    /// Connects as a made-up user: a random id from 10000 to 19999 (Random.Range excludes the upper
    /// int bound), area code 102, room 1 and port 6001. Unlike Initialize, it always adds a new
    /// ChatMgr, passes a null target, and binds the canvas and message callbacks straight away.
    /// </summary>
    public void DummyChatMgrConn(ChatCanvas chatCanvas)
    {
        if (SceneDefine.IsScene("MainScene"))
        {
            return;
        }

        chatMgr = gameObject.AddComponent<ChatMgr>();
        chatMgr.SetConnectionDelegate(OnConnect, OnDisconnect, OnChangeRoom);

		string userName = EpicTales.s_Instance.m_UserInfo.UserName;
		string nickName = EpicTales.s_Instance.m_playerName;
		ChatUserInfo userInfo = new ChatUserInfo(UnityEngine.Random.Range(10000, 20000), "TestUser", "102", "TestUser");

		// The setting HERO_SERVER_HOST ("host" or "host:port"), when set, replaces the fixed chat host.
		string chatIpAddr = string.IsNullOrEmpty(System.Environment.GetEnvironmentVariable("HERO_SERVER_HOST")) ? "203.0.113.10" : System.Environment.GetEnvironmentVariable("HERO_SERVER_HOST").Split(':')[0];
		int networkAreaCode = 102;
		int initialChatRoom = 1;
		int guildChatRoom = 1;

		StartCoroutine(chatMgr.ConnectServer(null, chatIpAddr, 6001, networkAreaCode, initialChatRoom, guildChatRoom, userInfo));

        displayCanvas = chatCanvas;
        chatMgr.SetMessageDelegate(OnInnerRoomMsg, OnSystemMessage, OnChatBlock);
    }

    /// <summary>
    /// Handles the connect reply. On success it turns the join result into a localized notice
    /// carrying the assigned room number and shows that room on the canvas. On failure it only logs
    /// the return code.
    /// </summary>
    private void OnConnect(Response<JoinRoomData, JoinRoomData, List<ChatCache>> response)
    {
        DBG.Log("On connect chat server");
        if (response.IsSucceeded)
        {
            JoinRoomData data = response.Result1;
            string logMsg = string.Empty;
            if (data != null)
            {
                int changedRoomNum = data.newRoomNumber;

                switch (data.joinRoomResult)
                {
                    case JoinRoomResult.MaxChannel:
                        {
                            logMsg = string.Format(Translation.GetStr(eMsgID.eMsgID_MaxChannel), changedRoomNum);
                            break;
                        }
                    case JoinRoomResult.CantJoin:
                        {
                            logMsg = string.Format(Translation.GetStr(eMsgID.eMsgID_CantJoin), changedRoomNum);
                            break;
                        }
                    case JoinRoomResult.CantCreateRoom:
                        {
                            logMsg = string.Format(Translation.GetStr(eMsgID.eMsgID_CantCreateRoom), changedRoomNum);
                            break;
                        }
                    case JoinRoomResult.Success:
                        {
                            logMsg = string.Format(Translation.GetStr(eMsgID.eMsgID_Success), changedRoomNum);
                            break;
                        }
                }

                // Outside isJpMode the notice goes into the combined feed. In isJpMode the notice
                // is dropped, and the first connect instead loads cached guild history from
                // Result3.
                if (NetworkMgr.isJpMode == false)
                {
                    totalChatList.Add(new ChatMsg(-1, eChatType.Etc, logMsg, true));
                }
                else if (bFirstStart)
                {
                    bFirstStart = false;
                    // GuildChat
                    List<ChatCache> lst = response.Result3;
                    for (int i = 0; i < lst.Count; ++i)
                    {
                        // Splits into at most four parts so colons inside the text survive:
                        // 'Neo:ic:st:hi: all' gives nickname 'Neo', icon 'ic', stamp 'st' and text
                        // 'hi: all'. Entries with fewer than three colons are skipped.
                        string[] splitTemp = lst[i].msg.Split(new Char[] { ':' }, 4);
                        if (splitTemp.Length < 4)
                        {
                            continue;
                        }

                        // Keeps the server's send date rather than the local time.
                        ChatMsg chatMsg = new ChatMsg(lst[i].senderId, eChatType.Guild, splitTemp[0], splitTemp[1], splitTemp[2], splitTemp[3], lst[i].sendDate);

                        guildChatList.Add(chatMsg);
                        totalChatList.Add(chatMsg);

						if (displayCanvas != null && displayCanvas.inlineChat != null)
						{
							displayCanvas.inlineChat.SetInlineMsg(chatMsg);
						}

                        // Trims one entry per add, so the guild list never exceeds chatMaxSize;
                        // the trimmed entry also leaves the combined feed.
                        if (guildChatList.Count > chatMaxSize)
                        {
                            totalChatList.Remove(guildChatList[0]);
                            guildChatList.RemoveAt(0);
                        }
                    }
                }

                if (displayCanvas != null)
                {
                    displayCanvas.ChatChannel = changedRoomNum;
                }
            }
        }
        else
        {
            DBG.Log("Chat conn Failed: " + response.ReturnCode);
        }
    }

    /// <summary>
    /// Handles a server-signalled block. Posts the blocked notice with userId -2 to the normal,
    /// guild and combined lists, raises the unread count and refreshes the canvas. The notice is
    /// not trimmed here.
    /// </summary>
    private void OnChatBlock()
    {
        ChatMsg chatMsg = new ChatMsg(-2, eChatType.Normal, Translation.GetStr(eMsgID.eMsgID_Blocked_Notify), false);

        normalChatList.Add(chatMsg);
        guildChatList.Add(chatMsg);
        totalChatList.Add(chatMsg);

        SetChatTotalCount();

        if (displayCanvas != null)
        {
            displayCanvas.RefreshRoomMsg();
        }

        DBG.Log("Chat BLOCKED! fill the code for chat block!");
    }

    /// <summary>
    /// Stores a server system message in the capped system list. It is not counted as unread and
    /// does not refresh the canvas.
    /// </summary>
    private void OnSystemMessage(string msg)
    {
        if (systemChatList != null)
        {
            systemChatList.Add(new ChatMsg(-1, eChatType.System, msg, true));
            if (systemChatList.Count > chatMaxSize)
            {
                systemChatList.RemoveAt(0);
            }
        }

        DBG.Log("On System Msg" + msg);
    }

    /// <summary>
    /// Works like OnSystemMessage with a caller-chosen type, and also passes the message to the
    /// canvas when it is active.
    /// </summary>
    private void OnSystemMessageByInnerRoom(string msg, eChatType type)
    {

        if (systemChatList != null)
        {
            systemChatList.Add(new ChatMsg(-1, type, msg, true));
            if (systemChatList.Count > chatMaxSize)
            {
                systemChatList.RemoveAt(0);
            }
        }

        if (displayCanvas && displayCanvas.isActiveAndEnabled)
        {
            displayCanvas.OnSystemMessage(msg, type);
        }
    }

    /// <summary>
    /// No-op before a ChatMgr exists.
    /// </summary>
    public void DisconnectServer()
    {
        if (chatMgr != null)
        {
            chatMgr.DisconnectServer();
        }
    }

    /// <summary>
    /// Adds a localized notice with the disconnect reason to the combined feed only, counts it as
    /// unread and refreshes the canvas.
    /// </summary>
    private void OnDisconnect(string reason)
    {
        string asyncErrorMsg = string.Format(Translation.GetStr(eMsgID.eMsgID_Async_Error_Msg), reason);

        totalChatList.Add(new ChatMsg(-1, eChatType.Etc, asyncErrorMsg, true));

        SetChatTotalCount();

        if (displayCanvas != null)
        {
            displayCanvas.RefreshRoomMsg();
        }
    }

	public void SetRetryConnectGlue()
	{
		if (chatMgr != null)
		{
			chatMgr.SetRetryConnectGlue();
		}
	}

    /// <summary>
    /// Requires chatMgr. Does nothing if already in that room; otherwise asks to move the normal
    /// room while keeping the guild room at the player's guild id. The result arrives in
    /// OnChangeRoom.
    /// </summary>
    public void TryChangeNormalChannel(int tryChangeChannel)
    {
        if (chatMgr.NormalChannel == tryChangeChannel)
        {
            return;
        }

        chatMgr.ChangeRoom(tryChangeChannel, EpicTales.s_Instance.myGuildId);
    }

    /// <summary>
    /// Moves the guild room to the player's current guild id as set by RefreshGuildInfo. Returns
    /// early if the static ChatServer is null or the id already matches.
    /// </summary>
    public void TryChangeGuildChannel()
    {
        if (ChatMgr.ChatServer == null)
        {
            return;
        }

        if (chatMgr.GuildChannel == EpicTales.s_Instance.myGuildId)
        {
            return;
        }

        // RemoveGuild.
        for( int i = 0; i < guildChatList.Count; ++i)
        {
            // Removes each guild entry from the combined feed before the list is cleared. Entries
            // shared with the normal list, such as system and maintenance notices, leave the
            // combined feed here but stay in normalChatList.
            totalChatList.Remove(guildChatList[i]);
        }
        guildChatList.Clear();
        // Keeps the current normal room and changes only the guild room.
        chatMgr.ChangeRoom(chatMgr.NormalChannel, EpicTales.s_Instance.myGuildId);
        if (displayCanvas != null)
        {
            displayCanvas.SetGuildCheck();
        }

        // Clears the unread counter and pushes zero to GoodsCanvas.
        totalChatCnt = 0;
        if (GoodsCanvas.s_Instance != null)
            GoodsCanvas.s_Instance.SettingChatCnt(totalChatCnt);
    }

    /// <summary>
    /// Returns room 1 before a ChatMgr exists, and the current normal room after that.
    /// </summary>
    public int CurrentChannel
    {
        get
        {
            if (chatMgr == null)
            {
                return 1;
            }

            return chatMgr.NormalChannel;
        }
    }

    /// <summary>
    /// Handles a room-change reply. In isJpMode, or when the reply has no data, no notice is added
    /// and only the canvas refresh runs. Failure results name the requested channel, not the
    /// returned one.
    /// </summary>
    private void OnChangeRoom(Response<JoinRoomData, JoinRoomData, List<ChatCache>> response, bool bRoomFull, int reqChannel)
    {
        JoinRoomData data = response.Result1;
        string logMsg = string.Empty;
        if (data != null && !NetworkMgr.isJpMode)
        {
            int changedRoomNum = data.newRoomNumber;

            switch (data.joinRoomResult)
            {
                case JoinRoomResult.MaxChannel:
                    {
                        logMsg = string.Format(Translation.GetStr(eMsgID.eMsgID_MaxChannel), reqChannel);
                        totalChatList.Add(new ChatMsg(-1, eChatType.Etc, logMsg, true));
                        break;
                    }
                case JoinRoomResult.CantJoin:
                    {
                        logMsg = string.Format(Translation.GetStr(eMsgID.eMsgID_CantJoin), reqChannel);
                        totalChatList.Add(new ChatMsg(-1, eChatType.Etc, logMsg, true));
                        break;
                    }
                case JoinRoomResult.CantCreateRoom:
                    {
                        logMsg = string.Format(Translation.GetStr(eMsgID.eMsgID_CantCreateRoom), reqChannel);
                        totalChatList.Add(new ChatMsg(-1, eChatType.Etc, logMsg, true));
                        break;
                    }
                case JoinRoomResult.Success:
                    {
                        // 방이 가득차서 옮긴 채널이라면
                        if (bRoomFull)
                        {
                            // A full requested room gets a can't-join notice naming it. If the
                            // server placed the player elsewhere, the canvas shows that room and a
                            // success notice follows. A request for 5 answered with room 7 adds
                            // both notices and sets ChatChannel to 7. If the room stays 5, only
                            // the can't-join notice is added and the canvas channel is left alone.
                            logMsg = string.Format(Translation.GetStr(eMsgID.eMsgID_CantJoin), reqChannel);
                            totalChatList.Add(new ChatMsg(-1, eChatType.Etc, logMsg, true));

                            if (changedRoomNum != reqChannel)
                            {
                                if (displayCanvas != null)
                                {
                                    displayCanvas.ChatChannel = changedRoomNum;
                                }

                                logMsg = string.Format(Translation.GetStr(eMsgID.eMsgID_Success), changedRoomNum);
                                totalChatList.Add(new ChatMsg(-1, eChatType.Etc, logMsg, true));
                            }
                        }
                        // 그냥 정상적으로 옮긴 채널이라면
                        else
                        {
                            // A plain success reports and shows the requested channel rather than
                            // newRoomNumber.
                            logMsg = string.Format(Translation.GetStr(eMsgID.eMsgID_Success), reqChannel);

                            if (displayCanvas != null)
                            {
                                displayCanvas.ChatChannel = reqChannel;
                            }

                            totalChatList.Add(new ChatMsg(-1, eChatType.Etc, logMsg, true));
                        }
                        break;
                    }
            }
        }

        // Refreshes even when no notice was added.
        if (displayCanvas != null)
        {
            displayCanvas.RefreshRoomMsg();
        }

    }

    /// <summary>
    /// Binds a canvas and registers the message callbacks. Requires chatMgr from Initialize and a
    /// non-null canvas. The system list is emptied each time a canvas is bound.
    /// </summary>
    public void OnInjectChatMgr(ChatCanvas chatCanvas)
    {
        displayCanvas = chatCanvas;
        chatMgr.SetMessageDelegate(OnInnerRoomMsg, OnSystemMessage, OnChatBlock);
        
        systemChatList.Clear();

        displayCanvas.RefreshRoomMsg();
    }

    /// <summary>
    /// Dispatches a room message by msgType: 0 normal chat, 1 guild chat, 2 ignored, 6 system
    /// broadcast, 7 notice, 8 maintenance, 3 and 5 activity logs; other values add nothing. After
    /// the switch, the canvas is refreshed only when it is active, whatever the type.
    /// </summary>
    public void OnInnerRoomMsg(long userId, sbyte msgType, string msg)
    {
        string[] splitTemp = null;
        //GM 메세지 처리하는 곳.

        switch (msgType)
        {
            // 일반 채팅
            case 0:
                {
                    // Uses the same 'nick:icon:stamp:text' format as the cached guild history, and
                    // malformed lines are dropped. Normal chat does not raise the unread counter,
                    // while guild chat does.
                    splitTemp = msg.Split(new Char[] { ':' }, 4);
                    if (splitTemp.Length < 4)
                    {
                        break;
                    }

					ChatMsg chatMsg = new ChatMsg(userId, eChatType.Normal, splitTemp[0], splitTemp[1], splitTemp[2], splitTemp[3]);

                    normalChatList.Add(chatMsg);
                    totalChatList.Add(chatMsg);

					if (displayCanvas != null && displayCanvas.inlineChat != null)
					{
						displayCanvas.inlineChat.SetInlineMsg(chatMsg);
					}

                    if (normalChatList.Count > chatMaxSize)
                    {
                        totalChatList.Remove(normalChatList[0]);
                        normalChatList.RemoveAt(0);
                    }
                    break;
                }
            // 길드 채팅
            case 1:
                {
                    splitTemp = msg.Split(new Char[] { ':' }, 4);
                    if (splitTemp.Length < 4)
                    {
                        break;
                    }
					ChatMsg chatMsg = new ChatMsg(userId, eChatType.Guild, splitTemp[0], splitTemp[1], splitTemp[2], splitTemp[3]);

					guildChatList.Add(chatMsg);
                    totalChatList.Add(chatMsg);

                    SetChatTotalCount();

					if (displayCanvas != null && displayCanvas.inlineChat != null)
					{
						displayCanvas.inlineChat.SetInlineMsg(chatMsg);
					}

					if (guildChatList.Count > chatMaxSize)
                    {
                        totalChatList.Remove(guildChatList[0]);
                        guildChatList.RemoveAt(0);
                    }
                    break;
                }
            case 2:
                {
                    break;
                }
            case 6:
                {
                    // Goes into both the normal and guild lists as one shared instance, so either
                    // list's trim may remove it from the combined feed. List.Remove on an entry
                    // that is already gone does nothing.
                    ChatMsg chatMsg = new ChatMsg(userId, eChatType.System, msg);

                    normalChatList.Add(chatMsg);
                    guildChatList.Add(chatMsg);
                    totalChatList.Add(chatMsg);
                    SetChatTotalCount();

                    if (normalChatList.Count > chatMaxSize)
                    {
                        totalChatList.Remove(normalChatList[0]);
                        normalChatList.RemoveAt(0);
                    }

                    if (guildChatList.Count > chatMaxSize)
                    {
                        totalChatList.Remove(guildChatList[0]);
                        guildChatList.RemoveAt(0);
                    }

					if (displayCanvas != null && displayCanvas.inlineChat != null)
					{
						displayCanvas.inlineChat.SetInlineMsg(chatMsg);
					}


					// Shown on the display manager with mode 2 when display is enabled;
					// maintenance messages use mode 1.
					if (EpicTales.s_Instance != null && EpicTales.s_Instance.m_bDisplay == true)
					{
						EpicTales.s_Instance.displayMgr.SetDisplay(msg, 2);
					}
				}
                break;

			case 7:
                // 일단 공지 도착하면 리스트에 쌓이는 목록 우선 지우고..
				if (EpicTales.s_Instance != null)
				{
					// Replaces any pending notices so only the newest one remains.
					EpicTales.s_Instance.notificationList.Clear();
					EpicTales.s_Instance.notificationList.Add(msg);
				}
                break;

			case 8:
                // 점검
                splitTemp = msg.Split(new char[] { '|' });
                // Expects 'seconds|...' and uses only the first field. float.Parse throws
                // FormatException on a non-numeric first field, and the shutdown is scheduled only
                // while NetworkMgr reports a connection.
                if (splitTemp.Length < 2)
                {
                    break;
                }
                DBG.Log(splitTemp[0]);
                DBG.Log(splitTemp[1]);
                float time = float.Parse(splitTemp[0]);
                if (NetworkMgr.IsConnected())
                {
                    NetworkMgr.Instance.SetShutDown(time);
                }
				break;

			case 3:
            case 5:
                // Colon-separated fields in order: uid, logType, subType, creatureType, nick,
                // gacha, tableIndex, nm. Lines with fewer than eight fields are dropped, and any
                // non-numeric value in a field parsed as int throws FormatException.
                splitTemp = msg.Split(new Char[] {':'});
                if (splitTemp.Length < 8)
                {
                    break;
                }

                string temp = string.Empty;

                int uid = int.Parse(splitTemp[0]);
                int logType = int.Parse(splitTemp[1]);
                int subType = int.Parse(splitTemp[2]);
                int creatureType = int.Parse(splitTemp[3]);
                string nick = splitTemp[4];
                int gacha = int.Parse(splitTemp[5]);
                int tableIndex = int.Parse(splitTemp[6]);
                string nm = splitTemp[7];

                // 개인용 유니버셜
                if (uid == 0)
                {
                    // A uid of 0 marks a personal log that goes to the normal list; any other uid
                    // marks a guild log. For example, '0:1:0:0:Neo:3:1001:x' formats
                    // eMsgID_HeroLog_Type1 with Neo, the name of heroElementDic entry 1001, and 3.
                    if (logType == 0)
                    {
                        string gachaString = string.Empty;
                        // subType values 0, 1 and 2 pick the free, ruby and normal-invocation
                        // wording; any other value leaves it empty.
                        if (subType == 0)
                        {
                            gachaString = Translation.GetStr(eMsgID.eMsgID_Discover_Free);
                        }
                        else if (subType == 1)
                        {
                            gachaString = Translation.GetStr(eMsgID.eMsgID_Discover_Ruby);
                        }
						else if (subType == 2)
						{
							gachaString = Translation.GetStr(eMsgID.eMsgID_Discover_NormalInvocation);
						}

						// creatureType 1 looks up a hero and anything else looks up a soul stone.
						// A tableIndex missing from the dictionary throws KeyNotFoundException.
						if (creatureType == 1)
                        {
                            string heroName = Translation.GetStr(EpicTales.s_Instance.m_protoDataMgr.heroElementDic[tableIndex].heroNameID);

                            temp = string.Format(Translation.GetStr(eMsgID.eMsgID_DiscoverHero), nick, gachaString, gacha, heroName);
                        }
                        else
                        {
							string soulStoneName = Translation.GetStr(EpicTales.s_Instance.m_protoDataMgr.soulStoneElementDic[tableIndex].SoulStoneNameID);
							temp = string.Format(Translation.GetStr(eMsgID.eMsgID_DiscoverSoulStone), nick, gachaString, gacha, soulStoneName);
                        }
                    }
                    else if (logType == 1)
                    {
                        string heroName = Translation.GetStr(EpicTales.s_Instance.m_protoDataMgr.heroElementDic[tableIndex].heroNameID);
                        temp = string.Format(Translation.GetStr(eMsgID.eMsgID_HeroLog_Type1), nick, heroName, gacha);
                    }
                    else if (logType == 2)
                    {
                        string heroName = Translation.GetStr(EpicTales.s_Instance.m_protoDataMgr.heroElementDic[tableIndex].heroNameID);
                        temp = string.Format(Translation.GetStr(eMsgID.eMsgID_HeroLog_Type2), nick, heroName, gacha);
                    }
                    else if (logType == 3)
                    {
                        string heroName = Translation.GetStr(EpicTales.s_Instance.m_protoDataMgr.heroElementDic[tableIndex].heroNameID);
                        temp = string.Format(Translation.GetStr(eMsgID.eMsgID_HeroLog_Type3), nick, heroName, gacha);
                    }
                    else if (logType == 4)
                    {
                        string heroName = Translation.GetStr(EpicTales.s_Instance.m_protoDataMgr.heroElementDic[tableIndex].heroNameID);
                        temp = string.Format(Translation.GetStr(eMsgID.eMsgID_HeroLog_Type4), nick, heroName);
                    }
                    else if (logType == 5)
                    {
                        string soulStoneName = Translation.GetStr(EpicTales.s_Instance.m_protoDataMgr.soulStoneElementDic[tableIndex].SoulStoneNameID);
                        temp = string.Format(Translation.GetStr(eMsgID.eMsgID_SoulStoneLog), nick, soulStoneName, gacha);
                    }

                    // A logType with no branch still posts an entry with empty text.
                    ChatMsg chatMsg = new ChatMsg(userId, eChatType.Universal, temp, false);

                    normalChatList.Add(chatMsg);
                    totalChatList.Add(chatMsg);

					if (displayCanvas != null && displayCanvas.inlineChat != null)
					{
						displayCanvas.inlineChat.SetInlineMsg(chatMsg);
					}

					if (normalChatList.Count > chatMaxSize)
                    {
                        totalChatList.Remove(normalChatList[0]);
                        normalChatList.RemoveAt(0);
                    }
                }
                // 길드용 유니버셜
                else
                {
                    // Guild logs 6 to 9 use the nickname, and 6 also uses nm; other logTypes post
                    // empty text.
                    if (logType == 6)
                    {
                        temp = string.Format(Translation.GetStr(eMsgID.eMsgID_GuildMaster_Notification), nick, nm);
                    }
                    else if (logType == 7)
                    {
                        temp = string.Format(Translation.GetStr(eMsgID.eMsgID_Guild_Aggregation), nick);
                    }
                    else if (logType == 8)
                    {
                        temp = string.Format(Translation.GetStr(eMsgID.eMsgID_Guild_Dungeon_Clear), nick);
                    }
                    else if (logType == 9)
                    {
                        temp = string.Format(Translation.GetStr(eMsgID.eMsgID_Guild_Arena_Clear), nick);
                    }

                    ChatMsg chatMsg = new ChatMsg(userId, eChatType.GuildUniversal, temp, false);


                    guildChatList.Add(chatMsg);
                    totalChatList.Add(chatMsg);

                    SetChatTotalCount();

					if (displayCanvas != null && displayCanvas.inlineChat != null)
					{
						displayCanvas.inlineChat.SetInlineMsg(chatMsg);
					}

					if (guildChatList.Count > chatMaxSize)
                    {
                        totalChatList.Remove(guildChatList[0]);
                        guildChatList.RemoveAt(0);
                    }
                }
                break;

        }

        // Refreshes only when the canvas exists and is active; the inline messages above were
        // already pushed either way.
        if (displayCanvas == null || displayCanvas.isActiveAndEnabled == false)
        {
            return;
        }

        displayCanvas.RefreshRoomMsg();
    }

    /// <summary>
    /// Posts a maintenance notice with userId 0 as one shared entry in the normal and guild lists,
    /// counts it as unread, trims both lists, and shows it on the display manager with mode 1. It
    /// does not refresh the room messages on the canvas.
    /// </summary>
    public void SetMaintenanceMsg(string msg)
    {

        ChatMsg chatMsg = new ChatMsg(0, eChatType.Notify, msg, false);


        normalChatList.Add(chatMsg);
        guildChatList.Add(chatMsg);
        totalChatList.Add(chatMsg);
        
        SetChatTotalCount();

        if (normalChatList.Count > chatMaxSize)
        {
            totalChatList.Remove(normalChatList[0]);
            normalChatList.RemoveAt(0);
        }

        if (guildChatList.Count > chatMaxSize)
        {
            totalChatList.Remove(guildChatList[0]);
            guildChatList.RemoveAt(0);
        }

		if (displayCanvas != null && displayCanvas.inlineChat != null)
		{
			displayCanvas.inlineChat.SetInlineMsg(chatMsg);
		}

		if (EpicTales.s_Instance != null)
		{
			EpicTales.s_Instance.displayMgr.SetDisplay(msg, 1);
		}
    }

    public eChatType currentType;

    /// <summary>
    /// Accepts only the exact strings "normal" and "guild"; any other value leaves currentType
    /// unchanged.
    /// </summary>
    public void switchContext(string context)
    {
        switch (context)
        {
            case "normal":
                currentType = eChatType.Normal;
                break;
            case "guild":
                currentType = eChatType.Guild;
                break;
        }
    }

    /// <summary>
    /// Getter with side effects: it decides whether a send may go ahead and posts notices when it
    /// may not. Only normal sends are recorded, so the limit counts normal chat but applies to
    /// every send that checks it.
    /// </summary>
    public bool RequestSendMessage
    {
        get
        {
            if (gmChatBlock)
            {
                ChatMsg chatMsg = new ChatMsg(-2, eChatType.Normal, Translation.GetStr(eMsgID.eMsgID_Blocked_Notify), false);

                normalChatList.Add(chatMsg);
                guildChatList.Add(chatMsg);
                totalChatList.Add(chatMsg);

                SetChatTotalCount();

                return false;
            }

            // 채팅 차단 상태인 경우
            if (chatBlock == true)
            {
                //현재 시각이랑 차단 시작시간을 비교해서 --> 60초 이상이면 false로
                float duration = TimeManager.realtimeSinceStartup - beginBlockTime;

                // An active block ends once more than 60 seconds have passed since beginBlockTime.
                // Each refused attempt restarts that window and is recorded as a send. For
                // example, blocked at 100: a try at 150 (50 s) is refused and moves the start to
                // 150, and a try at 215 (65 s) is allowed.
                if ((duration / 60.0f) > 1.0f)
                {
                    DBG.Log(duration);

                    chatBlock = false;
                }
                else
                {
                    DBG.Log(duration);

                    beginBlockTime = TimeManager.realtimeSinceStartup;
                    myNormalPublishTime.Enqueue(beginBlockTime);

                    // chat차단 알림
                    ChatMsg chatMsg = new ChatMsg(-2, eChatType.Normal, Translation.GetStr(eMsgID.eMsgID_Blocked_Wait_Notify), false);
                    normalChatList.Add(chatMsg);
                    totalChatList.Add(chatMsg);
                }

                // Returns true only when the block has just ended.
                return !chatBlock;
            }

            // block 상태가 아닌 상황일 때
            if ((myNormalPublishTime.Count > 0) && (myNormalPublishTime.Count >= chatBlockCount))
            {
                // With 15 recorded sends, the oldest is taken out and compared with now. Sends
                // from 100 through 140 and a request at 145 give 45 seconds, and 45/60 is at most
                // 1, so a block starts, dated from the oldest send. Removing that send drops the
                // count to 14, so the check runs again only after another send is recorded.
                float prevTime = myNormalPublishTime.Dequeue();
                float duration = TimeManager.realtimeSinceStartup - prevTime;

                if ((duration / 60.0f) <= 1.0f)
                {
                    chatBlock = true;
                    beginBlockTime = prevTime;

                    // chat차단 알림
                    ChatMsg chatMsg = new ChatMsg(-2, eChatType.Normal, Translation.GetStr(eMsgID.eMsgID_Blocked_Wait_Notify), false);
                    normalChatList.Add(chatMsg);
                    totalChatList.Add(chatMsg);
                }

                DBG.Log(duration);
            }
            return !chatBlock;
        }
    }

    /// <summary>
    /// On failure it reconnects and retries once. Only a first-try success of a normal message is
    /// recorded for the rate limit.
    /// </summary>
    public bool PublishMessage(string message)
    {
        bool bSent = chatMgr.PublishMessage(currentType, message);
        if (!bSent)
        {
            chatMgr.ReconnectServer();
            bSent = chatMgr.PublishMessage(currentType, message);
        }
        else
        {
            switch (currentType)
            {
                case eChatType.Normal:
                    myNormalPublishTime.Enqueue(TimeManager.realtimeSinceStartup);
                    break;
                case eChatType.Guild:
                    break;

            }
        }
        return bSent;
    }

    /// <summary>
    /// Sends as GuildTagged when the given type is Guild and as Tagged for any other type, with the
    /// same single reconnect-and-retry. Tagged sends are not recorded for the rate limit.
    /// </summary>
    public bool PublishTagMessage(string message, eChatType chatType)
    {

        if (chatType == eChatType.Guild)
        {
            chatType = eChatType.GuildTagged;
        }
        else
        {
            chatType = eChatType.Tagged;
        }

        bool bSent = chatMgr.PublishMessage(chatType, message);
        if (!bSent)
        {
            chatMgr.ReconnectServer();
            bSent = chatMgr.PublishMessage(chatType, message);
        }
        return bSent;
    }

    /// <summary>
    /// Counts a new entry as unread only while the chat window is closed, and pushes the count to
    /// GoodsCanvas if it exists.
    /// </summary>
    public void SetChatTotalCount()
    {
        if (EpicTales.s_Instance.onShowChatwindow == false)
        {
            totalChatCnt++;
            if (GoodsCanvas.s_Instance != null)
                GoodsCanvas.s_Instance.SettingChatCnt(totalChatCnt);
        }
    }
}
