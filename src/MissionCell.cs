/*
 * Fills one scroller row from an AchievementElement: icon, name, a description built around the
 * current step target, a progress count, reward slots and the row's opacity. OnVisible is the
 * entry point and forwards to SettingCell, which also hands the element to the reward button. The
 * target is GiveValue times (iRewardStep + 1), capped at MaxValue.
 */
using UnityEngine;
using UnityEngine.UI;

public class MissionCell : MonoBehaviour
{
	public Image mi_Icon;

	public Text mt_Title1;

	public Text mt_Title2;

	public Text mt_Count;

	public MissionRewardBtn mg_RewardBtn;

	public AchievementRewardItem[] rewardItem;

	public CanvasGroup canvasGroup;

	private AchievementElement m_AchievementElement;

	public void OnVisible(AchievementElement info)
	{
		SettingCell(info);
	}

	public void SettingCell(AchievementElement mi)
	{
		m_AchievementElement = mi;
		mi_Icon.sprite = EpicTales.s_Instance.getMissionIcon(m_AchievementElement.IconType);
		mt_Title1.text = Translation.GetStr(m_AchievementElement.MissionNameID);
		int progress = m_AchievementElement.iValue;
		// Example: GiveValue 10 and iRewardStep 2 give 30. With MaxValue 25, the target becomes
		// 25.
		int target = m_AchievementElement.GiveValue * (m_AchievementElement.iRewardStep + 1);
		if (target > m_AchievementElement.MaxValue)
		{
			target = m_AchievementElement.MaxValue;
		}
		// `progress` is clamped to the target but never read afterwards. The count text uses the raw
		// iValue.
		if (m_AchievementElement.iValue > target)
		{
			progress = target;
		}
		if (mi.MissionType == AchievementType_E.Mission)
		{
			if (mi.Vnum == 6)
			{
				// Splits the target into a pair using groups of 12. Target 14 gives 13/12+1 = 2
				// and 13%12+1 = 2. Target 12 gives 1 and 12.
				mt_Title2.text = string.Format(Translation.GetStr(m_AchievementElement.MissionDescID), (target - 1) / 12 + 1, (target - 1) % 12 + 1);
			}
			else if (mi.Vnum == 7)
			{
				// Same split with groups of 6. Target 7 gives 2 and 1.
				mt_Title2.text = string.Format(Translation.GetStr(m_AchievementElement.MissionDescID), (target - 1) / 6 + 1, (target - 1) % 6 + 1);
			}
			else if (mi.Vnum == 9 || mi.Vnum == 10 || mi.Vnum == 11)
			{
				// Targets 1 to 6 each pick a step text. Any other target formats the description
				// with an empty string.
				string stepName = string.Empty;
				if (target == 1)
				{
					stepName = Translation.GetStr(6005);
				}
				else if (target == 2)
				{
					stepName = Translation.GetStr(6006);
				}
				else if (target == 3)
				{
					stepName = Translation.GetStr(6007);
				}
				else if (target == 4)
				{
					stepName = Translation.GetStr(6008);
				}
				else if (target == 5)
				{
					stepName = Translation.GetStr(6009);
				}
				else if (target == 6)
				{
					stepName = Translation.GetStr(6010);
				}
				mt_Title2.text = string.Format(Translation.GetStr(m_AchievementElement.MissionDescID), stepName);
			}
			else if (mi.Vnum == 15)
			{
				// Targets 1 to 5 pick a text. Other targets leave it empty.
				string tierText = string.Empty;
				if (target == 1)
				{
					tierText = Translation.GetStr(10065);
				}
				else if (target == 2)
				{
					tierText = Translation.GetStr(10066);
				}
				else if (target == 3)
				{
					tierText = Translation.GetStr(10067);
				}
				else if (target == 4)
				{
					tierText = Translation.GetStr(10068);
				}
				else if (target == 5)
				{
					tierText = Translation.GetStr(10069);
				}
				mt_Title2.text = string.Format(Translation.GetStr(m_AchievementElement.MissionDescID), tierText);
			}
			else if (mi.Vnum == 16)
			{
				string tierText = string.Empty;
				// Splits the target into a tier text and a position inside that tier, with tiers
				// of size 1, 2, 3, 4, 5 and 6. Example: target 8 falls in the 7 to 10 band, giving
				// text 10067 and index 8 - 6 = 2. Targets above 21 leave an empty text and index
				// 0.
				int tierIndex = 0;
				if (target == 1)
				{
					tierText = Translation.GetStr(10064);
					tierIndex = target;
				}
				else if (target == 2 || target == 3)
				{
					tierText = Translation.GetStr(10065);
					tierIndex = target - 1;
				}
				else if (target == 4 || target == 5 || target == 6)
				{
					tierText = Translation.GetStr(10066);
					tierIndex = target - 3;
				}
				else if (target == 7 || target == 8 || target == 9 || target == 10)
				{
					tierText = Translation.GetStr(10067);
					tierIndex = target - 6;
				}
				else if (target == 11 || target == 12 || target == 13 || target == 14 || target == 15)
				{
					tierText = Translation.GetStr(10068);
					tierIndex = target - 10;
				}
				else if (target == 16 || target == 17 || target == 18 || target == 19 || target == 20 || target == 21)
				{
					tierText = Translation.GetStr(10069);
					tierIndex = target - 15;
				}
				mt_Title2.text = string.Format(Translation.GetStr(m_AchievementElement.MissionDescID), tierText, tierIndex);
			}
			else
			{
				mt_Title2.text = string.Format(Translation.GetStr(m_AchievementElement.MissionDescID), target);
			}
		}
		else
		{
			// Daily descriptions take no format argument.
			mt_Title2.text = Translation.GetStr(m_AchievementElement.MissionDescID);
		}
		mg_RewardBtn.SetButton(m_AchievementElement);
		int rewardCount = 0;
		// A daily entry with a claimed step hides its count, shows the rewards at index 0 and is
		// dimmed to 0.4 alpha.
		if (mi.MissionType == AchievementType_E.Daily && m_AchievementElement.iRewardStep > 0)
		{
			mt_Count.gameObject.SetActive(false);
			rewardCount = m_AchievementElement.rewardList[0].rewardDataList.Count;
			for (int i = 0; i < rewardItem.Length; i++)
			{
				// Slots beyond the reward count are hidden.
				if (i >= rewardCount)
				{
					rewardItem[i].gameObject.SetActive(false);
					continue;
				}
				rewardItem[i].gameObject.SetActive(true);
				rewardItem[i].SettingItem(m_AchievementElement.rewardList[0].rewardDataList[i].RewardType, m_AchievementElement.rewardList[0].rewardDataList[i].RewardValue);
			}
			canvasGroup.alpha = 0.4f;
		}
		else
		{
			mt_Count.gameObject.SetActive(true);
			mt_Count.text = $"{m_AchievementElement.iValue}/{target}";
			// rewardList must have an entry at iRewardStep. The count text shows raw iValue
			// against the capped target, for example 27/25.
			rewardCount = m_AchievementElement.rewardList[m_AchievementElement.iRewardStep].rewardDataList.Count;
			for (int j = 0; j < rewardItem.Length; j++)
			{
				if (j >= rewardCount)
				{
					rewardItem[j].gameObject.SetActive(false);
					continue;
				}
				rewardItem[j].gameObject.SetActive(true);
				rewardItem[j].SettingItem(m_AchievementElement.rewardList[m_AchievementElement.iRewardStep].rewardDataList[j].RewardType, m_AchievementElement.rewardList[m_AchievementElement.iRewardStep].rewardDataList[j].RewardValue);
			}
			canvasGroup.alpha = 1f;
		}
		// If fewer than three reward slots are used, the next free slot shows LordExp under reward
		// type -4. This requires rewardItem to have at least rewardCount+1 elements.
		if (rewardCount < 3 && m_AchievementElement.LordExp > 0)
		{
			rewardItem[rewardCount].gameObject.SetActive(true);
			rewardItem[rewardCount].SettingItem(-4, m_AchievementElement.LordExp);
		}
	}
}
