using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

using Locus.NetMessage; // for NetMessage
using PostSystem;

/// <summary>
/// Mailbox client: keeps the player's mail list in step with the server and runs the mail
/// operations (sync, take one, take all friendship gifts, delete). Every answer carries the server
/// time, which is kept with the client time it arrived at so that server times (mail expiry) can
/// be read on the client clock.
/// </summary>
public class PostMgr : MonoBehaviour
{
    public GameObject mg_NetWorkCircleLoading;

    public static PostMgr s_Instance = null;

    static public NetConnection GameServer { get; private set; }

    private DateTime serverTime;            // 서버시간
    private DateTime clientTimeWhenSync;    // 서버시간을 Sync할 때의 클라이언트의 시간

    private List<Post> postList = new List<Post>();

    /// <summary>Sync state of the mailbox as the last getSyncInfoPostOPR reported it.</summary>
    public eSyncFlagGlobal postSync;
    /// <summary>Mails waiting in the mailbox as the last getSyncInfoPostOPR reported it.</summary>
    public int postCnt;

    /// <summary>
    /// Only the first instance survives and persists across scene loads; later copies destroy their
    /// own GameObject.
    /// </summary>
    void Awake()
    {
        if (s_Instance != null && s_Instance != this)
        {
            Destroy(gameObject);
            return;
        }
        s_Instance = this;
        DontDestroyOnLoad(this);
        serverTime = DateTime.UtcNow;
        clientTimeWhenSync = DateTime.UtcNow;
    }

    public DateTime ServerTime
    {
        get { return serverTime; }
    }

    static public void SetNetConnection(NetConnection gameServer)
    {
        GameServer = gameServer;
    }

    public void OnConnected()
    {
        DBG.Log("OnConnected, here is PostMgr");
    }

    public void OnDisconnected(string reason)
    {
        DBG.Log("OnDisconnected, here is PostMgr");
    }

    /// <summary>
    /// Without a loading indicator object the response's own waiting routine is used instead of the
    /// static coroutine that toggles the indicator.
    /// </summary>
    public static Coroutine WaitUntilDoneWithLoadingBar(ResponseBase baseObj)
    {
        if (s_Instance.mg_NetWorkCircleLoading == null)
        {
            return baseObj.WaitUntilDoneWithLoadingBar();
        }

        return StaticCoroutine.StartStaticCoroutine(_WaitUntilDoneWithLoadingBar(baseObj));
    }

    public static IEnumerator _WaitUntilDoneWithLoadingBar(ResponseBase baseObj)
    {
        if (s_Instance.mg_NetWorkCircleLoading != null)
        {
            s_Instance.mg_NetWorkCircleLoading.SetActive(true);
        }

        yield return baseObj.WaitUntilDone();

        if (s_Instance.mg_NetWorkCircleLoading != null)
        {
            s_Instance.mg_NetWorkCircleLoading.SetActive(false);
        }
    }

    /// <summary>
    /// Stores the server instant and the client instant it was received at.
    /// </summary>
    public void SyncServerTime(DateTime serverTime)
    {
        this.serverTime = serverTime;
        this.clientTimeWhenSync = DateTime.UtcNow;
    }

    /// <summary>
    /// Time left until a server-clock instant, measured on the client clock; negative once passed.
    /// </summary>
    public TimeSpan GetRemainTime(DateTime checkTime)
    {
        TimeSpan deltaServerToThis = checkTime - serverTime;
        DateTime clientTemp = clientTimeWhenSync + deltaServerToThis;
        return clientTemp - DateTime.UtcNow;
    }

    public List<Post> getPostList()
    {
        return postList;
    }

    /// <summary>
    /// Asks whether the mailbox changed and how many mails wait in it. On failure the previous
    /// values are passed to the callback with the failing return code.
    /// </summary>
    public IEnumerator getSyncInfoPostOPR(Action<sbyte, eSyncFlagGlobal, int> delegateAction)
    {
        var task = GameServer.SendOPREncrypted<eSyncFlagGlobal, int, DateTime>("getSyncInfoPostOPR");
        yield return WaitUntilDoneWithLoadingBar(task);

        if (task.IsSucceeded)
        {
            SyncServerTime(task.Result3);
            postSync = task.Result1;
            postCnt = task.Result2;
        }

        if (delegateAction != null)
        {
            delegateAction(task.ReturnCode, postSync, postCnt);
        }
    }

    /// <summary>
    /// Fetches the mails. The answer holds the mails sent (all of them on AllSync, the changed ones
    /// otherwise) and the numbers of mails deleted since the last sync. A full answer replaces the
    /// list; a partial one is merged by postNo. The callback gets the list, the number of mails
    /// merged and the number removed; both counts are -1 when the sync failed.
    /// </summary>
    public IEnumerator postSyncOPR(eSyncReqType syncReqType, Action<sbyte, List<Post>, int, int> delegateAction)
    {
        var task = GameServer.SendOPREncrypted<List<Post>, List<long>, DateTime, eSyncReqType>("postSyncOPR", syncReqType);
        yield return WaitUntilDoneWithLoadingBar(task);

        int updateCnt = -1;
        int deleteCnt = -1;

        if (task.IsSucceeded)
        {
            SyncServerTime(task.Result3);

            if (task.Result1 != null)
            {
                if (task.Result4 == eSyncReqType.AllSync || postList == null)
                {
                    postList = task.Result1;
                    updateCnt = postList.Count;
                }
                else
                {
                    updateCnt = UpdatePostList(postList, task.Result1);
                }
            }
            else
            {
                updateCnt = 0;
            }

            deleteCnt = 0;
            if (task.Result2 != null)
            {
                for (int i = 0; i < task.Result2.Count; ++i)
                {
                    deleteCnt += RemoveFromPostList(task.Result2[i]);
                }
            }

            postSync = eSyncFlagGlobal.None;
            postCnt = postList.Count;
        }

        if (delegateAction != null)
        {
            delegateAction(task.ReturnCode, postList, updateCnt, deleteCnt);
        }
    }

