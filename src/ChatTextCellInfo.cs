/*
 * Chat message data for one list row, extending ChatConnObj.ChatMsg. It adds a row index, an
 * isShow flag that ChatTextCell.OnClickID requires, and width and substring fields that start at
 * -1. The constructors build an empty Normal row, a system row, or a copy of a received message.
 */
using UnityEngine;
using UnityEngine.UI;

public class ChatTextCellInfo : ChatConnObj.ChatMsg
{
    public int m_index;
    public bool isShow;
    public float nicknameWidth = -1;
    public float contentWidth = -1;
    public int subStringIndex = -1;

    public ChatTextCellInfo()
    {
        msg = string.Empty;
        chatType = eChatType.Normal;
        isShow = true;
    }
    /// <summary>
    /// Marks the row as system, so ChatTextCell gives it the system color and no nickname.
    /// </summary>
    public ChatTextCellInfo(string msg, eChatType chatType)
    {
        this.nickName = null;
        this.msg = msg;
        this.chatType = chatType;
        this.isShow = true;
        isSystem = true;
        subStringIndex = -1;
    }

    public ChatTextCellInfo(ChatConnObj.ChatMsg msgElement, bool bShow = true)
    {
        nickName = msgElement.nickName;
        msg = msgElement.msg;
        chatType = msgElement.chatType;
        isShow = bShow;
        isSystem = msgElement.isSystem;
        subStringIndex = -1;
        userId = msgElement.userId;
        charIcon = msgElement.charIcon;
        stamp = msgElement.stamp;
        time = msgElement.time;
    }
}
