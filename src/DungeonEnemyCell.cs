/*
 * Shows one enemy icon in the dungeon tab and, when pressed, fills the stage-monster tooltip from
 * the same hero table entry.
 */
using UnityEngine;
using UnityEngine.UI;

public class DungeonEnemyCell : ToolTipButton {
    public Image iconImage;
    public Image frameImage;
    int showVnum;

    /// <summary>
    /// vNum must be a heroElementDic key; NineUnitDungeonTabManager checks this before calling.
    /// </summary>
    public void SettingTabImage(int vNum) {
        showVnum = vNum;

        frameImage.gameObject.SetActive(true);
        iconImage.gameObject.SetActive(true);

        iconImage.sprite = EpicTales.s_Instance.getHeroIcon(EpicTales.s_Instance.m_protoDataMgr.heroElementDic[vNum].heroIcon);
    }

    protected override void PrefareDownEvent() {
        // showVnum stays 0 until SettingTabImage runs, so no tooltip is shown unless 0 is a table
        // key.
        if (EpicTales.s_Instance.m_protoDataMgr.heroElementDic.ContainsKey(showVnum)) {
            isShowActive = true;
            HeroElement tempTable = EpicTales.s_Instance.m_protoDataMgr.heroElementDic[showVnum];
            ToolTipWindowMgr.getToolTip.StageMonsterInfo(tempTable);
        }
        else {
            isShowActive = false;
        }
    }
}
