/*
 * Fills a reusable scroller with party-skill descriptions for either the player's battle party or
 * the opposing party. For each hero it builds a PartySkillinfo with the hero's id, level and one
 * level per skill slot. It asks UIManager.GetCharPartySkillInfo for description strings and adds
 * one cell per string, tagged with the hero id. The opposing side depends on stage type: arena
 * uses the clicked partner's heroes, and hero story uses a matching story partner group or else
 * the last round's enemies with scaled skill levels. The scroller is cleared first and focused on
 * index 0 at the end.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

public class PartySkillInfoInPopup : MonoBehaviour {

    public ReuseableScroller scroller;
    /// <summary>
    /// Set by SettingPopup: true lists the player's battle party, false lists the opposing party.
    /// </summary>
    private bool bUserFlag;

    public void SettingPopup(bool bUser) {
        bUserFlag = bUser;
        SettingScroller();
    }

    public void HidePopup() {
        gameObject.SetActive(false);
    }

    private void SettingScroller() {
        // Clearing first makes each SettingPopup call replace the cells instead of appending to
        // them.
        scroller.Clear();

        if (EpicTales.s_Instance != null) {
            //전투파티정보인 경우
            if (bUserFlag) {
                // m_heroVnum holds hero ids by party slot, and slots holding 0 are skipped.
                for (int i = 0; i < EpicTales.s_Instance.m_heroVnum.Length; i++) {
                    int vnum = EpicTales.s_Instance.m_heroVnum [i];
                    if (vnum != 0) {
                        //파티 스킬 정보를 가져와 보여준다
                        PartySkillinfo info = new PartySkillinfo ();
                        info.vNum = vnum;
                        // Each non-zero id is looked up in baseObjDic for its hero level and the
                        // level of every skill slot, in slot order.
                        info.heroLevel = EpicTales.s_Instance.baseObjDic [vnum].m_iHeroLevel;
                        for(int j = 0 ; j < EpicTales.s_Instance.baseObjDic [vnum].skillSlot.Length ; ++j)
                        {
                            info.skillLevelList.Add (EpicTales.s_Instance.baseObjDic [vnum].skillSlot [j].m_iLevel);
                        }
                        List<string> partyInfoDescList = UIManager.s_Instance.GetCharPartySkillInfo (info);
                        // A null or empty description list adds no cells for that hero; otherwise
                        // each string becomes its own cell, so one hero can fill several rows.
                        if (partyInfoDescList != null && partyInfoDescList.Count > 0) {
                            for (int j = 0; j < partyInfoDescList.Count; j++) {
                                PartySkillInfoCellInfo addInfo = new PartySkillInfoCellInfo ();
                                addInfo.vNum = vnum;
                                addInfo.partySkillInfo = partyInfoDescList [j];
                                scroller.Add (addInfo);
                            }
                        }
                    }
                }
            } 
            //상대방 파티인 경우
            else {
                // Stage types other than arena and hero story match no case, so no enemy cells are
                // added.
                switch (EpicTales.s_Instance.stageInfo.stageType) {
                //아레나
                case eStageType.Arena:
                    // The partner is chosen by the arena menu's clickPartnerIdx, so that index
                    // must already point at the opponent being viewed.
                    List<ArenaSystem.ArenaHero> heroList = EpicTales.s_Instance.m_ArenaPartner [UIManager.s_Instance.m_ArenaMenu.clickPartnerIdx].heroList;
                    for (int i = 0; i < heroList.Count; i++) {
                        if(heroList[i].HeroId != 0) {
                            PartySkillinfo info = new PartySkillinfo ();
                            info.vNum = heroList[i].HeroId;
                            info.heroLevel = heroList[i].HeroLevel;
                            for(int j = 0 ; j < heroList[i].HeroSkill.Count ; ++j)
                            {
                                // Arena skill levels are cast to int to fit skillLevelList.
                                info.skillLevelList.Add ((int)heroList [i].HeroSkill [j]);
                            }
                            List<string> partyInfoDescList = UIManager.s_Instance.GetCharPartySkillInfo (info);
                            if (partyInfoDescList != null && partyInfoDescList.Count > 0) {
                                for (int j = 0; j < partyInfoDescList.Count; j++) {
                                    PartySkillInfoCellInfo addInfo = new PartySkillInfoCellInfo ();
                                    addInfo.vNum = info.vNum;
                                    addInfo.partySkillInfo = partyInfoDescList [j];
                                    scroller.Add (addInfo);
                                }
                            }
                        }
                    }
                    break;
                //일대기의 경우
                case eStageType.HeroStory:
                    // The current stage element is found by map index and stage index; its GroupNo
                    // selects the story partner group, and its first round supplies the enemy base
                    // levels used further down.
                    StageElement stageElement = EpicTales.s_Instance.m_protoDataMgr.heroStoryElementDic [EpicTales.s_Instance.stageInfo.iMapIdx].GetStageElement (EpicTales.s_Instance.stageInfo.iStageIdx);
                    int groupIdx = -1;
                    // Linear search for the first story partner whose Id equals GroupNo; groupIdx
                    // stays -1 when none matches.
                    for(int i = 0 ; i < EpicTales.s_Instance.m_ArenaStoryPartner.Count ;++i)
                    {
                        if(EpicTales.s_Instance.m_ArenaStoryPartner[i].Id == stageElement.GroupNo)
                        {
                            groupIdx = i;
                            break;
                        }
                    }
                    //아레나 정보를 사용합니다.
                    if(groupIdx > -1) {
                        List<ArenaSystem.ArenaStoryHeroDTO> storyHeroList = EpicTales.s_Instance.m_ArenaStoryPartner[groupIdx].heroList;
                        for (int i = 0; i < storyHeroList.Count; i++) {
                            if(storyHeroList[i].HeroId != 0) {
                                PartySkillinfo info = new PartySkillinfo ();
                                info.vNum = storyHeroList[i].HeroId;
                                info.heroLevel = storyHeroList[i].HeroLevel;
                                for(int j = 0 ; j < storyHeroList[i].HeroSkill.Count ; ++j)
                                {
                                    info.skillLevelList.Add ((int)storyHeroList [i].HeroSkill [j]);
                                }
                                List<string> partyInfoDescList = UIManager.s_Instance.GetCharPartySkillInfo (info);
                                if (partyInfoDescList != null && partyInfoDescList.Count > 0) {
                                    for (int j = 0; j < partyInfoDescList.Count; j++) {
                                        PartySkillInfoCellInfo addInfo = new PartySkillInfoCellInfo ();
                                        addInfo.vNum = info.vNum;
                                        addInfo.partySkillInfo = partyInfoDescList [j];
                                        scroller.Add (addInfo);
                                    }
                                }
                            }
                        }
                    }
                    //일반적 적군 웨이브 정보를 사용합니다.
                    else {
                        // The last entry of roundInfo supplies the enemy ids and levels, read in
                        // parallel by index i, so lvList must be at least as long as idList.
                        List<int> idList = EpicTales.s_Instance.stageInfo.roundInfo [EpicTales.s_Instance.stageInfo.roundInfo.Count - 1].enemyID;
                        List<int> gradeList = EpicTales.s_Instance.stageInfo.roundInfo [EpicTales.s_Instance.stageInfo.roundInfo.Count - 1].enemyGrade;
                        List<int> lvList = EpicTales.s_Instance.stageInfo.roundInfo [EpicTales.s_Instance.stageInfo.roundInfo.Count - 1].enemyLevel;
                        for (int i = 0; i < idList.Count; i++) {
                            if(idList[i] != 0) {
                                PartySkillinfo info = new PartySkillinfo ();
                                info.vNum = idList[i];
                                info.heroLevel = lvList[i];
                                // stagePart is iStageNum modulo 400101, e.g. 400104 gives 3 and
                                // 400101 gives 0; values 0 to 10 pick a scale factor, and any
                                // other value leaves the level unscaled.
                                int stagePart = EpicTales.s_Instance.stageInfo.iStageNum % 400101;
                                // The base skill level comes from the stage element's first round
                                // at the same enemy index i, not from lvList.
                                int skilllevel = stageElement.roundElement[0].EnemyLevelList[i];
                                // Parts 0 and 1 share 0.1 and parts 2 and 3 share 0.2, then parts
                                // 4 to 10 step up by 0.1 to 0.9, always rounded up: a base of 12
                                // at part 0 gives ceil(1.2)=2, and a base of 25 at part 10 gives
                                // ceil(22.5)=23.
                                if(stagePart == 0 || stagePart == 1) {
                                    skilllevel = UnityEngine.Mathf.CeilToInt(skilllevel * 0.1f);
                                }else if(stagePart == 2 || stagePart == 3) {
                                    skilllevel = UnityEngine.Mathf.CeilToInt(skilllevel * 0.2f);
                                }else if(stagePart == 4) {
                                    skilllevel = UnityEngine.Mathf.CeilToInt(skilllevel * 0.3f);
                                }else if(stagePart == 5) {
                                    skilllevel = UnityEngine.Mathf.CeilToInt(skilllevel * 0.4f);
                                }else if(stagePart == 6) {
                                    skilllevel = UnityEngine.Mathf.CeilToInt(skilllevel * 0.5f);
                                }else if(stagePart == 7) {
                                    skilllevel = UnityEngine.Mathf.CeilToInt(skilllevel * 0.6f);
                                }else if(stagePart == 8) {
                                    skilllevel = UnityEngine.Mathf.CeilToInt(skilllevel * 0.7f);
                                }else if(stagePart == 9) {
                                    skilllevel = UnityEngine.Mathf.CeilToInt(skilllevel * 0.8f);
                                }else if(stagePart == 10) {
                                    skilllevel = UnityEngine.Mathf.CeilToInt(skilllevel * 0.9f);
                                }
                                // Every skill slot of the enemy, counted from its baseObjDic
                                // entry, gets the same scaled level.
                                for(int j = 0 ; j < EpicTales.s_Instance.baseObjDic [info.vNum].skillSlot.Length ; ++j)
                                {
                                    info.skillLevelList.Add (skilllevel);
                                }
                                List<string> partyInfoDescList = UIManager.s_Instance.GetCharPartySkillInfo (info);
                                if (partyInfoDescList != null && partyInfoDescList.Count > 0) {
                                    for (int j = 0; j < partyInfoDescList.Count; j++) {
                                        PartySkillInfoCellInfo addInfo = new PartySkillInfoCellInfo ();
                                        addInfo.vNum = info.vNum;
                                        addInfo.partySkillInfo = partyInfoDescList [j];
                                        scroller.Add (addInfo);
                                    }
                                }
                            }
                        }
                    }
                    break;
                }

            }
        }

        // Focus returns to the first cell after every rebuild, even when no cells were added.
        scroller.FocusIndex (0);
    }


}
