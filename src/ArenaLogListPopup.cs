/*
 * Show fills every label from EpicTales state when the popup opens; nothing refreshes while it
 * stays open.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The arena record: last season's rank next to the current rank, battles played, the defence
/// team's battle power and the victory coins held.
/// </summary>
public class ArenaLogListPopup : UIPopup
{
    public Text mt_BeforeRank;
    public Text mt_NowRank;
    public Text mt_PlayCount;
    public Text mt_BattlePower;
    public Text mt_Coin;

    public override void Show()
    {
        base.Show();

        EpicTales tales = EpicTales.s_Instance;

        // A rank of 0 or less shows the unranked text 4185; otherwise text 4186 is used as a
        // format with the rank as argument 0.
        mt_BeforeRank.text = tales.m_MyBeforeRank > 0 ? string.Format(Translation.GetStr(4186), tales.m_MyBeforeRank) : Translation.GetStr(4185);
        mt_NowRank.text = tales.m_MyArenaRank > 0 ? string.Format(Translation.GetStr(4186), tales.m_MyArenaRank) : Translation.GetStr(4185);
        mt_PlayCount.text = tales.m_MyArena != null ? tales.m_MyArena.PlayCount.ToString() : "0";

        int power = 0;
        // Sums local battle power of the defence slots; vnum 0 and vnums missing from baseObjDic
        // add nothing, so slots 101, 0, 205 with 205 absent count only 101.
        for (int i = 0; i < tales.m_ArenaDefenceCharVnum.Length; i++)
        {
            int vnum = tales.m_ArenaDefenceCharVnum[i];
            if (vnum != 0 && tales.baseObjDic.ContainsKey(vnum))
                power += tales.baseObjDic[vnum].GetBattlePower();
        }
        mt_BattlePower.text = power.ToString("n0");

        mt_Coin.text = tales.coinExchangeDic.ContainsKey(2) ? tales.coinExchangeDic[2].ExchangeCoin.ToString("n0") : "0";
    }

    public void HidePopup()
    {
        UIManager.s_Instance.HidePopup(POPUPNAME_E.ArenaLogListPopup);
    }
}
