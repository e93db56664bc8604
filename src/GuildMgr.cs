using UnityEngine;
using System;
using System.Collections;
using System.Linq;
using System.Collections.Generic;
using SimpleJson;
using Locus;
using Locus.NetMessage;
using GuildSystem;

public class GuildMgr : MonoBehaviour
{
    public static NetConnection GameServer { get; private set; }

    public GameObject mg_NetWorkCircleLoading = null;

    public static GuildMgr s_Instance = null;

    /// <summary>
    /// The recommended list is reused for this many seconds after a successful fetch. Raising it
    /// lowers server traffic but shows a staler list.
    /// </summary>
    float cacheSecRecom = 1f;
    /// <summary>
    /// serverTime and clientTimeWhenSync are always written together in SyncServerTime, and only
    /// the pair is meaningful. Setting one without the other shifts every GetPassedTime and
    /// GetRemainTime result.
    /// </summary>
    DateTime serverTime;                    // 마지막으로 서버와 통신했을 때 서버의 시간
    DateTime clientTimeWhenSync;			// 마지막으로 서버와 통신했을 때 클라이언트의 시간
    List<Guild> recommandGuildList = null;
    DateTime cacheTimeRecom;				// 캐쉬된 추천 리스트의 유지시간
    Guild myGuild;
    int myGuildMemberSerial;
    int reqGuildMemberSerial;

    public TimeSpan RemainCacheRecom
    {
        get
        {
            if (cacheTimeRecom > DateTime.UtcNow)
            {
                return cacheTimeRecom - DateTime.UtcNow;
            }
            return new TimeSpan(0);
        }
    }
    public bool IsCacheRecom
    {
        get
        {
            if (cacheTimeRecom > DateTime.UtcNow)
            {
                return true;
            }
            return false;
        }
    }

    public DateTime ServerTime
    {
        get { return serverTime; }
    }

    // 현재 서버시간을 반환
    public TimeSpan GetPassedTime(DateTime checkTime)
    {
        // Server and client clocks may differ, so checkTime (a server time) is shifted onto the
        // client clock before comparing it with DateTime.UtcNow. For example, a sync at server
        // 12:00:00 seen on the client clock as 12:00:05, with checkTime 11:59:00, gives an offset
        // of -60 s. The shifted time is 11:59:05, and at client 12:00:35 the result is 90 s. Any
        // clock skew between the machines cancels out; only the time elapsed since the last sync
        // counts.
        TimeSpan offset = checkTime - serverTime;
        DateTime revisedClientTimeWhenSync = clientTimeWhenSync + offset;   // 서버와 통신한 그 시점에 클라이언트로는 이 시간이었을 것이다.
        TimeSpan timeSpan = DateTime.UtcNow - revisedClientTimeWhenSync;	// 현재 클라에서 바라보는 시간과의 차이
        
        return timeSpan;
    }

    public TimeSpan GetRemainTime(DateTime checkTime)
    {
        // This is the mirror of GetPassedTime. With the same sync (server 12:00:00, client
        // 12:00:05) and checkTime 12:10:00, the offset is +600 s and the shifted time is 12:10:05.
        // At client 12:00:35 this returns 9 min 30 s. Once checkTime has passed, the result is
        // negative, and callers must treat that as expired.
        TimeSpan offset = checkTime - serverTime;
        DateTime revisedClientTimeWhenSync = clientTimeWhenSync + offset;   // 서버와 통신한 그 시점에 클라이언트로는 이 시간이었을 것이다.
        TimeSpan timeSpan = revisedClientTimeWhenSync - DateTime.UtcNow;	// 현재 클라에서 바라보는 시간과의 차이

        return timeSpan;
    }

    public static void SetNetConnection(NetConnection gameServer)
    {
        GameServer = gameServer;
    }

    void Awake()
    {
        // Only the first GuildMgr survives. A duplicate created by a reloaded scene destroys its
        // own GameObject and returns before touching s_Instance or the timers.
        if (s_Instance != null && s_Instance != this)
        {
            Destroy(gameObject);
            return;
        }
        s_Instance = this;

        // The manager and its cached guild state persist across scene loads. Every static helper
        // reads s_Instance, so it must exist before any request is made.
        DontDestroyOnLoad(this);

        // Both clocks start at the same local UTC, so the time helpers return client-only
        // differences until a server response arrives. cacheTimeRecom starts at now, so the first
        // recommendation request always goes to the server.
        serverTime = DateTime.UtcNow;
        clientTimeWhenSync = DateTime.UtcNow;
        cacheTimeRecom = DateTime.UtcNow;
    }

