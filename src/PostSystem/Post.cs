using System;
using System.Collections.Generic;
using Common.Util;
using Locus.NetMessage;

namespace PostSystem
{
    /// <summary>
    /// One mail in the player's mailbox. A mail made from a form (formNo > 0) takes its sender,
    /// title and body from the form table on the client, formParam1 filling the form's {0}; other
    /// mails carry their own texts. bTakeAttach is true once the attachments have been taken.
    /// </summary>
    public class Post : SyncInfo
    {
        public Post()
        {
            sName = string.Empty;
            title = string.Empty;
            body = string.Empty;
            regTime = DateTime.UtcNow;
            expireTime = DateTime.UtcNow;
            postAttachList = new List<PostAttach>();
        }

        /// <summary>Serial number of the mail; the key of every mail request.</summary>
        [LidParam]
        public virtual long postNo { get; set; }

        [LidParam]
        public virtual int formNo { get; set; }

        [LidParam]
        public virtual int formParam1 { get; set; }

        /// <summary>Sender name.</summary>
        [LidParam]
        public virtual string sName { get; set; }

        [LidParam]
        public virtual string title { get; set; }

        [LidParam]
        public virtual string body { get; set; }

        [LidParam]
        public virtual DateTime regTime
        {
            get { return DateUtil.CheckDate(_regTime); }
            set { _regTime = DateUtil.CheckDate(value); }
        }
        public virtual DateTime _regTime { get; set; }

        /// <summary>Time after which the attachments can no longer be taken.</summary>
        [LidParam]
        public virtual DateTime expireTime
        {
            get { return DateUtil.CheckDate(_expireTime); }
            set { _expireTime = DateUtil.CheckDate(value); }
        }
        public virtual DateTime _expireTime { get; set; }

        [LidParam]
        public virtual bool bTakeAttach { get; set; }

        [LidParam]
        public virtual List<PostAttach> postAttachList { get; set; }
    }
}