    /// <summary>
    /// Takes the attachments of one mail. The server answers with the mail as taken, the mailbox
    /// that remains and the items credited; on failure the callback gets the current list and no
    /// mail or items.
    /// </summary>
    public IEnumerator takePostOPR(long postNo, Action<sbyte, Post, List<Post>, List<SvrRewardItem>> delegateAction)
    {
        var task = GameServer.SendOPREncrypted<Post, List<Post>, List<SvrRewardItem>, DateTime>("takePostOPR", postNo);
        yield return WaitUntilDoneWithLoadingBar(task);

        if (task.IsSucceeded)
        {
            SyncServerTime(task.Result4);
            if (task.Result2 != null)
            {
                postList = task.Result2;
            }
            postCnt = postList.Count;

            if (delegateAction != null)
            {
                delegateAction(task.ReturnCode, task.Result1, postList, task.Result3 ?? new List<SvrRewardItem>());
            }
        }
        else
        {
            if (delegateAction != null)
            {
                delegateAction(task.ReturnCode, null, postList, new List<SvrRewardItem>());
            }
        }
    }

    /// <summary>
    /// Takes every friendship-point mail at once. The callback gets the mails taken, the mailbox that
    /// remains and the items credited, one per mail taken; on failure the mails taken and items are
    /// empty and the list is the current one.
    /// </summary>
    public IEnumerator takeAllFriendShipPostOPR(Action<sbyte, List<Post>, List<Post>, List<SvrRewardItem>> delegateAction)
    {
        var task = GameServer.SendOPREncrypted<List<Post>, List<Post>, List<SvrRewardItem>, DateTime>("takeAllFriendShipPostOPR");
        yield return WaitUntilDoneWithLoadingBar(task);

        if (task.IsSucceeded)
        {
            SyncServerTime(task.Result4);
            if (task.Result2 != null)
            {
                postList = task.Result2;
            }
            postCnt = postList.Count;

            if (delegateAction != null)
            {
                delegateAction(task.ReturnCode, task.Result1 ?? new List<Post>(), postList, task.Result3 ?? new List<SvrRewardItem>());
            }
        }
        else
        {
            if (delegateAction != null)
            {
                delegateAction(task.ReturnCode, new List<Post>(), postList, new List<SvrRewardItem>());
            }
        }
    }

    /// <summary>
    /// Deletes one mail whose attachments were taken. The callback gets the mail deleted and the
    /// mailbox that remains.
    /// </summary>
    public IEnumerator deletePostOPR(long postNo, Action<sbyte, Post, List<Post>> delegateAction)
    {
        var task = GameServer.SendOPREncrypted<Post, List<Post>, DateTime>("deletePostOPR", postNo);
        yield return WaitUntilDoneWithLoadingBar(task);

        if (task.IsSucceeded)
        {
            SyncServerTime(task.Result3);
            if (task.Result2 != null)
            {
                postList = task.Result2;
            }
            else
            {
                RemoveFromPostList(postNo);
            }
            postCnt = postList.Count;

            if (delegateAction != null)
            {
                delegateAction(task.ReturnCode, task.Result1, postList);
            }
        }
        else
        {
            if (delegateAction != null)
            {
                delegateAction(task.ReturnCode, null, postList);
            }
        }
    }

    /// <summary>
    /// Merges newList into currentList by postNo: matching mails are replaced in place, new ones
    /// appended. Returns how many mails were merged.
    /// </summary>
    public int UpdatePostList(List<Post> currentList, List<Post> newList)
    {
        Dictionary<long, int> dicList = new Dictionary<long, int>();
        for (int i = 0; i < currentList.Count; ++i)
        {
            if (currentList[i] != null)
            {
                dicList[currentList[i].postNo] = i;
            }
        }

        int cntUpdatedList = 0;
        for (int i = 0; i < newList.Count; ++i)
        {
            Post item = newList[i];
            if (item == null)
            {
                continue;
            }

            if (dicList.ContainsKey(item.postNo))
            {
                currentList[dicList[item.postNo]] = item;
            }
            else
            {
                dicList[item.postNo] = currentList.Count;
                currentList.Add(item);
            }
            ++cntUpdatedList;
        }
        return cntUpdatedList;
    }

    /// <summary>
    /// Removes the mail postNo from the local list; returns how many entries were removed.
    /// </summary>
    public int RemoveFromPostList(long postNo)
    {
        int removed = 0;
        if (postList == null)
        {
            return removed;
        }

        for (int i = postList.Count - 1; i >= 0; --i)
        {
            if (postList[i] != null && postList[i].postNo == postNo)
            {
                postList.RemoveAt(i);
                ++removed;
            }
        }
        return removed;
    }
}
