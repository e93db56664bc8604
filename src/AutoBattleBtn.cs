/*
 * Drives the auto-battle toggle. It mirrors BattleMgr.m_bAutoBattle in a static flag, swaps the
 * button sprite and glow object to match, and saves the choice under the "AutoBattle" preference
 * on each accepted click. Arena stages force auto on, and adventure stages with iBattleType 2 or
 * more force it off, every frame. Clicks in those stages only show a message through
 * BattleHelpInfo. Elsewhere, Update resyncs the visuals whenever the static flag and the glow
 * state disagree.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

public class AutoBattleBtn : MonoBehaviour
{
    public Image autoBtn = null;
    public Sprite autoOnImg = null;
    public Sprite autoOffImg = null;
    public GameObject lightImg = null;

    public BattleHelpInfo descObj = null;
    public Text descText = null;

    /// <summary>
    /// Static, so the value outlives this component; Start reloads it from BattleMgr so the button
    /// starts in step with the current battle.
    /// </summary>
    static bool bAutoBattle = false;

    // Use this for initialization
    void Start ()
    {
        // Only hides the object; the rest of Start still runs and sets the sprite and glow.
        if( EpicTales.s_Instance.stageInfo.stageType == eStageType.tutorial )
        {
            gameObject.SetActive(false);                                    // 튜토리얼일 경우 숨김.
        } 

        if( BattleMgr.s_Instance.m_bAutoBattle )
        {
            bAutoBattle = BattleMgr.s_Instance.m_bAutoBattle;
            autoBtn.sprite = autoOnImg;
            lightImg.SetActive(true);
        }
        else
        {
            bAutoBattle = BattleMgr.s_Instance.m_bAutoBattle;
            autoBtn.sprite = autoOffImg;
            lightImg.SetActive(false);
        }
    }

    void Update()
    {
        // The forced states are written only when BattleMgr disagrees, so the sprite and glow
        // change once rather than every frame.
        if(EpicTales.s_Instance.stageInfo.stageType == eStageType.Arena && !BattleMgr.s_Instance.m_bAutoBattle)
        {
            BattleMgr.s_Instance.m_bAutoBattle = true;
            autoBtn.sprite = autoOnImg;
            lightImg.SetActive(true);
        }
        else if (EpicTales.s_Instance.stageInfo.stageType == eStageType.Adventure && EpicTales.s_Instance.stageInfo.iBattleType >= 2 && BattleMgr.s_Instance.m_bAutoBattle )
        {
            BattleMgr.s_Instance.m_bAutoBattle = false;
            autoBtn.sprite = autoOffImg;
            lightImg.SetActive(false);
        }

        // Forced modes stop here, so the static flag never overrides the locked visuals.
        if(EpicTales.s_Instance.stageInfo.stageType == eStageType.Arena ||
            (EpicTales.s_Instance.stageInfo.stageType == eStageType.Adventure && EpicTales.s_Instance.stageInfo.iBattleType >= 2))
        {
            return;
        }

        // Catches changes made to the static flag without touching the visuals; for example, a
        // false flag with the glow still on switches the button to its off look.
        if (!bAutoBattle && lightImg.activeSelf)
        {
            autoBtn.sprite = autoOffImg;
            lightImg.SetActive(false);
        }
        else if (bAutoBattle && !lightImg.activeSelf)
        {
            bAutoBattle = true;
            BattleMgr.s_Instance.m_bAutoBattle = bAutoBattle;
            autoBtn.sprite = autoOnImg;
            lightImg.SetActive(true);
        }
    }

    public void OnClick()
    {
        if (EpicTales.s_Instance.stageInfo.stageType == eStageType.Arena)
        {
            ShowDesc2();
            return;
        }
        else if (EpicTales.s_Instance.stageInfo.stageType == eStageType.Adventure && EpicTales.s_Instance.stageInfo.iBattleType >= 2)
        {
            ShowDesc2(false);
            return;
        }

        // After the battle finishes, clicks neither toggle nor save.
        if (BattleMgr.s_Instance.IsFinish())
            return;

        if(bAutoBattle)
        {
            bAutoBattle = false;
            BattleMgr.s_Instance.m_bAutoBattle = bAutoBattle;
            autoBtn.sprite = autoOffImg;
            lightImg.SetActive(false);

            ShowDesc(false);
        }
        else
        {
            bAutoBattle = true;
            BattleMgr.s_Instance.m_bAutoBattle = bAutoBattle;
            autoBtn.sprite = autoOnImg;
            lightImg.SetActive(true);

            ShowDesc(true);

            // If the round is already cleared when auto is switched on, the game end is started at
            // once.
            if (BattleMgr.s_Instance != null)
            {
                if (BattleMgr.s_Instance.IsRoundClear())
                {
                    BattleMgr.s_Instance.StartGameEnd();
                }
            }
        }
        {
            // 레벨다운에 대한 이슈로 자동전투设置 데이터가 다시 초기화됨으로 이 데이터가 자동 저장でも 됨(퀘스트에서는 거의 자동으로 저장되었기 때문에 이슈에 없었음)
            PlayerPrefsMgr.SaveValue("AutoBattle", Convert.ToInt32(bAutoBattle));
        }
    }

    void ShowDesc(bool bOn)
    {
        if (descObj == null)
            return;

        if (bOn)
        {
            descText.text = Translation.GetStr(6103);
        }
        else
        {
            descText.text = Translation.GetStr(6104);
        }

        descObj.ShowHelpInfo();
    }

    /// <summary>
    /// bAuto true shows the arena message (string 6105); false shows the adventure message (string
    /// 4299).
    /// </summary>
    void ShowDesc2(bool bAuto = true)
    {
        if (descObj == null)
            return;

        if(bAuto)
        {
            descText.text = Translation.GetStr(6105);
        }
        else
        {
            descText.text = Translation.GetStr(4299);       // 첫 승리 보상을 획득 후 설정이 가능합니다.
        }


        descObj.ShowHelpInfo();
    }
}
