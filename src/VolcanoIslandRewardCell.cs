/*
 * Draws one reward cell from the info passed to OnVisible: a title, as many reward slots as there
 * are rewards and slots, and a completed state. Rank reward cells are always shown fully active.
 * Point reward cells are dimmed, made non-interactive and marked complete once the player's score
 * reaches the cell's point value.
 */
using UnityEngine;
using UnityEngine.UI;

public class VolcanoIslandRewardCell : MonoBehaviour
{
	public Text titleText;
	public AchievementRewardItem[] rewardItemList;
	public GameObject completeImage;
	public CanvasGroup cellCanvasGroup;

	VolcanoIslandRewardCellInfo myInfo;

	public void OnVisible(VolcanoIslandRewardCellInfo info)
	{
		myInfo = info;
		SettingCell();
	}
	void SettingCell()
	{
		SettingTitle();
		SettingRewardItem();
		SettingComplete();
	}
	void SettingComplete()
	{
		if (myInfo.bRankReward)
		{
			cellCanvasGroup.alpha = 1;
			cellCanvasGroup.blocksRaycasts = true;
			cellCanvasGroup.interactable = true;
			completeImage.SetActive(false);
		}
		else
		{
			// Reaching the threshold exactly counts as complete; a score of 500 against a point
			// value of 500 dims the cell to 40% opacity.
			if(UIManager.s_Instance.m_VolcanoIslandMenu.rankInfo.rankScore >= myInfo.point)
			{
				cellCanvasGroup.alpha = 0.4f;
				cellCanvasGroup.blocksRaycasts = false;
				cellCanvasGroup.interactable = false;
				completeImage.SetActive(true);
			}
			else
			{
				cellCanvasGroup.alpha = 1f;
				cellCanvasGroup.blocksRaycasts = true;
				cellCanvasGroup.interactable = true;
				completeImage.SetActive(false);
			}
		}
	}
	void SettingTitle()
	{
		if(myInfo.bRankReward)
		{
			// Follows the lastRank convention: -1 gives "first~", a positive value gives a
			// two-line range, and 0 gives the single rank, each with the same translated suffix.
			if (myInfo.lastRank == -1)
			{
				titleText.text = string.Format("{0}{1}~", myInfo.firstRank, Translation.GetStr(4398));
			}
			else if (myInfo.lastRank > 0)
			{
				titleText.text = string.Format("{0}~\n{1}{2}", myInfo.firstRank, myInfo.lastRank, Translation.GetStr(4398));
			}
			else
			{
				titleText.text = string.Format("{0}{1}", myInfo.firstRank, Translation.GetStr(4398));
			}
		}
		else
		{
			titleText.text = string.Format(Translation.GetStr(2277), myInfo.point);
		}
	}
	void SettingRewardItem()
	{
		for(int i = 0; i < rewardItemList.Length; ++i)
		{
			// Slots beyond the reward count are hidden; rewards beyond the slot count are not
			// shown.
			if(myInfo.rewardDataList.Count <= i)
			{
				rewardItemList[i].gameObject.SetActive(false);
			}
			else
			{
				rewardItemList[i].gameObject.SetActive(true);
				rewardItemList[i].SettingItem(myInfo.rewardDataList[i].ItemId, myInfo.rewardDataList[i].ItemCnt, false);
			}
		}
	}
}
