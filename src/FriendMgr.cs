/*
 * Keeps the client-side copies of the player's friends, incoming friend requests, recommended
 * friends and received gifts, and runs coroutines that send encrypted operations over the shared
 * GameServer connection and fold the replies into those lists. Each operation coroutine waits on
 * its request through WaitUntilDoneWithLoadingBar. On success it updates the matching list and,
 * for most operations, records the server clock with SyncServerTime, then hands a return code and
 * the current list to the caller's delegate. Server timestamps are mapped onto the client clock
 * through the serverTime/clientTimeWhenSync pair from the last sync. The coroutines dereference
 * s_Instance and GameServer, so Awake and SetNetConnection must run before any operation.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

using Locus.NetMessage; // for NetMessage

public class FriendMgr : MonoBehaviour
{
    /// <summary>
    /// Optional spinner object; when set, WaitUntilDoneWithLoadingBar shows it for the length of
    /// each request instead of using the response's own loading bar.
    /// </summary>
    public GameObject mg_NetWorkCircleLoading;

    /// <summary>
    /// Singleton reference assigned in Awake; the static loading-bar helpers read it directly.
    /// </summary>
    public static FriendMgr s_Instance = null;

    /// <summary>
    /// Connection used by every operation coroutine; it stays null until SetNetConnection is
    /// called.
    /// </summary>
    static public NetConnection GameServer { get; private set; }

    /// <summary>
    /// Both cache lengths are in minutes and go to DateTime.AddMinutes, so 1 gives a 60-second
    /// cache and 0.1f gives a 6-second one.
    /// </summary>
    float cacheMinuteRecom = 1; // 추천친구 캐싱 시간
    float cacheMinuteRecomShortTerm = 0.1f; // 일시 추천친구 캐싱 시간
    /// <summary>
    /// Time left until the recommendation cache expires, clamped to zero once cacheTimeRecom has
    /// passed.
    /// </summary>
    public TimeSpan RemainCacheRecom
    {
        get
        {
            if( cacheTimeRecom > DateTime.UtcNow )
            {
                return cacheTimeRecom - DateTime.UtcNow; 
            }
            return new TimeSpan();
        }
    }
    /// <summary>
    /// True while cacheTimeRecom is still in the future; getRecommandListOPR then answers from
    /// recommandFriendList without contacting the server.
    /// </summary>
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

    private DateTime serverTime; // 서버시간
    private DateTime clientTimeWhenSync; // 서버시간을 Sync할 때의 클라이언트의 시간. 서버시간과 이 시간의 차이가 delta값이 된다.
    private DateTime deleteInitTime; // 삭제횟수 초기화 시간(서버시간 기준)    
    private DateTime deleteInitTimeForClient; // 삭제횟수 초기화 시간(이 시간은 클라이언트 시간 기준으로 서버시간과 클라이언트의 시간 Delta를 이용하여 구함.)
    /// <summary>
    /// Holds the last value computed by DeleteInitTimeRemain; it is rewritten on every read of that
    /// property.
    /// </summary>
    private TimeSpan deleteInitTimeRemain;

    private short deleteCount; // 남은 삭제가능 횟수
    private List<FriendSystem.MyFriend> myFriendList;
    private List<FriendSystem.ReqFriend> requestFriendToMeList;
    private List<FriendSystem.ReqFriend> recommandFriendList;
    private List<FriendSystem.FriendGift> friendGiftList;
    /// <summary>
    /// Expiry instant for the recommendation cache, in client UTC, so it compares directly with
    /// DateTime.UtcNow.
    /// </summary>
    private DateTime cacheTimeRecom;


    // 클라이언트 주도로 진행하는 동기화 종류
    public eSyncFlagGlobal myFriendSync;
    public eSyncFlagGlobal reqFriendSync;
    public eSyncFlagGlobal friendGiftSync;


    /// <summary>
    /// Destroys any second instance so only one manager exists, and keeps the survivor across scene
    /// loads. All clocks start at "now", which makes the time delta zero and leaves the
    /// recommendation cache already expired.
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
        deleteInitTime = DateTime.UtcNow;
        deleteInitTimeForClient = DateTime.UtcNow;
        // Recommand
        cacheTimeRecom = DateTime.UtcNow;
    }

    void Start()
    {
    }

    void Update()
    {
    }

    public DateTime ServerTime
    {
        get
        {
            return serverTime;
        }
    }

    /// <summary>
    /// Maps the server-side reset time onto the client clock by adding its offset from the last
    /// server sync to the client time of that sync. Example: a sync at server 12:00:00 recorded at
    /// client 12:00:05, with a reset at server 13:00:00, gives client 13:00:05.
    /// </summary>
    public DateTime DeleteInitTimeClient
    {
        get
        {
            TimeSpan deltaServerToThis = deleteInitTime - serverTime;
            deleteInitTimeForClient = clientTimeWhenSync + deltaServerToThis;
            return deleteInitTimeForClient;
        }
    }
    /// <summary>
    /// Time until the delete-count reset on the client clock; the result is negative once the reset
    /// time has passed.
    /// </summary>
    public TimeSpan DeleteInitTimeRemain
    {
        get
        {
            deleteInitTimeRemain = DeleteInitTimeClient - DateTime.UtcNow;
            return deleteInitTimeRemain;
        }
    }
    /// <summary>
    /// Converts a server timestamp to client time in the same way as DeleteInitTimeClient and
    /// returns how long ago that moment was, which is negative for future timestamps.
    /// </summary>
    public TimeSpan GetPassedTime(DateTime checkTime)
    {
        TimeSpan deltaServerToThis = checkTime - serverTime;
        DateTime clientTemp = clientTimeWhenSync + deltaServerToThis;
        TimeSpan passedTime = DateTime.UtcNow - clientTemp;
        return passedTime;
    }

    /// <summary>
    /// Mirror of GetPassedTime: it returns a positive span while the mapped moment is still ahead
    /// and zero or negative once it is reached. sendGiftAllOPR treats Ticks &lt;= 0 as "due".
    /// </summary>
    public TimeSpan GetRemainTime(DateTime checkTime)
    {
        TimeSpan deltaServerToThis = checkTime - serverTime;
        DateTime clientTemp = clientTimeWhenSync + deltaServerToThis;

        TimeSpan remainTime = clientTemp - DateTime.UtcNow;
        return remainTime;
    }

    /// <summary>
    /// Must be called before any OPR coroutine runs, since each of them sends through GameServer.
    /// </summary>
    static public void SetNetConnection(NetConnection gameServer)
    {
        GameServer = gameServer;
    }

    public void OnConnected()
    {
        DBG.Log("OnConnected, here is FriendMgr");
    }

	public void OnDisconnected (string reason )
	{
		DBG.Log( "OnDisconnected, here is FriendMgr" );
	}

    /// <summary>
    /// When no spinner object is set, waiting is left to the response's own
    /// WaitUntilDoneWithLoadingBar. Otherwise a static coroutine toggles the spinner around the
    /// wait.
    /// </summary>
    public static Coroutine WaitUntilDoneWithLoadingBar( ResponseBase baseObj )
    {
        if( s_Instance.mg_NetWorkCircleLoading == null )
        {
            return baseObj.WaitUntilDoneWithLoadingBar();
        }

        return StaticCoroutine.StartStaticCoroutine( _WaitUntilDoneWithLoadingBar( baseObj ) );
    }

    /// <summary>
    /// Turns the spinner on, waits for the response, then turns it off. The null check is repeated
    /// after the wait because the object can be destroyed while the request is in flight.
    /// </summary>
    public static IEnumerator _WaitUntilDoneWithLoadingBar( ResponseBase baseObj )
    {
        if (s_Instance.mg_NetWorkCircleLoading != null )
        {
            s_Instance.mg_NetWorkCircleLoading.SetActive( true );
        }

        yield return baseObj.WaitUntilDone();

        if( s_Instance.mg_NetWorkCircleLoading != null )
        {
            s_Instance.mg_NetWorkCircleLoading.SetActive( false );
        }
    }

    /// <summary>
    /// Merges newList into currentList in place, matching entries by fId. A matching entry is
    /// replaced at its index and an unknown one is appended. The returned count includes every
    /// non-null FriendBase in newList, whether it was replaced or appended, and entries that are
    /// not FriendBase are skipped.
    /// </summary>
    public int UpdateFriendList( IList currentList, IList newList )
    {
        int cntUpdatedList = 0;

        Dictionary<long, int> dicList = new Dictionary<long, int>();

        for( int i = 0; i < currentList.Count; ++i )
        {
            FriendSystem.FriendBase item = currentList[i] as FriendSystem.FriendBase;
            if( item != null )
            {
                // Dictionary.Add throws ArgumentException if currentList already holds two entries
                // with the same fId.
                dicList.Add( item.fId , i );    // key, idx
            }
        }

        for( int i = 0; i < newList.Count; ++i )
        {
            FriendSystem.FriendBase item = newList[i] as FriendSystem.FriendBase;
            if( item == null )
            {
                continue;
            }

            // Indices stay valid during the loop because entries are only appended, so existing
            // positions never shift.
            if( dicList.ContainsKey( item.fId ) )
            {
                currentList[dicList[item.fId]]  = item;
            }
            else
            {
                currentList.Add( item );
            }

            ++cntUpdatedList;
        }

        return cntUpdatedList;
    }


    /// <summary>
    /// Same merge as UpdateFriendList, but items are cast to FriendGift, so the two lists are keyed
    /// by the gift entries' fId.
    /// </summary>
    public int UpdateFriendGiftList( IList currentList, IList newList )
    {
        Dictionary<long, int> dicList = new Dictionary<long, int>();
        int cntUpdatedList = 0;

        for( int i = 0; i < currentList.Count; ++i )
        {
            FriendSystem.FriendGift item = currentList[i] as FriendSystem.FriendGift;
            if( item != null )
            {
                dicList.Add( item.fId , i );    // key, idx
            }
        }

        for( int i = 0; i < newList.Count; ++i )
        {
            FriendSystem.FriendGift item = newList[i] as FriendSystem.FriendGift;
            if( item == null )
            {
                continue;
            }

            if( dicList.ContainsKey( item.fId ) )
            {
                currentList[dicList[item.fId]]  = item;
            }
            else
            {
                currentList.Add( item );
            }

            ++cntUpdatedList;
        }

        return cntUpdatedList;
    }

    /// <summary>
    /// Asks the server which of the three lists need syncing and stores the flags. On failure the
    /// delegate receives the previously stored flags along with the failing return code.
    /// </summary>
    public IEnumerator getSyncInfoOPR( System.Action<sbyte, eSyncFlagGlobal, eSyncFlagGlobal, eSyncFlagGlobal> delegateAction )
    {       
        var task = GameServer.SendOPREncrypted<eSyncFlagGlobal, eSyncFlagGlobal, eSyncFlagGlobal, DateTime>( "getSyncInfoOPR" );
        yield return WaitUntilDoneWithLoadingBar( task );

        if( task.IsSucceeded )
        {
            SyncServerTime( task.Result4 );
            myFriendSync = task.Result1;
            reqFriendSync = task.Result2;
            friendGiftSync = task.Result3;
        }

        if ( delegateAction != null )
        { 
            delegateAction( task.ReturnCode, myFriendSync, reqFriendSync, friendGiftSync );
        }
    }


    /// <summary>
    /// Serves the recommendation list from cache while it is fresh. Otherwise it fetches the list
    /// and caches it for cacheMinuteRecom minutes.
    /// </summary>
    public IEnumerator getRecommandListOPR( System.Action<sbyte, List<FriendSystem.ReqFriend>> delegateAction )
    {
        if( recommandFriendList == null || recommandFriendList.Count == 0 ) // 갱신해온 정보가 없거나 0명일 경우는 단기 캐싱... 단기라함은 로딩시 1초에 10번 호출해도 서버에 어택이 안가도록..의미.
        {
            DateTime cacheAWhile = DateTime.UtcNow.AddMinutes(cacheMinuteRecomShortTerm);
            if ( cacheTimeRecom > cacheAWhile )    // 더 긴캐시가 설정되어 있는 경우 단기 시점으로 캐시타임을 설정. 이렇게 하지 않으면 긴 시간과 짧은 시간이 될 수 있다.
            {
                cacheTimeRecom = cacheAWhile;        // 짧은 캐시 시간.
            }
        }

        // A cache hit reports return code 0 with the cached list, which may still be null if no
        // fetch has succeeded yet.
        if (IsCacheRecom)
        {
            if( delegateAction != null )
            {
                delegateAction( 0, recommandFriendList);
            }
            yield break;
        }


        var task = GameServer.SendOPREncrypted<List<FriendSystem.ReqFriend>, DateTime>("getRecommandListOPR");
        yield return WaitUntilDoneWithLoadingBar(task);

        if (task.IsSucceeded)
        {
            SyncServerTime(task.Result2);
            // A null result keeps the old list, yet the cache time below is still extended, so the
            // old list is served for the next minute.
            if (task.Result1 != null)
            {
                recommandFriendList = task.Result1;
            }

            // A failed request leaves cacheTimeRecom unchanged, so the next call retries the
            // server once any earlier expiry has passed.
            cacheTimeRecom = DateTime.UtcNow.AddMinutes(cacheMinuteRecom);
        }

        if (delegateAction != null)
        {
            delegateAction( task.ReturnCode, recommandFriendList);
        }
    }

    /// <summary>
    /// Syncs the friend list using the sync type the server echoes back in Result5, which can
    /// differ from the requested syncReqType. AllSync, or having no local list yet, replaces the
    /// list; any other type merges the reply through UpdateFriendList.
    /// </summary>
    public IEnumerator myFriendSyncOPR(eSyncReqType syncReqType, Action<sbyte, List<FriendSystem.MyFriend>, short, TimeSpan, int> delegateAction) 
    {
        var task = GameServer.SendOPREncrypted<List<FriendSystem.MyFriend>, short, DateTime, DateTime, eSyncReqType>("myFriendSyncOPR", syncReqType);
        yield return WaitUntilDoneWithLoadingBar(task);

        // Stays -1 when the request fails or the server returns no list, so callers can tell
        // "nothing applied" apart from "0 updated".
        int updateCnt = -1;
        if (task.IsSucceeded)
        {
            SyncServerTime(task.Result4);
            if (task.Result1 != null)
            {
                eSyncReqType returnReqType = task.Result5;
                if( returnReqType == eSyncReqType.AllSync || myFriendList == null )
                {
                    myFriendList = task.Result1;
                    updateCnt = myFriendList.Count;
                }
                else
                {
                    updateCnt = UpdateFriendList( myFriendList, task.Result1  );
                }

                List<FriendSystem.MyFriend> tempFriendList = task.Result1;
                for( int i = 0; i < tempFriendList.Count; ++i )
                {
                    DBG.Log( "[MyFriend GName] GName:" + tempFriendList[i].GName );
                }
            }   
            // The delete count and reset time are stored whenever the request succeeds, even if
            // Result1 was null. SyncServerTime has already run above, so DeleteInitTimeRemain in
            // the callback uses the fresh clock pair.
            deleteCount = task.Result2;
            deleteInitTime = task.Result3;
        }

        if( delegateAction != null )
        {
            delegateAction(task.ReturnCode, myFriendList, deleteCount, DeleteInitTimeRemain, updateCnt);
        }
    }

    /// <summary>
    /// Returns the live list rather than a copy; it is null until a sync or AddToFriendList creates
    /// it.
    /// </summary>
    public List<FriendSystem.MyFriend> getFriendList(out short delCount, out TimeSpan delInitTimeRemain)
    {
        delCount = deleteCount;
        delInitTimeRemain = DeleteInitTimeRemain;
        return myFriendList;
    }

    /// <summary>
    /// Same replace-or-merge flow as myFriendSyncOPR, applied to the incoming friend requests.
    /// </summary>
    public IEnumerator reqFriendSyncOPR( eSyncReqType syncReqType, System.Action<sbyte, List<FriendSystem.ReqFriend>, int> delegateAction )
    {
        var task = GameServer.SendOPREncrypted<List<FriendSystem.ReqFriend>, DateTime, eSyncReqType>("reqFriendSyncOPR", syncReqType);
        yield return WaitUntilDoneWithLoadingBar(task);

        int updateCnt = -1;

        if (task.IsSucceeded)
        {
            SyncServerTime(task.Result2);
            if (task.Result1 != null)
            {
                eSyncReqType returnReqType = task.Result3;
                if( returnReqType == eSyncReqType.AllSync || requestFriendToMeList == null )
                {
                    requestFriendToMeList = task.Result1;
                    updateCnt = requestFriendToMeList.Count;
                }
                else
                {
                    updateCnt = UpdateFriendList( requestFriendToMeList, task.Result1  );
                }
            }   
        }
       
        if( delegateAction != null )
        {
            delegateAction(task.ReturnCode, requestFriendToMeList, updateCnt);
        }
    }

    /// <summary>
    /// Live reference, null until reqFriendSyncOPR succeeds with a list.
    /// </summary>
    public List<FriendSystem.ReqFriend> getReqFriendList()
    {
        return requestFriendToMeList;
    }


    /// <summary>
    /// On success the target is removed from the cached recommendations, so a cache hit in
    /// getRecommandListOPR no longer offers them.
    /// </summary>
    public IEnumerator requestFriendOPR(long targetId, System.Action<sbyte> delegateAction )
    {       
        var task = GameServer.SendOPREncrypted<DateTime>("requestFriendOPR", targetId );
        yield return WaitUntilDoneWithLoadingBar(task);

        if (task.IsSucceeded)
        {
            RemoveFromRecommandFriend( targetId );
            SyncServerTime( task.Result );
        }

        if( delegateAction != null )
        {
            delegateAction(task.ReturnCode);
        }
    }

    /// <summary>
    /// Sends the request on behalf of an explicit requester id and only records the server time;
    /// the result is never reported back.
    /// </summary>
    public IEnumerator requestFriendOPRTEST( long requesterId, long targetId)
    {       
        var task = GameServer.SendOPREncrypted<DateTime>("requestFriendOPRTEST", requesterId, targetId);
        yield return WaitUntilDoneWithLoadingBar(task);

        if (task.IsSucceeded)
        {
            SyncServerTime( task.Result );
        }
    }


    /// <summary>
    /// Live reference, null until friendGiftSyncOPR succeeds with a list.
    /// </summary>
    public List<FriendSystem.FriendGift> getFriendGiftList()
    {
        return friendGiftList;
    }

    /// <summary>
    /// Same replace-or-merge flow for gifts, but merging goes through UpdateFriendGiftList.
    /// </summary>
    public IEnumerator friendGiftSyncOPR( eSyncReqType syncReqType, System.Action<sbyte, List<FriendSystem.FriendGift>, int> delegateAction  )
    {
        var task = GameServer.SendOPREncrypted<List<FriendSystem.FriendGift>, DateTime, eSyncReqType>("friendGiftSyncOPR", syncReqType);
        yield return WaitUntilDoneWithLoadingBar(task);

        int updateCnt = -1;

        if (task.IsSucceeded)
        {
            SyncServerTime( task.Result2 );

            if (task.Result1 != null )
            {
                eSyncReqType returnReqType = task.Result3;
                if( returnReqType == eSyncReqType.AllSync || friendGiftList == null )
                {
                    friendGiftList = task.Result1;
                    updateCnt = friendGiftList.Count;
                }
                else
                {
                    updateCnt = UpdateFriendGiftList( friendGiftList, task.Result1  );
                }
            }
        }

        if( delegateAction != null )
        {
            delegateAction(task.ReturnCode, friendGiftList, updateCnt); 
        }
    }

    // 고마움을 표시하는 사람들에게 모두 선물을 보내주는 기능
    public IEnumerator sendGiftAllOPR(int vnum, System.Action<sbyte, List<FriendSystem.MyFriend>> delegateAction )
    {
        // Picks every friend whose sendTime, mapped to client time, is now or in the past. The
        // list must already be loaded, because myFriendList is read without a null check.
        List<long >targetIds = new List<long>();
        for( int idx = 0; idx < myFriendList.Count; ++idx )
        {
            if( GetRemainTime( myFriendList[idx].sendTime ).Ticks <= 0 )
            {
                targetIds.Add( myFriendList[idx].fId );
            }
        }
        // Runs the id-list overload to completion before this coroutine ends.
        yield return StartCoroutine( sendGiftAllOPR( targetIds, vnum, delegateAction ) );
    }

    /// <summary>
    /// Sends one sendGiftOPR per id strictly in sequence and stops at the first failure. Example:
    /// with three ids where the second fails, retList holds the first friend and errorCode is the
    /// second call's code. An empty list, or all successes, reports errorCode 0.
    /// </summary>
    public IEnumerator sendGiftAllOPR(List<long>targetIds, int vnum, System.Action<sbyte, List<FriendSystem.MyFriend>> delegateAction )
    {
        List<FriendSystem.MyFriend> retList = new List<FriendSystem.MyFriend>();
        sbyte errorCode = 0;

        for( int idx = 0; idx < targetIds.Count; ++idx )
        {
            var task = GameServer.SendOPREncrypted<FriendSystem.MyFriend, DateTime>("sendGiftOPR", targetIds[idx], vnum );
            yield return WaitUntilDoneWithLoadingBar(task);

            if (task.IsSucceeded)
            {
                // The server time is recorded only on the first and last requests rather than on
                // every one.
                if( idx == 0 || idx == (targetIds.Count-1) )
                {
                    SyncServerTime( task.Result2 );
                }

                if (task.Result1 != null)
                {
                    FriendSystem.MyFriend friend = task.Result1;
                    RefreshFriend( friend );
                    retList.Add( friend );
                }
            }
            else
            {
                errorCode = task.ReturnCode; 
                break;
            }       
        }

        if( delegateAction != null )
        {
            delegateAction( errorCode, retList );
        }
    }

    /// <summary>
    /// The callback runs on both paths: with the refreshed friend on success and with null on
    /// failure.
    /// </summary>
    public IEnumerator sendGiftOPR(long targetId, int vnum, System.Action<sbyte, FriendSystem.MyFriend> delegateAction )
    {
        var task = GameServer.SendOPREncrypted<FriendSystem.MyFriend, DateTime>("sendGiftOPR", targetId, vnum );
        yield return WaitUntilDoneWithLoadingBar(task);

        if (task.IsSucceeded)
        {
            SyncServerTime( task.Result2 );

            if (task.Result1 != null)
            {
                FriendSystem.MyFriend friend = task.Result1;
                RefreshFriend( friend );
            }

            if( delegateAction != null )
            {
                delegateAction( task.ReturnCode, task.Result1 );
            }
        }
        else
        {
            if( delegateAction != null )
            {
                delegateAction( task.ReturnCode, null );
            }
        }
    }
    /// <summary>
    /// Sends the test operation and waits for it; the reply is not read.
    /// </summary>
    public IEnumerator sendGiftOPRTest(long targetId, int vnum )
    {
        var task = GameServer.SendOPREncrypted<FriendSystem.MyFriend, DateTime>("sendGiftOPRTest", targetId, vnum);
        yield return WaitUntilDoneWithLoadingBar(task);
    }

    /// <summary>
    /// The ids are copied out first because each successful take removes its entry from
    /// friendGiftList, which would otherwise shift the list being iterated.
    /// </summary>
    public IEnumerator takeGiftAllOPR(System.Action<sbyte, List<FriendSystem.FriendGift>, List<FriendSystem.FriendGift>> delegateAction )
    {
        List<long>targetIds = new List<long>();

        for( int idx = 0; idx < friendGiftList.Count; ++idx )
        {
            targetIds.Add( friendGiftList[idx].fId );
        }
        
        yield return StartCoroutine( takeGiftAllOPR( targetIds, delegateAction ) );
    }

    /// <summary>
    /// Takes gifts one at a time and stops at the first failure. The callback receives the taken
    /// gifts and the already-shrunk friendGiftList.
    /// </summary>
    public IEnumerator takeGiftAllOPR(List<long>targetIds, System.Action<sbyte, List<FriendSystem.FriendGift>, List<FriendSystem.FriendGift>> delegateAction )
    {
        List<FriendSystem.FriendGift> retList = new List<FriendSystem.FriendGift>();
        sbyte errorCode = 0;

        for( int idx = 0; idx < targetIds.Count; ++idx )
        {
            var task = GameServer.SendOPREncrypted<FriendSystem.FriendGift>("takeGiftOPR", targetIds[idx]);
            yield return WaitUntilDoneWithLoadingBar(task);

            if (task.IsSucceeded)
            {
                // task.Result is dereferenced here, so a successful reply is expected to carry the
                // gift.
                RemoveFromFriendGift( task.Result.fId );
                retList.Add( task.Result );
            }
            else
            {
                errorCode = task.ReturnCode; 
                break;
            }       
        }

        if( delegateAction != null )
        {
            delegateAction( errorCode, retList, friendGiftList );
        }
    }

    /// <summary>
    /// Single-gift version. On success the gift is removed locally before the callback sees
    /// friendGiftList.
    /// </summary>
    public IEnumerator takeGiftOPR(long targetId, System.Action<sbyte, FriendSystem.FriendGift, List<FriendSystem.FriendGift>> delegateAction )
    {
        var task = GameServer.SendOPREncrypted<FriendSystem.FriendGift>("takeGiftOPR", targetId);
        yield return WaitUntilDoneWithLoadingBar(task);

        if (task.IsSucceeded)
        {
            RemoveFromFriendGift( task.Result.fId );
            if( delegateAction != null )
            {
                delegateAction( task.ReturnCode, task.Result, friendGiftList );
            }
        }
        else
        {
            if( delegateAction != null )
            {
                delegateAction( task.ReturnCode, null, friendGiftList );
            }
        }
    }

    /// <summary>
    /// Like the other Remove methods, it walks backwards so RemoveAt doesn't skip the element after
    /// a match, and it removes every entry with that fId. It does nothing when the list is null.
    /// </summary>
    public void RemoveFromRecommandFriend(long targetId )
    {
        if( recommandFriendList == null )
        {
            return;
        }

        for( int i= recommandFriendList.Count-1; i >= 0; --i )
        {
            if( recommandFriendList[i].fId == targetId )
            {
                recommandFriendList.RemoveAt(i);
            }
        }
    }

    public void RemoveFromFriendGift(long targetId )
    {
        if( friendGiftList == null )
        {
            return;
        }

        for( int i= friendGiftList.Count-1; i >= 0; --i )
        {
            if( friendGiftList[i].fId == targetId )
            {
                friendGiftList.RemoveAt(i);
            }
        }
    }

    public void RemoveFromRequestFriend(long fId)
    {
        if( requestFriendToMeList == null )
        {
            return;
        }

        for( int i= requestFriendToMeList.Count-1; i >= 0; --i )
        {
            if( requestFriendToMeList[i].fId == fId )
            {
                requestFriendToMeList.RemoveAt(i);
            }
        }
    }

    /// <summary>
    /// Upserts a friend: it creates the list if none exists, wraps a plain FriendBase into a
    /// MyFriend, replaces the last entry with the same fId, or appends if none match.
    /// </summary>
    public void AddToFriendList( FriendSystem.FriendBase friendArg )
    {
        if( myFriendList == null )
        {
            DBG.Log("My Friend list is NULL. I'll Make empty List.");
            myFriendList = new  List<FriendSystem.MyFriend>();
        }

        FriendSystem.MyFriend friend = friendArg as FriendSystem.MyFriend;
        if( friend == null )
        { // Accept인 경우는 FriendBase로 넘어옴.
            friend = new FriendSystem.MyFriend( friendArg );
        }

        // 기존에 존재하는지 찾는다.
        for( int i= myFriendList.Count-1; i >= 0; --i )
        {
            if( myFriendList[i].fId == friend.fId ) 
            {
                //갱신
                myFriendList[i] = friend;
                return;
            }
        }

        myFriendList.Add(friend);
        return;
    }

    /// <summary>
    /// Matches on fId only, so the argument need not be the same object that is stored in the list.
    /// </summary>
    public void RemoveFromMyFriend( FriendSystem.MyFriend friend )
    {
        if( myFriendList == null )
        {
            return;
        }

        for( int i= myFriendList.Count-1; i >= 0; --i )
        {
            if( myFriendList[i].fId == friend.fId )
            {
                myFriendList.RemoveAt(i);
            }
        }
    }

    /// <summary>
    /// Replaces existing entries with a matching fId; a friend not already in the list is not
    /// added, unlike AddToFriendList.
    /// </summary>
    public void RefreshFriend(FriendSystem.MyFriend friend )
    {
        if( myFriendList == null )
        {
            return;
        }

        for( int i= myFriendList.Count-1; i >= 0; --i )
        {
            if( myFriendList[i].fId == friend.fId )
            {
                myFriendList[i] = friend;
            }
        }
    }

    /// <summary>
    /// On success the requester moves from the request list to the friend list before the callback,
    /// so the delegate sees both lists already updated.
    /// </summary>
    public IEnumerator acceptFriendOPR(long targetId, System.Action<sbyte, FriendSystem.MyFriend, List<FriendSystem.ReqFriend>, List<FriendSystem.MyFriend>> delegateAction )
    {
        var task = GameServer.SendOPREncrypted<FriendSystem.MyFriend>("acceptFriendOPR", targetId);
        yield return WaitUntilDoneWithLoadingBar(task);

        if (task.IsSucceeded)
        {
            if( task.Result != null )
            {
                RemoveFromRequestFriend( task.Result.fId );
                AddToFriendList( task.Result );
            }
            if( delegateAction != null )
            {
                delegateAction( task.ReturnCode, task.Result, requestFriendToMeList, myFriendList );
            }
        }
        else
        {
            // Return code 3 still drops the local request, so the failed entry does not stay in
            // the request list.
            if( task.ReturnCode == 3 ) // 이미 싹 지워짐...(탈퇴인데.)
            {
                RemoveFromRequestFriend( targetId );
            }

            if( delegateAction != null )
            {
                delegateAction( task.ReturnCode, null, requestFriendToMeList, myFriendList );
            }
        }
    }
    /// <summary>
    /// Removes the rejected request locally on success. The server time is not synced here.
    /// </summary>
    public IEnumerator rejectFriendOPR(long targetId, System.Action<sbyte, FriendSystem.ReqFriend, List<FriendSystem.ReqFriend>> delegateAction )
    {
        var task = GameServer.SendOPREncrypted<FriendSystem.ReqFriend>("rejectFriendOPR", targetId);
        yield return WaitUntilDoneWithLoadingBar(task);

        if (task.IsSucceeded)
        {
            if( task.Result != null )
            {
                RemoveFromRequestFriend( task.Result.fId );
            }

            if( delegateAction != null )
            {
                delegateAction( task.ReturnCode, task.Result, requestFriendToMeList );
            }
        }
        else
        {
            if( delegateAction != null )
            {
                delegateAction( task.ReturnCode, null, requestFriendToMeList );
            }
        }
    }

    /// <summary>
    /// Stores a server-time/client-time pair that all server-to-client conversions offset from.
    /// Every later call replaces the pair, so conversions always use the latest sync.
    /// </summary>
    public void SyncServerTime( DateTime serverTime )
    {
        this.serverTime = serverTime;
        this.clientTimeWhenSync = DateTime.UtcNow;
        return;
    }

    /// <summary>
    /// Inside FriendMgr, the five-argument Action in myFriendSyncOPR and deleteFriendOPR resolves
    /// to this nested delegate rather than any System.Action.
    /// </summary>
    public delegate void Action<T1,T2,T3,T4,T5>(T1 p1,T2 p2,T3 p3,T4 p4,T5 p5); // 5parameters Action Delegate.

    /// <summary>
    /// Deletes a friend and refreshes the delete count and reset time. On failure the callback
    /// still gets the last stored count and remaining time.
    /// </summary>
    public IEnumerator deleteFriendOPR(long targetId, Action<sbyte, FriendSystem.MyFriend, short, TimeSpan, List<FriendSystem.MyFriend>> delegateAction )
    {
        var task = GameServer.SendOPREncrypted<FriendSystem.MyFriend, short, DateTime, DateTime>("deleteFriendOPR", targetId);
        yield return WaitUntilDoneWithLoadingBar(task);

        if (task.IsSucceeded)
        {
            if( task.Result1 != null )
            {
                RemoveFromMyFriend( task.Result1 );
            }
            deleteCount = task.Result2;
            deleteInitTime = task.Result3;
            // Syncing before the callback means DeleteInitTimeRemain is computed against the
            // server time that came with this response.
            SyncServerTime( task.Result4 );

            if( delegateAction != null )
            {
                delegateAction( task.ReturnCode, task.Result1, deleteCount, DeleteInitTimeRemain, myFriendList );
            }
        }
        else
        {
            if( delegateAction != null )
            {
                delegateAction( task.ReturnCode, null, deleteCount, DeleteInitTimeRemain, myFriendList );
            }
        }
    }
}
