/*
 * Arena ranking popup: Show requests the ranker list and fills a reusable scroller with it sorted
 * by rank. One shared detail tooltip shows a chosen ranker's heroes next to that ranker's row.
 * ShowDetailRankerInfo toggles the tooltip for a record, and UpdateDetailInfo then either lines it
 * up with the row or closes it. showingInfo, selectCell and active are the shared state, and Hide
 * and each close path clear all three together.
 */
using System.Collections.Generic;
using UnityEngine;

public class RankingListPopup : UIPopup
{
	public ReuseableScroller scroller;
	public GameObject detailInfoToolTip;
	public List<ArenaEnemyCell> detailHeroList = new List<ArenaEnemyCell>();
	/// <summary>
	/// Instantiated once from EpicTales.ItemInfo on the first Show and reused on later shows.
	/// </summary>
	SubInfoTooltip toolTip;


	RectTransform showingTrans;

	bool active;

	ArenaSystem.Arena showingInfo;
	ArenaRankerCell selectCell;
	float lower;

	public void HidePopup()
	{
		UIManager.s_Instance.HidePopup(POPUPNAME_E.RankingListPopup);
	}

	public override void Show()
	{
		if (toolTip == null)
		{
			GameObject itemInfo = EpicTales.s_Instance.ItemInfo;
			GameObject tooltipObj = GameObject.Instantiate(itemInfo, Vector3.zero, Quaternion.identity) as GameObject;
			toolTip = tooltipObj.GetComponent<SubInfoTooltip>();
			toolTip.transform.SetParent(transform);
			toolTip.transform.localScale = Vector3.one;
		}

		toolTip.InitTooltip();


		// With no connection the method stops here, so the scroller keeps its old rows and
		// base.Show is not called.
		if (NetworkMgr.IsConnected())
		{
			scroller.Clear();
			base.Show();
			StartCoroutine(ArenaMgr.s_Instance.getArenaRankerListOPR(1, GetArenaRankerList));

		}
	}

	public override void Hide(bool bToolTip = true)
	{
		detailInfoToolTip.SetActive(false);
		showingInfo = null;
		selectCell = null;
		active = false;
		base.Hide();
	}

    void GetArenaRankerList(sbyte retCode, List<ArenaSystem.Arena> rankers)
    {
		if (EpicTales.s_Instance.ArenaErrorCheck(retCode))
		{
			rankers.Sort(compare);

			for (int i = 0; i < rankers.Count; i++)
			{
                scroller.Add(rankers[i]);
			}
			scroller.FocusIndex(0);
		}
    }

	/// <summary>
	/// Sorts ascending by Rank, so rank 1 comes first; equal ranks return 0, and List.Sort does not
	/// keep their original order.
	/// </summary>
	public int compare(ArenaSystem.Arena l, ArenaSystem.Arena r)
	{
		if(l.Rank > r.Rank)
		{
			return 1;
		}
		else if(l.Rank == r.Rank)
		{
			return 0;
		}
		return -1;
	}

	public void ShowDetailRankerInfo(ArenaSystem.Arena info, RectTransform cellPos, ArenaRankerCell cell)
	{
		if (info == null)
			throw new System.ArgumentNullException("info");

		showingTrans = cellPos;

		// A second click on the same record (compared by reference) closes the tooltip instead of
		// reopening it.
		if (showingInfo == info)
		{
			detailInfoToolTip.SetActive(false);
			active = false;
			showingInfo = null;
			selectCell = null;
            active = false;
		}
		else
		{
			detailInfoToolTip.SetActive(true);

			// The tooltip's hero slots must match the record's heroes one to one; on a mismatch it
			// logs and returns before filling slots or recording the selection.
			if (detailHeroList.Count != info.heroList.Count)
			{
				DBG.LogError("arena heroes count isn't 5");
				return;
			}

			for (int i = 0; i < info.heroList.Count; i++)
			{
				detailHeroList[i].SettingEnemyInfo(info.heroList[i]);
			}

			selectCell = cell;
			showingInfo = info;
            active = true;
		}
	}

	public void UpdateDetailInfo()
	{
		// The tooltip stays only while the selected cell still shows the same record; once the
		// scroller recycles that cell for another ranker, the reference check fails and the
		// tooltip closes.
		if (active == true && selectCell != null && System.Object.ReferenceEquals(selectCell.CurrentVisibleInfo, showingInfo) == true)
		{
			// Moves only the tooltip's world Y, to the row's Y minus lower; X and Z keep their
			// current values.
			float posY = showingTrans.position.y - lower;
			Vector3 upFixPos = detailInfoToolTip.transform.position;
			upFixPos.y = posY;
			detailInfoToolTip.transform.position = upFixPos;
		}
		else
		{
			detailInfoToolTip.SetActive(false);
			showingInfo = null;
			selectCell = null;
			active = false;
		}

	}
}
