/*
 * Displays one row of the battle statistics list: the hero icon, looked up by vNum in
 * heroElementDic, plus the damage, healing and kill counts.
 */
using UnityEngine;
using UnityEngine.UI;

public class RewardBattleLogCell : MonoBehaviour {

    public Image icon;
    public Image frame;

    public Text dmgText;
    public Text healText;
    public Text killText;

    RewardBattleLogCellInfo myInfo;

    public void OnVisible(RewardBattleLogCellInfo info)
    {
        myInfo = info;

        SettingCell();
    }

    private void SettingCell()
    {
        icon.sprite = EpicTales.s_Instance.getHeroIcon(EpicTales.s_Instance.m_protoDataMgr.heroElementDic[myInfo.vNum].heroIcon);
        dmgText.text = myInfo.dmg.ToString();
        healText.text = myInfo.heal.ToString();
        killText.text = myInfo.kill.ToString();
    }

}
