/*
 * Draws one coin exchange slot and handles a purchase click. SettingConfirmItem fills it from a
 * CoinExchangeData entry, which sets the price and sold-out state. SettingItem fills it from a
 * SvrRewardItem: the price comes from the entry chosen by the menu's currentItemIdx, and the item
 * is never shown sold out. Both start with EpicTales.SetRewardSetting and then adjust the name by
 * item kind. A click checks the current tab's balance against this slot's price, records the slot
 * as the menu's current item, and opens the exchange result popup.
 */
using UnityEngine;
using UnityEngine.UI;

// 코인 교환 아이템 셀
public class CoinExchangeMenuItemInfo : MonoBehaviour {
	public LocalizedText itemName;
	public Image itemFrame;
	public Image itemIcon;
	public Image coinImage;
	public Image starImage;
	public Image seedImage;
    public Image mi_Amulet;
	public Image redIcon;
	public LocalizedText needCoinText;
	public RectTransform soldOutTrans;
	public ButtonSound buyBtn;
	[HideInInspector]
	public int myIdx;
	/// <summary>
	/// coinType is the menu tab, 0 to 6. It indexes the coin sprites directly and the exchange
	/// dictionaries as coinType + 1.
	/// </summary>
	public void SettingConfirmItem(int coinType, CoinExchangeData ced) {
        // SetRewardSetting fills icon, frame, stars, seed marker and an initial name, and the
        // switch below builds on that text.
        EpicTales.s_Instance.SetRewardSetting(itemIcon, itemFrame, null, starImage, seedImage, itemName, ced.Vnum, ced.Cnt, mi_Amulet);

        eItemKind eItemKind = TYPE_COMMON.FindType(ced.Vnum);

        // Hero and soul stone kinds replace the name with the table name. Seed and item kinds put
        // the table name in front of the text SetRewardSetting wrote.
        switch (eItemKind) {
            case eItemKind.Hero:
                itemName.text = string.Format("{0}", Translation.GetStr(EpicTales.s_Instance.m_protoDataMgr.heroElementDic[ced.Vnum].heroNameID));
                break;
            case eItemKind.Seed:
                // A seed is looked up in the hero table under the negated Vnum.
                itemName.text = string.Format("{0}{1}", Translation.GetStr(EpicTales.s_Instance.m_protoDataMgr.heroElementDic[-ced.Vnum].heroNameID), itemName.text);
                break;
            case eItemKind.SoulStone:
                itemName.text = string.Format("{0}", Translation.GetStr(EpicTales.s_Instance.m_protoDataMgr.soulStoneElementDic[ced.Vnum].SoulStoneNameID));
                break;
            case eItemKind.Item:
                itemName.text = string.Format("{0}{1}", Translation.GetStr(EpicTales.s_Instance.m_protoDataMgr.itemElementDic[ced.Vnum].ItemNameID), itemName.text);
                break;
            case eItemKind.Gold:
            case eItemKind.Gem:
            case eItemKind.Shoes:
            case eItemKind.LordExp:
            case eItemKind.SkillGem:
            case eItemKind.FriendShip:
            case eItemKind.EventCoin:
            case eItemKind.ShoesTicket:
            case eItemKind.Coin1:
            case eItemKind.Coin2:
            case eItemKind.Coin3:
            case eItemKind.Coin4:
            case eItemKind.Coin5:
                // Currency kinds keep the text SetRewardSetting produced; formatting with "{0}"
                // leaves it unchanged.
                itemName.text = string.Format("{0}", itemName.text);
                break;
            default:
                break;
        }
        itemName.gameObject.SetActive(true);

		coinImage.sprite = UIManager.s_Instance.m_CoinExchangeMenu.btnCoinImageList[coinType];
		needCoinText.text = ced.Coin.ToString("n0");

		// Reward true marks the entry as already taken: the slot shows sold out and cannot be
		// bought.
		SoldOutTransOnOff(ced.Reward);

		// The red icon is optional and is only set when one is assigned.
		if (redIcon) {
			redIcon.gameObject.SetActive(EpicTales.s_Instance.CheckItemNeedHero(ced.Vnum));
		}
    }
	/// <summary>
	/// The price here does not come from item. It is read from the menu's current tab entry at
	/// currentItemIdx, so that index must already be set.
	/// </summary>
	public void SettingItem(int coinType, SvrRewardItem item) {
        EpicTales.s_Instance.SetRewardSetting(itemIcon, itemFrame, null, starImage, seedImage, itemName, item.Vnum, item.Cnt, mi_Amulet);

        eItemKind eItemKind = TYPE_COMMON.FindType(item.Vnum);
        
        switch (eItemKind)
        {
            case eItemKind.Hero:
                itemName.text = string.Format("{0}", Translation.GetStr(EpicTales.s_Instance.m_protoDataMgr.heroElementDic[item.Vnum].heroNameID));
                break;
            case eItemKind.Seed:
                itemName.text = string.Format("{0}{1}", Translation.GetStr(EpicTales.s_Instance.m_protoDataMgr.heroElementDic[-item.Vnum].heroNameID), itemName.text);
                break;
            case eItemKind.SoulStone:
                itemName.text = string.Format("{0}", Translation.GetStr(EpicTales.s_Instance.m_protoDataMgr.soulStoneElementDic[item.Vnum].SoulStoneNameID));
                break;
            case eItemKind.Item:
                itemName.text = string.Format("{0}{1}", Translation.GetStr(EpicTales.s_Instance.m_protoDataMgr.itemElementDic[item.Vnum].ItemNameID), itemName.text);
                break;
            case eItemKind.Gold:
            case eItemKind.Gem:
            case eItemKind.Shoes:
            case eItemKind.LordExp:
            case eItemKind.SkillGem:
            case eItemKind.FriendShip:
            case eItemKind.EventCoin:
            case eItemKind.ShoesTicket:
            case eItemKind.Coin1:
            case eItemKind.Coin2:
            case eItemKind.Coin3:
            case eItemKind.Coin4:
            case eItemKind.Coin5:
                itemName.text = string.Format("{0}", itemName.text);
                break;
            default:
                break;
        }
        itemName.gameObject.SetActive(true);

        coinImage.sprite = UIManager.s_Instance.m_CoinExchangeMenu.btnCoinImageList[coinType];
        needCoinText.text = EpicTales.s_Instance.coinExchangeDic[coinType + 1].exchangeDataList[UIManager.s_Instance.m_CoinExchangeMenu.currentItemIdx].Coin.ToString("n0");
		
		// This layout always shows the item as available and keeps the buy button enabled.
		SoldOutTransOnOff(false);

		if (redIcon) {
			redIcon.gameObject.SetActive(EpicTales.s_Instance.CheckItemNeedHero(item.Vnum));
		}
	}

