/*
 * Pause button that freezes time and opens the pause panel, hidden or inert in stages where
 * pausing is not allowed.
 */
using UnityEngine;

public class PauseBtn : MonoBehaviour {
    void Awake() {
        if (EpicTales.s_Instance != null) {
            if (EpicTales.s_Instance.stageInfo.stageType == eStageType.Adventure) {
                // Hidden during adventure tutorials 1 and 5, and in the Arena outside the editor.
                if (EpicTales.IsTutorial(1) || EpicTales.IsTutorial(5)) {
                    gameObject.SetActive(false);
                }
            } else if (EpicTales.s_Instance.stageInfo.stageType == eStageType.Arena) {
                if (!Application.isEditor) {
                    gameObject.SetActive(false);
                }
            }
        }
    }

    // Use this for initialization
    void Start () {

    }
	
	// Update is called once per frame
	void Update () {
	
	}

    public void OnClick()
    {
        // Repeats the Awake checks in case the button is reached while they hold, and also blocks
        // tutorial stages, which Awake leaves visible.
        if (EpicTales.s_Instance != null) {
            if (EpicTales.s_Instance.stageInfo.stageType == eStageType.Adventure) {
                if (EpicTales.IsTutorial(1) || EpicTales.IsTutorial(5)) {
                    return;
                }
            } else if (EpicTales.s_Instance.stageInfo.stageType == eStageType.Arena) {
                if (!Application.isEditor) {
                    return;
                }
            } else if (EpicTales.s_Instance.stageInfo.stageType == eStageType.tutorial) {
                return;
            }
        }

        if (BattleMgr.s_Instance.IsFinish())
        {
            return;
        }

        // Refuses to pause while the simple final, max final or touch gauge object is active.
        if (BattleMgr.s_Instance.simpleFinalMgr.gameObject.activeSelf) {
            return;
        }

        if (MaxFinalSkillMgr.s_Instance != null && MaxFinalSkillMgr.s_Instance.gameObject.activeSelf) {
            return;
        }

        if (TouchGageMgr.s_Instance != null && TouchGageMgr.s_Instance.gameObject.activeSelf) {
            return;
        }

        Time.timeScale = 0.0f;
        BattleMgr.s_Instance.pausePanel.SetActive(true);
    }

    public void HideClick()
    {
        // The 1.5 multiplier is applied after beforeSpeedBattle, so it scales whatever time scale
        // that call leaves: 1.0 becomes 1.5.
        if (BattleMgr.s_Instance.bLockBtn) {
            BattleMgr.s_Instance.beforeSpeedBattle();
            Time.timeScale = Time.timeScale * 1.5f;
        } else {
            BattleMgr.s_Instance.beforeSpeedBattle();
        }

        BattleMgr.s_Instance.pausePanel.SetActive(false);
    }
}
