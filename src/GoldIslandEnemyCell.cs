/*
 * Sets an enemy icon from the hero table; vNum must be a key there.
 */
using UnityEngine;
using UnityEngine.UI;

public class GoldIslandEnemyCell : MonoBehaviour {
    public Image charIcon;

    public void SettingCell(int vNum)
    {
        charIcon.sprite = EpicTales.s_Instance.getHeroIcon(EpicTales.s_Instance.m_protoDataMgr.heroElementDic[vNum].heroIcon);
    }

}
