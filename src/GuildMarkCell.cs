/*
 * Shows one guild mark in the mark picker and highlights it when its markNum equals the popup's
 * currentSelectMarkNum. Clicking a different mark hands its number to the popup, which stores it
 * and refreshes every visible cell.
 */
using UnityEngine;
using UnityEngine.UI;
public class GuildMarkCell : MonoBehaviour 
{
	public Image markImage;
	public Image selectImage;

	GuildMarkCellInfo myInfo;

	public void OnVisible(GuildMarkCellInfo info)
	{
		myInfo = info;
		SettingCell();
		CheckMySeleced();
	}

	void SettingCell()
	{
		markImage.sprite = EpicTales.s_Instance.getGuildMarkIcon(myInfo.markNum);
	}

	void CheckMySeleced()
	{
		if (UIManager.s_Instance.m_SelectGuildMarkPopup.currentSelectMarkNum == myInfo.markNum)
		{
			selectImage.gameObject.SetActive(true);
		}
		else
		{
			selectImage.gameObject.SetActive(false);
		}
	}

	public void ClickMark()
	{
		// Clicking the mark that is already selected does nothing, so no refresh happens.
		if (UIManager.s_Instance.m_SelectGuildMarkPopup.currentSelectMarkNum == myInfo.markNum)
		{
			return;
		}
		UIManager.s_Instance.m_SelectGuildMarkPopup.SetCurrentClickIdx(myInfo.markNum);
	}
}
