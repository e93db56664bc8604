using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One row of the scroller showing an entry's title, target, progress and the rewards for its next
/// step.
/// </summary>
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
		int num = m_AchievementElement.iValue;
		// The target for the next step is GiveValue times (iRewardStep+1), capped at MaxValue.
		// Example: GiveValue 5, step 2 gives 15.
		int num2 = m_AchievementElement.GiveValue * (m_AchievementElement.iRewardStep + 1);
		if (num2 > m_AchievementElement.MaxValue)
		{
			num2 = m_AchievementElement.MaxValue;
		}
		// `num` is clamped to the target but never read afterwards. The count text uses the raw
		// iValue.
		if (m_AchievementElement.iValue > num2)
		{
			num = num2;
		}
		if (mi.MissionType == AchievementType_E.Mission)
		{
			if (mi.Vnum == 6)
			{
				// The target is split into a 1-based pair of 12 per group. Example: 14 becomes (2,
				// 2).
				mt_Title2.text = string.Format(Translation.GetStr(m_AchievementElement.MissionDescID), (num2 - 1) / 12 + 1, (num2 - 1) % 12 + 1);
			}
			else if (mi.Vnum == 7)
			{
				// The same split as above but with 6 per group. Example: 14 becomes (3, 2).
				mt_Title2.text = string.Format(Translation.GetStr(m_AchievementElement.MissionDescID), (num2 - 1) / 6 + 1, (num2 - 1) % 6 + 1);
			}
			else if (mi.Vnum == 9 || mi.Vnum == 10 || mi.Vnum == 11)
			{
				string text = string.Empty;
				if (num2 == 1)
				{
					text = Translation.GetStr(6005);
				}
				else if (num2 == 2)
				{
					text = Translation.GetStr(6006);
				}
				else if (num2 == 3)
				{
					text = Translation.GetStr(6007);
				}
				else if (num2 == 4)
				{
					text = Translation.GetStr(6008);
				}
				else if (num2 == 5)
				{
					text = Translation.GetStr(6009);
				}
				else if (num2 == 6)
				{
					text = Translation.GetStr(6010);
				}
				mt_Title2.text = string.Format(Translation.GetStr(m_AchievementElement.MissionDescID), text);
			}
			else if (mi.Vnum == 15)
			{
				string text2 = string.Empty;
				if (num2 == 1)
				{
					text2 = Translation.GetStr(10065);
				}
				else if (num2 == 2)
				{
					text2 = Translation.GetStr(10066);
				}
				else if (num2 == 3)
				{
					text2 = Translation.GetStr(10067);
				}
				else if (num2 == 4)
				{
					text2 = Translation.GetStr(10068);
				}
				else if (num2 == 5)
				{
					text2 = Translation.GetStr(10069);
				}
				mt_Title2.text = string.Format(Translation.GetStr(m_AchievementElement.MissionDescID), text2);
			}
			else if (mi.Vnum == 16)
			{
				// A target from 1 to 21 maps to a tier text and a 1-based index within that tier.
				// Tier sizes are 1, 2, 3, 4, 5, 6. Example: 8 gives tier 10067, index 2. Targets
				// above 21 leave the text empty and the index at 0.
				string text3 = string.Empty;
				int num3 = 0;
				if (num2 == 1)
				{
					text3 = Translation.GetStr(10064);
					num3 = num2;
				}
				else if (num2 == 2 || num2 == 3)
				{
					text3 = Translation.GetStr(10065);
					num3 = num2 - 1;
				}
				else if (num2 == 4 || num2 == 5 || num2 == 6)
				{
					text3 = Translation.GetStr(10066);
					num3 = num2 - 3;
				}
				else if (num2 == 7 || num2 == 8 || num2 == 9 || num2 == 10)
				{
					text3 = Translation.GetStr(10067);
					num3 = num2 - 6;
				}
				else if (num2 == 11 || num2 == 12 || num2 == 13 || num2 == 14 || num2 == 15)
				{
					text3 = Translation.GetStr(10068);
					num3 = num2 - 10;
				}
				else if (num2 == 16 || num2 == 17 || num2 == 18 || num2 == 19 || num2 == 20 || num2 == 21)
				{
					text3 = Translation.GetStr(10069);
					num3 = num2 - 15;
				}
				mt_Title2.text = string.Format(Translation.GetStr(m_AchievementElement.MissionDescID), text3, num3);
			}
			else
			{
				mt_Title2.text = string.Format(Translation.GetStr(m_AchievementElement.MissionDescID), num2);
			}
		}
		else
		{
			mt_Title2.text = Translation.GetStr(m_AchievementElement.MissionDescID);
		}
		mg_RewardBtn.SetButton(m_AchievementElement);
		int num4 = 0;
		// A daily entry that is already claimed shows the row-0 rewards dimmed and hides the
		// counter.
		if (mi.MissionType == AchievementType_E.Daily && m_AchievementElement.iRewardStep > 0)
		{
			mt_Count.gameObject.SetActive(false);
			num4 = m_AchievementElement.rewardList[0].rewardDataList.Count;
			for (int i = 0; i < rewardItem.Length; i++)
			{
				if (i >= num4)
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
			mt_Count.text = $"{m_AchievementElement.iValue}/{num2}";
			num4 = m_AchievementElement.rewardList[m_AchievementElement.iRewardStep].rewardDataList.Count;
			for (int j = 0; j < rewardItem.Length; j++)
			{
				if (j >= num4)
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
		// type -4. This requires rewardItem to have at least num4+1 elements.
		if (num4 < 3 && m_AchievementElement.LordExp > 0)
		{
			rewardItem[num4].gameObject.SetActive(true);
			rewardItem[num4].SettingItem(-4, m_AchievementElement.LordExp);
		}
	}
}
