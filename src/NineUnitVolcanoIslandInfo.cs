using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Volcano island part of the pre-battle enemy panel: the stage being entered, the player's score
/// and rank, and the boost items that the boost start button spends.
/// </summary>
public class NineUnitVolcanoIslandInfo : MonoBehaviour
{
    public Text mt_StageName;
    public Text mt_MyPoint;
    public Text mt_MyRank;
    public Text mt_BoostItem;

    public void SettingInfo()
    {
        mt_StageName.text = Translation.GetStr(EpicTales.s_Instance.stageInfo.stageNameID);

        VolcanoIslandMenu menu = UIManager.s_Instance.m_VolcanoIslandMenu;
        if (menu == null || menu.rankInfo == null)
        {
            mt_MyPoint.text = "0";
            mt_MyRank.text = Translation.GetStr(2022);
            mt_BoostItem.text = "0";
            return;
        }

        mt_MyPoint.text = menu.rankInfo.rankScore.ToString("n0");
        mt_MyRank.text = menu.rankInfo.rankVal > 0 ? string.Format(Translation.GetStr(4186), menu.rankInfo.rankVal) : Translation.GetStr(2022);
        mt_BoostItem.text = menu.rankInfo.boostItemCnt.ToString();
    }
}
