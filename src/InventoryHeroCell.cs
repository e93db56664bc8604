/*
 * Draws one hero row in the experience-food popup from an InventoryHeroCellInfo: the hero's icons,
 * either a grade number or a seed marker, the level, a selection mark and an experience bar. For
 * the hero the popup has selected, it also previews the level and bar after the pending
 * experience. The scroller calls OnVisible, which forwards to SettingCell. SettingCell writes
 * mb_SelectHeroMaxLevel and m_NowExpType back into the popup, and setHeroEatFood and SendHeroExpUp
 * later read them. Click reports this cell's index and hero through setSelectHero, which refreshes
 * every hero cell.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class InventoryHeroCell : MonoBehaviour {
	public Image mi_HeroIcon;
	public Text mt_HeroGrade;
	public GameObject mg_Seed;
	public Image mi_HeroClass;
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

	InventoryUseFoodHeroPopup m_InventoryUseFoodHeroPopup;

	HeroElement m_HeroElement;

	int mi_Level;
	/// <summary>
	/// Last previewed level for which the level-up effect played. It lives on this cell instance
	/// across refreshes, so CreateLevelUp fires once per change of the previewed level rather than
	/// on every redraw.
	/// </summary>
	int mi_OldLevel;
	int mi_AddExp;
	Button m_Button;
	int mi_OldAddExp;
	eExpType m_ExpType;

	GameObject mg_LevelUpCellPrefab;

	public void OnVisible(InventoryHeroCellInfo info){
		SettingCell (info);
	}

	public void SettingCell(InventoryHeroCellInfo info){
		// The button and the level-up prefab are fetched on the first call only and kept for later
		// refreshes.
		if (m_Button == null) {
			m_Button = GetComponent<Button>();
		}
		if (mg_LevelUpCellPrefab == null) {
			mg_LevelUpCellPrefab = BundleResources.Load("Prefabs/UI/Cell/LevelUpCell") as GameObject;
		}

		m_InventoryUseFoodHeroPopup = info.m_InventoryUseFoodHeroPopup;

		m_BaseObj = info.m_BaseObj;
		mi_Index = info.mi_Index;

		mb_isSelect = info.mb_Select;

		m_HeroElement = EpicTales.s_Instance.m_protoDataMgr.heroElementDic [m_BaseObj.heroElement.heroID];

		mi_HeroIcon.sprite = EpicTales.s_Instance.getHeroIcon (m_HeroElement.heroIcon);
		mi_HeroClass.sprite = EpicTales.s_Instance.getHeroClassIcon (m_HeroElement.heroClass);
		mi_HeroRace.sprite = EpicTales.s_Instance.getHeroFrameRaceIcon (m_HeroElement.heroRace);
		mi_HeroRank.sprite = EpicTales.s_Instance.getHeroRankIcon (m_HeroElement.heroRank);

		// A grade of zero or below shows the seed object and hides the whole grade label through
		// its parent.
		if (m_BaseObj.m_iGrade <= 0) {
			mg_Seed.SetActive(true);
			mt_HeroGrade.transform.parent.gameObject.SetActive(false);
		} else {
			mg_Seed.SetActive(false);
			mt_HeroGrade.transform.parent.gameObject.SetActive(true);
			mt_HeroGrade.text = m_BaseObj.m_iGrade.ToString();
		}

		mt_HeroLevel.SetText (m_BaseObj.m_iHeroLevel.ToString ());
		mi_HeroFrame.sprite = EpicTales.s_Instance.getHeroUpgradeFrameBG (m_BaseObj.m_iUpgrade);
		mg_Select.SetActive (mb_isSelect);

		// Called with zero added experience. Only the returned eExpType is used here, and it
		// decides whether the cell takes the MAX branch below.
		m_ExpType = m_BaseObj.UIAddHeroExp (0);

		mt_UseItemCount.gameObject.SetActive (false);
		if (info.mi_UseItemCount > 0) {
			mt_UseItemCount.gameObject.SetActive (true);
			mt_UseItemCount.SetText (info.mi_UseItemCount.ToString ());
		}

		mi_Level = m_BaseObj.m_iHeroLevel;

		int iMaxExp = 0;

		// The level table is picked by rank plus 2, and the threshold is the entry for the next
		// level, clamped to the table's last entry. With 10 entries, level 7 uses entry 8, while
		// level 8 fails 9 < 9 and also uses entry 9.
		if (m_BaseObj.m_iHeroLevel + 1 < EpicTales.s_Instance.m_protoDataMgr.levelElementDic[(int)m_BaseObj.m_eHeroRank + 2].level.Count - 1) {
			iMaxExp = EpicTales.s_Instance.m_protoDataMgr.levelElementDic [(int)m_BaseObj.m_eHeroRank + 2].level [m_BaseObj.m_iHeroLevel + 1];
		} else {
			iMaxExp = EpicTales.s_Instance.m_protoDataMgr.levelElementDic [(int)m_BaseObj.m_eHeroRank + 2].level [EpicTales.s_Instance.m_protoDataMgr.levelElementDic [(int)m_BaseObj.m_eHeroRank + 2].level.Count - 1];
		}

		// A copy of the same table is kept so that the preview below can re-read the threshold for
		// the previewed level.
		List<int> LevelList = new List<int>(EpicTales.s_Instance.m_protoDataMgr.levelElementDic [(int)m_BaseObj.m_eHeroRank + 2].level);

		// At the real maximum level the cell cannot be clicked, the bar is emptied and a red MAX
		// is shown. The popup flag is touched only when this cell is the selected one.
		if (m_BaseObj.m_iHeroLevel == m_BaseObj.GetRealMaxLevel ()) {
			if (m_InventoryUseFoodHeroPopup.mi_SelectHeroIndex == mi_Index) 
				m_InventoryUseFoodHeroPopup.mb_SelectHeroMaxLevel = true;
			
			m_Button.interactable = false;
			m_ExpBar.Value = 0;
			mt_Exp.text = string.Format ("<color=red>{0}</color>","MAX");
		} else {
			// The bar shows the fraction of the threshold already earned. For example, 150 exp
			// against a threshold of 600 gives 0.25.
			m_ExpBar.Value = (float)m_BaseObj.m_iHeroExp/(float)iMaxExp;

			if (m_ExpType == eExpType.MaxLevel) {
				// The popup flag is set here only when this cell is the selected hero.
				if (m_InventoryUseFoodHeroPopup.mi_SelectHeroIndex == mi_Index)
					m_InventoryUseFoodHeroPopup.mb_SelectHeroMaxLevel = true;
				m_Button.interactable = false;
				m_ExpBar.Value = 0;
				mt_Exp.text = string.Format ("<color=red>{0}</color>","MAX");
				return;
				
			} else {
				if (m_InventoryUseFoodHeroPopup.mi_SelectHeroIndex == mi_Index)
					m_InventoryUseFoodHeroPopup.mb_SelectHeroMaxLevel = false;
				m_Button.interactable = true;

				// When no hero is selected in the popup, the cell keeps the plain state and shows
				// no preview.
				if(m_InventoryUseFoodHeroPopup.m_SelectHeroBaseObj == null)
					return;

				// The preview applies only to the cell whose hero matches the selected hero by
				// m_iVnum, and only while pending experience is nonzero.
				if (m_InventoryUseFoodHeroPopup.m_SelectHeroBaseObj.m_iVnum == m_BaseObj.m_iVnum && info.mi_AddExp != 0) {

					int iHp = m_BaseObj.mi_UIHeroExp;
					// After this call, mi_UIHeroLevel and mi_UIHeroExp are read as the previewed
					// level and experience.
					eExpType eType = m_BaseObj.UIAddHeroExp(info.mi_AddExp);

					// The threshold is re-read for the previewed level, and the index is clamped
					// to the last entry of the table.
					iMaxExp = LevelList [Mathf.Min (m_BaseObj.mi_UIHeroLevel + 1, LevelList.Count - 1)];
					mt_HeroLevel.SetText (m_BaseObj.mi_UIHeroLevel.ToString ());

					switch (eType) {
					
					case eExpType.LevelUp:
					{
							// The effect plays only when the previewed level differs from the last
							// one shown, so refreshing at the same preview level plays nothing.
							if(m_BaseObj.mi_UIHeroLevel != mi_OldLevel){
								CreateLevelUp();
							}
							mi_OldLevel = m_BaseObj.mi_UIHeroLevel;

							m_ExpBar.Value = (float)m_BaseObj.mi_UIHeroExp/(float)iMaxExp;
						}
						break;
					
				
					// When the preview reaches the maximum level, the bar is emptied.
					case eExpType.MaxLevel:
						{
							mt_HeroLevel.SetText (m_BaseObj.mi_UIHeroLevel.ToString ());
							m_ExpBar.Value = 0;
						}
						break;
						case eExpType.None:
					{
							// In this branch the popup flag is cleared; the branch is reached only
							// for the selected hero.
							m_InventoryUseFoodHeroPopup.mb_SelectHeroMaxLevel = false;
							m_ExpBar.Value = (float)m_BaseObj.mi_UIHeroExp/(float)iMaxExp;
						}
						break;
					}

					// The popup keeps the last preview outcome, and SendHeroExpUp uses it to
					// decide whether to show the max-level notice.
					m_InventoryUseFoodHeroPopup.m_NowExpType = eType;
				}
			}
		}
	}

	/// <summary>
	/// Plays UI sound 13, creates a LevelUpCell as a child at this cell's local origin with unit
	/// scale, and starts it. It also shows a second effect at the cell's world position. It relies
	/// on the prefab that SettingCell loaded.
	/// </summary>
	void CreateLevelUp(){
		EpicTales.s_Instance.m_audioBoxMgr.PlayUISound (13, -1, false);
		GameObject levelcell = (GameObject)Instantiate(mg_LevelUpCellPrefab, Vector3.zero, Quaternion.identity);
		levelcell.transform.SetParent (transform);
		levelcell.transform.localPosition = Vector3.zero;
		levelcell.transform.localScale = Vector3.one;
		levelcell.GetComponent<LevelUpCell> ().Play ();
		UIManager.s_Instance.ShowLevelUp01Eff (transform.position);
	}

	/// <summary>
	/// Compares the level stored by the last SettingCell against the last index of the rank's level
	/// table, so SettingCell must run first. This check uses the table length, not GetRealMaxLevel.
	/// </summary>
	public bool isMaxLevel(){
		if(mi_Level >= EpicTales.s_Instance.m_protoDataMgr.levelElementDic[(int)m_HeroElement.heroRank+ 2].level.Count - 1){
			return true;
		}else{
			return false;
		}
	}

	/// <summary>
	/// Selection travels through the popup, which marks this cell and refreshes every cell in both
	/// scrollers.
	/// </summary>
	public void Click(){
		m_InventoryUseFoodHeroPopup.setSelectHero(mi_Index, m_BaseObj);
	}

}
