/*
 * Each request method runs a BoardMgr coroutine on this component, sending the public fields below
 * as the token, hero number, page size and writer, and the matching sample delegate receives the
 * reply. Hero board posts and recommendations are keyed by heroVnum. A support ticket is sent with
 * a title and the device's operating system instead.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Debug receiver for board service replies (TestBoardSystemScene): the Request* methods start
/// BoardMgr operations on RootSingleTone.BoardURL, and each sample_*Delegate logs the outcome and
/// caches the latest lists.
/// </summary>
public class BoardGUI : MonoBehaviour
{
    void Awake()
    {
        // Keeps this object across scene loads, so the coroutines it started are not stopped by a
        // scene change before their reply arrives.
        DontDestroyOnLoad(this);
    }

    #region Requests

    /// <summary>Reads the hero board of heroVnum (bRelay continues with the next page).</summary>
    public void RequestHeroBoard(bool bRelay)
    {
        // Asks for readCount posts; bRelay is passed through to the service unchanged.
        StartCoroutine(BoardMgr.s_Instance.boardSyncOPR(0, token, RootSingleTone.BoardURL, 0, heroVnum, bRelay, readCount, sample_boardSyncOPRDelegate));
    }

    public void InsertHeroBoard(string body)
    {
        StartCoroutine(BoardMgr.s_Instance.insertBoardOPR(0, token, RootSingleTone.BoardURL, heroVnum, ownerId, ownerName, body, sample_insertBoardOPRDelegate));
    }

    public void RecommandHeroBoard(int serNo)
    {
        StartCoroutine(BoardMgr.s_Instance.recommandBoardOPR(token, RootSingleTone.BoardURL, heroVnum, serNo, ownerId, sample_recommandBoardOPRDelegate));
    }

    public void InsertBoardCenter(string title, string body)
    {
        // SystemInfo.operatingSystem is sent with the ticket, so the report carries the device's
        // system string.
        StartCoroutine(BoardMgr.s_Instance.insertBoardCenterOPR(RootSingleTone.BoardURL, 0, ownerId, ownerName, title, body, SystemInfo.operatingSystem, sample_insertBoardOPRDelegate));
    }

    #endregion

    public void sample_boardSyncOPRDelegate(BoardErrorCode returnCode, List<Board> recomList, List<Board> boardList)
    {
        if (returnCode == BoardErrorCode.Success)
            DBG.Log("[boardSyncOPR] Success! recom : " + recomList.Count + " board : " + boardList.Count);
        else
            DBG.Log("[boardSyncOPR] response FAIL. returnCode : " + returnCode);

        // Both lists are cached whatever the result code, and each reply replaces the previous
        // one.
        recomListRecv = recomList;
        boardListRecv = boardList;

        for (int i = 0; i < boardList.Count; ++i)
        {
            Board board = boardList[i];
            DBG.Log(string.Format("[Board] serNo:{0} by:{1}({2}) recom:{3} at:{4} {5}", board.serNo, board.userName, board.id, board.recom, board.regTime, board.body));
        }
    }

    public void sample_insertBoardOPRDelegate(BoardErrorCode returnCode, Board board)
    {
        // A null board is logged with serial number 0.
        if (returnCode == BoardErrorCode.Success)
            DBG.Log("[insertBoardOPR] Success! serNo : " + (board == null ? 0 : board.serNo));
        else
            DBG.Log("[insertBoardOPR] response FAIL. returnCode : " + returnCode);
    }

    public void sample_recommandBoardOPRDelegate(BoardErrorCode returnCode, long serNo, int recomCnt)
    {
        if (returnCode == BoardErrorCode.Success)
            DBG.Log("[recommandBoardOPR] Success! serNo : " + serNo + " recomCnt : " + recomCnt);
        else
            DBG.Log("[recommandBoardOPR] response FAIL. returnCode : " + returnCode);
    }

    #region Local Variables

    List<Board> recomListRecv = null;
    List<Board> boardListRecv = null;

    #endregion

    /// <summary>
    /// These are public so they can be set in the Inspector, and each request reads them at the
    /// moment it is made.
    /// </summary>
    public string token = "notimplement";
    public int heroVnum = 0;
    public int readCount = 10;
    public long ownerId = 0;
    public string ownerName = "tester";
}