	/// <summary>
	/// True shows the sold-out overlay and turns the buy button component off. False hides the
	/// overlay and turns it back on.
	/// </summary>
	public void SoldOutTransOnOff(bool bFlag) {
		soldOutTrans.gameObject.SetActive(bFlag);

		if (bFlag) {
			buyBtn.enabled = false;
		} else {
			buyBtn.enabled = true;
		}
	}

    /// <summary>
    /// Checks the balance of the menu's current tab. For a tab above 6 no check runs and the popup
    /// opens directly.
    /// </summary>
    public void ClickItemCell() {
        int nCoinType = UIManager.s_Instance.m_CoinExchangeMenu.currentBtnNum;
        // 해당 코인이 모자르면
       if(nCoinType < 5) {
            // With a balance of 80 and a price of 100, the difference is -20, so the notice is
            // shown and nothing else happens.
            if(EpicTales.s_Instance.coinExchangeDic[nCoinType + 1].ExchangeCoin - EpicTales.s_Instance.coinExchangeDic[nCoinType + 1].exchangeDataList[myIdx].Coin < 0) {
                UIManager.s_Instance.ShowPopup(POPUPNAME_E.NoticePopup, false);
                UIManager.s_Instance.m_NoticePopup.Setting(Translation.GetStr(4005));
                return;
            }
        }
       else if(nCoinType == 5) {    // 우정 포인트
            if (EpicTales.s_Instance.m_iFriendShip - EpicTales.s_Instance.coinExchangeDic[nCoinType + 1].exchangeDataList[myIdx].Coin < 0) {
                UIManager.s_Instance.ShowPopup(POPUPNAME_E.NoticePopup, false);
                UIManager.s_Instance.m_NoticePopup.Setting(Translation.GetStr(4005));
                return;
            }
        }
       else if(nCoinType == 6) {    // 이벤트 코인
            if (EpicTales.s_Instance.mi_iEventCoin - EpicTales.s_Instance.coinExchangeDic[nCoinType + 1].exchangeDataList[myIdx].Coin < 0) {
                UIManager.s_Instance.ShowPopup(POPUPNAME_E.NoticePopup, false);
                UIManager.s_Instance.m_NoticePopup.Setting(Translation.GetStr(4005));
                return;
            }
        }
        // 해당 아이템의 인덱스를 가져옴
       UIManager.s_Instance.m_CoinExchangeMenu.currentItemIdx = myIdx;
        // 코인 교환 하는 팝업 띄움
       UIManager.s_Instance.ShowPopup(POPUPNAME_E.CoinExchangeResultPopup, false);
       UIManager.s_Instance.m_CoinExchangeResultPopup.SettingPopup();
	}
}
