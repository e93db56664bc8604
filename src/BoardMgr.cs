using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;
using SimpleJSON;

/// <summary>
/// Client of the board service (hero boards, guild boards and support tickets). The service is
/// HTTP on RootSingleTone.BoardURL, not the game server connection: every request is a form POST
/// carrying the server area (areaCode) and the login signature the game server handed out (sig),
/// and every answer is JSON with a "result" code (BoardErrorCode). Times travel as UTC
/// "yyyy-MM-dd HH:mm:ss".
/// </summary>
public class BoardMgr : MonoBehaviour
{
    public GameObject mg_NetWorkCircleLoading;

    public static BoardMgr s_Instance = null;

    /// <summary>Area code of the game server in use; the board service keeps boards per area.</summary>
    public int areaCode;

    /// <summary>Login signature from the game server, proof of the player's session.</summary>
    public string sig = string.Empty;

    /// <summary>Seconds a request may take before it counts as a network error.</summary>
    public float requestTimeout = 10f;

    const string TimeFormat = "yyyy-MM-dd HH:mm:ss";

    // Paging cursor of the list last read: the board it belongs to and the smallest serial number
    // received, so a relay read continues below it.
    string cursorKey = string.Empty;
    long cursorSerNo = 0;

    void Awake()
    {
        if (s_Instance != null && s_Instance != this)
        {
            Destroy(gameObject);
            return;
        }
        s_Instance = this;
        DontDestroyOnLoad(this);
    }

    /// <summary>
    /// Reads a page of a board. boardType is 0 for a hero board (targetId the hero vnum) and 1 for a
    /// guild board (targetId the guild id). sendType 0 reads all posts, 1 only recommended ones.
    /// bRelay continues below the last page read of the same board; otherwise reading starts at the
    /// newest post. The callback gets the recommended posts and the page of posts, never null.
    /// </summary>
    public IEnumerator boardSyncOPR(int boardType, string token, string url, byte sendType, int targetId, bool bRelay, int readCount, Action<BoardErrorCode, List<Board>, List<Board>> delegateAction)
    {
        string key = boardType + "/" + targetId + "/" + sendType;
        if (!bRelay || cursorKey != key)
        {
            cursorKey = key;
            cursorSerNo = 0;
        }

        WWWForm form = NewForm(token);
        form.AddField("boardType", boardType.ToString(CultureInfo.InvariantCulture));
        form.AddField("sendType", sendType.ToString(CultureInfo.InvariantCulture));
        form.AddField("targetId", targetId.ToString(CultureInfo.InvariantCulture));
        form.AddField("lastSerNo", cursorSerNo.ToString(CultureInfo.InvariantCulture));
        form.AddField("readCount", readCount.ToString(CultureInfo.InvariantCulture));

        JSONNode answer = null;
        BoardErrorCode code = BoardErrorCode.NetworkError;
        yield return StartCoroutine(CoPost(url, "list", form, (c, node) => { code = c; answer = node; }));

        List<Board> recomList = new List<Board>();
        List<Board> boardList = new List<Board>();
        if (code == BoardErrorCode.Success && answer != null)
        {
            recomList = ReadBoardList(answer["recomList"]);
            boardList = ReadBoardList(answer["boardList"]);

            for (int i = 0; i < boardList.Count; ++i)
            {
                if (cursorSerNo == 0 || boardList[i].serNo < cursorSerNo)
                    cursorSerNo = boardList[i].serNo;
            }
        }

        if (delegateAction != null)
        {
            delegateAction(code, recomList, boardList);
        }
    }

    /// <summary>
    /// Writes a post on a board (boardType and targetId as in boardSyncOPR). The callback gets the
    /// post as stored, or null on failure.
    /// </summary>
    public IEnumerator insertBoardOPR(int boardType, string token, string url, int targetId, long ownerId, string ownerName, string body, Action<BoardErrorCode, Board> delegateAction)
    {
        WWWForm form = NewForm(token);
        form.AddField("boardType", boardType.ToString(CultureInfo.InvariantCulture));
        form.AddField("targetId", targetId.ToString(CultureInfo.InvariantCulture));
        form.AddField("ownerId", ownerId.ToString(CultureInfo.InvariantCulture));
        form.AddField("ownerName", ownerName ?? string.Empty);
        form.AddField("body", body ?? string.Empty);

        JSONNode answer = null;
        BoardErrorCode code = BoardErrorCode.NetworkError;
        yield return StartCoroutine(CoPost(url, "insert", form, (c, node) => { code = c; answer = node; }));

        Board board = null;
        if (code == BoardErrorCode.Success && answer != null)
        {
            board = ReadBoard(answer["board"]);
        }

        if (delegateAction != null)
        {
            delegateAction(code, board);
        }
    }

    /// <summary>
    /// Recommends a post of a hero board. The callback gets the post's serial number and its new
    /// recommend count.
    /// </summary>
    public IEnumerator recommandBoardOPR(string token, string url, int heroVnum, int serNo, long ownerId, Action<BoardErrorCode, long, int> delegateAction)
    {
        WWWForm form = NewForm(token);
        form.AddField("targetId", heroVnum.ToString(CultureInfo.InvariantCulture));
        form.AddField("serNo", serNo.ToString(CultureInfo.InvariantCulture));
        form.AddField("ownerId", ownerId.ToString(CultureInfo.InvariantCulture));

        JSONNode answer = null;
        BoardErrorCode code = BoardErrorCode.NetworkError;
        yield return StartCoroutine(CoPost(url, "recommand", form, (c, node) => { code = c; answer = node; }));

        long retSerNo = serNo;
        int recomCnt = 0;
        if (code == BoardErrorCode.Success && answer != null)
        {
            retSerNo = ParseLong(answer["serNo"], serNo);
            recomCnt = (int)ParseLong(answer["recom"], 0);
        }

        if (delegateAction != null)
        {
            delegateAction(code, retSerNo, recomCnt);
        }
    }

