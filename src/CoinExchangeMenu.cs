/*
 * Coin exchange shop with seven coin tabs, numbered 0 to 6 in currentBtnNum. Data for a tab sits
 * in EpicTales dictionaries under the key currentBtnNum + 1. Awake builds ten item cells once, and
 * SettingMenu redraws the tab marker, item list, balance, icons, description and refresh cost for
 * the current tab. Tabs 0 to 4 spend the balance stored in coinExchangeDic, tab 5 spends
 * friendship points and tab 6 spends event coins. The refresh button asks for confirmation and
 * checks the balance, then sends sendCoinExchangeRefresh. On success it rewrites the list and
 * takes the cost off the balance locally.
 */
using System.Collections;
using System.Collections.Generic;
using Locus.NetMessage;
using UnityEngine;
using UnityEngine.UI;

// 코인 교환 메뉴
public class CoinExchangeMenu : UIMenu {
	/// <summary>
	/// Holds the ten cells made in Awake. A cell's position in this list equals its myIdx.
	/// </summary>
	public List<CoinExchangeMenuItemInfo> itemList = new List<CoinExchangeMenuItemInfo>();
	public CoinExchangeMenuItemInfo coinExchangeItemCell;
	public GridLayoutGroup itemGrid;
	public Text coinNumText;
	public Sprite[] btnCoinImageList;
	public GameObject[] btnList;
	public Image coinImage;
	public LocalizedText explainText;
	public Text relocationNumText;
	public Image relocationCoinImage;
	public GameObject selectObj;
	public Image arenaLockImg;

	/// <summary>
	/// Stays -1 until the first SettingMenu, which sets it to 0. The tab chosen then persists while
	/// the menu object lives.
	/// </summary>
	[HideInInspector]
	public int currentBtnNum = -1;
	/// <summary>
	/// Set by a cell when it is clicked, so the result popup can find the chosen entry.
	/// </summary>
	[HideInInspector]
	public int currentItemIdx;

	private void Awake() {
		// Ten cells are made once. SettingItemList then reads exchangeDataList[0..9], so every
		// tab's list needs at least ten entries.
		for (int i = 0; i < 10; i++) {
			CoinExchangeMenuItemInfo newCell = Instantiate(coinExchangeItemCell);
			newCell.transform.SetParent(itemGrid.transform);
			newCell.transform.localPosition = Vector3.one;

			itemList.Add(newCell);

			newCell.myIdx = i;
		}

        if (NetworkMgr.GetBuildType() == eBuildType.Live) {
            // On Live builds the event coin tab button follows its content-open flag. Other builds
            // leave it as it is in the scene.
            btnList[6].SetActive(EpicTales.s_Instance.m_contentOpenMgr.isExchangeEventCoin);
        }

        if (NetworkMgr.GetBuildType() == eBuildType.Live) {
            // The lock image matches the tab 1 block in ChangeCoinExchangeList: it is shown on
            // Live only while arena coin exchange is closed.
            arenaLockImg.gameObject.SetActive(EpicTales.s_Instance.m_contentOpenMgr.isExchangeArenaCoin == false);
        }
        else {
            arenaLockImg.gameObject.SetActive(false);
        }
	}

    private void OnEnable() {
        // The sound started here is stopped in OnDisable. OnDisable returns early when there is no
        // EpicTales instance.
        EpicTales.s_Instance.m_audioBoxMgr.PlayUI2Sound((int)AUDSND_UI2.Challenge_E, -1);
    }

    public void OnDisable() {
        if (EpicTales.s_Instance == null) {
            return;
        }

        EpicTales.s_Instance.m_audioBoxMgr.StopUI2Sound();
    }

    // 메뉴 세팅
    public void SettingMenu() {
		// First open defaults to tab 0. Every method below uses currentBtnNum as an index, so it
		// must not be negative.
		if (currentBtnNum < 0)
			currentBtnNum = 0;

		SettingBtnImage();
		SettingItemList();
		SetCoinNumText();
		SetCoinIcon();
		SetExplainText();
		SettingRelocationInfo();
	}

    // 메뉴 숨기기
    public void HideMenu() {
        UIManager.s_Instance.HideMenu(MENUNAME_E.CoinExchangeMenu);
    }

	// 코인 교환 리스트 변경
	public void ChangeCoinExchangeList(int btnNum) {
		// Picking the tab already shown does nothing, so the list is not rebuilt.
		if (currentBtnNum == btnNum)
			return;

        // On Live builds, tab 1 cannot be picked while arena coin exchange is closed; the click is
        // silently ignored.
        if (NetworkMgr.GetBuildType() == eBuildType.Live && btnNum == 1 && EpicTales.s_Instance.m_contentOpenMgr.isExchangeArenaCoin == false) {
            return;
        }

        currentBtnNum = btnNum;
		SettingMenu();
	}

