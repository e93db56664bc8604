/*
 * One hero option in the summon picker: shows the hero's icon and start grade star, and highlights
 * itself when its idx equals the popup's selectIdx. Clicking a cell that is not selected asks the
 * popup to select that index, and the popup then refreshes all cells.
 */
using UnityEngine;
using UnityEngine.UI;
public class SelectHeroSummonCell : MonoBehaviour 
{
	public Image iconImage;
	public Image starImage;
	public GameObject selectImage;

	SelectHeroSummonCellInfo myInfo;

	public void OnVisible(SelectHeroSummonCellInfo info)
	{
		myInfo = info;
		SettingCell();
		SetSelectImage();
	}

	void SettingCell()
	{
		// vNum is the key into heroElementDic that gives the icon name.
		iconImage.sprite = EpicTales.s_Instance.getHeroIcon(EpicTales.s_Instance.m_protoDataMgr.heroElementDic[myInfo.vNum].heroIcon);
		starImage.sprite = EpicTales.s_Instance.getHeroGradeIcon(myInfo.grade);
	}

	void SetSelectImage()
	{
		if (UIManager.s_Instance.m_SelectHeroSummonPopup.selectIdx == myInfo.idx)
		{
			selectImage.SetActive(true);
		}
		else
		{
			selectImage.SetActive(false);
		}
	}

	public void ClickCell()
	{
		if (UIManager.s_Instance.m_SelectHeroSummonPopup.selectIdx == myInfo.idx)
		{
			return;
		}

		UIManager.s_Instance.m_SelectHeroSummonPopup.SettingSelectIdx(myInfo.idx);
	}
}
