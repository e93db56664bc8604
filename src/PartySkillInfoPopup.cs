/*
 * Always shows the player's party-skill panel, and shows the enemy panel only for arena and
 * hero-story stages, hiding it otherwise. Each panel is a PartySkillInfoInPopup whose flag tells
 * it which party to list.
 */
using UnityEngine;
using UnityEngine.UI;

public class PartySkillInfoPopup : MonoBehaviour {

    public PartySkillInfoInPopup myInfoPopup;
    public PartySkillInfoInPopup enemyInfoPopup;

    public void SettingPopup() {
        //내 정보를 표시한다
        myInfoPopup.gameObject.SetActive (true);
        myInfoPopup.SettingPopup (true);

        //적군은 아레나/일대기 만 보여준다
        if (EpicTales.s_Instance.stageInfo.stageType == eStageType.Arena || EpicTales.s_Instance.stageInfo.stageType == eStageType.HeroStory) {
            enemyInfoPopup.gameObject.SetActive(true);
            enemyInfoPopup.SettingPopup(false);
        } else {
            enemyInfoPopup.HidePopup();
        }
    }

    public void HidePopup() {
        gameObject.SetActive (false);
    }


}
