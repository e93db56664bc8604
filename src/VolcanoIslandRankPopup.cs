/*
 * Hosts three tab panels for the volcano island ranking. The current tab index picks the one panel
 * that is activated and refreshed, and the tab sprites mirror that index. SettingPopup redraws the
 * current tab, and ClickTab switches tabs and redraws only when the index changes.
 */
using UnityEngine;
using UnityEngine.UI;
using Locus.NetMessage;

public class VolcanoIslandRankPopup : UIPopup
{
	public Image[] tabImageList;
	public VolcanoIslandRankInfo rankInfo;
	public VolcanoIslandRankRewardInfo rankRewardInfo;
	public VolcanoIslandPointRewardInfo pointRewardInfo;

	public Sprite enableTabSprite;
	public Sprite disableTabSprite;
	/// <summary>
	/// Starts at 0, the rank tab; SettingPopup does not reset it, so reopening shows the last
	/// chosen tab.
	/// </summary>
	int currentTabIdx;

	public void SettingPopup()
	{
		SettingTabImage();
		SettingInfo();
	}
	public void HidePopup()
	{
		UIManager.s_Instance.HidePopup(POPUPNAME_E.VolcanoIslandRankPopup);
	}

 #region Tab
	void SettingInfo()
	{
		rankInfo.gameObject.SetActive(false);
		rankRewardInfo.gameObject.SetActive(false);
		pointRewardInfo.gameObject.SetActive(false);
		// All panels are hidden first so only the selected one stays active; an index outside 0 to
		// 2 leaves every panel hidden.
		switch (currentTabIdx)
		{
			case 0:
				rankInfo.gameObject.SetActive(true);
				rankInfo.SettingInfo();
				break;
			case 1:
				rankRewardInfo.gameObject.SetActive(true);
				rankRewardInfo.SettingInfo();
				break;
			case 2:
				pointRewardInfo.gameObject.SetActive(true);
				pointRewardInfo.SettingInfo();
				break;
			default:
				break;
		}
	}
	void SettingTabImage()
	{
		for (int i = 0; i < tabImageList.Length; ++i)
		{
			if(currentTabIdx == i)
			{
				tabImageList[i].sprite = enableTabSprite;
			}
			else
			{
				tabImageList[i].sprite = disableTabSprite;
			}
		}
	}
	public void ClickTab(int idx)
	{
		// Clicking the tab already shown does nothing, so the rank list is not requested again.
		if (currentTabIdx == idx)
			return;

		currentTabIdx = idx;

		SettingTabImage();
		SettingInfo();
	}
 #endregion
}
