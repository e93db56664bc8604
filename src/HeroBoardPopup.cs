/*
 * Shows a per-hero message board. Posts are fetched through BoardMgr coroutines and stored as
 * BoardWrittenCellInfo entries in a reusable scroller, where each visible BoardWrittenCell draws
 * one entry. SettingPopup picks the hero and calls ShowBoardList, which clears the scroller and
 * requests the first page. The list callback stores both received lists, and RefreshBoardList
 * appends them. Posting and recommending use their own requests, whose callbacks either reload the
 * list or raise one row's count, with clickIdx and bFirstRefresh carrying state from request to
 * callback.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using UnityEngine.UI;

public class BoardWrittenCell : MonoBehaviour
{
	public LocalizedText    timeText;
	public LocalizedText	bodyText;
	public LocalizedText	userNameText;
	public LocalizedText	recomNumText;
	public GameObject		recomText;
	[HideInInspector]
	public int myListIdx = 0;

	// My Setting Info
	BoardWrittenCellInfo	myInfo;

	// Constant Value
	float				recomX		= -75f;
	/// <summary>
	/// Username x when the post is not recommended; recommended posts use recomX, which puts the
	/// name 70 units further right.
	/// </summary>
	float				normalX		= -145f;

	/// <summary>
	/// Entry point for each entry shown in this cell; the reference is kept so ClickRecom can
	/// report which entry was tapped.
	/// </summary>
	public void OnVisible(BoardWrittenCellInfo info)
	{
		myInfo		= info;
		SettingCell();
	}


	void SettingCell()
	{
		userNameText.text	= myInfo.userNameStr;
		recomNumText.text 	= string.Format("{0} {1}", Translation.GetStr(4201), myInfo.recomNum);
		bodyText.text		= myInfo.bodyStr;
		// timeText is optional; cells without it skip the time.
		if(timeText)
		{
			timeText.text		= myInfo.regTime;
		}
		recomText.SetActive(myInfo.bRecommand);

		// The y follows the recommended marker's y so name and marker share a row, and x switches
		// between recomX and normalX.
		userNameText.transform.localPosition = new Vector3(myInfo.bRecommand ? recomX : normalX, recomText.transform.localPosition.y, 0);
		
	}

	public void ClickRecom()
	{
		// idx is the entry's position in the scroller, which RecomWritten uses to read the entry
		// back.
		UIManager.s_Instance.m_HeroBoardPopup.RecomWritten(myInfo.idx);
	}
}
/// <summary>
/// Data for one board row. idx is its scroller position, recomIdx its position among recommended
/// posts, and normalIdx its position among normal posts.
/// </summary>
public class BoardWrittenCellInfo
{
	public string	userNameStr	= string.Empty;
	public string	bodyStr		= string.Empty;
	public string	regTime		= string.Empty;
	public int		serNo		= 0;
	public int		recomNum	= 0;
	public int		idx			= 0;
	public bool		bRecommand	= false;
	public int		recomIdx	= 0;
	public int		normalIdx	= 0;
	/// <summary>
	/// Stays -1 until filled from a received post.
	/// </summary>
	public int		userId		= -1;
}
public class HeroBoardPopup : UIPopup
{
	public LocalizedText	heroNameText;
	public ReuseableScroller	boardScroller;
	public RectTransform	boardGridTrans;
	public GridLayoutGroup	boardGrid;
	public Image			heroIcon;
	public InputField		inputField;
	public Image			allBtnImage;
	public Image			recomBtnImage;
	public ButtonSound		moreReadBtn;
	public LocalizedText	moreReadBtnText;

	/// <summary>
	/// ShowBoardList sets this so the next list response is laid out fresh, with recommended posts
	/// on top; it is cleared after that fill, so later pages only append.
	/// </summary>
	bool					bFirstRefresh	= false;
	bool					bRecommand		= false;
	/// <summary>
	/// Scroller index of the row whose recommend request is pending; -1 after the list is reset.
	/// </summary>
	int						clickIdx		= -1;
	private List<Board>		boardListRecv	= new List<Board>();
	private List<Board>		recomListRecv	= new List<Board>();

	/// <summary>
	/// Page size sent with every list request.
	/// </summary>
	public int				getBoardListCount = 10;

	// Sprite			
	public Sprite enableSprite;
	public Sprite disableSprite;

	// Option
	string 	token			= "notimplement";
	int		selectHeroVNum	= 0;

	public HeroBoardPopup()
	{
	}
	
	public void HidePopup() 
	{
		
		UIManager.s_Instance.HidePopup(POPUPNAME_E.HeroBoardPopup);
	}

	/// <summary>
	/// boardId is a hero id; an unknown id shows a notice and closes the popup without loading
	/// anything.
	/// </summary>
	public void SettingPopup(int boardId)
	{
		if(EpicTales.s_Instance.baseObjDic.ContainsKey(boardId))
		{
			heroNameText.text 	= Translation.GetStr(EpicTales.s_Instance.m_protoDataMgr.heroElementDic[boardId].heroNameID);
			heroIcon.sprite		= EpicTales.s_Instance.getHeroIcon(EpicTales.s_Instance.m_protoDataMgr.heroElementDic[boardId].heroIcon);
			selectHeroVNum		= boardId;
		}
		else
		{
			UIManager.s_Instance.ShowPopup(POPUPNAME_E.NoticePopup, false);
			UIManager.s_Instance.m_NoticePopup.Setting(Translation.GetStr(4195));
			HidePopup();
			return;
		}

		// Clears any half-typed post left from an earlier opening.
		inputField.text	= string.Empty;

		ShowBoardList(false);
	}

	public void ShowBoardList(bool bRecom)
	{
		// The scroller is cleared and bFirstRefresh is set before the request, so the response is
		// laid out as a fresh list.
		boardScroller.Clear();
		clickIdx		= -1;
		bFirstRefresh	= true;
		bRecommand		= bRecom;
		RefreshBtns();
		GetBoardList(false);
	}

	public void CheckMoreReadCall()
	{
		// Enables read-more once the grid's y position passes its height minus two rows. For
		// example, with a height of 1000 and rows 100 tall the threshold is 800. Otherwise the
		// button is dimmed to half alpha.
		if(boardGridTrans.localPosition.y > boardGridTrans.sizeDelta.y - boardGrid.cellSize.y * 2)
		{
			moreReadBtn.interactable	= true;
			moreReadBtnText.color		= new Color(moreReadBtnText.color.r, moreReadBtnText.color.g, moreReadBtnText.color.b, 1);
		}
		else
		{
			moreReadBtn.interactable	= false;
			moreReadBtnText.color		= new Color(moreReadBtnText.color.r, moreReadBtnText.color.g, moreReadBtnText.color.b, 0.5f);
		}
	}

	public void GetBoardList(bool bRelay = false)
	{
		// Without a connection nothing is sent and the list stays as it is; sendType 1 asks for
		// recommended posts only, 0 for all.
		if(NetworkMgr.IsConnected())
		{
			byte sendType	= bRecommand ? (byte)1 : (byte)0;

			StartCoroutine(BoardMgr.s_Instance.boardSyncOPR(0, token, RootSingleTone.BoardURL
			                                                        , sendType // sendType : 0(all list), 1(recommand list)
			                                                        , selectHeroVNum // heroVnum, if sendType is 0 then 0
			                                                        , bRelay // if true is Relay
				, getBoardListCount // ReadCount for query (Default)
			                                                        , getBoardListOPRDelegate));
		}
	}

	void RefreshBtns()
	{
		allBtnImage.sprite		= bRecommand ? disableSprite : enableSprite;
		recomBtnImage.sprite	= bRecommand ? enableSprite : disableSprite;
	}

	void RefreshBoardList()
	{
		if(bFirstRefresh)
		{
			// Recommended posts go first, so their idx and recomIdx both equal their position.
			for(int i = 0; i < recomListRecv.Count; i++)
			{
				BoardWrittenCellInfo info	= new BoardWrittenCellInfo();
				info.serNo		= (int)recomListRecv[i].serNo;
				info.userNameStr= recomListRecv[i].userName;
				info.recomNum	= recomListRecv[i].recom;
				info.bRecommand	= true;
				info.recomIdx = info.idx	= boardScroller.Count;
				info.bodyStr				= recomListRecv[i].body;
				DateTime dt						= recomListRecv[i].regTime;
				// regTime is treated as UTC and shifted by the device's current UTC offset. At
				// UTC+9 the offset is 32400 seconds, so 00:00:00 shows as 09:00:00.
				DateTime cvtTime				= dt.AddSeconds((DateTime.Now - DateTime.UtcNow).TotalSeconds);
				info.regTime					= cvtTime.ToString("yyyy-MM-dd HH:mm:ss");
				info.userId						= (int)recomListRecv[i].id;
				
				boardScroller.Add(info);
			}

			for(int i = 0; i < boardListRecv.Count; i++)
			{
				BoardWrittenCellInfo info	= new BoardWrittenCellInfo();
				info.serNo		= (int)boardListRecv[i].serNo;
				info.userNameStr= boardListRecv[i].userName;
				info.recomNum	= boardListRecv[i].recom;
				info.bRecommand	= false;
				info.idx		= boardScroller.Count;
				// With 3 recommended posts, the first normal post gets idx 3 and normalIdx 0.
				info.normalIdx	= boardScroller.Count - recomListRecv.Count;
				info.userId		= (int)boardListRecv[i].id;
				info.bodyStr	= boardListRecv[i].body;
				DateTime dt			= boardListRecv[i].regTime;
				DateTime cvtTime	= dt.AddSeconds((DateTime.Now - DateTime.UtcNow).TotalSeconds);
				info.regTime	= cvtTime.ToString("yyyy-MM-dd HH:mm:ss");

				boardScroller.Add(info);
			}

			DBG.Log(boardScroller.Count);

			bFirstRefresh	= false;

			// Scrolls back to the top after a fresh fill.
			boardScroller.FocusIndex(0);
		}
		else
		{
			// Later pages are appended after the rows already listed, and recommended posts are
			// not added again.
			for(int i = 0; i < boardListRecv.Count; i++)
			{
				BoardWrittenCellInfo info	= new BoardWrittenCellInfo();
				info.serNo		= (int)boardListRecv[i].serNo;
				info.userNameStr= boardListRecv[i].userName;
				info.recomNum	= boardListRecv[i].recom;
				info.bRecommand	= false;
				info.idx		= boardScroller.Count;
				info.normalIdx	= boardScroller.Count - recomListRecv.Count;
				info.userId		= (int)boardListRecv[i].id;
				info.bodyStr	= boardListRecv[i].body;
				DateTime dt			= boardListRecv[i].regTime;
				DateTime cvtTime	= dt.AddSeconds((DateTime.Now - DateTime.UtcNow).TotalSeconds);
				info.regTime	= cvtTime.ToString("yyyy-MM-dd HH:mm:ss");

				boardScroller.Add(info);
			}
			
			DBG.Log("Relay BoardListRecv Count = " + boardListRecv.Count);
		}



		// Re-evaluated after every fill because the grid's height has changed.
		CheckMoreReadCall();
	}

	public void InsertBoard()
	{
		// Length is checked on the trimmed text; empty or whitespace-only input and input over 100
		// characters each show their own notice.
		string bodyStr = inputField.text.Trim();
		if(bodyStr.Length < 1)
		{
			UIManager.s_Instance.ShowPopup(POPUPNAME_E.NoticePopup, false);
			UIManager.s_Instance.m_NoticePopup.Setting(Translation.GetStr(4196));
			return;
		}

		if(bodyStr.Length > 100)
		{
			UIManager.s_Instance.ShowPopup(POPUPNAME_E.NoticePopup, false);
			UIManager.s_Instance.m_NoticePopup.Setting(Translation.GetStr(4197));
			return;
		}

		if(NetworkMgr.IsConnected())
		{
			// The slang filter runs after the length check, so the body sent is the filtered text.
			bodyStr = EpicTales.s_Instance.slang.filter(bodyStr);
			
			StartCoroutine(BoardMgr.s_Instance.insertBoardOPR(0, token, RootSingleTone.BoardURL
			                                                  , selectHeroVNum // heroVnum
			                                                  , EpicTales.s_Instance.m_Id // ownerId
			                                                  , EpicTales.s_Instance.m_playerName // ownerName
			                                                  , bodyStr // body
			                                                  , insertBoardOPRDelegate));
		}
	}

	public void RecomWritten(int idx)
	{
		if(NetworkMgr.IsConnected())
		{
			clickIdx		= idx;
			// idx must be a valid scroller index; clickIdx is kept so the callback updates this
			// same row.
			BoardWrittenCellInfo temp	= boardScroller[idx] as BoardWrittenCellInfo;
			
			StartCoroutine(BoardMgr.s_Instance.recommandBoardOPR(token, RootSingleTone.BoardURL
			                                                     , selectHeroVNum // heroVnum
				                                                 , temp.serNo // serNo
			                                                     , EpicTales.s_Instance.m_Id // ownerId
			                                                     , recommandBoardOPRDelegate));
		}
	}





	public void getBoardListOPRDelegate(BoardErrorCode returnCode, List<Board> recomList, List<Board> boardList ) 
	{
		if(returnCode == BoardErrorCode.Success)
		{
			DBG.Log("[getBoardListOPR] Success ");
		}
		else
		{
			DBG.Log("[getBoardListOPR] response FAIL. returnCode : " + returnCode.ToString());
		}

		if(boardList == null)
		{
			DBG.Log("[getBoardListOPR] BoardResult is NULL");
		}
		else
		{
			DBG.Log("[getBoardListOPR] BoardResult Total Count : " + boardList.Count);
		}
		
		// Null lists become empty lists so RefreshBoardList can loop over them; the refresh runs
		// whatever the return code.
		recomListRecv		= recomList ?? new List<Board>();
		boardListRecv		= boardList ?? new List<Board>();
		RefreshBoardList();
	}

	public void insertBoardOPRDelegate(BoardErrorCode returnCode, Board boardRemain ) 
	{
		if(returnCode == BoardErrorCode.Success)
		{
			DBG.Log("[insertBoardOPR] Success! ");
			
		}
		else
		{
			DBG.Log("[insertBoardOPR] response FAIL. returnCode : " + returnCode.ToString());
		}

		// Whether or not the post succeeded, the input is cleared and the full list is reloaded,
		// which also leaves the recommended filter.
		bRecommand 		= false;
		inputField.text	= string.Empty;

		ShowBoardList(bRecommand);
	}

	public void recommandBoardOPRDelegate(BoardErrorCode returnCode, long serNo, int recomCnt ) 
	{
		if(returnCode == BoardErrorCode.Success)
		{
			DBG.Log("[recommandBoardOPR] Success! serNo : " + serNo + " recomCnt : " + recomCnt);
			
			
		}
		else
		{
			DBG.Log("[recommandBoardOPR] response FAIL. returnCode : " + returnCode.ToString());
		
			// Only these three codes show a notice, and any other failure returns silently; in
			// both cases the row's count is left unchanged.
			switch(returnCode)
			{
			case BoardErrorCode.AlreadyRecommand:
				UIManager.s_Instance.ShowPopup(POPUPNAME_E.NoticePopup, false);
				UIManager.s_Instance.m_NoticePopup.Setting(Translation.GetStr(4198));
				break;
				
			case BoardErrorCode.NotExist:
				UIManager.s_Instance.ShowPopup(POPUPNAME_E.NoticePopup, false);
				UIManager.s_Instance.m_NoticePopup.Setting(Translation.GetStr(4199));
				break;

			case BoardErrorCode.CantRecommand:
				UIManager.s_Instance.ShowPopup(POPUPNAME_E.NoticePopup, false);
				UIManager.s_Instance.m_NoticePopup.Setting(Translation.GetStr(4200));
				break;
				
			default:
				return;
			}

			return;
		}

		// On success the local count is raised by one rather than taken from recomCnt, and only
		// that row is redrawn.
		BoardWrittenCellInfo temp	= boardScroller[clickIdx] as BoardWrittenCellInfo;
		
		temp.recomNum++;
		boardScroller.RefreshIndex(clickIdx);
	}
}