    // Use this for initialization
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
    }

    public void OnConnected()
    {
        DBG.Log("OnConnected, here is GuildMgr");
    }

    public void OnDisconnected(string reason)
    {
        DBG.Log("OnDisconnected, here is GuildMgr");
    }

    // 로딩 빙글빙글 입히기!
    public static Coroutine WaitUntilDoneWithLoadingBar(ResponseBase baseObj)
    {
        // Without a spinner object this defers to the library's own loading-bar wait. Otherwise it
        // runs a static coroutine, so the wait does not depend on which MonoBehaviour started it.
        if (s_Instance.mg_NetWorkCircleLoading == null)
        {
            return ResponseExtention.WaitUntilDoneWithLoadingBar(baseObj);
        }

        return StaticCoroutine.StartStaticCoroutine(_WaitUntilDoneWithLoadingBar(baseObj));
    }

    /// <summary>
    /// The spinner is turned on before the wait and off after it. Because it is a single shared
    /// object, overlapping requests can turn it off while another request is still pending.
    /// </summary>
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

    // 추천 길드 리스트를 서버에 요청
    public IEnumerator getRecommandGuildListOPR(Action<sbyte, List<Guild>> delegateAction)
    {
        // While the cache is valid, the server is not called and the loading spinner is not shown.
        // The callback gets code 0 and the stored list. That list can still be null if the last
        // successful response carried none.
        if (this.IsCacheRecom == true)
        {
            if (delegateAction != null)
            {
                delegateAction(0, recommandGuildList);
            }

            yield break;    // 유지시간이 아직 남아 있으면 그냥 표시만 해주면 된다.
        }

        var response = GameServer.SendOPREncrypted<List<Guild>, DateTime>("getRecommandGuildListOPR");
        yield return GuildMgr.WaitUntilDoneWithLoadingBar(response);

        // 예외처리
        if (response.IsSucceeded)
        {
            // Later code and callbacks may call GetPassedTime or GetRemainTime on the returned
            // data, so the clock pair must be updated first.
            this.SyncServerTime(response.Result2);   // 먼저 서버시간을 보정해 주어야 아래에서 보정된 값을 사용할 수 있다.

            // A null list from the server keeps the previous cached list rather than clearing it.
            // On failure, the callback still receives that older list along with the failure code.
            if (response.Result1 != null)
            {
                recommandGuildList = response.Result1;
            }

            // The cache is extended only on success, so a failed request is retried on the next
            // call instead of being cached.
            cacheTimeRecom = DateTime.UtcNow.AddSeconds(cacheSecRecom);   // 현재 시간에 캐쉬유지시간을 더해 캐쉬가 유지될 시간을 지정 한다.
        }

        // 델리게이트로 결과를 넘겨준다.
        if (delegateAction != null)
        {
            delegateAction(response.ReturnCode, recommandGuildList);
        }
    }

    // 테스트용 유저 생성
    public IEnumerator addTESTUserAndGuildOPRTEST(int amount, Action<sbyte, List<Guild>> delegateAction)
    {
        var response = GameServer.SendOPREncrypted<List<Guild>, DateTime>("addTESTUserAndGuildOPRTEST", amount * 10);
        yield return GuildMgr.WaitUntilDoneWithLoadingBar(response);

		// 예외처리
        if (response.IsSucceeded)
        {
            this.SyncServerTime(response.Result2);   // 먼저 서버시간을 보정해 주어야 아래에서 보정된 값을 사용할 수 있다.

			if (response.Result1 != null)
			{
				recommandGuildList = response.Result1;
			}

            cacheTimeRecom = DateTime.UtcNow.AddSeconds(cacheSecRecom);   // 현재 시간에 캐쉬유지시간을 더해 캐쉬가 유지될 시간을 지정 한다.
        }

		// 델리게이트로 결과를 넘겨준다.
		if (delegateAction != null)
		{
            delegateAction(response.ReturnCode, recommandGuildList);
		}
    }


    // 자신의 길드를 가져온다.
    public IEnumerator getMyGuildOPR(Action<sbyte, Guild> delegateAction)
    {
        var response = GameServer.SendOPREncrypted<Guild, DateTime, int>("getMyGuildOPR");
        yield return GuildMgr.WaitUntilDoneWithLoadingBar(response);

        if (response.IsSucceeded)
        {
            this.SyncServerTime(response.Result2);

            // A successful response with a null guild is stored as null; the player having no
            // guild is not reported as a failure. On failure the cached guild and the
            // request-member count are both reset.
            if (myGuild == null || response.Result1 == null || myGuild.GId != response.Result1.GId)
            {
                myGuildMemberSerial = 0;
                reqGuildMemberSerial = 0;
            }
            myGuild = response.Result1;

            // 여기다가 이렇게 넣자니 문제가 있긴한데.. 길드의 요청 멤버 수 보여주는 UI와 direct response가 UI모듈에 들어갈 수 있으면 그리로 이동
            EpicTales.s_Instance.myGuildReqMember = response.Result3;
        }
        else
        {
            myGuild = null;
            EpicTales.s_Instance.myGuildReqMember = 0;
        }


        // 델리게이트로 결과를 넘겨준다.
        if (delegateAction != null)
        {
            //                               getMyGuildOPR이 꼭 실패한 이유만 코드에 들어가 있지는 않을 수 있음 (비회원의 경우..)
            delegateAction(response.ReturnCode, myGuild);
        }
    }

    // 자신의 길드 정보 중 Id, Name 만!
    public IEnumerator getMyGuildBasicInfoOPR(Action<sbyte, int, string, long> delegateAction)
    {
        var response = GameServer.SendOPREncrypted<int, string, long, int>("getMyGuildBasicInfoOPR");
        yield return GuildMgr.WaitUntilDoneWithLoadingBar(response);

        // These defaults (0, empty string, 0) are what the callback receives when the request
        // fails.
        int gId = 0;
        string gName = String.Empty;
        long gMasterId = 0;

        if (response.IsSucceeded)
        {
            gId = response.Result1;
            gName = response.Result2;
            gMasterId = response.Result3;

            // 각각 다른 함수에서 날라오니까, 이곳에서다가 멤버 넣는다
            EpicTales.s_Instance.myGuildReqMember = response.Result4;
        }
        else
        {
            EpicTales.s_Instance.myGuildReqMember = 0;
        }

        // 델리게이트로 결과를 넘겨준다.
        if (delegateAction != null)
        {
            delegateAction(response.ReturnCode, gId, gName, gMasterId);
        }
    }

    // 입력된 아이디의 길드를 가져온다.
    public IEnumerator getGuildOPR(int gId, Action<sbyte, Guild> delegateAction)
    {
        var response = GameServer.SendOPREncrypted<Guild, DateTime>("getGuildOPR", gId);
        yield return GuildMgr.WaitUntilDoneWithLoadingBar(response);

        Guild theGuild = null;
        if (response.IsSucceeded)
        {
            this.SyncServerTime(response.Result2);

            theGuild = response.Result1;
        }

        // 델리게이트로 결과를 넘겨준다.
        if (delegateAction != null)
        {
            //                               getGuildOPR이 꼭 실패한 이유만 코드에 들어가 있지는 않을 수 있음 (비회원의 경우..)
            delegateAction(response.ReturnCode, theGuild);
        }
    }

    // 요청 받은 길드 목록을 가져온다.
    public IEnumerator getRequestGuildOPR(Action<sbyte, List<Guild>> delegateAction)
    {
        var response = GameServer.SendOPREncrypted<List<Guild>, DateTime>("getRequestGuildOPR");
        yield return GuildMgr.WaitUntilDoneWithLoadingBar(response);
        
        List<Guild> resultList = null;
        if (response.IsSucceeded)
        {
            this.SyncServerTime(response.Result2);

            resultList = response.Result1;
        }

        // 델리게이트로 결과를 넘겨준다.
        if (delegateAction != null)
        {
            delegateAction(response.ReturnCode, resultList);
        }
    }

    // 해당 길드의 멤버 리스트를 얻어온다
    public IEnumerator getGuildMemberOPR(long gId, Action<sbyte, List<GuildUserInfo>> delegateAction)
    {
        // The serial lets the server answer relative to the member list already held for my own
        // guild. For any other guild no list is held, so serial 0 is sent to request the full
        // list.
        int serial = myGuildMemberSerial;
        if (myGuild == null || myGuild.GId != gId)
        {
            serial = 0; // 엉뚱한 길드는 serial을 0으로 해서 얻어와야함
        }

        var response = GameServer.SendOPREncrypted<List<GuildUserInfo>, DateTime, int>("getGuildMemberOPR", gId, serial);
        yield return GuildMgr.WaitUntilDoneWithLoadingBar(response);

        List<GuildUserInfo> resultList = null;
        if (response.IsSucceeded)
        {
            this.SyncServerTime(response.Result2);

            resultList = response.Result1;

            // 이 로직은 곳곳에 있을 수 있다... 다른 핸들러로 넣어도 될 같은데?
            if (myGuild != null && myGuild.GId == gId && resultList != null)
            {
                myGuild.MemberDic = resultList.ToDictionary(x => x.Id);
                myGuildMemberSerial = response.Result3;
            }
        }

        // 델리게이트로 결과를 넘겨준다.
        if (delegateAction != null)
        {
            delegateAction(response.ReturnCode, resultList);
        }
    }

    // 해당 길드의 가입 신청 멤버 리스트를 얻어온다
    public IEnumerator getReqGuildMemberOPR(long gId, Action<sbyte, List<GuildUserInfo>> delegateAction)
    {
        // The same serial rule applies as for the member list. reqGuildMemberSerial is stored
        // below only when the request was for my own guild.
        int serial = reqGuildMemberSerial;
        if (myGuild == null || myGuild.GId != gId)
        {
            serial = 0; // 엉뚱한 길드는 serial을 0으로 해서 얻어와야함
        }

        var response = GameServer.SendOPREncrypted<List<GuildUserInfo>, DateTime, int>("getReqGuildMemberOPR", gId, serial);
        yield return GuildMgr.WaitUntilDoneWithLoadingBar(response);

        // 예외처리
        List<GuildUserInfo> resultList = null;
        if (response.IsSucceeded)
        {
            this.SyncServerTime(response.Result2);

            resultList = response.Result1;
            if (myGuild != null && myGuild.GId == gId)
            {
                reqGuildMemberSerial = response.Result3;
            }
        }

        // 델리게이트로 결과를 넘겨준다.
        if (delegateAction != null)
        {
            delegateAction(response.ReturnCode, resultList);
        }
    }

    // 길드 생성
    public IEnumerator createGuildOPR(string GName, short GMark, bool bAutoJoin, int JoinLevel, Action<sbyte, Guild, int> delegateAction)
    {
        var response = GameServer.SendOPREncrypted<Guild, DateTime, int>("createGuildOPR", GName, GMark, bAutoJoin, JoinLevel);
        yield return GuildMgr.WaitUntilDoneWithLoadingBar(response);
        
        if (response.IsSucceeded)
        {
            this.SyncServerTime(response.Result2);

            // The created guild becomes my guild only on success. The third value, Result3, is
            // meaningful only in that case, and failures report 0 with the previous myGuild.
            myGuild = response.Result1;
            myGuildMemberSerial = 0;
            reqGuildMemberSerial = 0;

            // 델리게이트로 결과를 넘겨준다.
            if (delegateAction != null)
            {
                delegateAction(response.ReturnCode, myGuild, response.Result3);
            }
        }
        else
        {
            // 델리게이트로 결과를 넘겨준다.
            if (delegateAction != null)
            {
                delegateAction(response.ReturnCode, myGuild, 0);
            }
        }
    }

    // 길드 공지사항 업데이트
    public IEnumerator updateGuildNoticeOPR(int gId, string notice, Action<sbyte, Guild> delegateAction)
    {
        // With no cached guild, the server is not contacted. The callback receives code 6 and null
        // so the UI can react the same way as to a server-side error.
        if(myGuild == null)
        {
            // 이미 길드 삭제 되어 있어서 넘겨줄 길드가 없다
            if (delegateAction != null)
            {
                delegateAction(6, null);
            }
            yield break;
        }

        var response = GameServer.SendOPREncrypted<DateTime>("updateGuildNoticeOPR", gId, notice);
        yield return GuildMgr.WaitUntilDoneWithLoadingBar(response);

        // 예외처리
        if (response.IsSucceeded)
        {
            // The local copy is updated only after the server has accepted the change, so the
            // cache never shows an edit the server rejected.
            myGuild.Notice = notice;
            this.SyncServerTime(response.Result);
        }

        // 델리게이트로 결과를 넘겨준다.
        if (delegateAction != null)
        {
            delegateAction(response.ReturnCode, myGuild);
        }
    }

    // 길드 소개 내용 업데이트
    public IEnumerator updateGuildIntroduceOPR(int gid, string introduce, Action<sbyte, Guild> delegateAction)
    {
        if (myGuild == null)
        {
            // 이미 길드 삭제 되어 있어서 넘겨줄 길드가 없다
            if (delegateAction != null)
            {
                delegateAction(6, null);
            }
            yield break;
        }

        var response = GameServer.SendOPREncrypted<DateTime>("updateGuildIntroductionOPR", gid, introduce);
        yield return GuildMgr.WaitUntilDoneWithLoadingBar(response);

        // 예외처리
        if (response.IsSucceeded)
        {
            myGuild.Introduction = introduce;
            this.SyncServerTime(response.Result);
        }

        // 델리게이트로 결과를 넘겨준다.
        if (delegateAction != null)
        {
            delegateAction(response.ReturnCode, myGuild);
        }
    }

    // 길드 마크, 가입조건 등, 중복되는 내용이 많아서 함수 하나로
    public IEnumerator updateGuildInfoOPR(int gId, short GMark, bool bAutoJoin, int JoinLevel, byte MeetingType, Action<sbyte, Guild> delegateAction)
    {
        if (myGuild == null)
        {
            // 이미 길드 삭제 되어 있어서 넘겨줄 길드가 없다
            if (delegateAction != null)
            {
                delegateAction(6, null);
            }
            yield break;
        }

        var response = GameServer.SendOPREncrypted<DateTime>("updateGuildInfoOPR", gId, GMark, bAutoJoin, JoinLevel, MeetingType);
        yield return GuildMgr.WaitUntilDoneWithLoadingBar(response);

        Boolean bAutoJoined = false;

        // 예외처리
        if (response.IsSucceeded)
        {
            // All four fields are written together to mirror the single server update. A partial
            // failure cannot leave some of them changed locally.
            myGuild.GMark = GMark;
            myGuild.AutoJoin = bAutoJoin;
            myGuild.JoinLevel = JoinLevel;
            myGuild.MeetingType = MeetingType;

            this.SyncServerTime(response.Result);
        }

        // 델리게이트로 결과를 넘겨준다.
        if (delegateAction != null)
        {
            delegateAction(response.ReturnCode, myGuild);
        }
    }

    // 길드서에 가입 요청한다.
    public IEnumerator requestJoinGuildOPR(int gId, Action<sbyte, bool> delegateAction)
    {
        // Result1 tells whether the guild accepted the player immediately. On failure the callback
        // gets false.
        var response = GameServer.SendOPREncrypted<bool, DateTime>("requestJoinGuildOPR", gId);
        yield return GuildMgr.WaitUntilDoneWithLoadingBar(response);

        Boolean bAutoJoined = false;

        // 길드 가입 요청 자체가 성공하여 응답
        if (response.IsSucceeded)
        {
            this.SyncServerTime(response.Result2);
            bAutoJoined = response.Result1;
        }

        // 델리게이트로 결과를 넘겨준다.
        if (delegateAction != null)
        {
            delegateAction(response.ReturnCode, bAutoJoined);
        }
    }

    // TEST 코드임 : 임의의 유저가 해당 길드의 길드원으로 가입 요청을 함
    public IEnumerator requestJoinGuildOPRTEST(long requesterId, int gId)
    {
        var response = GameServer.SendOPREncrypted<bool, DateTime>("requestJoinGuildOPRTEST", requesterId, gId);
        yield return GuildMgr.WaitUntilDoneWithLoadingBar(response);
        
        if (response.IsSucceeded)
        {
            this.SyncServerTime(response.Result2);
            DBG.Log("[requestJoinGuildOPRTEST] Success! AutoJoin : " + response.Result1); // 결과 사용 예시
        }
        else
        {
            DBG.Log("[requestJoinGuildOPRTEST] response FAIL. returnCode : " + (GuildErrorCode)response.ReturnCode);
        }
    }

    // 길드 가입 요청 취소
    public IEnumerator cancelJoinGuildOPR(int gId, Action<sbyte, int> delegateAction)
    {
        // The callback echoes gId so the caller can tell which pending request was cancelled.
        var response = GameServer.SendOPREncrypted<DateTime>("cancelJoinGuildOPR", gId);
        yield return GuildMgr.WaitUntilDoneWithLoadingBar(response);

        // 예외처리
        if (response.IsSucceeded)
        {
            this.SyncServerTime(response.Result);
        }

        // 델리게이트로 결과를 넘겨준다.
        if (delegateAction != null)
        {
            delegateAction(response.ReturnCode, gId);
        }
    }

    // 요청자 존재하면 해당 길드, 요청자가 있는 길드에서 요청자 리스트 중 요청자를 제외하고 리스트에서 제거
    // 해당 유저의 서버에서는 gId에 대한 유저Data의 gId를 Clear (GetMyGuildOPR로 체크하니까 content만 지워주면 alert 창 떠도 돌아감)
    // 승인자의 서버에서는
    // - requsterData.gId가 gId가 아니면(다른 루트로 길드에 이미 들어갔으면), 요청자 리스트에서 제꺼터리고 종료
    // - requsterData.gId가 gId이면 (대기중인 상태라면), requesterData에 gId를 넣어주고, 멤버 리스트에 추가
    // 승인 요청에 따른 결과 처리
    public IEnumerator acceptJoinGuildOPR(int gId, long targetId, Action<sbyte, long> delegateAction)
    {
        // Accept, reject, kick and leave change no local state here. Callers must refresh the
        // member or request lists themselves after a success.
        var response = GameServer.SendOPREncrypted<bool>("acceptJoinGuildOPR", gId, targetId);
        yield return GuildMgr.WaitUntilDoneWithLoadingBar(response);

        // 델리게이트로 결과를 넘겨준다.
        if (delegateAction != null)
        {
            delegateAction(response.ReturnCode, targetId);
        }
    }

    // 요청자 존재하면 해당 길드, 요청자가 있는 길드에서 요청자 리스트 중 요청자를 제외하고 리스트에서 제거
    public IEnumerator rejectJoinGuildOPR(int gId, long targetId, Action<sbyte, long> delegateAction)
    {
        var response = GameServer.SendOPREncrypted<bool>("rejectJoinGuildOPR", gId, targetId);
        yield return GuildMgr.WaitUntilDoneWithLoadingBar(response);

        // 델리게이트로 결과를 넘겨준다.
        if (delegateAction != null)
        {
            delegateAction(response.ReturnCode, targetId);
        }
    }

    // 임의의 유저로 길드의 가입 요청을 수락
    public IEnumerator acceptJoinGuildOPRTEST(int gId, long targetId)
    {
        var response = GameServer.SendOPREncrypted<bool>("acceptJoinGuildOPRTEST", gId, targetId);
        yield return GuildMgr.WaitUntilDoneWithLoadingBar(response);

        if (response.IsSucceeded)
        {
            DBG.Log("[acceptJoinGuildOPRTEST] Success! ");
        }
        else
        {
            DBG.Log("[acceptJoinGuildOPRTEST] response FAIL. returnCode : " + (GuildErrorCode)response.ReturnCode);
        }
    }

    // 임의의 유저로 길드의 가입 요청을 거부
    public IEnumerator rejectJoinGuildOPRTEST(int gId, long targetId)
    {
        var response = GameServer.SendOPREncrypted<bool>("rejectJoinGuildOPRTEST", gId, targetId);
        yield return GuildMgr.WaitUntilDoneWithLoadingBar(response);

        if (response.IsSucceeded)
        {
            DBG.Log("[rejectJoinGuildOPRTEST] Success! ");
        }
        else
        {
            DBG.Log("[rejectJoinGuildOPRTEST] response FAIL. returnCode : " + (GuildErrorCode)response.ReturnCode);
        }
    }

    // 요청자 존재하면 해당 길드, 요청자가 있는 길드에서 길드원에서 제거되어 있어야 함
    // 해당 유저의 서버에서는 gId에 대한 유저Data의 gId를 Clear (GetMyGuildOPR로 체크하니까 content만 지워주면 alert 창 떠도 돌아감)
    public IEnumerator kickGuildMemberOPR(int gId, long targetId, Action<sbyte, long> delegateAction)
    {
        var response = GameServer.SendOPREncrypted<bool>("kickGuildMemberOPR", gId, targetId);
        yield return GuildMgr.WaitUntilDoneWithLoadingBar(response);

        // 델리게이트로 결과를 넘겨준다.
        if (delegateAction != null)
        {
            delegateAction(response.ReturnCode, targetId);
        }
    }

    // 길드 탈퇴 요청
    public IEnumerator leaveGuildOPR(int gId, Action<sbyte> delegateAction)
    {
        var response = GameServer.SendOPREncrypted<bool>("leaveGuildOPR", gId);
        yield return GuildMgr.WaitUntilDoneWithLoadingBar(response);

        // 델리게이트로 결과를 넘겨준다.
        if (delegateAction != null)
        {
            delegateAction(response.ReturnCode);
        }
    }

    public IEnumerator handOverGuildMasterOPR(int gId, long targetId, Action<sbyte, long, bool> delegateAction)
    {
        var response = GameServer.SendOPREncrypted<bool>("handOverGuildMasterOPR", gId, targetId);
        yield return GuildMgr.WaitUntilDoneWithLoadingBar(response);

        Boolean bChanged = false;

        if (response.IsSucceeded)
        {
            // The changed flag is read only on success, so a failed call always reports false.
            bChanged = response.Result;
        }

        // 델리게이트로 결과를 넘겨준다.
        if (delegateAction != null)
        {
            delegateAction(response.ReturnCode, targetId, bChanged);
        }
    }

    // 특정 유저를 마스터로 변경함 (테스트 용)
    public IEnumerator changeMasterTESTOPR(int gId, long targetId)
    {
        var response = GameServer.SendOPREncrypted<bool>("changeMasterTESTOPR", gId, targetId);
        yield return GuildMgr.WaitUntilDoneWithLoadingBar(response);

        if (response.IsSucceeded)
        {
            DBG.Log("[changeMasterTESTOPR] Success! ");
        }
        else
        {
            DBG.Log("[changeMasterTESTOPR] response FAIL. returnCode : " + (GuildErrorCode)response.ReturnCode);
        }
    }

    // 길드의 현재 참여자 리스트 
    public IEnumerator getMeetingPlayerListOPR(int gId, Action<sbyte, DateTime, List<GuildUserInfoDTO>> delegateAction)
    {
        var response = GameServer.SendOPREncrypted<DateTime, DateTime, List<GuildUserInfoDTO>>("getMeetingPlayerListOPR", gId);
        yield return GuildMgr.WaitUntilDoneWithLoadingBar(response);

        List<GuildUserInfoDTO> meetingPlayerList = new List<GuildUserInfoDTO>();
        // On failure the callback receives the current local time as the end time and an empty
        // list, never null.
        DateTime resultEndTime = DateTime.UtcNow;
        if (response.IsSucceeded)
        {
            resultEndTime = response.Result1;
            this.SyncServerTime(response.Result2);   // 먼저 서버시간을 보정해 주어야 아래에서 보정된 값을 사용할 수 있다.

            meetingPlayerList = response.Result3;
            if (myGuild != null)
            {
                // The meeting end time comes from the server clock. Compare it through
                // GetRemainTime, not directly with DateTime.UtcNow.
                myGuild.MeetingTime = response.Result1;
            }

            DBG.Log("[getMeetingPlayerListOPR] Success. EndMeetingTime: " + response.Result1 + " meetingPlayerCnt:" + meetingPlayerList.Count);
        }
        else
        {
            DBG.Log("[getMeetingPlayerListOPR] response FAIL. returnCode : " + (GuildErrorCode)response.ReturnCode);
        }

        // 델리게이트로 결과를 넘겨준다.
        if (delegateAction != null)
        {
            delegateAction(response.ReturnCode, resultEndTime, meetingPlayerList);
        }
    }

    // 길드 총회 부름
    public IEnumerator openGuildMeetingOPR(int gId, Action<sbyte, DateTime, int> delegateAction)
    {
        var response = GameServer.SendOPREncrypted<DateTime, DateTime, int>("openGuildMeetingOPR", gId);
        yield return GuildMgr.WaitUntilDoneWithLoadingBar(response);

        Int32 resultGPoint = 0;
        DateTime resultEndTime = DateTime.UtcNow;
        if (response.IsSucceeded)
        {
            resultEndTime = response.Result1;
            this.SyncServerTime(response.Result2);   // 먼저 서버시간을 보정해 주어야 아래에서 보정된 값을 사용할 수 있다.
            resultGPoint = response.Result3;

            if (myGuild != null)
            {
                myGuild.MeetingTime = response.Result1;
                // The guild points are stored only when a guild is cached, but the callback
                // receives them either way.
                myGuild.GPoint = resultGPoint;

                DBG.Log("[openGuildMeetingOPR] Success. EndMeetingTime: " + response.Result1 + " resultGPoint: " + resultGPoint);
            }
        }
        else
        {
            DBG.Log("[openGuildMeetingOPR] response FAIL. returnCode : " + (GuildErrorCode)response.ReturnCode);
        }

        // 델리게이트로 결과를 넘겨준다.
        if (delegateAction != null)
        {
            delegateAction(response.ReturnCode, resultEndTime, resultGPoint);
        }
    }

    // 길드 총회 참여
    public IEnumerator joinGuildMeetingTESTOPR(int gId, long requesterId, Action<sbyte, DateTime, GuildReward, List<GuildUserInfoDTO>> delegateAction)
    {
        yield return StartCoroutine(joinGuildMeetingOPRCommon("joinGuildMeetingTESTOPR", gId, requesterId, delegateAction));
    }
    public IEnumerator joinGuildMeetingOPR(int gId, long myId, Action<sbyte, DateTime, GuildReward, List<GuildUserInfoDTO>> delegateAction)
    {
        yield return StartCoroutine(joinGuildMeetingOPRCommon("joinGuildMeetingOPR", gId, myId, delegateAction));
    }
    /// <summary>
    /// The normal and test entry points share this body and differ only in the operation name sent
    /// to the server.
    /// </summary>
    private IEnumerator joinGuildMeetingOPRCommon(string opr, int gId, long requesterId, Action<sbyte, DateTime, GuildReward, List<GuildUserInfoDTO>> delegateAction)
    {
        var response = GameServer.SendOPREncrypted<DateTime, DateTime, GuildReward, List<GuildUserInfoDTO>>(opr, gId, requesterId);
        yield return GuildMgr.WaitUntilDoneWithLoadingBar(response);

        GuildReward guildReward = null;
        List<GuildUserInfoDTO> meetingPlayerList = new List<GuildUserInfoDTO>();
        DateTime resultEndTime = DateTime.UtcNow;
        if (response.IsSucceeded)
        {
            resultEndTime = response.Result1;
            this.SyncServerTime(response.Result2);   // 먼저 서버시간을 보정해 주어야 아래에서 보정된 값을 사용할 수 있다.

            guildReward = response.Result3;
            meetingPlayerList = response.Result4;

            if (myGuild != null)
            {
                myGuild.MeetingTime = response.Result1;
                // The player's own entry is updated only if the member dictionary already holds
                // the requester. A member list that was never loaded just skips this step.
                if (myGuild.MemberDic.ContainsKey(requesterId))
                {
                    myGuild.MemberDic[requesterId].MeetingTime = response.Result1;
                }
            }

            DBG.Log("[" + opr + "] Success. EndMeetingTime: " + response.Result1 + " GuildReward: " + guildReward.getLog());
        }
        else
        {
            DBG.Log("[" + opr + "] response FAIL. returnCode : " + (GuildErrorCode)response.ReturnCode);
        }

        // 델리게이트로 결과를 넘겨준다.
        if (delegateAction != null)
        {
            delegateAction(response.ReturnCode, resultEndTime, guildReward, meetingPlayerList);
        }
    }

    // 길드의 출석 참여자 리스트 
    public IEnumerator getAttendPlayerListOPR(int gId, long requesterId, Action<sbyte, DateTime, List<GuildUserInfoDTO>> delegateAction)
    {
        var response = GameServer.SendOPREncrypted<DateTime, DateTime, List<GuildUserInfoDTO>>("getAttendPlayerListOPR", gId);
        yield return GuildMgr.WaitUntilDoneWithLoadingBar(response);

        List<GuildUserInfoDTO> attendPlayerList = new List<GuildUserInfoDTO>();
        DateTime resultEndTime = DateTime.UtcNow;
        if (response.IsSucceeded)
        {
            resultEndTime = response.Result1;
            this.SyncServerTime(response.Result2);   // 먼저 서버시간을 보정해 주어야 아래에서 보정된 값을 사용할 수 있다.

            attendPlayerList = response.Result3;

            if (myGuild != null)
            {
                myGuild.AttendTime = response.Result1;
                // GetStateAttend returning 0 clears the requester's stored reward. That indexer
                // has no ContainsKey guard, so the requester must be in MemberDic.
                if (myGuild.GetStateAttend(requesterId) == 0)
                {
                    myGuild.MemberDic[requesterId].AttendReward = 0;
                }
            }

            DBG.Log("[attendGuildTESTOPR] Success. EndAttendTime: " + response.Result1 + " attendPlayerCnt:" + attendPlayerList.Count);
        }
        else
        {
            DBG.Log("[attendGuildTESTOPR] response FAIL. returnCode : " + (GuildErrorCode)response.ReturnCode);
        }

        // 델리게이트로 결과를 넘겨준다.
        if (delegateAction != null)
        {
            delegateAction(response.ReturnCode, resultEndTime, attendPlayerList);
        }
    }

    // 출석 참여
    public IEnumerator attendGuildOPR(int gId, long requesterId, Action<sbyte, DateTime, List<GuildUserInfoDTO>> delegateAction)
    {
        var response = GameServer.SendOPREncrypted<DateTime, DateTime, List<GuildUserInfoDTO>>("attendGuildOPR", gId, requesterId);
        yield return GuildMgr.WaitUntilDoneWithLoadingBar(response);

        List<GuildUserInfoDTO> attendPlayerList = new List<GuildUserInfoDTO>();
        DateTime resultEndTime = DateTime.UtcNow;
        if (response.IsSucceeded)
        {
            resultEndTime = response.Result1;
            this.SyncServerTime(response.Result2);   // 먼저 서버시간을 보정해 주어야 아래에서 보정된 값을 사용할 수 있다.

            attendPlayerList = response.Result3;

            if (myGuild != null)
            {
                myGuild.AttendTime = response.Result1;
                if (myGuild.MemberDic.ContainsKey(requesterId))
                {
                    myGuild.MemberDic[requesterId].AttendTime = response.Result1;
                    // Attending resets the stored reward to 0. The reward is filled in later by
                    // getRewardAttendGuildOPRCommon.
                    myGuild.MemberDic[requesterId].AttendReward = 0;
                }
            }

            DBG.Log("[attendGuildTESTOPR] Success. EndAttendTime: " + response.Result1 + " attendPlayerCnt:" + attendPlayerList.Count);
        }
        else
        {
            DBG.Log("[attendGuildTESTOPR] response FAIL. returnCode : " + (GuildErrorCode)response.ReturnCode);
        }

        // 델리게이트로 결과를 넘겨준다.
        if (delegateAction != null)
        {
            delegateAction(response.ReturnCode, resultEndTime, attendPlayerList);
        }
    }

    // 출석 보상 수령
    public IEnumerator getRewardAttendGuildTESTOPR(int gId, long requesterId, Action<sbyte, DateTime, byte, GuildReward> delegateAction)
    {
        yield return StartCoroutine(getRewardAttendGuildOPRCommon("getRewardAttendGuildTESTOPR", gId, requesterId, delegateAction));
    }
    public IEnumerator getRewardAttendGuildOPR(int gId, long myId, Action<sbyte, DateTime, byte, GuildReward> delegateAction)
    {
        yield return StartCoroutine(getRewardAttendGuildOPRCommon("getRewardAttendGuildOPR", gId, myId, delegateAction));
    }

    private IEnumerator getRewardAttendGuildOPRCommon(string opr, int gId, long requesterId, Action<sbyte, DateTime, byte, GuildReward> delegateAction)
    {
        var response = GameServer.SendOPREncrypted<DateTime, DateTime, byte, GuildReward>(opr, gId, requesterId);
        yield return GuildMgr.WaitUntilDoneWithLoadingBar(response);

        // A failed claim reports reward 0, a null GuildReward and the local time.
        byte attendReward = 0;
        GuildReward guildReward = null;
        DateTime resultEndTime = DateTime.UtcNow;
        if (response.IsSucceeded)
        {
            resultEndTime = response.Result1;
            this.SyncServerTime(response.Result2);   // 먼저 서버시간을 보정해 주어야 아래에서 보정된 값을 사용할 수 있다.

            attendReward = response.Result3;
            guildReward = response.Result4;

            if (myGuild != null)
            {
                myGuild.AttendTime = response.Result1;
                if (myGuild.MemberDic.ContainsKey(requesterId))
                {
                    myGuild.MemberDic[requesterId].AttendTime = response.Result1;
                    // The reward byte from the server is kept on the member entry so the UI can
                    // show that it has been claimed.
                    myGuild.MemberDic[requesterId].AttendReward = response.Result3;
                }
            }

            DBG.Log("[" + opr + "] Success. EndAttendTime: " + response.Result1 + " AttendReward: " + response.Result3 + " GuildReward: " + guildReward.getLog());
        }
        else
        {
            DBG.Log("[" + opr + "] response FAIL. returnCode : " + (GuildErrorCode)response.ReturnCode);
        }

        // 델리게이트로 결과를 넘겨준다.
        if (delegateAction != null)
        {
            delegateAction(response.ReturnCode, resultEndTime, attendReward, guildReward);
        }
    }

    // 서버시간과 키운트 해둔 클라 시간을 보정시켜준다.
    public void SyncServerTime(DateTime serverTime)
    {
        // The client timestamp is taken after the response has arrived, so network latency is
        // folded into the offset. Any call made before the first sync uses the pair set in Awake,
        // which is simply local UTC on both sides.
        this.serverTime = serverTime;
        this.clientTimeWhenSync = DateTime.UtcNow;
    }

    public IEnumerator deleteGuildOPR(int gId, Action<sbyte> delegateAction)
    {
        var response = GameServer.SendOPREncrypted<bool>("deleteGuildOPR", gId);
        yield return GuildMgr.WaitUntilDoneWithLoadingBar(response);

        if (response.IsSucceeded)
        {
            // The cached guild is dropped only on success, so the update methods then return code
            // 6 locally without calling the server.
            myGuild = null;
        }

        // 델리게이트로 결과를 넘겨준다.
        if (delegateAction != null)
        {
            // deleteGuildOPR성공해도 코드에는 실패한 이유가 들어가 있을 수 있음
            delegateAction(response.ReturnCode);
        }
    }
}
