/*
 * Each Request method starts a PostMgr coroutine on this component and names the matching sample
 * delegate as its callback. Each delegate treats return code 0 as success and otherwise logs the
 * code as a PostErrorCode. The sync, take, take-all and delete replies overwrite postListRecv with
 * whatever list PostMgr hands back, even after a failure. Only the sync reply logs the mails one
 * by one.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using PostSystem;

/// <summary>
/// Debug receiver for mail server replies (TestPostSystemScene): the Request* methods start PostMgr
/// operations, and each sample_*Delegate logs the outcome and caches the latest mailbox in
/// postListRecv.
/// </summary>
public class PostGUI : MonoBehaviour
{
    void Awake()
    {
        // Keeps this object across scene loads, so replies to requests made before a scene change
        // still have a receiver.
        DontDestroyOnLoad(this);
    }

    #region Requests

    public void RequestSyncInfo()
    {
        // The coroutine runs on this component, so disabling or destroying the object before the
        // answer arrives stops it, and the delegate is then never called.
        StartCoroutine(PostMgr.s_Instance.getSyncInfoPostOPR(sample_getSyncInfoPostOPRDelegate));
    }

    public void RequestPostSync()
    {
        // AllSync makes PostMgr replace its list with the server's full answer rather than merging
        // changes by postNo.
        StartCoroutine(PostMgr.s_Instance.postSyncOPR(eSyncReqType.AllSync, sample_postSyncOPRDelegate));
    }

    public void TakePost(long postNo)
    {
        StartCoroutine(PostMgr.s_Instance.takePostOPR(postNo, sample_takePostOPRDelegate));
    }

    public void TakeAllFriendShipPost()
    {
        StartCoroutine(PostMgr.s_Instance.takeAllFriendShipPostOPR(sample_takeAllFriendShipPostOPRDelegate));
    }

    public void DeletePost(long postNo)
    {
        StartCoroutine(PostMgr.s_Instance.deletePostOPR(postNo, sample_deletePostOPRDelegate));
    }

    #endregion

    public void sample_getSyncInfoPostOPRDelegate(sbyte returnCode, eSyncFlagGlobal postSync, int postCnt)
    {
        // On failure PostMgr passes the postSync and postCnt of the last successful call, so the
        // values logged here may be stale.
        if (returnCode == 0)
            DBG.Log("[getSyncInfoPostOPR] Success! postSync : " + postSync + " postCnt : " + postCnt);
        else
            DBG.Log("[getSyncInfoPostOPR] response FAIL. returnCode : " + (PostErrorCode)returnCode);
    }

    public void sample_postSyncOPRDelegate(sbyte returnCode, List<Post> postList, int updateCnt, int deleteCnt)
    {
        if (returnCode == 0)
            DBG.Log("[postSyncOPR] Success! Count : " + (postList == null ? 0 : postList.Count) + " updated : " + updateCnt + " deleted : " + deleteCnt);
        else
            DBG.Log("[postSyncOPR] response FAIL. returnCode : " + (PostErrorCode)returnCode);

        // postList is PostMgr's own list object, also after a failure. PostMgr's in-place merges
        // and removals therefore show up in this cache too.
        postListRecv = postList;
        LogPosts();
    }

    public void sample_takePostOPRDelegate(sbyte returnCode, Post postTaken, List<Post> postList, List<SvrRewardItem> itemList)
    {
        if (returnCode == 0)
        {
            DBG.Log("[takePostOPR] Success! postNo : " + (postTaken == null ? 0 : postTaken.postNo));
            LogItems(itemList);
        }
        else
            DBG.Log("[takePostOPR] response FAIL. returnCode : " + (PostErrorCode)returnCode);

        postListRecv = postList;
    }

    public void sample_takeAllFriendShipPostOPRDelegate(sbyte returnCode, List<Post> postTaken, List<Post> postList, List<SvrRewardItem> itemList)
    {
        if (returnCode == 0)
        {
            DBG.Log("[takeAllFriendShipPostOPR] Success! taken : " + (postTaken == null ? 0 : postTaken.Count));
            LogItems(itemList);
        }
        else
            DBG.Log("[takeAllFriendShipPostOPR] response FAIL. returnCode : " + (PostErrorCode)returnCode);

        postListRecv = postList;
    }

    public void sample_deletePostOPRDelegate(sbyte returnCode, Post post, List<Post> postList)
    {
        if (returnCode == 0)
            DBG.Log("[deletePostOPR] Success! postNo : " + (post == null ? 0 : post.postNo));
        else
            DBG.Log("[deletePostOPR] response FAIL. returnCode : " + (PostErrorCode)returnCode);

        postListRecv = postList;
    }

    void LogPosts()
    {
        if (postListRecv == null)
            return;

        for (int i = 0; i < postListRecv.Count; ++i)
        {
            Post post = postListRecv[i];
            // Mails with a null attachment list are logged with an attachment count of 0.
            DBG.Log(string.Format("[Post] no:{0} form:{1} from:{2} title:{3} taken:{4} attach:{5}",
                post.postNo, post.formNo, post.sName, post.title, post.bTakeAttach,
                post.postAttachList == null ? 0 : post.postAttachList.Count));
        }
    }

    static void LogItems(List<SvrRewardItem> itemList)
    {
        if (itemList == null)
            return;

        for (int i = 0; i < itemList.Count; ++i)
        {
            DBG.Log("[Post] item vnum:" + itemList[i].Vnum + " cnt:" + itemList[i].Cnt);
        }
    }

    #region Local Variables

    /// <summary>The mailbox as the last reply left it; null until the first reply.</summary>
    List<Post> postListRecv = null;

    #endregion
}
