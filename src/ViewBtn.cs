/*
 * A button component that asks BattleMgr to switch the battle view. Start hides it in tutorial,
 * hero story, arena, abyss, boss raid and event boss raid stages. OnClick ignores clicks in those
 * stages, after game over, or while the simpleFinalMgr, MaxFinalSkillMgr or TouchGageMgr object is
 * active.
 */
using UnityEngine;

public class ViewBtn : MonoBehaviour 
{
    void Start()
    {
        // With no EpicTales instance, no stage check is made and the button stays active.
        if (EpicTales.s_Instance != null)
        {
            if (EpicTales.s_Instance.stageInfo.stageType == eStageType.tutorial || EpicTales.s_Instance.stageInfo.stageType == eStageType.HeroStory || EpicTales.s_Instance.stageInfo.stageType == eStageType.Arena || EpicTales.s_Instance.stageInfo.stageType == eStageType.Abyss || EpicTales.s_Instance.stageInfo.stageType == eStageType.BossRaid || EpicTales.s_Instance.stageInfo.stageType == eStageType.EventBossRaid)
            {
                this.gameObject.SetActive(false);
            }
        }        
    }

    public void OnClick()
    {
        if (EpicTales.s_Instance != null)
        {
            // Repeats the stage list from Start, so these stages never reach ViewChange even if
            // OnClick is called.
            if (EpicTales.s_Instance.stageInfo.stageType == eStageType.tutorial || EpicTales.s_Instance.stageInfo.stageType == eStageType.HeroStory || EpicTales.s_Instance.stageInfo.stageType == eStageType.Arena || EpicTales.s_Instance.stageInfo.stageType == eStageType.Abyss || EpicTales.s_Instance.stageInfo.stageType == eStageType.BossRaid || EpicTales.s_Instance.stageInfo.stageType == eStageType.EventBossRaid)
            {
                return;
            }
        }
        if (BattleMgr.s_Instance.IsGameOver())
            return;

        if (BattleMgr.s_Instance.simpleFinalMgr.gameObject.activeSelf)
            return;

        if (MaxFinalSkillMgr.s_Instance != null && MaxFinalSkillMgr.s_Instance.gameObject.activeSelf)
            return;

        if (TouchGageMgr.s_Instance != null && TouchGageMgr.s_Instance.gameObject.activeSelf)
            return;

        // Reached only after every guard above has passed.
        BattleMgr.s_Instance.ViewChange();        
    }
}