    /// <summary>
    /// Sends a support ticket: its category (typeIdx), title, body and the device report. The
    /// callback gets the ticket as stored, or null on failure.
    /// </summary>
    public IEnumerator insertBoardCenterOPR(string url, int typeIdx, long ownerId, string ownerName, string title, string body, string systemInfo, Action<BoardErrorCode, Board> delegateAction)
    {
        WWWForm form = NewForm(string.Empty);
        form.AddField("typeIdx", typeIdx.ToString(CultureInfo.InvariantCulture));
        form.AddField("ownerId", ownerId.ToString(CultureInfo.InvariantCulture));
        form.AddField("ownerName", ownerName ?? string.Empty);
        form.AddField("title", title ?? string.Empty);
        form.AddField("body", body ?? string.Empty);
        form.AddField("systemInfo", systemInfo ?? string.Empty);

        JSONNode answer = null;
        BoardErrorCode code = BoardErrorCode.NetworkError;
        yield return StartCoroutine(CoPost(url, "center", form, (c, node) => { code = c; answer = node; }));

        Board board = null;
        if (code == BoardErrorCode.Success && answer != null)
        {
            board = ReadBoard(answer["board"]);
        }

        if (delegateAction != null)
        {
            delegateAction(code, board);
        }
    }

    WWWForm NewForm(string token)
    {
        WWWForm form = new WWWForm();
        form.AddField("areaCode", areaCode.ToString(CultureInfo.InvariantCulture));
        form.AddField("sig", sig ?? string.Empty);
        form.AddField("token", token ?? string.Empty);
        return form;
    }

    /// <summary>
    /// Posts the form to {url}/ingameservice/board/{action}.json and hands the result code and the
    /// parsed answer to done. A missing URL, a transport error, a timeout or an unreadable answer
    /// give NetworkError and no answer.
    /// </summary>
    IEnumerator CoPost(string url, string action, WWWForm form, Action<BoardErrorCode, JSONNode> done)
    {
        if (string.IsNullOrEmpty(url))
        {
            DBG.LogWarning("[BoardMgr] no board URL");
            done(BoardErrorCode.NetworkError, null);
            yield break;
        }

        string fullUrl = string.Format("{0}/ingameservice/board/{1}.json", url.TrimEnd('/'), action);
        WWW www = new WWW(fullUrl, form);

        if (mg_NetWorkCircleLoading != null)
            mg_NetWorkCircleLoading.SetActive(true);

        float waited = 0f;
        while (!www.isDone && waited < requestTimeout)
        {
            waited += Time.unscaledDeltaTime;
            yield return null;
        }

        if (mg_NetWorkCircleLoading != null)
            mg_NetWorkCircleLoading.SetActive(false);

        if (!www.isDone || !string.IsNullOrEmpty(www.error))
        {
            DBG.Log("[BoardMgr] " + action + " failed : " + (www.isDone ? www.error : "timeout"));
            done(BoardErrorCode.NetworkError, null);
            yield break;
        }

        JSONNode answer = null;
        try
        {
            answer = JSON.Parse(www.text);
        }
        catch (Exception e)
        {
            DBG.Log("[BoardMgr] " + action + " unreadable answer : " + e.Message);
        }

        if (answer == null)
        {
            done(BoardErrorCode.NetworkError, null);
            yield break;
        }

        done((BoardErrorCode)(int)ParseLong(answer["result"], (long)BoardErrorCode.NetworkError), answer);
    }

    static List<Board> ReadBoardList(JSONNode list)
    {
        List<Board> boards = new List<Board>();
        if (list == null)
            return boards;

        for (int i = 0; i < list.Count; ++i)
        {
            Board board = ReadBoard(list[i]);
            if (board != null)
                boards.Add(board);
        }
        return boards;
    }

    static Board ReadBoard(JSONNode node)
    {
        if (node == null)
            return null;

        Board board = new Board();
        board.id = ParseLong(node["id"], 0);
        board.serNo = ParseLong(node["serNo"], 0);
        board.userName = node["userName"] != null ? node["userName"].Value : string.Empty;
        board.recom = (int)ParseLong(node["recom"], 0);
        board.body = node["body"] != null ? node["body"].Value : string.Empty;

        DateTime regTime;
        string time = node["regTime"] != null ? node["regTime"].Value : string.Empty;
        if (DateTime.TryParseExact(time, TimeFormat, CultureInfo.InvariantCulture, DateTimeStyles.AdjustToUniversal | DateTimeStyles.AssumeUniversal, out regTime))
            board.regTime = regTime;
        else
            board.regTime = DateTime.UtcNow;
        return board;
    }

    static long ParseLong(JSONNode node, long fallback)
    {
        long value;
        if (node != null && long.TryParse(node.Value, NumberStyles.Integer, CultureInfo.InvariantCulture, out value))
            return value;
        return fallback;
    }
}
