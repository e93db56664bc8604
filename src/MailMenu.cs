/*
 * Shows the player's mailbox. It asks PostMgr for the post list, fills in each post's sender,
 * title and body from the form table, and passes the posts to a reusable scroller. SettingMenu
 * starts a full sync. GetMailBtn and GetAllFriendShipMailBtn start take, delete or take-all
 * requests. Each request's delegate rebuilds mlst_Post and the scroller from the list the server
 * returns, updates the count label and the notify icon, and then calls RefreshAllFriendShipBtn.
 * mlst_Post and the scroller are always cleared and refilled together, in the same order, and
 * RefreshAllFriendShipBtn reads only mlst_Post.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using PostSystem;

public class MailMenu : UIMenu
{
    /// <summary>
    /// Holds one entry per post, added in the same order as mlst_Post; cleared and refilled on
    /// every successful response.
    /// </summary>
    public ReuseableScroller m_ReuseableScroller;

    /// <summary>
    /// Shows a translated caption, the current post count and a fixed 200 as "caption count/200".
    /// </summary>
    public LocalizedText mailCount;

    public MailTabBtn[] tabBtn;

    int mi_Count = 10;
    MailType_E mailType;
    /// <summary>
    /// Posts after their sender, title and body have been filled in; each successful response
    /// replaces the whole list.
    /// </summary>
    public List<PostSystem.Post> mlst_Post = new List<PostSystem.Post>();

    /// <summary>
    /// Made visible by RefreshAllFriendShipBtn only when at least one friendship post still fits
    /// under the 500 friendship limit.
    /// </summary>
    public GameObject allFriendShipBtn;

    public void HideMenu()
    {
        UIManager.s_Instance.HideMenu(MENUNAME_E.MailMenu);
    }

    public void SettingMenu()
    {
        // Puts a count of 0 in place before the sync; if the device is offline, this 0 stays while
        // the old list stays in the scroller.
        mailCount.text = string.Format("{0} {1}/{2}", Translation.GetStr(4194), 0, 200);

        if (NetworkMgr.IsConnected())
        {   
            mlst_Post.Clear();
            // Clearing before the request means the scroller is empty until getPostListOPRDelegate
            // refills it.
            m_ReuseableScroller.Clear();

            // Runs on the empty list, so the take-all button is hidden while the sync is pending.
            RefreshAllFriendShipBtn();

            // Asks for a full sync; the result comes back through getPostListOPRDelegate.
            StartCoroutine(PostMgr.s_Instance.postSyncOPR(eSyncReqType.AllSync, getPostListOPRDelegate));
        }
    }

    public void MailInitSetting(MailType_E mi)
    {
    }

    #region sync test
    /// <summary>
    /// Callback for the full sync. On success it rebuilds mlst_Post and the scroller from postList,
    /// filling in the display text for each post, then updates the counter and notify icon, scrolls
    /// to the first entry and refreshes the take-all button. On failure it hands the code to
    /// PostErrorCheck and leaves the current list unchanged. The update and delete counts are only
    /// logged, with a negative count logged as a sync failure.
    /// </summary>
    public void getPostListOPRDelegate(sbyte returnCode, List<PostSystem.Post> postList, int updateCnt, int deleteCnt)
    {
        if (returnCode == (sbyte)PostSystem.PostErrorCode.Ok)
        {
            DBG.Log("[getPostListOPR] Success ");
            DBG.Log("[getPostListOPR] PostResult Total Count : " + postList.Count);

            for(int i =0;i < postList.Count;++i)
            {
                // Only posts with a positive formNo that appears in formListElementDic get their
                // text from the form table; every other post keeps its server text and only has
                // its gaps filled.
                if(postList[i].formNo > 0)
                {
                    if (EpicTales.s_Instance.m_protoDataMgr.formListElementDic.ContainsKey((int)postList[i].formNo))
                    {
                        // Form 29 keeps the sender name sent by the server, because its body
                        // template takes that name as its argument.
                        if (postList[i].formNo != 29)
                        {
                            postList[i].sName = EpicTales.s_Instance.m_protoDataMgr.formListElementDic[postList[i].formNo].GetSenderName();
                        }
                        
                        postList[i].title = EpicTales.s_Instance.m_protoDataMgr.formListElementDic[postList[i].formNo].GetTitle();

                        // Form 29 is checked before formParam1, so any formParam1 on a form-29
                        // post is ignored.
                        if(postList[i].formNo == 29)
                        {
                            postList[i].body = string.Format(EpicTales.s_Instance.m_protoDataMgr.formListElementDic[postList[i].formNo].GetBody(), postList[i].sName);  
                        }
                        else if (postList[i].formParam1 > 0)
                        {
                            if (postList[i].formNo == 30 || postList[i].formNo == 31)
                            {
                                // The first four digits of formParam1 select the boss raid entry;
                                // for example, 1003205 gives "1003205".Substring(0, 4) = "1003",
                                // so tribeNo is 1003. This requires formParam1 to have at least
                                // four digits.
                                int tribeNo = int.Parse(postList[i].formParam1.ToString().Substring(0, 4));
                                // The full formParam1 picks the stage within that entry, and its
                                // name ID is translated and placed into the body template.
                                string stageName = Translation.GetStr(EpicTales.s_Instance.m_protoDataMgr.BossRaidElementDic[tribeNo].GetStageElement(postList[i].formParam1).StageNameID);
                                postList[i].body = string.Format(EpicTales.s_Instance.m_protoDataMgr.formListElementDic[postList[i].formNo].GetBody(), stageName);
                            }
                            else
                            {
                                // For other forms, the number itself fills the {0} slot of the
                                // body template.
                                postList[i].body = string.Format(EpicTales.s_Instance.m_protoDataMgr.formListElementDic[postList[i].formNo].GetBody(), postList[i].formParam1);
                            }
                        }
                        else
                        {
                            postList[i].body = EpicTales.s_Instance.m_protoDataMgr.formListElementDic[postList[i].formNo].GetBody();
                        }

                        // The defaults are applied after the body is formatted, so a form-29 body
                        // uses the server sName even when that name is empty and only later
                        // becomes "GM".
                        if (string.IsNullOrEmpty(postList[i].sName))
                        {
                            postList[i].sName = "GM";
                        }

                        if (string.IsNullOrEmpty(postList[i].title))
                        {
                            postList[i].title = "None";
                        }

                        if (string.IsNullOrEmpty(postList[i].body))
                        {
                            postList[i].body = "None";
                        }

                    }
                    else
                    {
                        // Form number not found in the table: the server-supplied text is kept and
                        // only empty fields are defaulted.
                        if (string.IsNullOrEmpty(postList[i].sName))
                        {
                            postList[i].sName = "GM";
                        }

                        if (string.IsNullOrEmpty(postList[i].title))
                        {
                            postList[i].title = "None";
                        }

                        if (string.IsNullOrEmpty(postList[i].body))
                        {
                            postList[i].body = "None";
                        }
                    }
                }
                else
                {
                    // formNo of zero or less: no form lookup is done, so only the defaults apply.
                    if (string.IsNullOrEmpty(postList[i].sName))
                    {
                        postList[i].sName = "GM";
                    }

                    if (string.IsNullOrEmpty(postList[i].title))
                    {
                        postList[i].title = "None";
                    }

                    if (string.IsNullOrEmpty(postList[i].body))
                    {
                        postList[i].body = "None";
                    }
                }
                // Added to both collections at the same time so that a scroller index matches an
                // mlst_Post index.
                mlst_Post.Add(postList[i]);
                m_ReuseableScroller.Add(postList[i]);
            }

            mailCount.text = string.Format("{0} {1}/{2}", Translation.GetStr(4194), postList.Count, 200);
            // An empty list hides the mail notify icon; a non-empty list never turns it back on
            // here.
            if(postList.Count == 0)
            {
                if(GoodsCanvas.s_Instance != null)
                {
                    GoodsCanvas.s_Instance.mg_MailNotifyIcon.SetActive(false);
                }
            }
            // Only the full sync scrolls back to the first post; the take and delete delegates
            // call RefreshAll instead.
            m_ReuseableScroller.FocusIndex(0);
            RefreshAllFriendShipBtn();
        }
        else
        {
            // Failure path: mlst_Post, the scroller and the count label keep their previous
            // contents.
            EpicTales.s_Instance.PostErrorCheck(returnCode);
            DBG.Log("[getPostListOPR] response FAIL. returnCode : " + (PostSystem.PostErrorCode)returnCode);
        }

        if (updateCnt < 0)
            DBG.Log(string.Format("(SyncFail:{0})", (PostSystem.PostErrorCode)returnCode));
        else
            DBG.Log(string.Format("(UpdateCnt:{0} / {1})", updateCnt, postList != null ? postList.Count : 0));

        if (deleteCnt < 0)
            DBG.Log(string.Format("(DeleteSyncFail:{0})", (PostSystem.PostErrorCode)returnCode));
        else
            DBG.Log(string.Format("(DeleteCnt:{0} / {1})", deleteCnt, postList != null ? postList.Count : 0));

        if (postList == null)
        {
            DBG.Log("[getPostListOPR] PostResult is NULL");
            return;
        }
       
        DBG.Log("[getPostListOPR] PostResult Total Count : " + postList.Count);
    }

    /// <summary>
    /// A post whose attachment has already been taken is deleted; any other post has its attachment
    /// taken. The server answers through deletePostOPRDelegate or takePostOPRDelegate.
    /// </summary>
    public void GetMailBtn(PostSystem.Post nowPost)
    {

        if (nowPost.bTakeAttach)
        {
            StartCoroutine(PostMgr.s_Instance.deletePostOPR(nowPost.postNo, deletePostOPRDelegate));
        }
        else
        {
            StartCoroutine(PostMgr.s_Instance.takePostOPR(nowPost.postNo, takePostOPRDelegate));
        }
    }

    /// <summary>
    /// Callback for taking one post's attachment. On success it rebuilds the list with the same
    /// text rules as getPostListOPRDelegate. If postTaken is set, it adds every reward in itemList
    /// to the inventory, closes the detail popup and opens the reward popup with the full item
    /// list.
    /// </summary>
    public void takePostOPRDelegate(sbyte returnCode, PostSystem.Post postTaken, List<PostSystem.Post> postList , List<SvrRewardItem> itemList)
    {
        if (returnCode == (sbyte)PostSystem.PostErrorCode.Ok)
        {
            DBG.Log("[takePostOPR] Success! ");
            DBG.Log("[takePostListOPR] PostResult Total Count : " + postList.Count);

            // The server returns the whole remaining list, so the local copy is rebuilt from
            // scratch rather than edited.
            mlst_Post.Clear();
            m_ReuseableScroller.Clear();

            for (int i = 0; i < postList.Count; ++i)
            {
                // The same form-table rules as in getPostListOPRDelegate: form 29 keeps sName,
                // forms 30 and 31 look up a stage name, and other forms format formParam1.
                if (postList[i].formNo > 0)
                {
                    if (EpicTales.s_Instance.m_protoDataMgr.formListElementDic.ContainsKey((int)postList[i].formNo))
                    {
                        if (postList[i].formNo != 29)
                        {
                            postList[i].sName = EpicTales.s_Instance.m_protoDataMgr.formListElementDic[postList[i].formNo].GetSenderName();
                        }

                        postList[i].title = EpicTales.s_Instance.m_protoDataMgr.formListElementDic[postList[i].formNo].GetTitle();
                        if (postList[i].formNo == 29)
                        {
                            postList[i].body = string.Format(EpicTales.s_Instance.m_protoDataMgr.formListElementDic[postList[i].formNo].GetBody(), postList[i].sName);
                        }
                        else if (postList[i].formParam1 > 0)
                        {
                            if (postList[i].formNo == 30 || postList[i].formNo == 31)
                            {
                                // Same four-digit prefix rule: formParam1 must have at least four
                                // digits.
                                int tribeNo = int.Parse(postList[i].formParam1.ToString().Substring(0, 4));
                                string stageName = Translation.GetStr(EpicTales.s_Instance.m_protoDataMgr.BossRaidElementDic[tribeNo].GetStageElement(postList[i].formParam1).StageNameID);
                                postList[i].body = string.Format(EpicTales.s_Instance.m_protoDataMgr.formListElementDic[postList[i].formNo].GetBody(), stageName);
                            }
                            else
                            {
                                postList[i].body = string.Format(EpicTales.s_Instance.m_protoDataMgr.formListElementDic[postList[i].formNo].GetBody(), postList[i].formParam1);
                            }
                        }
                        else
                        {
                            postList[i].body = EpicTales.s_Instance.m_protoDataMgr.formListElementDic[postList[i].formNo].GetBody();
                        }

                        if (string.IsNullOrEmpty(postList[i].sName))
                        {
                            postList[i].sName = "GM";
                        }

                        if (string.IsNullOrEmpty(postList[i].title))
                        {
                            postList[i].title = "None";
                        }

                        if (string.IsNullOrEmpty(postList[i].body))
                        {
                            postList[i].body = "None";
                        }

                    }
                    else
                    {
                        if (string.IsNullOrEmpty(postList[i].sName))
                        {
                            postList[i].sName = "GM";
                        }

                        if (string.IsNullOrEmpty(postList[i].title))
                        {
                            postList[i].title = "None";
                        }

                        if (string.IsNullOrEmpty(postList[i].body))
                        {
                            postList[i].body = "None";
                        }
                    }
                }
                else
                {
                    if (string.IsNullOrEmpty(postList[i].sName))
                    {
                        postList[i].sName = "GM";
                    }

                    if (string.IsNullOrEmpty(postList[i].title))
                    {
                        postList[i].title = "None";
                    }

                    if (string.IsNullOrEmpty(postList[i].body))
                    {
                        postList[i].body = "None";
                    }
                }
                mlst_Post.Add(postList[i]);
                m_ReuseableScroller.Add(postList[i]);
            }

            mailCount.text = string.Format("{0} {1}/{2}", Translation.GetStr(4194), postList.Count, 200);

            if(postList.Count == 0)
            {
                if(GoodsCanvas.s_Instance != null)
                {
                    GoodsCanvas.s_Instance.mg_MailNotifyIcon.SetActive(false);
                }
            }
                
            // Redraws the rebuilt entries without changing the scroll position.
            m_ReuseableScroller.RefreshAll();

            // The rewards are granted only when the server reports which post was taken.
            if (postTaken != null)
            {              
                // Each item is added to the inventory one by one; nothing here merges duplicate
                // item numbers.
                for(int i = 0;i<itemList.Count;++i)
                {
                    EpicTales.s_Instance.AddRewardItemToInven(itemList[i]);
                    DBG.Log("TakePost Vnum : " + itemList[i].Vnum);
                }

                // Refreshes notification state after the inventory changes.
                EpicTales.s_Instance.m_InfoNotifyData.setNotify();
                //Getting Effect popup

                UIManager.s_Instance.HidePopup(POPUPNAME_E.MailDetailPopup);

                // The popup is shown first and then filled, using the same itemList that was added
                // to the inventory.
                UIManager.s_Instance.ShowPopup(POPUPNAME_E.AchievementRewardPopup);
                UIManager.s_Instance.m_AchievementRewardPopup.SettingPopup(itemList, true);
            }

            // Runs on the rebuilt mlst_Post, so the button reflects the remaining friendship
            // posts.
            RefreshAllFriendShipBtn();
        }
        else
        {
            // On failure the list is left as it was and postTaken is only logged.
            EpicTales.s_Instance.PostErrorCheck(returnCode);
            DBG.Log("[takePostOPR] response FAIL. returnCode : " + (PostSystem.PostErrorCode)returnCode);
        }


        if (postTaken == null)
        {
            DBG.Log("[takePostOPR] Result is NULL");
            return;
        }
        DBG.Log("[takePostOPR] TakePost Success. takenPost Id : " + postTaken.postNo);


    }

    /// <summary>
    /// Callback for deleting a post. On success it rebuilds the list from the server's remaining
    /// posts using the same text rules. It closes the detail popup whether or not the delete
    /// succeeded.
    /// </summary>
    public void deletePostOPRDelegate(sbyte returnCode, PostSystem.Post post, List<PostSystem.Post> postList)
    {
        if (returnCode == (sbyte)PostSystem.PostErrorCode.Ok)
        {
            DBG.Log("[deletePostOPR] Success! ");
            DBG.Log("[deletePostListOPR] PostResult Total Count : " + postList.Count);

            mlst_Post.Clear();
            m_ReuseableScroller.Clear();

            // Same form-table rules as in the other delegates.
            for (int i = 0; i < postList.Count; ++i)
            {
                if (postList[i].formNo > 0)
                {
                    if (EpicTales.s_Instance.m_protoDataMgr.formListElementDic.ContainsKey((int)postList[i].formNo))
                    {
                        if (postList[i].formNo != 29)
                        {
                            postList[i].sName = EpicTales.s_Instance.m_protoDataMgr.formListElementDic[postList[i].formNo].GetSenderName();
                        }

                        postList[i].title = EpicTales.s_Instance.m_protoDataMgr.formListElementDic[postList[i].formNo].GetTitle();

                        if (postList[i].formNo == 29)
                        {
                            postList[i].body = string.Format(EpicTales.s_Instance.m_protoDataMgr.formListElementDic[postList[i].formNo].GetBody(), postList[i].sName);
                        }
                        else if (postList[i].formParam1 > 0)
                        {
                            if (postList[i].formNo == 30 || postList[i].formNo == 31)
                            {
                                // The four-digit prefix of formParam1 selects the boss raid entry,
                                // so formParam1 must have at least four digits.
                                int tribeNo = int.Parse(postList[i].formParam1.ToString().Substring(0, 4));
                                string stageName = Translation.GetStr(EpicTales.s_Instance.m_protoDataMgr.BossRaidElementDic[tribeNo].GetStageElement(postList[i].formParam1).StageNameID);
                                postList[i].body = string.Format(EpicTales.s_Instance.m_protoDataMgr.formListElementDic[postList[i].formNo].GetBody(), stageName);
                            }
                            else
                            {
                                postList[i].body = string.Format(EpicTales.s_Instance.m_protoDataMgr.formListElementDic[postList[i].formNo].GetBody(), postList[i].formParam1);
                            }
                        }
                        else
                        {
                            postList[i].body = EpicTales.s_Instance.m_protoDataMgr.formListElementDic[postList[i].formNo].GetBody();
                        }

                        if (string.IsNullOrEmpty(postList[i].sName))
                        {
                            postList[i].sName = "GM";
                        }

                        if (string.IsNullOrEmpty(postList[i].title))
                        {
                            postList[i].title = "None";
                        }

                        if (string.IsNullOrEmpty(postList[i].body))
                        {
                            postList[i].body = "None";
                        }

                    }
                    else
                    {
                        if (string.IsNullOrEmpty(postList[i].sName))
                        {
                            postList[i].sName = "GM";
                        }

                        if (string.IsNullOrEmpty(postList[i].title))
                        {
                            postList[i].title = "None";
                        }

                        if (string.IsNullOrEmpty(postList[i].body))
                        {
                            postList[i].body = "None";
                        }
                    }
                }
                else
                {
                    if (string.IsNullOrEmpty(postList[i].sName))
                    {
                        postList[i].sName = "GM";
                    }

                    if (string.IsNullOrEmpty(postList[i].title))
                    {
                        postList[i].title = "None";
                    }

                    if (string.IsNullOrEmpty(postList[i].body))
                    {
                        postList[i].body = "None";
                    }
                }
                mlst_Post.Add(postList[i]);
                m_ReuseableScroller.Add(postList[i]);
            }

            mailCount.text = string.Format("{0} {1}/{2}", Translation.GetStr(4194), postList.Count, 200);
            if(postList.Count == 0)
            {
                if(GoodsCanvas.s_Instance != null)
                {
                    GoodsCanvas.s_Instance.mg_MailNotifyIcon.SetActive(false);
                }
            }
                
            // Redraws in place; the scroll position is not reset.
            m_ReuseableScroller.RefreshAll();

            RefreshAllFriendShipBtn();
        }
        else
        {
            EpicTales.s_Instance.PostErrorCheck(returnCode);
            DBG.Log("[deletePostOPR] response FAIL. returnCode : " + (ErrorCode)returnCode);
        }


        if (post == null)
        {
            DBG.Log("[deletePostOPR] Result is NULL");
        }
        else
        {
            DBG.Log("[deletePostOPR] Success. delete Id : " + post.postNo);
        }

        // Outside the result check, so the detail popup closes on failure as well.
        UIManager.s_Instance.HidePopup(POPUPNAME_E.MailDetailPopup);
    }

    public void GetAllFriendShipMailBtn()
    {

        // The result comes back through takeAllFriendShipPostOPRDelegate.
        StartCoroutine(PostMgr.s_Instance.takeAllFriendShipPostOPR(takeAllFriendShipPostOPRDelegate));

    }

    /// <summary>
    /// Callback for taking all friendship posts. It rebuilds the list and grants the rewards
    /// without first checking returnCode, and passes returnCode to PostErrorCheck only at the end.
    /// The rewards are shown as a single merged entry.
    /// </summary>
    public void takeAllFriendShipPostOPRDelegate(sbyte returnCode, List<PostSystem.Post> postTaken, List<PostSystem.Post> postList, List<SvrRewardItem> itemList)
    {
        DBG.Log("[takeAllFriendShipPostOPR] Success! ");
        DBG.Log("[takeAllFriendShipPostListOPR] PostResult Total Count : " + postList.Count);

        // The rebuild runs for any returnCode, so postList is dereferenced here on every call.
        mlst_Post.Clear();
        m_ReuseableScroller.Clear();

        // Same form-table rules as in the other delegates.
        for (int i = 0; i < postList.Count; ++i)
        {
            if (postList[i].formNo > 0)
            {
                if (EpicTales.s_Instance.m_protoDataMgr.formListElementDic.ContainsKey((int)postList[i].formNo))
                {
                    if (postList[i].formNo != 29)
                    {
                        postList[i].sName = EpicTales.s_Instance.m_protoDataMgr.formListElementDic[postList[i].formNo].GetSenderName();
                    }

                    postList[i].title = EpicTales.s_Instance.m_protoDataMgr.formListElementDic[postList[i].formNo].GetTitle();

                    if (postList[i].formNo == 29)
                    {
                        postList[i].body = string.Format(EpicTales.s_Instance.m_protoDataMgr.formListElementDic[postList[i].formNo].GetBody(), postList[i].sName);
                    }
                    else if (postList[i].formParam1 > 0)
                    {
                        if (postList[i].formNo == 30 || postList[i].formNo == 31)
                        {
                            // The four-digit prefix of formParam1 selects the boss raid entry, so
                            // formParam1 must have at least four digits.
                            int tribeNo = int.Parse(postList[i].formParam1.ToString().Substring(0, 4));
                            string stageName = Translation.GetStr(EpicTales.s_Instance.m_protoDataMgr.BossRaidElementDic[tribeNo].GetStageElement(postList[i].formParam1).StageNameID);
                            postList[i].body = string.Format(EpicTales.s_Instance.m_protoDataMgr.formListElementDic[postList[i].formNo].GetBody(), stageName);
                        }
                        else
                        {
                            postList[i].body = string.Format(EpicTales.s_Instance.m_protoDataMgr.formListElementDic[postList[i].formNo].GetBody(), postList[i].formParam1);
                        }
                    }
                    else
                    {
                        postList[i].body = EpicTales.s_Instance.m_protoDataMgr.formListElementDic[postList[i].formNo].GetBody();
                    }

                    if (string.IsNullOrEmpty(postList[i].sName))
                    {
                        postList[i].sName = "GM";
                    }

                    if (string.IsNullOrEmpty(postList[i].title))
                    {
                        postList[i].title = "None";
                    }

                    if (string.IsNullOrEmpty(postList[i].body))
                    {
                        postList[i].body = "None";
                    }

                }
                else
                {
                    if (string.IsNullOrEmpty(postList[i].sName))
                    {
                        postList[i].sName = "GM";
                    }

                    if (string.IsNullOrEmpty(postList[i].title))
                    {
                        postList[i].title = "None";
                    }

                    if (string.IsNullOrEmpty(postList[i].body))
                    {
                        postList[i].body = "None";
                    }
                }
            }
            else
            {
                if (string.IsNullOrEmpty(postList[i].sName))
                {
                    postList[i].sName = "GM";
                }

                if (string.IsNullOrEmpty(postList[i].title))
                {
                    postList[i].title = "None";
                }

                if (string.IsNullOrEmpty(postList[i].body))
                {
                    postList[i].body = "None";
                }
            }
            mlst_Post.Add(postList[i]);
            m_ReuseableScroller.Add(postList[i]);
        }

        mailCount.text = string.Format("{0} {1}/{2}", Translation.GetStr(4194), postList.Count, 200);
        if(postList.Count == 0)
        {
            if(GoodsCanvas.s_Instance != null)
            {
                GoodsCanvas.s_Instance.mg_MailNotifyIcon.SetActive(false);
            }
        }
            
        m_ReuseableScroller.RefreshAll();

        // Rewards are handled only when at least one post was taken.
        if (postTaken != null && postTaken.Count > 0)
        {
            List<SvrRewardItem> rItem = new List<SvrRewardItem>();
            // A single item that gathers every reward, so the popup shows one entry.
            SvrRewardItem sRewardItem = new SvrRewardItem();

            for (int i = 0; i < postTaken.Count; ++i)
            {
                // The items are paired with the taken posts by index; items past postTaken.Count
                // are neither added to the inventory nor counted.
                if(itemList.Count > i) {
                    EpicTales.s_Instance.AddRewardItemToInven(itemList[i]);

                    // Vnum is overwritten each time, so the last item's number wins, while Cnt is
                    // summed. For example, three items with Cnt 5 give one entry with Cnt 15.
                    sRewardItem.Vnum = itemList[i].Vnum;
                    sRewardItem.Cnt += itemList[i].Cnt;
                    DBG.Log("TakeAllFriendShipPost Vnum : " + itemList[i].Vnum);
                }
            }
            rItem.Add(sRewardItem);

            EpicTales.s_Instance.m_InfoNotifyData.setNotify();
            //Getting Effect popup

            UIManager.s_Instance.ShowPopup(POPUPNAME_E.AchievementRewardPopup);
            UIManager.s_Instance.m_AchievementRewardPopup.SettingPopup(rItem, true);
        }

        // Runs after the rebuild so the button reflects the posts that remain.
        RefreshAllFriendShipBtn();
        // Reports the return code after all list and reward work has already been done.
        EpicTales.s_Instance.PostErrorCheck(returnCode);
        DBG.Log("[takeAllFriendShipPostOPR] response. returnCode : " + (PostSystem.PostErrorCode)returnCode);

       
    }
    #endregion

    /// <summary>
    /// Shows the take-all button only if at least one friendship post can be taken without
    /// friendship reaching 500. It walks mlst_Post in order, adds each friendship post's first
    /// attachment data0 to a running total, and counts posts while m_iFriendShip plus that total
    /// stays below 500.
    /// </summary>
    void RefreshAllFriendShipBtn()
    {
        int iCnt = 0;
        int iTotalUp = 0;

        if (mlst_Post.Count > 0)
        {
            for (int i = 0; i < mlst_Post.Count; ++i)
            {
                PostSystem.Post post = mlst_Post[i];
                if (post.formNo == (int)SYSTEM_MAIL_TYPE.FRIENDSHIP)
                {
                    // Requires every friendship post to have at least one attachment.
                    iTotalUp += post.postAttachList[0].data0;

                    // For example, with m_iFriendShip 480 and two posts worth 10 each, the first
                    // gives 490 and is counted, while the second reaches 500 and stops the loop;
                    // iCnt is 1, so the button shows.
                    if (EpicTales.s_Instance.m_iFriendShip + iTotalUp < 500)
                    {
                        iCnt++;
                    }
                    else
                    {
                        // Stops at the first post that would reach 500; later posts are not
                        // checked, even smaller ones.
                        break;
                    }
                }
                
            }
        }

        if (iCnt > 0)
        {
            allFriendShipBtn.SetActive(true);
        }
        else
        {
            allFriendShipBtn.SetActive(false);
        }
    }
}
