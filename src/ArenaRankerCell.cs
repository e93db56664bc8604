/*
 * Fills one recycled arena leaderboard row from an ArenaSystem.Arena record and keeps that record.
 * The ranking popup reads the kept record to tell whether its detail tooltip still belongs to this
 * row. ShowDetailPartyInfo hands the record, this cell's RectTransform and the cell to the popup,
 * then asks the popup to place or close the tooltip.
 */
using UnityEngine;
using UnityEngine.UI;

public class ArenaRankerCell : MonoBehaviour 
{
	public Image heroIcon;
	public Image rankBg;

	public Text rank;
	public Text lordLv;
	public LocalizedText rankerNickname;
	public AutoMakeSpriteNumber power;

	/// <summary>
	/// Last record bound by OnVisible; the popup compares it by reference to notice when the
	/// scroller reuses this row for another ranker.
	/// </summary>
	ArenaSystem.Arena _visibleInfo;

	RectTransform rectTrans;

	public ArenaSystem.Arena CurrentVisibleInfo { get { return _visibleInfo; } }

	void Staart()
	{
		rectTrans = transform.GetComponent<RectTransform>();
	}

	public void OnVisible(ArenaSystem.Arena rankerInfo)
	{
		_visibleInfo = rankerInfo;
		rank.text = rankerInfo.Rank.ToString();

		Sprite spr = null;

		// Ranks 1 to 4 each get their own badge; every other rank, including 0 or a negative
		// value, falls through to badge 5.
		switch(rankerInfo.Rank)
		{
		case 1:
			spr = EpicTales.s_Instance.getArenaRankerBadgeIcon(1);
			break;
		case 2:
			spr = EpicTales.s_Instance.getArenaRankerBadgeIcon(2);
			break;
		case 3:
			spr = EpicTales.s_Instance.getArenaRankerBadgeIcon(3);
			break;
		case 4:
			spr = EpicTales.s_Instance.getArenaRankerBadgeIcon(4);
			break;
		default:
			spr = EpicTales.s_Instance.getArenaRankerBadgeIcon(5);
			break;
		}
		rankBg.sprite = spr;

		rankerNickname.text = rankerInfo.PlayerName;

		power.SetSpriteNumber(rankerInfo.BattlePower);

		heroIcon.sprite = EpicTales.s_Instance.getHeroIcon(EpicTales.s_Instance.m_protoDataMgr.heroElementDic[rankerInfo.LordIcon].heroIcon);
        lordLv.text = "Lv." + rankerInfo.LordLevel;
	}

	public void ShowDetailPartyInfo()
	{
		// The RectTransform is looked up here when rectTrans is still null.
		if (rectTrans == null)
			rectTrans = transform.GetComponent<RectTransform>();

		UIManager.s_Instance.m_RankingListPoup.ShowDetailRankerInfo(_visibleInfo, rectTrans, this);
		UIManager.s_Instance.m_RankingListPoup.UpdateDetailInfo();
	}

}
