/*
 * Two cells of the hero feeding popup, plus the data records that fill them. HeroPlaceFoodHero
 * shows a hero's icons, level and experience bar. For the hero selected in the popup, it previews
 * the level and bar after mi_AddExp is applied and spawns a level-up effect when the preview level
 * changes. HeroPlaceFoodItemCell shows a food stack and feeds it while held: PressEat starts a
 * countdown, Update lowers the remaining count on an accelerating timer, and ClickEat ends the
 * hold and sends the result to the popup. The cells talk only through the popup: the hero cell
 * writes mb_SelectHeroMaxLevel and m_NowExpType, and the item cell reads them.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class HeroPlaceFoodHero : MonoBehaviour
{
	public GameObject mg_Fx_LevelUp_01;
	public Image mi_HeroIcon;
	public Text mt_HeroGrade;
	public GameObject mg_Seed;

	public Image mi_Class;
	public UIImageFont mt_HeroLevel;

	public UIImageFont mt_UseItemCount;

	public Image mi_HeroFrame;
	public Image mi_HeroRank;

	public Image mi_HeroRace;

	public UIProgressBar m_ExpBar;
	public Text mt_Exp;

	public GameObject mg_Select;

	int mi_Index;
	BaseObj m_BaseObj;
	bool mb_isSelect;

	HeroPlaceFoodPopup m_HeroPlaceFoodPopup;

	HeroElement m_HeroElement;
    int mi_Level;
    /// <summary>
    /// Last level seen by the preview. SetLevel seeds it, so the first preview plays the effect
    /// only if the level really changed.
    /// </summary>
    int mi_OldLevel;

	int mi_AddExp;
	int mi_OldAddExp;

	GameObject mg_LevelUpCellPrefab;

	eExpType m_ExpType;

	public void SetLevel(int lv)
	{
		mi_OldLevel = lv;
	}

	public void SettingCell(HeroPlaceHeroCellInfo info)
	{
		// The level-up prefab is loaded once and reused; CreateLevelUp depends on it being loaded
		// here.
		if (mg_LevelUpCellPrefab == null)
		{
			mg_LevelUpCellPrefab = BundleResources.Load("Prefabs/UI/Cell/LevelUpCell") as GameObject;
		}
		m_HeroPlaceFoodPopup = info.m_HeroPlaceFoodPopup;
		mi_Index = info.mi_Index;
		m_BaseObj = info.m_BaseObj;
		mb_isSelect = info.mb_Select;
		m_HeroElement = m_BaseObj.heroElement;

		mi_HeroIcon.sprite = EpicTales.s_Instance.getHeroIcon(m_HeroElement.heroIcon);

		mi_Class.sprite = EpicTales.s_Instance.getHeroClassIcon(m_HeroElement.heroClass);
		
		mi_HeroRank.sprite = EpicTales.s_Instance.getHeroRankIcon(m_HeroElement.heroRank);
		
		mi_HeroRace.sprite = EpicTales.s_Instance.getHeroFrameRaceIcon(m_HeroElement.heroRace);

		// A grade of zero or less shows the seed marker and hides the grade label's parent.
		if (m_BaseObj.m_iGrade <= 0)
		{
            mg_Seed.SetActive(true);
            mt_HeroGrade.transform.parent.gameObject.SetActive(false);
        }
		else
		{
            mg_Seed.SetActive(false);
            mt_HeroGrade.transform.parent.gameObject.SetActive(true);
            mt_HeroGrade.text = m_BaseObj.m_iGrade.ToString();
        }

		this.mt_HeroLevel.SetText(m_BaseObj.m_iHeroLevel.ToString());


		mi_HeroFrame.sprite = EpicTales.s_Instance.getHeroUpgradeFrameBG(m_BaseObj.m_iUpgrade);

		this.mg_Select.SetActive(mb_isSelect);
		// Passing zero reads the current experience state without adding anything.
		m_ExpType = m_BaseObj.UIAddHeroExp(0);

		this.mt_UseItemCount.gameObject.SetActive(false);
		if (info.mi_UseItemCount > 0)
		{
			this.mt_UseItemCount.gameObject.SetActive(true);
			this.mt_UseItemCount.SetText(info.mi_UseItemCount.ToString());
		}

		mi_Level = m_BaseObj.m_iHeroLevel;
		int nextLevel = 0;
		// The level table is picked by rank plus two. With 11 entries (last index 10), level 5
		// uses entry 6 as the threshold, while level 9 and above fall back to entry 10.
		if ((m_BaseObj.m_iHeroLevel + 1) < (EpicTales.s_Instance.m_protoDataMgr.levelElementDic[(int)m_BaseObj.m_eHeroRank + 2].level.Count - 1))
		{
			nextLevel = EpicTales.s_Instance.m_protoDataMgr.levelElementDic[(int)m_BaseObj.m_eHeroRank + 2].level[m_BaseObj.m_iHeroLevel + 1];
		}
		else
		{
			nextLevel = EpicTales.s_Instance.m_protoDataMgr.levelElementDic[(int)m_BaseObj.m_eHeroRank + 2].level[EpicTales.s_Instance.m_protoDataMgr.levelElementDic[(int)m_BaseObj.m_eHeroRank + 2].level.Count - 1];
		}
		List<int> list = new List<int>(EpicTales.s_Instance.m_protoDataMgr.levelElementDic[(int)m_BaseObj.m_eHeroRank + 2].level);
		if (m_BaseObj.m_iHeroLevel == m_BaseObj.GetRealMaxLevel())
		{
			m_HeroPlaceFoodPopup.mb_SelectHeroMaxLevel = true;
			m_ExpBar.Value = 0f;
			mt_Exp.text = string.Format("<color=red>{0}</color>", "MAX");
		}
		else
		{
			// The return comes before the bar is set, so the bar keeps its previous value.
			if (m_ExpType == eExpType.MaxLevel)
			{
				m_HeroPlaceFoodPopup.mb_SelectHeroMaxLevel = true;
				mt_Exp.text = string.Format("<color=red>{0}</color>", "MAX");
				return;
			}

			m_HeroPlaceFoodPopup.mb_SelectHeroMaxLevel = false;
			// Float division: 30 experience toward a threshold of 120 fills a quarter of the bar.
			m_ExpBar.Value = (float)m_BaseObj.m_iHeroExp / nextLevel;

			if (m_HeroPlaceFoodPopup.m_SelectHeroBaseObj == null)
				return;
			// The preview runs only for the popup's selected hero and only when experience is
			// being added.
			if (m_HeroPlaceFoodPopup.m_SelectHeroBaseObj.m_iVnum == m_BaseObj.m_iVnum && info.mi_AddExp != 0)
			{
				int oldExp = m_BaseObj.mi_UIHeroExp;
				eExpType newexptype = m_BaseObj.UIAddHeroExp(info.mi_AddExp);
				// The threshold index is clamped to the table's last entry, so a preview at the
				// top level stays in range.
				nextLevel = list[Mathf.Min(m_BaseObj.mi_UIHeroLevel + 1, list.Count - 1)];

				this.mt_HeroLevel.SetText(m_BaseObj.mi_UIHeroLevel.ToString());
				switch (newexptype)
				{
					case eExpType.LevelUp:
                        // The effect plays only when the previewed level differs from the last one
                        // recorded, so repeated refreshes at the same level play it once.
                        if (m_BaseObj.mi_UIHeroLevel != mi_OldLevel)
                        {
                            CreateLevelUp();
                        }
                        mi_OldLevel = m_BaseObj.mi_UIHeroLevel;

						m_ExpBar.Value = (float)m_BaseObj.mi_UIHeroExp / nextLevel;

						break;
					case eExpType.MaxLevel:
						mt_HeroLevel.SetText(m_BaseObj.mi_UIHeroLevel.ToString());
						m_ExpBar.Value = 0f;
						break;
					case eExpType.None:
						m_HeroPlaceFoodPopup.mb_SelectHeroMaxLevel = false;
						m_ExpBar.Value = (float)m_BaseObj.mi_UIHeroExp / nextLevel;
						break;
				}
				// Published for HeroPlaceFoodItemCell.Update, which stops a hold when this becomes
				// MaxLevel.
				m_HeroPlaceFoodPopup.m_NowExpType = newexptype;
			}
		}
	}

	/// <summary>
	/// Returns false exactly when the zero-experience probe reports MaxLevel, whichever branch
	/// runs, and true otherwise.
	/// </summary>
	public bool GetNowHeroEatState()
	{
		m_ExpType = m_BaseObj.UIAddHeroExp(0);
		List<int> list = new List<int>(EpicTales.s_Instance.m_protoDataMgr.levelElementDic[(int)m_BaseObj.m_eHeroRank + 2].level);
		if (m_BaseObj.m_iHeroLevel == m_BaseObj.GetRealMaxLevel())
		{
			if (m_ExpType == eExpType.MaxLevel)
			{
				return false;
			}
		}
		else
		{
			if (m_ExpType == eExpType.MaxLevel)
			{
				return false;
			}
		}

		return true;
	}

	void CreateLevelUp()
	{
		EpicTales.s_Instance.m_audioBoxMgr.PlayUISound(13);
		GameObject pop = (GameObject)GameObject.Instantiate(mg_LevelUpCellPrefab, Vector3.zero, Quaternion.identity);
		// SetParent keeps the world position by default, so local position and scale are reset to
		// place the effect at the cell's origin at unit size.
		pop.transform.SetParent(transform);

		pop.transform.localPosition = Vector3.zero;
		pop.transform.localScale = Vector3.one;
		pop.GetComponent<LevelUpCell>().Play();

        UIManager.s_Instance.ShowLevelUp01Eff(mi_HeroIcon.transform.position);
    }

	public bool isMaxLevel()
	{
		// Uses the level stored by SettingCell and the hero element's rank; with a table of 11
		// entries, level 10 or more counts as max.
		if (mi_Level >= EpicTales.s_Instance.m_protoDataMgr.levelElementDic[(int)m_HeroElement.heroRank + 2].level.Count - 1)
		{
			return true;
		}
		return false;
	}

	public void Click()
	{
	}
}

public class HeroPlaceFoodItemCell : MonoBehaviour
{

    public Image mi_FoodIcon;
	public Image mi_ItemFrame;
	public Text mt_Count;
    public GameObject mg_Add;
    public GameObject mg_Select;

	int mi_Index;

	ProtoItem m_ProtoItem;
	ItemElement m_ItemElement;

	bool mb_isSelect;
	HeroPlaceFoodPopup m_HeroPlaceFoodPopup;
	ButtonSound m_ButtonSound;


	bool mb_IsEat;
	float mf_Frame;
	float mf_EatFrame;
	/// <summary>
	/// Starting interval between feeding ticks, in seconds. Update shortens mf_EatFrame during a
	/// long hold, and PressEat restores it from this value.
	/// </summary>
	float mf_EatDelay = 0.25f;
	/// <summary>
	/// Remaining count reported to the popup; it starts at the stack size and drops by one per
	/// tick.
	/// </summary>
	int mi_EatCount;
	/// <summary>
	/// Ticks completed in the current hold.
	/// </summary>
	int mi_UseCount;
	public void SettingCell(HeroPlaceFoodItemCellInfo info)
	{
		if (m_ButtonSound == null)
		{
			m_ButtonSound = this.GetComponent<ButtonSound>();
		}
		mi_Index = info.mi_Index;
		m_ProtoItem = info.m_ProtoItem;
		m_ItemElement = info.m_ItemElement;
		mb_isSelect = info.mb_Select;

		m_HeroPlaceFoodPopup = info.m_HeroPlaceFoodPopup;

        mg_Add.SetActive(false);

		// A null ProtoItem means no stack is held, so the icon comes from the item element, the
		// count shows x0 and the button is disabled.
		if (m_ProtoItem != null)
        {
            mi_FoodIcon.sprite = EpicTales.s_Instance.getItemIcon(m_ProtoItem.itemElement.ItemIcon);

			mi_EatCount = m_ProtoItem.Count;
			mt_Count.text = string.Format("x{0}", mi_EatCount);

			if (m_ProtoItem.Count <= 0)
			{
				m_ButtonSound.interactable = false;
			} else
			{
				m_ButtonSound.interactable = true;
			}
        }
		else
        {
            mi_FoodIcon.sprite = EpicTales.s_Instance.getItemIcon(m_ItemElement.ItemIcon);

			mi_EatCount = 0;
			mt_Count.text = string.Format("x{0}", mi_EatCount);
			m_ButtonSound.interactable = false;
        }
    }

	public void PressEat()
	{
		if (m_ButtonSound.interactable == false)
		{
			return;
		}

		if (mb_IsEat == true) return;

		if (m_HeroPlaceFoodPopup.FoodEatState() == false)
		{
			UIManager.s_Instance.ShowPopup(POPUPNAME_E.NoticePopup);
			UIManager.s_Instance.m_NoticePopup.Setting(Translation.GetStr(250));
			return;
		}
		// Resets the tick timer and the count to the full stack, and reports the full stack before
		// any tick has run.
		mf_EatFrame = mf_EatDelay;
		mb_IsEat = true;
		mi_EatCount = m_ProtoItem.Count;
		mi_UseCount = 0;
		m_HeroPlaceFoodPopup.setHeroEatFood(m_ProtoItem, mi_EatCount);
		mf_Frame = 0f;
	}
	public void ClickEat()
	{
		if (m_ButtonSound.interactable == false)
		{
            // For a disabled cell with mg_Add visible, a release with no ticks opens the food
            // shop.
            if (mg_Add.activeSelf == true)
            {
				if (mi_UseCount <= 0)
				{
					UIManager.s_Instance.m_HeroPlaceFoodPopup.ClickFoodShop();
				}
				mi_UseCount = 0;
			}
			return;
		}


		if (mb_IsEat == false)
			return;
		if (m_HeroPlaceFoodPopup.FoodEatState() == false)
		{
			return;
		}

		// If no tick ran, as with a quick tap, one unit is taken: a stack of 5 reports 4.
		// Otherwise the count already lowered by Update is used as is.
		if (mi_EatCount == m_ProtoItem.Count && m_HeroPlaceFoodPopup.mb_SelectHeroMaxLevel == false)
		{
			mi_EatCount -= 1;
		}
		mb_IsEat = false;
		m_HeroPlaceFoodPopup.setHeroEatFood(m_ProtoItem, mi_EatCount);
		// With the selected hero at max level, nothing is sent and a notice is shown instead.
		if (m_HeroPlaceFoodPopup.mb_SelectHeroMaxLevel == false)
		{
			m_HeroPlaceFoodPopup.SendExpUp(mi_EatCount);
		}
		else
		{
			UIManager.s_Instance.ShowPopup(POPUPNAME_E.NoticePopup);
			UIManager.s_Instance.m_NoticePopup.Setting(Translation.GetStr(250));
		}
		mt_Count.text = string.Format("x{0}", mi_EatCount);
	}


	public void ClickGuideEat()
	{
		if (m_ButtonSound.interactable == false)
		{
			if (mg_Add.activeSelf == true)
			{
				if (mi_UseCount <= 0)
				{
					UIManager.s_Instance.m_HeroPlaceFoodPopup.ClickFoodShop();
				}
				mi_UseCount = 0;
			}
			return;
		}

		if (m_HeroPlaceFoodPopup.FoodEatState() == false)
		{
			UIManager.s_Instance.ShowPopup(POPUPNAME_E.NoticePopup);
			UIManager.s_Instance.m_NoticePopup.Setting(Translation.GetStr(250));
			return;
		}

		// Unlike ClickEat this needs no hold. It always starts from the full stack, so it takes
		// one unit when the hero is not at max.
		mi_EatCount = m_ProtoItem.Count;
		mi_UseCount = 0;

		if (mi_EatCount == m_ProtoItem.Count && m_HeroPlaceFoodPopup.mb_SelectHeroMaxLevel == false)
		{
			mi_EatCount -= 1;
		}
		mb_IsEat = false;
		m_HeroPlaceFoodPopup.setHeroEatFood(m_ProtoItem, mi_EatCount);
		if (m_HeroPlaceFoodPopup.mb_SelectHeroMaxLevel == false)
		{
			m_HeroPlaceFoodPopup.SendExpUp(mi_EatCount);
		}
		else
		{
			UIManager.s_Instance.ShowPopup(POPUPNAME_E.NoticePopup);
			UIManager.s_Instance.m_NoticePopup.Setting(Translation.GetStr(250));
		}
		mt_Count.text = string.Format("x{0}", mi_EatCount);
	}

	void Update()
	{
		if (mb_IsEat == false)
			return;

		mf_Frame += Time.deltaTime;
		if (mf_Frame >= mf_EatFrame)
		{
			// Ends the hold when the count would drop below zero, or when the hero cell has
			// reported that the preview reached max level.
			if (mi_EatCount - 1 < 0)
			{
				ClickEat();
				return;
			}
			if (m_HeroPlaceFoodPopup.mb_SelectHeroMaxLevel == false)
			{
				if (m_HeroPlaceFoodPopup.m_NowExpType == eExpType.MaxLevel)
				{
					ClickEat();
					mf_Frame = 0f;
					return;
				}
			}

			mf_Frame = 0f;
			mi_UseCount++;

			// The interval set after a tick applies to the next one: ticks 1 to 3 wait 0.25
			// seconds, ticks 4 to 10 wait 0.1, and ticks from 11 on wait 0.01.
			if (mi_UseCount >= 3 && mi_UseCount < 10)
			{
				mf_EatFrame = 0.1f;
			}
			else if (mi_UseCount >= 10)
			{
				mf_EatFrame = 0.01f;
			}
			mi_EatCount--;
			mt_Count.text = string.Format("x{0}", mi_EatCount);
			m_HeroPlaceFoodPopup.setHeroEatFood(m_ProtoItem, mi_EatCount);
		}
	}

}
/// <summary>
/// Data passed to HeroPlaceFoodHero.SettingCell. mi_AddExp is the experience to preview, and
/// mi_UseItemCount, when positive, is shown as a badge.
/// </summary>
public class HeroPlaceHeroCellInfo
{
	public int mi_Index;
	public BaseObj m_BaseObj;
	public bool mb_Select;
	public HeroPlaceFoodPopup m_HeroPlaceFoodPopup;
	public int mi_AddExp;
	public int mi_UseItemCount;
	public bool mb_LevelUp;
}

/// <summary>
/// Data for HeroPlaceFoodItemCell.SettingCell; m_ItemElement supplies the icon when m_ProtoItem is
/// null.
/// </summary>
public class HeroPlaceFoodItemCellInfo
{
	public int mi_Index;
	public ProtoItem m_ProtoItem;
	public ItemElement m_ItemElement;
	public bool mb_Select;
	public HeroPlaceFoodPopup m_HeroPlaceFoodPopup;
}
