/*
 * Opens the battle log popup owned by BattleMgr's reward UI and has it fill itself.
 */
using UnityEngine;

public class BattleLogBtn : MonoBehaviour {
    void Start()
    {

    }
    void Update()
    {

    }
    public void ShowBattleLog()
    {
        BattleMgr.s_Instance.rewardUIMgr.battleLog.gameObject.SetActive(true);
        BattleMgr.s_Instance.rewardUIMgr.battleLog.SettingPopup();  
    }
}
