/*
 * Labels the arena screen with the player's name and the current stage's name as the opponent.
 */
using UnityEngine;
using UnityEngine.UI;

public class NineUnitArenaObj : MonoBehaviour {
    public Text arenaUserTitle;
    public Text arenaEnemyTitle;

    public void SettingInfo()
    {
        arenaUserTitle.text = EpicTales.s_Instance.m_playerName;
        arenaEnemyTitle.text = EpicTales.s_Instance.stageInfo.stageName;
    }
}