	// 설명 텍스트 세팅
	void SetExplainText() {
		// There is no default case: any other value leaves the previous description in place.
		switch (currentBtnNum) {
		case 0:
			explainText.text = Translation.GetStr(4028);
			break;
		case 1:
			explainText.text = Translation.GetStr(4029);
			break;
        case 2:
            explainText.text = Translation.GetStr(4030);
            break;
        case 3:
            explainText.text = Translation.GetStr(4031);
            break;
        case 4:
            explainText.text = Translation.GetStr(4032);
            break;
        case 5:
            explainText.text = Translation.GetStr(4347);
            break;
        case 6:
            explainText.text = Translation.GetStr(4348);
            break;
		}
	}

	// 버튼 이미지 세팅
	void SettingBtnImage() {
		// The shared selection marker is moved under the current tab's button.
		selectObj.transform.SetParent(btnList[currentBtnNum].transform);
		// As the first child, the marker is drawn before the button's other children and so
		// appears behind them.
		selectObj.transform.SetAsFirstSibling();
		selectObj.transform.localPosition = Vector3.zero;
	}

	// 아이템 리스트 세팅
	void SettingItemList() {
		for(int i = 0; i < itemList.Count; i++) {
			// A Vnum of 0 marks an empty slot, and that cell is hidden.
			if (EpicTales.s_Instance.coinExchangeDic[currentBtnNum + 1].exchangeDataList[i].Vnum == 0){
				itemList[i].gameObject.SetActive(false);
				continue;
			}
			itemList[i].SettingConfirmItem(currentBtnNum, EpicTales.s_Instance.coinExchangeDic[currentBtnNum + 1].exchangeDataList[i]);
			itemList[i].gameObject.SetActive(true);
		}
	}

	// 제조기 정보 세팅
	void SettingRelocationInfo() {
		// The cost is formatted with group separators, so a cost of 1500 shows as "x1,500" in a
		// culture that uses commas.
		relocationNumText.text = string.Format("x{0}", EpicTales.s_Instance.m_protoDataMgr.coinExchangeAmountElementDic[currentBtnNum + 1].ToString("n0"));
		relocationCoinImage.sprite = btnCoinImageList[currentBtnNum];
	}

	// 코인 아이콘 세팅
	void SetCoinIcon() {
		coinImage.sprite = btnCoinImageList[currentBtnNum];
	}

	// 코인 텍스트 세팅
	public void SetCoinNumText() {
		// Tab 2, for example, shows coinExchangeDic[3].ExchangeCoin. Tabs 5 and 6 read the
		// player's friendship points and event coins instead.
		if (currentBtnNum < 5)  {
            coinNumText.text = EpicTales.s_Instance.coinExchangeDic[currentBtnNum + 1].ExchangeCoin.ToString("n0");
		} else if (currentBtnNum == 5) {  // 코인 중 우정 포인트면
            coinNumText.text = EpicTales.s_Instance.m_iFriendShip.ToString("n0");
        } else if (currentBtnNum == 6) {
            coinNumText.text = EpicTales.s_Instance.mi_iEventCoin.ToString("n0");
        }
	}

