/*
 * Two-step hero summon purchase from the trophy shop. A scroller lists every hero in baseObjDic
 * sorted by key, and pressing OK after choosing one switches to a buy view showing that hero.
 * selectIdx and selectHeroVNum hold the choice, with -1 and 0 meaning none, and SettingPopup
 * resets both. In the buy view, OK buys trophy item 4 for the chosen hero, and HidePopup steps
 * back to the list instead of closing.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
public class SelectHeroSummonPopup : UIPopup 
{
	public ReuseableScroller scroller;

	public Text okBtnText;
	public GameObject buyObj;
	public Image heroIcon;
	public Image starImage;
	public Text subText;
	public Text priceText;

	[HideInInspector]
	public int selectHeroVNum;

	[HideInInspector]
	public int selectIdx = -1;

	public void SettingPopup()
	{
		selectIdx = -1;
		selectHeroVNum = 0;

		subText.text = string.Format(Translation.GetStr(4281), 30, 100);

		priceText.text = EpicTales.s_Instance.IsTrophyShopFirstBuy(4) ? "500" : "100";

		SettingContents(false);
		SettingScroll();
	}

	public void HidePopup()
	{
		// From the buy view this returns to the list; the popup only closes when it is called from
		// the list view.
		if (buyObj.activeSelf)
		{
			SettingContents(false);
		}
		else 
		{
			UIManager.s_Instance.HidePopup(POPUPNAME_E.SelectHeroSummonPopup);	
		}
	}

	public void SettingContents(bool bBuy)
	{
		if (bBuy)
		{
			buyObj.gameObject.SetActive(true);
			scroller.gameObject.SetActive(false);

			okBtnText.text = Translation.GetStr(10224);

			SettingSelectHeroIcon();
		}
		else 
		{
			buyObj.gameObject.SetActive(false);
			scroller.gameObject.SetActive(true);

			okBtnText.text = Translation.GetStr(4235);
		}
	}

	void SettingSelectHeroIcon()
	{
		heroIcon.sprite = EpicTales.s_Instance.getHeroIcon(EpicTales.s_Instance.m_protoDataMgr.heroElementDic[selectHeroVNum].heroIcon);
		starImage.sprite = EpicTales.s_Instance.getHeroGradeIcon(EpicTales.s_Instance.baseObjDic[selectHeroVNum].heroElement.startGrade);
	}

	void SettingScroll()
	{
		scroller.Clear();

		BaseElementDic heroDic = EpicTales.s_Instance.baseObjDic;

		List<int> keyElement = new List<int>(heroDic.Keys);
		// Sorted keys give a fixed order, so row i always holds the i-th smallest key.
		keyElement.Sort();

		for (int i = 0; i < heroDic.Count; i++)
		{
			int vNum = keyElement[i];
			BaseObj heroInfo = heroDic[vNum];

			SelectHeroSummonCellInfo info = new SelectHeroSummonCellInfo();
			info.vNum = heroInfo.m_iVnum;
			info.grade = heroInfo.heroElement.startGrade;
			info.idx = i;

			scroller.Add(info);
		}

		scroller.FocusIndex(0);
	}

	public void SettingSelectIdx(int idx)
	{
		selectIdx = idx;
		// The hero is read back from the scroller item at idx, so idx must be a position in the
		// current list.
		selectHeroVNum = ((SelectHeroSummonCellInfo)scroller[idx]).vNum;
		scroller.RefreshAll();
	}

	public void ClickSelect()
	{
		// Either empty marker means nothing is chosen, so a notice is shown and neither view
		// changes.
		if (selectIdx == -1 || selectHeroVNum == 0)
		{
			UIManager.s_Instance.ShowPopup(POPUPNAME_E.NoticePopup, false);
			UIManager.s_Instance.m_NoticePopup.Setting(Translation.GetStr(252));
			return;
		}

		if (buyObj.activeSelf)
		{
			UIManager.s_Instance.m_ShopMenu.BuyShop(ShopType.Trophy, selectHeroVNum, 4);
		}
		else 
		{
			SettingContents(true);
		}
	}
}
