/*
 * Draws one stage of hero story table 4001, chosen by myInfo.idx: its name, battle power, nine
 * enemy slots and the reward and battle buttons. When m_ArenaStoryPartner holds a partner whose Id
 * equals the stage's GroupNo, the name, power and enemies come from that partner; otherwise they
 * come from the stage table. Button sprites are read from the menu's second step view. Pressing
 * battle stores the stage in stageInfo and opens the unit select popup. Pressing reward sends a
 * request, marks the reward taken, stores the new page and sub page, and rebuilds the whole menu
 * through HeroStoryMenu.SettingMenu.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using Locus.NetMessage;

public class HeroStoryStageCell : MonoBehaviour
{
    public LocalizedText stageName;
    //초기화 보상받기
    public Image rewardBtnImage;
    public LocalizedText rewardText;
    public ButtonSound rewardBtn;

    public Image battleImage;
    public Image clearFlagImage;
    public Image battleBtnImage;
    public ButtonSound battleBtn;

    public GameObject giveUpBtn;

    public LocalizedText battleText;
    public Image battleComplateImage;

    public AutoMakeSpriteNumber spriteNum;

    /// <summary>
    /// Filled by SetEnemyCellList; the partner path uses slots 0 to 8, so the array needs at least
    /// nine cells.
    /// </summary>
    public HeroStoryShowEnemyCell[] showEnemyCellList;                                     //스테이지에 보여줄 적군 셀정보

    /// <summary>
    /// Set by SettingCell; every other method reads its idx, so SettingCell must run first.
    /// </summary>
    private HeroStoryStageCellInfo myInfo;

    /// <summary>
    /// Stores the info before the setters run, because each of them looks up the stage by
    /// myInfo.idx.
    /// </summary>
    public void SettingCell(HeroStoryStageCellInfo info)
    {
        this.myInfo = info;
        this.SetStageName();
        this.SetBattlePower();
        this.SetEnemyCellList();
        this.SetRewardState();
    }

    /// <summary>
    /// 초기화
    /// </summary>
    private void SetRewardState()
    {
        //초기화 상태
        if (EpicTales.s_Instance.m_protoDataMgr.heroStoryElementDic[4001].stageElement[myInfo.idx].ClearCount <= 0)
        {
            // Stage not cleared: the reward button is shown but disabled, and the give-up button
            // is available. The battle button is shown only for the first stage or when the
            // previous stage is cleared.
            battleComplateImage.gameObject.SetActive(false);
            rewardBtnImage.gameObject.SetActive(true);
            giveUpBtn.SetActive(true);
            rewardBtnImage.sprite = UIManager.s_Instance.m_HeroStoryMenu.secondStep.rewardDisableSprite;
            rewardText.text = Translation.GetStr(10167);
            rewardBtn.enabled = false;

            // For a later stage, the previous index is checked; for idx 3 that is stage index 2's
            // ClearCount.
            if (myInfo.idx != 0)
            {
                //이전 스테이지를 다 깬 상태
                if (EpicTales.s_Instance.m_protoDataMgr.heroStoryElementDic[4001].stageElement[myInfo.idx - 1].ClearCount > 0)
                {
                    battleBtnImage.gameObject.SetActive(true);
                    battleBtnImage.sprite = UIManager.s_Instance.m_HeroStoryMenu.secondStep.battleEnableBtnSprite;

                    battleImage.gameObject.SetActive(true);
                    clearFlagImage.gameObject.SetActive(false);
                    battleText.text = Translation.GetStr(10117);
                    battleBtn.enabled = true;
                }
                //이전 스테이지를 안 깬 상태
                else
                {
                    // Previous stage not cleared, so this stage cannot be fought yet and its
                    // battle button is hidden.
                    battleBtnImage.gameObject.SetActive(false);
                }
            }
            //첫 스테이지일 경우
            else
            {
                battleBtnImage.gameObject.SetActive(true);
                battleBtnImage.sprite = UIManager.s_Instance.m_HeroStoryMenu.secondStep.battleEnableBtnSprite;

                battleImage.gameObject.SetActive(true);
                clearFlagImage.gameObject.SetActive(false);
                battleText.text = Translation.GetStr(10117);
                battleBtn.enabled = true;
            }
        }
        else
        {
            // NeedGetReward is set after a successful reward claim, so cleared plus NeedGetReward
            // shows only the completed image.
            if (EpicTales.s_Instance.m_protoDataMgr.heroStoryElementDic[4001].stageElement[myInfo.idx].NeedGetReward)
            {
                battleComplateImage.gameObject.SetActive(true);
                rewardBtnImage.gameObject.SetActive(false);
                battleBtnImage.gameObject.SetActive(false);
                giveUpBtn.SetActive(false);
            }
            else
            {
                // Cleared but reward not yet claimed: the reward button is enabled and the battle
                // button is disabled, with the clear flag shown.
                rewardBtnImage.gameObject.SetActive(true);
                battleBtnImage.gameObject.SetActive(true);
                this.battleComplateImage.gameObject.SetActive(false);
                rewardBtnImage.sprite = UIManager.s_Instance.m_HeroStoryMenu.secondStep.rewardEnableSprite;
                rewardText.text = Translation.GetStr(10166);
                rewardBtn.enabled = true;
                battleBtnImage.sprite = UIManager.s_Instance.m_HeroStoryMenu.secondStep.battleDisableBtnSprite;
                battleImage.gameObject.SetActive(false);
                clearFlagImage.gameObject.SetActive(true);
                battleText.text = Translation.GetStr(10097);
                battleBtn.enabled = false;
            }
        }
    }

    /// <summary>
    /// 적군 정보 세팅
    /// </summary>
    private void SetEnemyCellList()
    {
        // Finds the first partner whose Id equals the stage's GroupNo, leaving idx at -1 when
        // there is none; the same search appears in SetStageName, SetBattlePower, ClickBattleBtn
        // and GetHeroStoryBattlePower.
        StageElement element = EpicTales.s_Instance.m_protoDataMgr.heroStoryElementDic[4001].stageElement[myInfo.idx];
        int idx = -1;
        for (int i = 0; i < EpicTales.s_Instance.m_ArenaStoryPartner.Count; i++)
        {
            if (EpicTales.s_Instance.m_ArenaStoryPartner[i].Id == element.GroupNo)
            {
                idx = i;
                break;
            }
        }

        if (idx > -1)
        {
            List<ArenaSystem.ArenaStoryHeroDTO> heroList = EpicTales.s_Instance.m_ArenaStoryPartner[idx].heroList;
            // Each of the nine slots takes the first partner hero whose LocNo equals the slot
            // number, so a hero with LocNo 4 fills slot 4; slots with no match are cleared.
            for (int i = 0; i < 9; i++)
            {
                bool isUse = false;
                for (int j = 0; j < heroList.Count; j++)
                {
                    if (heroList[j].LocNo == i)
                    {
                        showEnemyCellList[i].gameObject.SetActive(true);
                        HeroPanelInfo info = new HeroPanelInfo();
                        info.charVNum = heroList[j].HeroId;
                        info.grade = heroList[j].HeroGrade;
                        info.level = heroList[j].HeroLevel;
                        info.arenaHero = heroList[j];
                        showEnemyCellList[i].SettingCell(info);
                        isUse = true;
                        break;
                    }
                }
                if (!isUse)
                {
                    showEnemyCellList[i].SetEmptyCell();
                }
            }
        }
        else
        {
            // Without a partner, enemies come from the last round of the stage; an enemy id of 0
            // leaves that slot empty, and upgrade is set to the grade value.
            List<int> enemyList = element.roundElement[element.roundElement.Count - 1].EnemyIDList;
            List<int> levelList = element.roundElement[element.roundElement.Count - 1].EnemyLevelList;
            List<int> gradeList = element.roundElement[element.roundElement.Count - 1].EnemyGradeList;

            for (int i = 0; i < enemyList.Count; i++)
            {
                if (enemyList[i] == 0)
                {
                    showEnemyCellList[i].SetEmptyCell();
                }
                else
                {
                    showEnemyCellList[i].gameObject.SetActive(true);
                    HeroPanelInfo info = new HeroPanelInfo();
                    info.charVNum = enemyList[i];
                    info.level = levelList[i];
                    info.grade = gradeList[i];
                    info.upgrade = gradeList[i];
                    showEnemyCellList[i].SettingCell(info);
                }
            }
        }

    }

    /// <summary>
    /// 스테이지 정보 세팅
    /// </summary>
    private void SetStageName()
    {
        StageElement element = EpicTales.s_Instance.m_protoDataMgr.heroStoryElementDic[4001].stageElement[myInfo.idx];
        int idx = -1;
        for (int i = 0; i < EpicTales.s_Instance.m_ArenaStoryPartner.Count; i++)
        {
            if (EpicTales.s_Instance.m_ArenaStoryPartner[i].Id == element.GroupNo)
            {
                idx = i;
                break;
            }
        }
        if (idx > -1)
        {
            // The stage number is idx + 1 and the partner's name is appended in parentheses; idx 2
            // shows as number 3.
            stageName.text = string.Format("{0}{1} ({2})", Translation.GetStr(10214), myInfo.idx + 1, EpicTales.s_Instance.m_ArenaStoryPartner[idx].PlayerName);
        }
        else
        {
            stageName.text = string.Format("{0}{1}", Translation.GetStr(10214), myInfo.idx + 1);
        }
    }

    /// <summary>
    /// 셀에서 보여줄 스테이지 전투력 세팅해주는 함수
    /// </summary>
    private void SetBattlePower()
    {
        StageElement element = EpicTales.s_Instance.m_protoDataMgr.heroStoryElementDic[4001].stageElement[myInfo.idx];
        int idx = -1;
        for (int i = 0; i < EpicTales.s_Instance.m_ArenaStoryPartner.Count; i++)
        {
            if (EpicTales.s_Instance.m_ArenaStoryPartner[i].Id == element.GroupNo)
            {
                idx = i;
                break;
            }
        }

        if (idx > -1)
        {
            // A partner's stored battle power is used as is; otherwise it is computed from the
            // table by GetHeroStoryBattlePower.
            this.spriteNum.SetSpriteNumber(EpicTales.s_Instance.m_ArenaStoryPartner[idx].BattlePower);
        }
        else
        {
            this.spriteNum.SetSpriteNumber(this.GetHeroStoryBattlePower());
        }
    }

    public void ClickBattleBtn()
    {
        // From the second stage onward, the previous stage's reward must be claimed before battle;
        // otherwise notice 4128 is shown and nothing else happens.
        if(myInfo.idx != 0)
        {
            if(!EpicTales.s_Instance.m_protoDataMgr.heroStoryElementDic[4001].stageElement[myInfo.idx-1].NeedGetReward)
            {
                UIManager.s_Instance.ShowPopup(POPUPNAME_E.NoticePopup);
                UIManager.s_Instance.m_NoticePopup.Setting(Translation.GetStr(4128));
                return;
            }
        }
        int idx = -1;
        for(int i=0; i<EpicTales.s_Instance.m_ArenaStoryPartner.Count; i++)
        {
            if(EpicTales.s_Instance.m_ArenaStoryPartner[i].Id == EpicTales.s_Instance.m_protoDataMgr.heroStoryElementDic[4001].stageElement[myInfo.idx].GroupNo)
            {
                idx = i;
                break;
            }
        }
        // A matching partner is passed to SetStageInfo together with the table id 4001 and the
        // stage number; otherwise only the table id and stage number are passed.
        if (idx > -1)
            EpicTales.s_Instance.stageInfo.SetStageInfo(EpicTales.s_Instance.m_ArenaStoryPartner[idx], 4001, EpicTales.s_Instance.m_protoDataMgr.heroStoryElementDic[4001].stageElement[myInfo.idx].StageNum);
        else
            EpicTales.s_Instance.stageInfo.SetStageInfo(4001, EpicTales.s_Instance.m_protoDataMgr.heroStoryElementDic[4001].stageElement[myInfo.idx].StageNum);
        // The popup is opened after stageInfo is set, so SettingPopup sees the chosen stage.
        UIManager.s_Instance.ShowPopup(POPUPNAME_E.NineUnitSelectPopup);
        UIManager.s_Instance.m_NineUnitSelectPopup.SettingPopup();
    }

    /// <summary>
    /// 보상받기 버튼을 누르게 되면 서버에 아이템을 받는다고 날라감.
    /// </summary>
    public void ClickRewardBtn()
    {
        // Without a connection the click does nothing.
        if(NetworkMgr.IsConnected())
        {
            StartCoroutine(CoSendHeroStoryRewardItem());
        }
    }

    /// <summary>
    /// 서버에 보상아이템을 받는다고 보냄
    /// </summary>
    /// <returns></returns>
    IEnumerator CoSendHeroStoryRewardItem()
    {
        // The server takes a one-based stage number, so idx 0 is sent as 1; it returns the reward
        // items, the new page and the new sub page.
        Response<List<SvrRewardItem>,int,byte>	response	= NetworkMgr.GameServer.SendOPREncrypted<List<SvrRewardItem>,int,byte>("sendRewardHeroStoryOPR", myInfo.idx + 1);
        yield return response.WaitUntilDoneWithLoadingBar();
        
        if (response.IsSucceeded)
        {
            // Each returned item is added to the inventory before the popup shows the same list.
            for (int i = 0; i < response.Result1.Count; i++)
                EpicTales.s_Instance.AddRewardItemToInven(response.Result1[i]);

            // Marks the reward as taken on the local table, which SetRewardState, CheckArrow and
            // ClickBattleBtn read.
            EpicTales.s_Instance.m_protoDataMgr.heroStoryElementDic[4001].stageElement[myInfo.idx].NeedGetReward = true;
            EpicTales.s_Instance.m_InfoNotifyData.setNotify();
            EpicTales.s_Instance.m_iHeroStoryPage = response.Result2;
            EpicTales.s_Instance.m_iHeroStorySubPage = response.Result3;
            // Rebuilds the whole menu with the new sub page, which can switch to the other step
            // view.
            UIManager.s_Instance.m_HeroStoryMenu.SettingMenu();
            DBG.Log("sendHeroStoryReardItem Successe");
            // Stage index 11, shown as stage 12, opens the last reward popup; every other stage
            // uses the achievement reward popup.
            if (myInfo.idx == 11)
            {
                UIManager.s_Instance.ShowPopup(POPUPNAME_E.HeroStoryLastRewardPopup);
                UIManager.s_Instance.m_HeroStoryLastRewardPopup.SettingPopup(response.Result1);
            }
            else
            {
                UIManager.s_Instance.ShowPopup(POPUPNAME_E.AchievementRewardPopup);
                UIManager.s_Instance.m_AchievementRewardPopup.SettingPopup(response.Result1, false);
            }
        }
        else if (response.ReturnCode == 3)
        {
            // Return codes 3, 17 and 101 each show their own notice text; other failures go to
            // ProcessError and are logged.
            UIManager.s_Instance.ShowPopup(POPUPNAME_E.NoticePopup);
            UIManager.s_Instance.m_NoticePopup.Setting(Translation.GetStr(10168));
        }
        else if (response.ReturnCode == 17)
        {
            UIManager.s_Instance.ShowPopup(POPUPNAME_E.NoticePopup);
            UIManager.s_Instance.m_NoticePopup.Setting(Translation.GetStr(10169));
        }
        else if (response.ReturnCode == 101)
        {
            UIManager.s_Instance.ShowPopup(POPUPNAME_E.NoticePopup);
            UIManager.s_Instance.m_NoticePopup.Setting(Translation.GetStr(314));
        }
        else
        {
            NetworkMgr.Instance.ProcessError(response);
            DBG.Log(response.ReturnCode);
        }
    }

    /// <summary>
    /// 히어로스토리에서 적 스테이지 전투력 구하는 함수
    /// </summary>
    /// <returns></returns>
    public int GetHeroStoryBattlePower()
    {
        // Returns a matching partner's battle power. Otherwise it sums a weighted stat score and a
        // skill tier bonus over every enemy of the first round whose id is above 0.
        StageElement element = EpicTales.s_Instance.m_protoDataMgr.heroStoryElementDic[4001].stageElement[myInfo.idx];
        int idx = -1;
        for (int i = 0; i < EpicTales.s_Instance.m_ArenaStoryPartner.Count; i++)
        {
            if (EpicTales.s_Instance.m_ArenaStoryPartner[i].Id == element.GroupNo)
            {
                idx = i;
                break;
            }
        }
        if (idx > -1)
        {
            return EpicTales.s_Instance.m_ArenaStoryPartner[idx].BattlePower;
        }
        var result = 0f;

        for (int i = 0; i < element.roundElement[0].EnemyIDList.Count; i++)
        {
            if (element.roundElement[0].EnemyIDList[i] > 0)
            {
                ProtoAbility enemyAbility = new ProtoAbility();
                // The monster stat row is looked up by the enemy's level value, not by its id.
                StatData enemyStatData = EpicTales.s_Instance.m_protoDataMgr.monsterElementDic[element.roundElement[0].EnemyLevelList[i]].heroStoryData;
                enemyAbility.AttackDamage = enemyStatData.AttackDamage;
                enemyAbility.AbilityPower = enemyStatData.AbilityPower;
                enemyAbility.HitPoint = enemyStatData.HitPoint;
                enemyAbility.Armor = enemyStatData.Armor;
                enemyAbility.Resistance = enemyStatData.Resistance;
                enemyAbility.CriticalChance = enemyStatData.CriticalChance;
                enemyAbility.CriticalDamage = enemyStatData.CriticalDamage;
                enemyAbility.ArmorPenetration = enemyStatData.ArmorPenetration;
                enemyAbility.ResistReduction = enemyStatData.ResistReduction;
                enemyAbility.Dodge = enemyStatData.Dodge;
                enemyAbility.HPRecovery = enemyStatData.HPRecovery;
                enemyAbility.MPRecovery = enemyStatData.MPRecovery;
                enemyAbility.HPSteal = enemyStatData.HPSteal;
                enemyAbility.HPGrow = enemyStatData.HPGrow;
                enemyAbility.Hit = enemyStatData.Hit;


                // Each stat is multiplied by a fixed weight and added; HitPoint 1000 adds 80 and
                // AttackDamage 100 adds 90.
                result += enemyAbility.HitPoint * 0.08f;
                result += enemyAbility.AttackDamage * 0.9f;
                result += enemyAbility.AbilityPower * 0.7f;
                result += enemyAbility.Armor * 0.8f;
                result += enemyAbility.Resistance * 0.6f;
                result += enemyAbility.CriticalChance * 0.4f;
                result += enemyAbility.CriticalDamage * 0.2f;
                result += enemyAbility.ArmorPenetration * 0.4f;
                result += enemyAbility.ResistReduction * 0.35f;
                result += enemyAbility.Dodge * 0.3f;
                result += enemyAbility.Hit * 0.3f;

                // The enemy level is scaled by stage index and rounded up: indices 0 and 1 use
                // 0.1, 2 and 3 use 0.2, then 0.3 up to 0.9 for indices 4 to 10, and index 11 or
                // above is not scaled. For level 45 at index 4, ceil(13.5) gives 14.
                int tierPowerPer = 0;
                int level = element.roundElement[0].EnemyLevelList[i];
                if(this.myInfo.idx == 0 || this.myInfo.idx == 1)
                {
                    level = Mathf.CeilToInt(level * 0.1f);
                }
                else if(this.myInfo.idx == 2 || this.myInfo.idx == 3)
                {
                    level = Mathf.CeilToInt(level * 0.2f);
                }
                else if(this.myInfo.idx == 4)
                {
                    level = Mathf.CeilToInt(level * 0.3f);
                }
                else if(this.myInfo.idx == 5)
                {
                    level = Mathf.CeilToInt(level * 0.4f);
                }
                else if(this.myInfo.idx == 6)
                {
                    level = Mathf.CeilToInt(level * 0.5f);
                }
                else if(this.myInfo.idx == 7)
                {
                    level = Mathf.CeilToInt(level * 0.6f);
                }
                else if(this.myInfo.idx == 8)
                {
                    level = Mathf.CeilToInt(level * 0.7f);
                }
                else if(this.myInfo.idx == 9)
                {
                    level = Mathf.CeilToInt(level * 0.8f);
                }
                else if(this.myInfo.idx == 10)
                {
                    level = Mathf.CeilToInt(level * 0.9f);
                }
                // For each skill tier j below the enemy's grade, up to 5 tiers, the first required
                // level above the scaled level is found and the required level just before it,
                // times 3, is added. With requirements 1, 10, 20 and level 14, 10 * 3 = 30 is
                // added; if no requirement is higher, that tier adds nothing.
                for (int j = 0; j < 5; j++)
                {
                    if (element.roundElement[0].EnemyGradeList[i] > j)
                    {
                        for (int k = 0; k < EpicTales.s_Instance.m_protoDataMgr.skillLevelElementDic[j].skillReqLevel.Count; k++)
                        {
                            int req = EpicTales.s_Instance.m_protoDataMgr.skillLevelElementDic[j].skillReqLevel[k];
                            if (req > level)
                            {
                                tierPowerPer += EpicTales.s_Instance.m_protoDataMgr.skillLevelElementDic[j].skillReqLevel[k - 1] * 3;
                                break;
                            }
                        }
                    }
                }
                result += tierPowerPer;
            }
        }
        // The float total is truncated toward zero when cast to int.
        return (int)result;
    }
}
