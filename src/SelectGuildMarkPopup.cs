/*
 * Guild mark picker holding the chosen mark number, which each GuildMarkCell reads to draw its
 * highlight. SettingPopup seeds the choice and rebuilds 15 cells numbered 1 to 15. ClickSelectBtn
 * passes a valid choice to the alliance creation menu and closes the picker.
 */
using UnityEngine;

public class SelectGuildMarkPopup : UIPopup 
{
	public ReuseableScroller markScoller;

	[HideInInspector]
	public int currentSelectMarkNum = 1;

	public void SettingPopup(int markNum)
	{
		currentSelectMarkNum = markNum;
		SettingScoller();
	}

	public void HidePopup()
	{
		UIManager.s_Instance.HidePopup(POPUPNAME_E.SelectGuildMarkPopup);
	}

	public void SetCurrentClickIdx(int markNum)
	{
		currentSelectMarkNum = markNum;
		// RefreshAll makes every visible cell check its highlight again against the new number.
		markScoller.RefreshAll();
	}
	
	void SettingScoller()
	{
		markScoller.Clear();
		for(int i=0; i<15; i++)
		{
		    GuildMarkCellInfo info = new GuildMarkCellInfo();
			info.markNum = i + 1;

			markScoller.Add(info);
		}

		markScoller.FocusIndex(currentSelectMarkNum);
	}

	public void ClickSelectBtn()
	{
		// Only marks 1 to 15 are accepted; any other value shows a notice and keeps the picker
		// open.
		if (currentSelectMarkNum < 1 || currentSelectMarkNum > 15)
		{
			UIManager.s_Instance.ShowPopup(POPUPNAME_E.NoticePopup, false);
			UIManager.s_Instance.m_NoticePopup.Setting(Translation.GetStr(4212));
			return;
		}

		UIManager.s_Instance.m_AllianceMenu.createAlliaceMenu.SelectGuildMark(currentSelectMarkNum);
		HidePopup();
	}
}
