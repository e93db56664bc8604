/*
 * Pauses the battle and opens the skip panel during tutorial stages, and resumes the battle when
 * the panel is hidden.
 */
using UnityEngine;

public class OpeningSkipBtn : MonoBehaviour {
    // Use this for initialization
    void Start () {

    }

    // Update is called once per frame
    void Update () {

    }

    public void OnClick()
    {
        // Only tutorial stages can skip; with no EpicTales instance the check is passed rather
        // than blocked.
        if (EpicTales.s_Instance != null && EpicTales.s_Instance.stageInfo.stageType != eStageType.tutorial) {
            return;
        }

        if (BattleMgr.s_Instance.IsFinish())
        {
            return;
        }

        if (MaxFinalSkillMgr.s_Instance != null && MaxFinalSkillMgr.s_Instance.gameObject.activeSelf)
        {
            return;
        }

        // A time scale of 0 means the game is already paused, so a second press does nothing.
        if (Time.timeScale == 0.0f) {
            return;
        }

        Time.timeScale = 0.0f;
        BattleMgr.s_Instance.skipPanel.SetActive(true);
    }

    public void HideClick()
    {
        if (BattleMgr.s_Instance.bLockBtn) {
            BattleMgr.s_Instance.beforeSpeedBattle();
            Time.timeScale = Time.timeScale * 1.5f;
        } else {
            BattleMgr.s_Instance.beforeSpeedBattle();
        }

        BattleMgr.s_Instance.skipPanel.SetActive(false);
    }
}
