/*
 * Takes server results for the arena and golden-island modes and stores them in fields of the
 * shared EpicTales instance. It also turns numeric return codes from post, friend and guild
 * requests into a true/false success answer plus feedback for the user. During loading,
 * SetMyArenaInfo stores the player's arena record. It then either starts the opponent request,
 * whose callback SetArenaParterInfo advances LogoSceneManager, or advances it directly when the
 * arena event isn't running. The three error checks share one shape: without a UIManager they only
 * write debug logs; otherwise they show a localized notice popup, or the connection warning popup
 * for reconnect and kick codes. Each check returns true only for SUCCESS.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using Locus.NetMessage;
using ArenaSystem;
using RPGEnum;
using LeagueSystem;

public partial class EpicTales : MonoBehaviour {

	/// <summary>
	/// Callback for the opponent request started in SetMyArenaInfo. On SUCCESS it keeps the
	/// received list by reference in m_ArenaPartner and calls NextProcess. A list with fewer than
	/// three entries only logs a warning and still advances. Any other code is logged, and
	/// NextProcess isn't called from here, so the loading sequence doesn't move on through this
	/// method.
	/// </summary>
	public void SetArenaParterInfo(sbyte retCode, List<Arena> partners)
	{
		if(retCode == (sbyte)eWeb.SUCCESS){
			m_ArenaPartner = partners;
			if(partners.Count < 3) {
				DBG.LogWarning("Arena Partner : " + partners.Count);
			}
			//partner active
			LogoSceneManager.s_Instance.NextProcess();
		}
		else{
			DBG.Log("get partner error");
		}
	}
	
	/// <summary>
	/// Copies the player's own arena record into separate fields, then decides how loading
	/// continues. Remaining challenges are 5 minus PlayCount, so a PlayCount of 2 gives 3. The
	/// value isn't clamped, so a PlayCount above 5 yields a negative count.
	/// </summary>
	public void SetMyArenaInfo(Arena arenaInfo)
	{
		m_ArenaLock = arenaInfo.IsLocked();
		m_MyArenaRank = arenaInfo.Rank;
		m_iArenaBattlePower = arenaInfo.BattlePower;
		m_ArenaChallengeCount = 5 - arenaInfo.PlayCount;
		// Stores an absolute deadline on the TimeManager.realtimeSinceStartup clock rather than a
		// countdown. For example, RemainTime 600 received when that clock reads 1000 stores 1600.
		// The time left at any later moment is this field minus the current clock reading.
		m_ArenaExtraTime = arenaInfo.RemainTime + TimeManager.realtimeSinceStartup;
		
		// Clearing every defence slot first means a slot that heroList doesn't mention ends up 0,
		// instead of keeping a hero id from an earlier call.
		for(int i = 0; i < m_ArenaDefenceCharVnum.Length; i++){
			m_ArenaDefenceCharVnum[i] = 0;
		}
		// Each hero id is written at the index given by its LocNo, so slots follow position rather
		// than list order. LocNo must lie between 0 and the array length minus one, or the write
		// throws. If two heroes share a LocNo, the later one in the list wins.
		for(var i = 0 ; i < arenaInfo.heroList.Count; i++)
		{
			m_ArenaDefenceCharVnum[arenaInfo.heroList[i].LocNo] = arenaInfo.heroList[i].HeroId;
		}

		// Keeps the whole record alongside the fields extracted above. The fields are set first,
		// so they are already current when the opponent callback or the next loading step runs.
		m_MyArena = arenaInfo;
		// The opponent list is fetched only while the arena event is playing. In that case
		// NextProcess is left to the SetArenaParterInfo callback once the coroutine finishes.
		// Otherwise NextProcess is called here directly, so only one of the two paths advances
		// loading.
		if(IsEventPlaying((int)eEvent.ARENA)){
			StartCoroutine(ArenaMgr.s_Instance.getArenaTargetOPR(1, false, EpicTales.s_Instance.SetArenaParterInfo));
		}else{
			LogoSceneManager.s_Instance.NextProcess();
		}
	}
	
	/// <summary>
	/// Caches the golden-island standing. Remaining challenges are 3 minus PlayCount; for example,
	/// a PlayCount of 1 gives 2. With a null myInfo the count resets to the full 3, while today's
	/// and total points keep whatever values they held before. Race and rank are stored in both
	/// cases.
	/// </summary>
	public void SetMyGoldenIslandInfo(LeagueRankNow myInfo, int rank, int weeklyRace)
	{
		if(myInfo != null){
			m_GoldenIslandChallengeCount = 3 -myInfo.PlayCount;
			m_goldenIslandTodayPoint = myInfo.TodayScore;
			m_goldenIslandTotalPoint = myInfo.TopScore;

		}
		else{
			DBG.Log("my info is null");
			m_GoldenIslandChallengeCount = 3;
		}
		
		// The integer is cast straight to eHeroRace. C# accepts values with no named member, so an
		// unexpected number is stored unchanged rather than rejected.
		m_goldenIslandSoloRaceType = (eHeroRace)weeklyRace;
		m_goldenIslandLeagueRank = rank;
	}
	
	/// <summary>
	/// Interprets a return code from a post request. The result is true only for SUCCESS; every
	/// other code returns false after the user or the log has been told. Callers can therefore
	/// branch on the result without inspecting the code themselves.
	/// </summary>
	public bool PostErrorCheck(sbyte retCode){

		//Noti Popup global
		if(UIManager.s_Instance == null){
			if(retCode == (sbyte)eWeb.SUCCESS){
				return true;
			}			
			// Code 125 is compared as a literal number, not an eWeb member. Its popup text id 296
			// is also used for FRIEND_RECV_FAILED and the guild RECV_FAILED.
			if(retCode == 125)
				DBG.LogError("잠시 후 다시 시도해주십시오. (error code: 125)");
			else if(retCode == (sbyte)eWeb.POST_NO_ATTACHED_ITEM)
				DBG.LogError("첨부된 아이템이 없습니다. (error code: 4)");
			else if(retCode == (sbyte)eWeb.POST_NO_INFO)
				DBG.LogError("우편이 존재하지 않습니다. (error code: 5)");
			else if(retCode == (sbyte)eWeb.POST_NOT_EXIST)
				DBG.LogError("우편 정보가 존재하지 않습니다. (error code: 6)");
			else if(retCode == (sbyte)eWeb.POST_RECV_DATE_EXPIRED)
				DBG.LogError("해당 우편의 수령기간이 만료되었습니다. (error code: 7)");
			else if(retCode == (sbyte)eWeb.POST_ATTACHED_ITEM_OVER)
				DBG.LogError("아이템 첨부 가능 개수가 최대치를 초과했습니다. (error code: 8)");
			else if(retCode == (sbyte)eWeb.POST_ALREADY_RECV_ITEM)
				DBG.LogError("해당 우편은 이미 받았습니다. (error code: 9)");
			else if(retCode == (sbyte)eWeb.POST_NOT_SYSTEM_MAIL)
				DBG.LogError("사용 안함. (error code: 10)");
			else if(retCode == (sbyte)eWeb.POST_RECV_FAILED)
				DBG.LogError("우편 받기가 실패하였습니다. (error code: 11)");
			else if(retCode == (sbyte)eWeb.POST_DEL_FAILED)
				DBG.LogError("해당 우편에 받지 않은 아이템이 있어 삭제할 수 없습니다. (error code: 12)");
			else if(retCode == (sbyte)eWeb.POST_MAX_FRPOINT_LIMIT)
				DBG.LogError("우정포인트가 꽉 찼습니다. (error code: 13)");
			else if(retCode == (sbyte)eWeb.POST_WRONG_INFO)
				DBG.LogError("우편 정보가 잘못되었습니다. (error code: 99)");
			else if(retCode == (sbyte)eWeb.DB_ERROR)
				DBG.LogError("DB 에러입니다. (error code: 102)");
			else if(retCode == (sbyte)eWeb.SERVER_ERROR)
				DBG.LogError("서버 에러입니다. (error code: 103)");
			else DBG.Log(retCode);

			// Reached for every non-success code in the no-UI branch, whether it was logged as an
			// error or only printed by DBG.Log.
			return false;
		}

		// SUCCESS is tested again because the first test sits inside the no-UI branch and doesn't
		// run when a UIManager exists.
		if(retCode == (sbyte)eWeb.SUCCESS){
			return true;
		}
		
		// Each notice branch opens the NoticePopup through ShowPopup and then fills m_NoticePopup
		// with a localized string fetched by id. POST_NOT_SYSTEM_MAIL shows id 303, the same text
		// the friend check uses for two of its codes.
		if(retCode == 125){
			UIManager.s_Instance.ShowPopup(POPUPNAME_E.NoticePopup, false);
			UIManager.s_Instance.m_NoticePopup.Setting(Translation.GetStr(296));
		}else if(retCode == (sbyte)eWeb.POST_NO_ATTACHED_ITEM){
			UIManager.s_Instance.ShowPopup(POPUPNAME_E.NoticePopup, false);
			UIManager.s_Instance.m_NoticePopup.Setting(Translation.GetStr(297));
		}else if(retCode == (sbyte)eWeb.POST_NO_INFO){
			UIManager.s_Instance.ShowPopup(POPUPNAME_E.NoticePopup, false);
			UIManager.s_Instance.m_NoticePopup.Setting(Translation.GetStr(298));
		}else if(retCode == (sbyte)eWeb.POST_NOT_EXIST){
			UIManager.s_Instance.ShowPopup(POPUPNAME_E.NoticePopup, false);
			UIManager.s_Instance.m_NoticePopup.Setting(Translation.GetStr(299));
		}else if(retCode == (sbyte)eWeb.POST_RECV_DATE_EXPIRED){
			UIManager.s_Instance.ShowPopup(POPUPNAME_E.NoticePopup, false);
			UIManager.s_Instance.m_NoticePopup.Setting(Translation.GetStr(300));
		}else if(retCode == (sbyte)eWeb.POST_ATTACHED_ITEM_OVER){
			UIManager.s_Instance.ShowPopup(POPUPNAME_E.NoticePopup, false);
			UIManager.s_Instance.m_NoticePopup.Setting(Translation.GetStr(301));
		}else if(retCode == (sbyte)eWeb.POST_ALREADY_RECV_ITEM){
			UIManager.s_Instance.ShowPopup(POPUPNAME_E.NoticePopup, false);
			UIManager.s_Instance.m_NoticePopup.Setting(Translation.GetStr(302));
		}else if(retCode == (sbyte)eWeb.POST_NOT_SYSTEM_MAIL){
			UIManager.s_Instance.ShowPopup(POPUPNAME_E.NoticePopup, false);
			UIManager.s_Instance.m_NoticePopup.Setting(Translation.GetStr(303));
		}else if(retCode == (sbyte)eWeb.POST_RECV_FAILED){
			UIManager.s_Instance.ShowPopup(POPUPNAME_E.NoticePopup, false);
			UIManager.s_Instance.m_NoticePopup.Setting(Translation.GetStr(304));
		}else if(retCode == (sbyte)eWeb.POST_DEL_FAILED){
			UIManager.s_Instance.ShowPopup(POPUPNAME_E.NoticePopup, false);
			UIManager.s_Instance.m_NoticePopup.Setting(Translation.GetStr(305));
		}else if(retCode == (sbyte)eWeb.POST_MAX_FRPOINT_LIMIT){
			// Id 4111 is shared with FRIEND_RELATION_POINT_MAX in FriendErrorCheck, so both codes
			// show the same message.
			UIManager.s_Instance.ShowPopup(POPUPNAME_E.NoticePopup, false);
			UIManager.s_Instance.m_NoticePopup.Setting(Translation.GetStr(4111));
		}else if(retCode == (sbyte)eWeb.POST_WRONG_INFO){
			UIManager.s_Instance.ShowPopup(POPUPNAME_E.NoticePopup, false);
			UIManager.s_Instance.m_NoticePopup.Setting(Translation.GetStr(306));
		}else if(retCode == (sbyte)eWeb.POST_NO_REWARD){
			UIManager.s_Instance.ShowPopup(POPUPNAME_E.NoticePopup, false);
			UIManager.s_Instance.m_NoticePopup.Setting(Translation.GetStr(469));
		}else if(retCode == (sbyte)eWeb.POST_NO_SELECT){
			UIManager.s_Instance.ShowPopup(POPUPNAME_E.NoticePopup, false);
			UIManager.s_Instance.m_NoticePopup.Setting(Translation.GetStr(470));
		}else if(retCode == (sbyte)eWeb.POST_RECV_ERROR ){
			UIManager.s_Instance.ShowPopup(POPUPNAME_E.NoticePopup, false);
			UIManager.s_Instance.m_NoticePopup.Setting(Translation.GetStr(471));
		}else if(retCode == (sbyte)eWeb.POST_NO_RECV_NO_SELECT ){
			UIManager.s_Instance.ShowPopup(POPUPNAME_E.NoticePopup, false);
			UIManager.s_Instance.m_NoticePopup.Setting(Translation.GetStr(472));
		}else if(retCode == (sbyte)eWeb.POST_SELECT_ITEM_COUNT_IS_OVER){
			UIManager.s_Instance.ShowPopup(POPUPNAME_E.NoticePopup, false);
			UIManager.s_Instance.m_NoticePopup.Setting(Translation.GetStr(473));
		}else if(retCode == (sbyte)eWeb.DB_ERROR)
		{
			UIManager.s_Instance.ShowPopup(POPUPNAME_E.NoticePopup, false);
			UIManager.s_Instance.m_NoticePopup.Setting(Translation.GetStr(307));
		}else if(retCode == (sbyte)eWeb.SERVER_ERROR)
		{
			UIManager.s_Instance.ShowPopup(POPUPNAME_E.NoticePopup, false);
			UIManager.s_Instance.m_NoticePopup.Setting(Translation.GetStr(308));
		}else if(retCode == (sbyte)eWeb.NEED_RE_CONNECT){
			s_Instance.warningPopup.gameObject.SetActive(true);
			s_Instance.warningPopup.Setting(ConnectWarningState_E.DailyInit);
		}else if(retCode == (sbyte)eWeb.NEED_LAST_CONNECT){
			s_Instance.warningPopup.gameObject.SetActive(true);
			s_Instance.warningPopup.Setting(ConnectWarningState_E.Restart);
		}else if(retCode == (sbyte)eWeb.KICK_USER){
			s_Instance.warningPopup.gameObject.SetActive(true);
			s_Instance.warningPopup.Setting(ConnectWarningState_E.KickAll);
		}else
			DBG.Log(retCode);
		
		// Reached for every handled error code and for unknown codes, which were only printed with
		// DBG.Log, so all of them report failure.
		return false;
	}
	
	/// <summary>
	/// Same two-phase structure as PostErrorCheck, but matched against the FRIEND_ constants of
	/// eWeb. Each check compares against its own set of constants, so a caller must use the check
	/// that matches the request it made.
	/// </summary>
	public bool FriendErrorCheck(sbyte retCode){

		if(UIManager.s_Instance == null){
			if(retCode == (sbyte)eWeb.SUCCESS){
				return true;
			}
			// No-UI branch: known friend codes are written to the error log and false is returned.
			// FRIEND_RECV_FAILED logs the same text that PostErrorCheck logs for code 125.
			if(retCode == (sbyte)eWeb.FRIEND_RECV_FAILED)
				DBG.LogError("잠시 후 다시 시도해주십시오. (error code: 125)");
			else if(retCode == (sbyte)eWeb.FRIEND_ALREADY_FRIEND)
				DBG.LogError("이미 친구입니다. (error code: 1)");
			else if(retCode == (sbyte)eWeb.FRIEND_ALREADY_DELETE)
				DBG.LogError("더 이상 친구가 아닙니다. (error code: 2)");
			else if(retCode == (sbyte)eWeb.FRIEND_NO_REQUEST)
				DBG.LogError("친구 요청 목록에 존재하지 않아 친구 수락을 할 수 없습니다. (error code: 3)");
			else if(retCode == (sbyte)eWeb.FRIEND_CAN_DELETE_OVER)
				DBG.LogError("하루에 삭제 할 수 있는 친구 수를 초과했습니다. (error code: 4)");
			else if(retCode == (sbyte)eWeb.FRIEND_DENIED)
				DBG.LogError("해당 작업을 수행할 수 없습니다. (error code: 5)");
			else if(retCode == (sbyte)eWeb.FRIEND_NO_INFO)
				DBG.LogError("정보가 존재하지 않습니다. (error code: 6)");
			else if(retCode == (sbyte)eWeb.FRIEND_NOT_EXIST)
				DBG.LogError("사용안함. (error code: 7)");
			else if(retCode == (sbyte)eWeb.FRIEND_MY_FRIEND_FULL)
				DBG.LogError("내 친구 목록이 가득 차서 친구 수락을 할 수 없습니다. (error code: 8)");
			else if(retCode == (sbyte)eWeb.FRIEND_OTHERS_FRIEND_FULL)
				DBG.LogError("상대의 친구 목록이 가득 차서 친구 수락을 할 수 없습니다. (error code: 9)");
			else if(retCode == (sbyte)eWeb.FRIEND_MAIL_SYSTEM_MAIL)
				DBG.LogError("사용안함. (error code: 10)");
			else if(retCode == (sbyte)eWeb.FRIEND_PRESENT_FAILED)
				DBG.LogError("선물 받기가 실패하였습니다. (error code: 11)");
			else if(retCode == (sbyte)eWeb.FRIEND_OTHERS_REQUEST_LIST_FULL)
				DBG.LogError("상대의 친구요청 목록이 가득 찼습니다. (error code: 12)");
			else if(retCode == (sbyte)eWeb.FRIEND_ALREADY_SEND_PRESENT)
				DBG.LogError("해당 친구에게 이미 선물을 보낸 상태입니다. (error code: 13)");
			else if(retCode == (sbyte)eWeb.FRIEND_NO_PRESENT)
				DBG.LogError("해당 선물이 존재하지 않습니다. (error code: 14)");
			else if(retCode == (sbyte)eWeb.FRIEND_RELATION_POINT_MAX)
				DBG.LogError("더 이상 우정포인트를 받을 수 없습니다. (error code: 15)");
			else if(retCode == (sbyte)eWeb.DB_ERROR)
				DBG.LogError("DB 에러입니다. (error code: 102)");
			else if(retCode == (sbyte)eWeb.SERVER_ERROR)
				DBG.LogError("아레나 타입이 맞지 않습니다. (error code: 103)");
			else DBG.Log(retCode);
			// Every non-success code in this branch returns false, logged or not.
			return false;
		}

		// Repeated SUCCESS test for the case where UIManager exists, since the one above runs only
		// inside the null branch.
		if(retCode == (sbyte)eWeb.SUCCESS){
			return true;
		}
		
		// FRIEND_RECV_FAILED shows text id 296, the same message PostErrorCheck uses for code 125.
		if(retCode == (sbyte)eWeb.FRIEND_RECV_FAILED){
			UIManager.s_Instance.ShowPopup(POPUPNAME_E.NoticePopup, false);
			UIManager.s_Instance.m_NoticePopup.Setting(Translation.GetStr(296));
		}else if(retCode == (sbyte)eWeb.FRIEND_ALREADY_FRIEND){
			UIManager.s_Instance.ShowPopup(POPUPNAME_E.NoticePopup, false);
			UIManager.s_Instance.m_NoticePopup.Setting(Translation.GetStr(309));
		}else if(retCode == (sbyte)eWeb.FRIEND_ALREADY_DELETE){
			UIManager.s_Instance.ShowPopup(POPUPNAME_E.NoticePopup, false);
			UIManager.s_Instance.m_NoticePopup.Setting(Translation.GetStr(310));
		}else if(retCode == (sbyte)eWeb.FRIEND_NO_REQUEST){
			UIManager.s_Instance.ShowPopup(POPUPNAME_E.NoticePopup, false);
			UIManager.s_Instance.m_NoticePopup.Setting(Translation.GetStr(311));
		}else if(retCode == (sbyte)eWeb.FRIEND_CAN_DELETE_OVER){
			UIManager.s_Instance.ShowPopup(POPUPNAME_E.NoticePopup, false);
			UIManager.s_Instance.m_NoticePopup.Setting(Translation.GetStr(312));
		}else if(retCode == (sbyte)eWeb.FRIEND_DENIED){
			UIManager.s_Instance.ShowPopup(POPUPNAME_E.NoticePopup, false);
			UIManager.s_Instance.m_NoticePopup.Setting(Translation.GetStr(313));
		}else if(retCode == (sbyte)eWeb.FRIEND_NO_INFO){
			UIManager.s_Instance.ShowPopup(POPUPNAME_E.NoticePopup, false);
			UIManager.s_Instance.m_NoticePopup.Setting(Translation.GetStr(314));
		}else if(retCode == (sbyte)eWeb.FRIEND_NOT_EXIST){
			// FRIEND_NOT_EXIST and FRIEND_MAIL_SYSTEM_MAIL both show id 303, which PostErrorCheck
			// also uses for POST_NOT_SYSTEM_MAIL.
			UIManager.s_Instance.ShowPopup(POPUPNAME_E.NoticePopup, false);
			UIManager.s_Instance.m_NoticePopup.Setting(Translation.GetStr(303));
		}else if(retCode == (sbyte)eWeb.FRIEND_MY_FRIEND_FULL){
			UIManager.s_Instance.ShowPopup(POPUPNAME_E.NoticePopup, false);
			UIManager.s_Instance.m_NoticePopup.Setting(Translation.GetStr(315));
		}else if(retCode == (sbyte)eWeb.FRIEND_OTHERS_FRIEND_FULL){
			UIManager.s_Instance.ShowPopup(POPUPNAME_E.NoticePopup, false);
			UIManager.s_Instance.m_NoticePopup.Setting(Translation.GetStr(316));
		}else if(retCode == (sbyte)eWeb.FRIEND_MAIL_SYSTEM_MAIL){
			UIManager.s_Instance.ShowPopup(POPUPNAME_E.NoticePopup, false);
			UIManager.s_Instance.m_NoticePopup.Setting(Translation.GetStr(303));
		}else if(retCode == (sbyte)eWeb.FRIEND_PRESENT_FAILED){
			UIManager.s_Instance.ShowPopup(POPUPNAME_E.NoticePopup, false);
			UIManager.s_Instance.m_NoticePopup.Setting(Translation.GetStr(317));
		}else if(retCode == (sbyte)eWeb.FRIEND_OTHERS_REQUEST_LIST_FULL){
			UIManager.s_Instance.ShowPopup(POPUPNAME_E.NoticePopup, false);
			UIManager.s_Instance.m_NoticePopup.Setting(Translation.GetStr(318));
		}else if(retCode == (sbyte)eWeb.FRIEND_ALREADY_SEND_PRESENT){
			UIManager.s_Instance.ShowPopup(POPUPNAME_E.NoticePopup, false);
			UIManager.s_Instance.m_NoticePopup.Setting(Translation.GetStr(319));
		}else if(retCode == (sbyte)eWeb.FRIEND_NO_PRESENT){
			UIManager.s_Instance.ShowPopup(POPUPNAME_E.NoticePopup, false);
			UIManager.s_Instance.m_NoticePopup.Setting(Translation.GetStr(320));
		}else if(retCode == (sbyte)eWeb.FRIEND_RELATION_POINT_MAX){
			// Id 4111 matches POST_MAX_FRPOINT_LIMIT in PostErrorCheck.
			UIManager.s_Instance.ShowPopup(POPUPNAME_E.NoticePopup, false);
			UIManager.s_Instance.m_NoticePopup.Setting(Translation.GetStr(4111));
		}else if(retCode == (sbyte)eWeb.DB_ERROR)
		{
			UIManager.s_Instance.ShowPopup(POPUPNAME_E.NoticePopup, false);
			UIManager.s_Instance.m_NoticePopup.Setting(Translation.GetStr(307));
		}else if(retCode == (sbyte)eWeb.SERVER_ERROR)
		{
			UIManager.s_Instance.ShowPopup(POPUPNAME_E.NoticePopup, false);
			UIManager.s_Instance.m_NoticePopup.Setting(Translation.GetStr(308));
		}else if(retCode == (sbyte)eWeb.NEED_RE_CONNECT){
			s_Instance.warningPopup.gameObject.SetActive(true);
			s_Instance.warningPopup.Setting(ConnectWarningState_E.DailyInit);
		}else if(retCode == (sbyte)eWeb.NEED_LAST_CONNECT){
			s_Instance.warningPopup.gameObject.SetActive(true);
			s_Instance.warningPopup.Setting(ConnectWarningState_E.Restart);
		}else if(retCode == (sbyte)eWeb.KICK_USER){
			s_Instance.warningPopup.gameObject.SetActive(true);
			s_Instance.warningPopup.Setting(ConnectWarningState_E.KickAll);
		}else
			DBG.Log(retCode);
		
		// Reached for every handled error code and for unknown codes, which were only logged, so
		// the friend check reports failure for all of them.
		return false;
	}


	
	/// <summary>
	/// Same two-phase structure again, but guild failures are matched against eGuildError. SUCCESS,
	/// DB_ERROR, SERVER_ERROR and the connection codes are still compared against eWeb. Codes 41 to
	/// 47 have no named constant and are compared as literal numbers.
	/// </summary>
	public bool GuildErrorCheck(sbyte retCode){

		if(UIManager.s_Instance == null){
			if(retCode == (sbyte)eWeb.SUCCESS){
				return true;
			}
			// No-UI branch: each known guild or shared code is written to the error log, and
			// anything else goes to DBG.Log.
			if(retCode == (sbyte)eGuildError.RECV_FAILED)
				DBG.LogError("잠시 후 다시 시도해주십시오. (error code: 125)");
			else if(retCode == (sbyte)eGuildError.ALREADY_GUILD_MEMBER)
				DBG.LogError("이미 길드원입니다. (error code: 1)");
			else if(retCode == (sbyte)eGuildError.ALREADY_JOINED)
				DBG.LogError("이미 다른 길드에 가입되어 있습니다. (error code: 2)");
			else if(retCode == (sbyte)eGuildError.ALREADY_REQUEST)
				DBG.LogError("이미 대상 길드에 가입 요청한 상태입니다. (error code: 3)");
			else if(retCode == (sbyte)eGuildError.NOT_GUILD_MEMBER)
				DBG.LogError("길드원이 아니어서 작업을 수행할 수 없습니다. (error code: 4)");
			else if(retCode == (sbyte)eGuildError.NO_REQUEST)
				DBG.LogError("길드에 가입 요청한 사용자가 아닙니다. (error code: 5)");
			else if(retCode == (sbyte)eGuildError.NO_INFO)
				DBG.LogError("길드 정보가 존재하지 않습니다. (error code: 6)");
			else if(retCode == (sbyte)eGuildError.DENIED)
				DBG.LogError("권한이 없어 해당 작업을 수행할 수 없습니다. (error code: 7)");
			else if(retCode == (sbyte)eGuildError.FULL)
				DBG.LogError("길드원이 가득 찼습니다. (error code: 8)");
			else if(retCode == (sbyte)eGuildError.REQUEST_FULL)
				DBG.LogError("대상 길드의 가입 요청 목록이 가득 찼습니다. (error code: 9)");
			else if(retCode == (sbyte)eGuildError.REQUEST_FULL_2)
				DBG.LogError("사용자의 길드 가입 요청 목록이 가득 찼습니다. (error code: 12)");
			else if(retCode == (sbyte)eGuildError.REJOIN_WAITING)
				DBG.LogError("대상 길드에서 탈퇴한지 얼마 되지 않아 재가입을 할 수 없습니다. (error code: 13)");
			else if(retCode == (sbyte)eGuildError.CENTURION_LEVEL)
				DBG.LogError("플레이어의 레벨이 대상 길드의 가입 요구 레벨보다 낮아 가입 요청을 할 수 없습니다. (error code: 14)");
			else if(retCode == (sbyte)eGuildError.NOT_EXIST)
				DBG.LogError("길드 정보에 오류가 있습니다. 재접속 후 다시 시도하세요. (error code: 21)");
			else if(retCode == (sbyte)eGuildError.ALREADY_NAME)
				DBG.LogError("길드 이름이 기존 길드과 중복됩니다. 이름을 변경한 후 다시 시도하세요. (error code: 22)");
			else if(retCode == (sbyte)eGuildError.NAME_CHAR_COUNT)
				DBG.LogError("2~8자 이내로 입력하세요. (error code: 23)");
			else if(retCode == (sbyte)eGuildError.NOTICE_CHAR_COUNT)
				DBG.LogError("2~8자 이내로 입력하세요. (error code: 24)");
			else if(retCode == (sbyte)eGuildError.ADMIT_ALREADY_GUILD_MEMBER)
				DBG.LogError("이미 대상 길드의 길드원입니다. (error code: 31)");
			else if(retCode == (sbyte)eGuildError.ADMIT_ALREADY_GUILD_JOINED)
				DBG.LogError("이미 다른 길드의 길드원입니다. (error code: 32)");
			else if(retCode == (sbyte)eGuildError.ADMIT_NO_REQUEST)
				DBG.LogError("길드에 가입 요청이 되어 있지 않습니다. (error code: 35)");
			else if(retCode == (sbyte)eGuildError.JOIN_COST_NOT_ENOUGH_CASH)
				DBG.LogError("영주님의 레벨이 부족합니다. (error code: 36)");
			else if(retCode == (sbyte)eGuildError.JOIN_COST_NOT_ENOUGH_GOLD)
				DBG.LogError("골드가 부족합니다. (error code: 37)");
			else if(retCode == 41)
				DBG.LogError("길드회식이 이미 진행중입니다. (error code: 41)");
			else if(retCode == 42)
				DBG.LogError("길드회식이 종료되어 참여할 수 없습니다. (error code: 42)");
			else if(retCode == 43)
				DBG.LogError("이미 길드회식에 참여하였습니다. (error code: 43)");
			else if(retCode == 44)
				DBG.LogError("더 이상 마력부여를 수행할 수 없습니다. (error code: 44)");
			else if(retCode == 45)
				DBG.LogError("마력부여를 수행하지 않아 보상을 받을 수 없습니다. (error code: 45)");
			else if(retCode == 46)
				DBG.LogError("참여자가 부족하여 해당 보상을 받을 수 없습니다. (error code: 46)");
			else if(retCode == 47)
				DBG.LogError("인벤토리가 가득 차서 보상을 받을 수 없습니다. (error code: 47)");
			else if(retCode == (sbyte)eGuildError.NEED_POINT_TO_HEAL)
				DBG.LogError("길드 포인트가 부족합니다. (error code: 48)");
			else if(retCode == (sbyte)eWeb.DB_ERROR)
				DBG.LogError("DB 에러입니다. (error code: 102)");
			else if(retCode == (sbyte)eWeb.SERVER_ERROR)
				DBG.LogError("아레나 타입이 맞지 않습니다. (error code: 103)");
			else DBG.Log(retCode);
			// Every non-success code in the no-UI branch ends here with false.
			return false;
		}

		// SUCCESS is tested again for the path where a UIManager exists.
		if(retCode == (sbyte)eWeb.SUCCESS){
			return true;
		}
		
		// RECV_FAILED shows text id 296, the same message used for code 125 and for
		// FRIEND_RECV_FAILED.
		if(retCode == (sbyte)eGuildError.RECV_FAILED){
			UIManager.s_Instance.ShowPopup(POPUPNAME_E.NoticePopup, false);
			UIManager.s_Instance.m_NoticePopup.Setting(Translation.GetStr(296));
		}else if(retCode == (sbyte)eGuildError.ALREADY_GUILD_MEMBER){
			UIManager.s_Instance.ShowPopup(POPUPNAME_E.NoticePopup, false);
			UIManager.s_Instance.m_NoticePopup.Setting(Translation.GetStr(322));
		}else if(retCode == (sbyte)eGuildError.ALREADY_JOINED){
			UIManager.s_Instance.ShowPopup(POPUPNAME_E.NoticePopup, false);
			UIManager.s_Instance.m_NoticePopup.Setting(Translation.GetStr(323));
		}else if(retCode == (sbyte)eGuildError.ALREADY_REQUEST){
			UIManager.s_Instance.ShowPopup(POPUPNAME_E.NoticePopup, false);
			UIManager.s_Instance.m_NoticePopup.Setting(Translation.GetStr(324));
		}else if(retCode == (sbyte)eGuildError.NOT_GUILD_MEMBER){
			UIManager.s_Instance.ShowPopup(POPUPNAME_E.NoticePopup, false);
			UIManager.s_Instance.m_NoticePopup.Setting(Translation.GetStr(325));
		}else if(retCode == (sbyte)eGuildError.NO_REQUEST){
			UIManager.s_Instance.ShowPopup(POPUPNAME_E.NoticePopup, false);
			UIManager.s_Instance.m_NoticePopup.Setting(Translation.GetStr(326));
		}else if(retCode == (sbyte)eGuildError.NO_INFO){
			UIManager.s_Instance.ShowPopup(POPUPNAME_E.NoticePopup, false);
			UIManager.s_Instance.m_NoticePopup.Setting(Translation.GetStr(327));
		}else if(retCode == (sbyte)eGuildError.DENIED){
			UIManager.s_Instance.ShowPopup(POPUPNAME_E.NoticePopup, false);
			UIManager.s_Instance.m_NoticePopup.Setting(Translation.GetStr(328));
		}else if(retCode == (sbyte)eGuildError.FULL){
			UIManager.s_Instance.ShowPopup(POPUPNAME_E.NoticePopup, false);
			UIManager.s_Instance.m_NoticePopup.Setting(Translation.GetStr(329));
		}else if(retCode == (sbyte)eGuildError.REQUEST_FULL){
			UIManager.s_Instance.ShowPopup(POPUPNAME_E.NoticePopup, false);
			UIManager.s_Instance.m_NoticePopup.Setting(Translation.GetStr(330));
		}else if(retCode == (sbyte)eGuildError.REQUEST_FULL_2){
			UIManager.s_Instance.ShowPopup(POPUPNAME_E.NoticePopup, false);
			UIManager.s_Instance.m_NoticePopup.Setting(Translation.GetStr(331));
		}else if(retCode == (sbyte)eGuildError.REJOIN_WAITING){
			UIManager.s_Instance.ShowPopup(POPUPNAME_E.NoticePopup, false);
			UIManager.s_Instance.m_NoticePopup.Setting(Translation.GetStr(332));
		}else if(retCode == (sbyte)eGuildError.CENTURION_LEVEL){
			UIManager.s_Instance.ShowPopup(POPUPNAME_E.NoticePopup, false);
			UIManager.s_Instance.m_NoticePopup.Setting(Translation.GetStr(333));
		}else if(retCode == (sbyte)eGuildError.NOT_EXIST){
			UIManager.s_Instance.ShowPopup(POPUPNAME_E.NoticePopup, false);
			UIManager.s_Instance.m_NoticePopup.Setting(Translation.GetStr(334));
		}else if(retCode == (sbyte)eGuildError.ALREADY_NAME){
			UIManager.s_Instance.ShowPopup(POPUPNAME_E.NoticePopup, false);
			UIManager.s_Instance.m_NoticePopup.Setting(Translation.GetStr(335));
		}else if(retCode == (sbyte)eGuildError.NAME_CHAR_COUNT){
			// NAME_CHAR_COUNT and NOTICE_CHAR_COUNT both show id 6074, so the user sees the same
			// message for either length check.
			UIManager.s_Instance.ShowPopup(POPUPNAME_E.NoticePopup, false);
			UIManager.s_Instance.m_NoticePopup.Setting(Translation.GetStr(6074));
		}else if(retCode == (sbyte)eGuildError.NOTICE_CHAR_COUNT){
			UIManager.s_Instance.ShowPopup(POPUPNAME_E.NoticePopup, false);
			UIManager.s_Instance.m_NoticePopup.Setting(Translation.GetStr(6074));
		}else if(retCode == (sbyte)eGuildError.ADMIT_ALREADY_GUILD_MEMBER){
			UIManager.s_Instance.ShowPopup(POPUPNAME_E.NoticePopup, false);
			UIManager.s_Instance.m_NoticePopup.Setting(Translation.GetStr(338));
		}else if(retCode == (sbyte)eGuildError.ADMIT_ALREADY_GUILD_JOINED){
			UIManager.s_Instance.ShowPopup(POPUPNAME_E.NoticePopup, false);
			UIManager.s_Instance.m_NoticePopup.Setting(Translation.GetStr(339));
		}else if(retCode == (sbyte)eGuildError.ADMIT_NO_REQUEST){
			UIManager.s_Instance.ShowPopup(POPUPNAME_E.NoticePopup, false);
			UIManager.s_Instance.m_NoticePopup.Setting(Translation.GetStr(340));
		}else if(retCode == (sbyte)eGuildError.JOIN_COST_NOT_ENOUGH_CASH){
			UIManager.s_Instance.ShowPopup(POPUPNAME_E.NoticePopup, false);
			UIManager.s_Instance.m_NoticePopup.Setting(Translation.GetStr(6003));
		}else if(retCode == (sbyte)eGuildError.JOIN_COST_NOT_ENOUGH_GOLD){
			// JOIN_COST_NOT_ENOUGH_GOLD is the only branch here that opens TermsNotSatisfyPopup
			// instead of the notice popup. The popup is set to its Gold kind rather than given a
			// text id.
			UIManager.s_Instance.ShowPopup(POPUPNAME_E.TermsNotSatisfyPopup, false);
			UIManager.s_Instance.m_TermsNotSatisfyPopup.SettingPopup(TermsNotSatisfyKind_E.Gold);
		}else if(retCode == 41){
			// Literal codes 41 to 47 map in order to text ids 341 to 347. For example, code 44
			// shows id 344.
			UIManager.s_Instance.ShowPopup(POPUPNAME_E.NoticePopup, false);
			UIManager.s_Instance.m_NoticePopup.Setting(Translation.GetStr(341));
		}else if(retCode == 42){
			UIManager.s_Instance.ShowPopup(POPUPNAME_E.NoticePopup, false);
			UIManager.s_Instance.m_NoticePopup.Setting(Translation.GetStr(342));
		}else if(retCode == 43){
			UIManager.s_Instance.ShowPopup(POPUPNAME_E.NoticePopup, false);
			UIManager.s_Instance.m_NoticePopup.Setting(Translation.GetStr(343));
		}else if(retCode == 44){
			UIManager.s_Instance.ShowPopup(POPUPNAME_E.NoticePopup, false);
			UIManager.s_Instance.m_NoticePopup.Setting(Translation.GetStr(344));
		}else if(retCode == 45){
			UIManager.s_Instance.ShowPopup(POPUPNAME_E.NoticePopup, false);
			UIManager.s_Instance.m_NoticePopup.Setting(Translation.GetStr(345));
		}else if(retCode == 46){
			UIManager.s_Instance.ShowPopup(POPUPNAME_E.NoticePopup, false);
			UIManager.s_Instance.m_NoticePopup.Setting(Translation.GetStr(346));
		}else if(retCode == 47){
			UIManager.s_Instance.ShowPopup(POPUPNAME_E.NoticePopup, false);
			UIManager.s_Instance.m_NoticePopup.Setting(Translation.GetStr(347));
		}else if(retCode == (sbyte)eGuildError.NEED_POINT_TO_HEAL){
			UIManager.s_Instance.ShowPopup(POPUPNAME_E.NoticePopup, false);
			UIManager.s_Instance.m_NoticePopup.Setting(Translation.GetStr(4232));
		}else if(retCode == (sbyte)eWeb.DB_ERROR)
		{
			UIManager.s_Instance.ShowPopup(POPUPNAME_E.NoticePopup, false);
			UIManager.s_Instance.m_NoticePopup.Setting(Translation.GetStr(307));
		}else if(retCode == (sbyte)eWeb.SERVER_ERROR)
		{
			UIManager.s_Instance.ShowPopup(POPUPNAME_E.NoticePopup, false);
			UIManager.s_Instance.m_NoticePopup.Setting(Translation.GetStr(308));
		}else if(retCode == (sbyte)eWeb.NEED_RE_CONNECT){
			s_Instance.warningPopup.gameObject.SetActive(true);
			s_Instance.warningPopup.Setting(ConnectWarningState_E.DailyInit);
		}else if(retCode == (sbyte)eWeb.NEED_LAST_CONNECT){
			s_Instance.warningPopup.gameObject.SetActive(true);
			s_Instance.warningPopup.Setting(ConnectWarningState_E.Restart);
		}else if(retCode == (sbyte)eWeb.KICK_USER){
			s_Instance.warningPopup.gameObject.SetActive(true);
			s_Instance.warningPopup.Setting(ConnectWarningState_E.KickAll);
		}else
			DBG.Log(retCode);
		
		// Every code other than SUCCESS reaches this line, whether a popup was shown or the code
		// was only logged, so the guild check reports failure for all of them.
		return false;
	}
}