	// 제조기 버튼 눌렀을때
	public void ClickRelocationBtn() {
        // Stays empty for a tab outside 0 to 6, which leaves the confirm message without a type
        // name.
        string itemType = string.Empty;

        switch(currentBtnNum) {
            case 0:
                itemType = Translation.GetStr(10089);       // 경험치 영웅
                break;
            case 1:
                itemType = Translation.GetStr(10090);       // 아레나 포인트
                break;
            case 2:
                itemType = Translation.GetStr(10091);       // 시간의 일부
                break;
            case 3:
                itemType = Translation.GetStr(10092);
                break;
            case 4:
                itemType = Translation.GetStr(10093);
                break;
            case 5:
                itemType = Translation.GetStr(10094);       // 우정포인트
                break;
            case 6:
                itemType = Translation.GetStr(4346);        // 이벤트 코인
                break;
        }

        // The balance checks run inside the callback, only after the player confirms.
        UIManager.s_Instance.ShowPopup(POPUPNAME_E.ChoosePopup, false);
        UIManager.s_Instance.m_ChoosePopup.SettingPopup(true, Translation.GetStr(4048), 
            string.Format(Translation.GetStr(4049), itemType, EpicTales.s_Instance.m_protoDataMgr.coinExchangeAmountElementDic[currentBtnNum + 1]), 
            Translation.GetStr(10125), (bOk) => {
            if (bOk) {
                // 코인 양 체크
                if (currentBtnNum < 5) {
                    // A tab without a dictionary entry gets its own notice instead of the lookup
                    // on the next check.
                    if (!EpicTales.s_Instance.coinExchangeDic.ContainsKey(currentBtnNum + 1)) {
                        UIManager.s_Instance.ShowPopup(POPUPNAME_E.NoticePopup, false);
                        UIManager.s_Instance.m_NoticePopup.Setting(Translation.GetStr(4262));
                        return;
                    }

                    // With a balance of 300 and a refresh cost of 500, the notice appears and no
                    // request is sent.
                    if (EpicTales.s_Instance.coinExchangeDic[currentBtnNum + 1].ExchangeCoin < EpicTales.s_Instance.m_protoDataMgr.coinExchangeAmountElementDic[currentBtnNum + 1]) {
                        UIManager.s_Instance.ShowPopup(POPUPNAME_E.NoticePopup, false);
                        UIManager.s_Instance.m_NoticePopup.Setting(Translation.GetStr(4005));
                        return;
                    }
                } else {
                    if (currentBtnNum == 5) {  // 우정포인트면
                        if (EpicTales.s_Instance.m_iFriendShip < EpicTales.s_Instance.m_protoDataMgr.coinExchangeAmountElementDic[currentBtnNum + 1]) {
                            UIManager.s_Instance.ShowPopup(POPUPNAME_E.NoticePopup, false);
                            UIManager.s_Instance.m_NoticePopup.Setting(Translation.GetStr(4005));
                            return;
                        }
                    } else if (currentBtnNum == 6) {  // 이벤트 코인이면
                        if(EpicTales.s_Instance.mi_iEventCoin < EpicTales.s_Instance.m_protoDataMgr.coinExchangeAmountElementDic[currentBtnNum + 1]) {
                            UIManager.s_Instance.ShowPopup(POPUPNAME_E.NoticePopup, false);
                            UIManager.s_Instance.m_NoticePopup.Setting(Translation.GetStr(4005));
                            return;
                        }
                    }
                }

                // 서버와 통신
                if(NetworkMgr.IsConnected() == true) {
                    StartCoroutine(CoRelocationItemList());
                }
            }
        });
    }

	// 제조기
	IEnumerator CoRelocationItemList() {
		// The server takes the tab key, currentBtnNum + 1, the same key the local dictionaries
		// use.
		Response<SvrCoinExchange> response = NetworkMgr.GameServer.SendOPREncrypted<SvrCoinExchange>("sendCoinExchangeRefresh", currentBtnNum + 1);
		yield return response.WaitUntilDoneWithLoadingBar();

		if (response.IsSucceeded) {
			var data = EpicTales.s_Instance.coinExchangeDic[currentBtnNum + 1].exchangeDataList;
			// Vnum, Cnt, Coin and Reward are read as parallel lists by the same index. Only the
			// first Vnum.Count entries and cells are rewritten.
			for (int i = 0; i < response.Result.Vnum.Count; i++) {
				data[i].Vnum = response.Result.Vnum[i];
				data[i].Cnt = response.Result.Cnt[i];
				data[i].Coin = response.Result.Coin[i];
				data[i].Reward = response.Result.Reward[i];

				itemList[i].SettingConfirmItem(currentBtnNum, data[i]);
			}

            // The balance is updated here on the client by subtracting the same cost the confirm
            // check used, and is not read back from the reply.
            if (currentBtnNum < 5) {
                EpicTales.s_Instance.coinExchangeDic[currentBtnNum + 1].ExchangeCoin -= EpicTales.s_Instance.m_protoDataMgr.coinExchangeAmountElementDic[currentBtnNum + 1];
            } else if (currentBtnNum == 5) {
                EpicTales.s_Instance.AddFriendShip(-EpicTales.s_Instance.m_protoDataMgr.coinExchangeAmountElementDic[currentBtnNum + 1]);
            } else if (currentBtnNum == 6) {
                EpicTales.s_Instance.AddEventCoin(-EpicTales.s_Instance.m_protoDataMgr.coinExchangeAmountElementDic[currentBtnNum + 1]);
            }

            SetCoinNumText();

			DBG.Log("RelocationItem Succese!");
		} else {
			// Codes 17 and 59 show the same notices as the local not-enough-coins and
			// missing-entry checks. Any other code goes to the shared error handler and is logged.
			if (response.ReturnCode == 17) {
				UIManager.s_Instance.ShowPopup(POPUPNAME_E.NoticePopup, false);
				UIManager.s_Instance.m_NoticePopup.Setting(Translation.GetStr(4005));
            } else if (response.ReturnCode == 59) {
                UIManager.s_Instance.ShowPopup(POPUPNAME_E.NoticePopup, false);
                UIManager.s_Instance.m_NoticePopup.Setting(Translation.GetStr(4262));
            } else {
				NetworkMgr.Instance.ProcessError(response);
				DBG.LogError(response.ReturnCode);
			}
		}

		// The confirm popup is hidden whatever the outcome.
		UIManager.s_Instance.HidePopup(POPUPNAME_E.ChoosePopup);
	}
}
