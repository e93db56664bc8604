/*
 * Runs the scripted tutorials: it decides which tutorial is pending, which button to highlight at
 * each step, and how a finished tutorial is reported. Finished tutorials are bits in the static
 * m_tutoClear mask; IsTutorial reads them and SetTutorial sets them. Stage-based step tutorials
 * instead keep one highest-cleared number per stage type. CoTutoEnd waits for the tutorial manager
 * to hide, picks a touch target from the first pending tutorial and from the guide index
 * m_tutoGuideIdx, then advances the shared static m_tutoStep. coEndTutorial sends a finish to the
 * server and, on success, marks the bit, picks the next guide index and queues the next dialogue,
 * which chains one tutorial into the next.
 */
using UnityEngine;
using System.Collections;
using Locus.NetMessage;
using System;
using System.Collections.Generic;

public partial class EpicTales : MonoBehaviour
{
    /// <summary>
    /// Coroutine that plays one step of the current tutorial. After the tutorial manager hides, it
    /// points the touch manager at a button chosen by the pending tutorial and m_tutoStep, then at
    /// a button chosen by m_tutoGuideIdx and m_tutoStep, and finally adds one to m_tutoStep. Both
    /// chains read the same step counter, so each pass moves both sequences forward together. A
    /// step with no matching branch sets no button but still counts, so passes beyond a sequence's
    /// last step do nothing visible while the counter keeps growing.
    /// </summary>
    public IEnumerator CoTutoEnd()
    {
        // Polls once per frame until the tutorial manager's GameObject is inactive, so no touch
        // target is set while that object is still shown. If it never deactivates, the coroutine
        // never goes on and m_tutoStep is not advanced.
        while(tutorialMgr.gameObject.activeSelf)
        {
            yield return null;
        }

        // The tutorial branches form one else-if chain, so only the first still-pending tutorial
        // in this order is served, even when several bits are unset; reordering the branches
        // changes which tutorial wins. IsTutorial is false while disconnected, so offline none of
        // these branches run and only the guide chain below can act.
        if (IsTutorial((int)TUTORIAL_IDX.TUTO_TRANNING))
        {
            // isResetMarathon picks between two sequences that differ only by the TRANNING target
            // at step 1. The normal path has 19 steps (0 to 18) and the reset path has 18 (0 to
            // 17), so every later target comes one step earlier there; for example HERO_INFO is
            // step 18 normally and step 17 after a reset.
            if (!s_Instance.isResetMarathon)
            {
                if (m_tutoStep == 0)
                {
                    // Both paths start on the team formation button at step 0.
                    tutorialTouchMgr.SetTouchBtn((int)TUTO_TOUCH_MGR.TUTO_TOUCHMGR_TEAMFORMATION);
                }
                else if (m_tutoStep == 1)
                {
                    tutorialTouchMgr.SetTouchBtn((int)TUTO_TOUCH_MGR.TUTO_TOUCHMGR_TRANNING);
                }
                else if (m_tutoStep == 2 || m_tutoStep == 3)
                {
                    // Steps 2 and 3 share the HERO target, so the hint stays on that button for
                    // two passes.
                    tutorialTouchMgr.SetTouchBtn((int)TUTO_TOUCH_MGR.TUTO_TOUCHMGR_HERO);
                }
                else if (m_tutoStep == 4)
                {
                    tutorialTouchMgr.SetTouchBtn((int)TUTO_TOUCH_MGR.TUTO_TOUCHMGR_HERO_FORMATION);
                }
                else if (m_tutoStep == 5)
                {
                    tutorialTouchMgr.SetTouchBtn((int)TUTO_TOUCH_MGR.TUTO_TOUCHMGR_HERO_FORMATION_HERO3);
                }
                else if (m_tutoStep == 6)
                {
                    tutorialTouchMgr.SetTouchBtn((int)TUTO_TOUCH_MGR.TUTO_TOUCHMGR_HERO_FORMATION_HERO4);
                }
                else if (m_tutoStep == 7)
                {
                    tutorialTouchMgr.SetTouchBtn((int)TUTO_TOUCH_MGR.TUTO_TOUCHMGR_CHANGE_HERO);
                }
                else if (m_tutoStep == 8)
                {
                    tutorialTouchMgr.SetTouchBtn((int)TUTO_TOUCH_MGR.TUTO_TOUCHMGR_CHANGE_HERO_LVUP);
                }
                else if (m_tutoStep == 9)
                {
                    tutorialTouchMgr.SetTouchBtn((int)TUTO_TOUCH_MGR.TUTO_TOUCHMGR_HERO_LVUP);
                }
                else if (m_tutoStep == 10)
                {
                    // Steps 10 to 14 walk through unsealing a hero and the equip screens; steps 15
                    // to 17 then open, confirm and close the sale popup.
                    tutorialTouchMgr.SetTouchBtn((int)TUTO_TOUCH_MGR.TUTO_TOUCHMGR_HERO_FORMATION_UNSEAL_HERO);
                }
                else if (m_tutoStep == 11)
                {
                    tutorialTouchMgr.SetTouchBtn((int)TUTO_TOUCH_MGR.TUTO_TOUCHMGR_HERO_EQUIP);
                }
                else if (m_tutoStep == 12)
                {
                    tutorialTouchMgr.SetTouchBtn((int)TUTO_TOUCH_MGR.TUTO_TOUCHMGR_HERO_EQUIP_SLOT);
                }
                else if (m_tutoStep == 13)
                {
                    // 장비 보유창
                    tutorialTouchMgr.SetTouchBtn((int)TUTO_TOUCH_MGR.TUTO_TOUCHMGR_HERO_EQUIP_EQUIPINFO);
                }
                else if (m_tutoStep == 14)
                {
                    tutorialTouchMgr.SetTouchBtn((int)TUTO_TOUCH_MGR.TUTO_TOUCHMGR_HERO_EQUIP_EQUIP);
                }
                else if (m_tutoStep == 15)
                {
                    tutorialTouchMgr.SetTouchBtn((int)TUTO_TOUCH_MGR.TUTO_TOUCHMGR_EQUIP_SALE_POPUP);
                }
                else if (m_tutoStep == 16)
                {
                    tutorialTouchMgr.SetTouchBtn((int)TUTO_TOUCH_MGR.TUTO_TOUCHMGR_EQUIP_SALE_OK);
                }
                else if (m_tutoStep == 17)
                {
                    tutorialTouchMgr.SetTouchBtn((int)TUTO_TOUCH_MGR.TUTO_TOUCHMGR_EQUIP_SALE_POPUP_CLOSE);
                }
                else if (m_tutoStep == 18)
                {
                    // Last target on the normal path; from step 19 on this branch sets nothing.
                    tutorialTouchMgr.SetTouchBtn((int)TUTO_TOUCH_MGR.TUTO_TOUCHMGR_HERO_INFO);
                }
            }
            else
            {
                if (m_tutoStep == 0)
                {
                    tutorialTouchMgr.SetTouchBtn((int)TUTO_TOUCH_MGR.TUTO_TOUCHMGR_TEAMFORMATION);
                }
                else if (m_tutoStep == 1)
                {
                    // Steps 1 and 2 both point at HERO here, matching steps 2 and 3 of the normal
                    // path with the TRANNING step dropped.
                    tutorialTouchMgr.SetTouchBtn((int)TUTO_TOUCH_MGR.TUTO_TOUCHMGR_HERO);
                }
                else if (m_tutoStep == 2)
                {
                    tutorialTouchMgr.SetTouchBtn((int)TUTO_TOUCH_MGR.TUTO_TOUCHMGR_HERO);
                }
                else if (m_tutoStep == 3)
                {
                    tutorialTouchMgr.SetTouchBtn((int)TUTO_TOUCH_MGR.TUTO_TOUCHMGR_HERO_FORMATION);
                }
                else if (m_tutoStep == 4)
                {
                    tutorialTouchMgr.SetTouchBtn((int)TUTO_TOUCH_MGR.TUTO_TOUCHMGR_HERO_FORMATION_HERO3);
                }
                else if (m_tutoStep == 5)
                {
                    tutorialTouchMgr.SetTouchBtn((int)TUTO_TOUCH_MGR.TUTO_TOUCHMGR_HERO_FORMATION_HERO4);
                }
                else if (m_tutoStep == 6)
                {
                    tutorialTouchMgr.SetTouchBtn((int)TUTO_TOUCH_MGR.TUTO_TOUCHMGR_CHANGE_HERO);
                }
                else if (m_tutoStep == 7)
                {
                    tutorialTouchMgr.SetTouchBtn((int)TUTO_TOUCH_MGR.TUTO_TOUCHMGR_CHANGE_HERO_LVUP);
                }
                else if (m_tutoStep == 8)
                {
                    tutorialTouchMgr.SetTouchBtn((int)TUTO_TOUCH_MGR.TUTO_TOUCHMGR_HERO_LVUP);
                }
                else if (m_tutoStep == 9)
                {
                    tutorialTouchMgr.SetTouchBtn((int)TUTO_TOUCH_MGR.TUTO_TOUCHMGR_HERO_FORMATION_UNSEAL_HERO);
                }
                else if (m_tutoStep == 10)
                {
                    tutorialTouchMgr.SetTouchBtn((int)TUTO_TOUCH_MGR.TUTO_TOUCHMGR_HERO_EQUIP);
                }
                else if (m_tutoStep == 11)
                {
                    tutorialTouchMgr.SetTouchBtn((int)TUTO_TOUCH_MGR.TUTO_TOUCHMGR_HERO_EQUIP_SLOT);
                }
                else if (m_tutoStep == 12)
                {
                    // 장비 보유창
                    tutorialTouchMgr.SetTouchBtn((int)TUTO_TOUCH_MGR.TUTO_TOUCHMGR_HERO_EQUIP_EQUIPINFO);
                }
                else if (m_tutoStep == 13)
                {
                    tutorialTouchMgr.SetTouchBtn((int)TUTO_TOUCH_MGR.TUTO_TOUCHMGR_HERO_EQUIP_EQUIP);
                }
                else if (m_tutoStep == 14)
                {
                    tutorialTouchMgr.SetTouchBtn((int)TUTO_TOUCH_MGR.TUTO_TOUCHMGR_EQUIP_SALE_POPUP);
                }
                else if (m_tutoStep == 15)
                {
                    tutorialTouchMgr.SetTouchBtn((int)TUTO_TOUCH_MGR.TUTO_TOUCHMGR_EQUIP_SALE_OK);
                }
                else if (m_tutoStep == 16)
                {
                    tutorialTouchMgr.SetTouchBtn((int)TUTO_TOUCH_MGR.TUTO_TOUCHMGR_EQUIP_SALE_POPUP_CLOSE);
                }
                else if (m_tutoStep == 17)
                {
                    // Last target on the reset path, one step earlier than on the normal path.
                    tutorialTouchMgr.SetTouchBtn((int)TUTO_TOUCH_MGR.TUTO_TOUCHMGR_HERO_INFO);
                }
            }
        }
        else if (IsTutorial((int)TUTORIAL_IDX.TUTO_TRANNING_LVUP_STATUSSTONE))
        {
            // Four-step sequence, steps 0 to 3, with no variants. It reuses the equip targets
            // found at steps 11 to 13 of the normal TRANNING path and ends on HERO_INFO, the same
            // target as that path's step 18.
            if (m_tutoStep == 0)
            {
                tutorialTouchMgr.SetTouchBtn((int)TUTO_TOUCH_MGR.TUTO_TOUCHMGR_HERO_EQUIP);
            }
            else if (m_tutoStep == 1)
            {
                tutorialTouchMgr.SetTouchBtn((int)TUTO_TOUCH_MGR.TUTO_TOUCHMGR_HERO_EQUIP_SLOT);
            }
            else if (m_tutoStep == 2)
            {
                // 장비 보유창
                tutorialTouchMgr.SetTouchBtn((int)TUTO_TOUCH_MGR.TUTO_TOUCHMGR_HERO_EQUIP_EQUIPINFO);
            }
            else if (m_tutoStep == 3)
            {
                tutorialTouchMgr.SetTouchBtn((int)TUTO_TOUCH_MGR.TUTO_TOUCHMGR_HERO_INFO);
            }
        }
        else if (IsTutorial((int)TUTORIAL_IDX.TUTO_HERO_CHANGE))
        {
            // m_tutoIng, which SetTutorial sets to true, picks the in-progress sequence. Here that
            // sequence has three steps, starting on Magenta, while the other has two; both go
            // through ChangeHeroBtn1 and end on ChangeHeroClose1.
            if (s_Instance.m_tutoIng)
            {
                if (m_tutoStep == 0)
                {
                    tutorialTouchMgr.SetTouchBtn((int)TUTO_TOUCH_MGR.TUTO_TOUCHMGR_Magenta);
                }
                else if (m_tutoStep == 1)
                {
                    tutorialTouchMgr.SetTouchBtn((int)TUTO_TOUCH_MGR.TUTO_TOUCHMGR_ChangeHeroBtn1);
                }
                else if (m_tutoStep == 2)
                {
                    tutorialTouchMgr.SetTouchBtn((int)TUTO_TOUCH_MGR.TUTO_TOUCHMGR_ChangeHeroClose1);
                }
            }
            else
            {
                if (m_tutoStep == 0)
                {
                    tutorialTouchMgr.SetTouchBtn((int)TUTO_TOUCH_MGR.TUTO_TOUCHMGR_ChangeHeroBtn1);
                }
                else if (m_tutoStep == 1)
                {
                    tutorialTouchMgr.SetTouchBtn((int)TUTO_TOUCH_MGR.TUTO_TOUCHMGR_ChangeHeroClose1);
                }
            }
        }
        else if (IsTutorial((int)TUTORIAL_IDX.TUTO_HERO_LVUP))
        {
            // The in-progress path has six steps (0 to 5) and the other has four (0 to 3). Both
            // end on heroFormation, myHero and slimeLvUp, at steps 3 to 5 and 1 to 3 respectively,
            // so a change to one tail usually belongs in both.
            if (s_Instance.m_tutoIng)
            {
                if (m_tutoStep == 0)
                {
                    tutorialTouchMgr.SetTouchBtn((int)TUTO_TOUCH_MGR.TUTO_TOUCHMGR_Mage1);
                }
                else if (m_tutoStep == 1)
                {
                    tutorialTouchMgr.SetTouchBtn((int)TUTO_TOUCH_MGR.TUTO_TOUCHMGR_HERO_LVUP);
                }
                else if (m_tutoStep == 2)
                {
                    tutorialTouchMgr.SetTouchBtn((int)TUTO_TOUCH_MGR.TUTO_TOUCHMGR_ChangeHeroClose);
                }
                else if (m_tutoStep == 3)
                {
                    tutorialTouchMgr.SetTouchBtn((int)TUTO_TOUCH_MGR.TUTO_TOUCHMGR_heroFormation);
                }
                else if (m_tutoStep == 4)
                {
                    tutorialTouchMgr.SetTouchBtn((int)TUTO_TOUCH_MGR.TUTO_TOUCHMGR_myHero);
                }
                else if (m_tutoStep == 5)
                {
                    tutorialTouchMgr.SetTouchBtn((int)TUTO_TOUCH_MGR.TUTO_TOUCHMGR_slimeLvUp);
                }
            }
            else
            {
                // Like the later FOOD, FAV_FOOD, MONEYGET and PLACE branches, the non-in-progress
                // path opens with HERO_FORMATION_HERO3 and then heroFormation.
                if (m_tutoStep == 0)
                {
                    tutorialTouchMgr.SetTouchBtn((int)TUTO_TOUCH_MGR.TUTO_TOUCHMGR_HERO_FORMATION_HERO3);
                }
                else if (m_tutoStep == 1)
                {
                    tutorialTouchMgr.SetTouchBtn((int)TUTO_TOUCH_MGR.TUTO_TOUCHMGR_heroFormation);
                }
                else if (m_tutoStep == 2)
                {
                    tutorialTouchMgr.SetTouchBtn((int)TUTO_TOUCH_MGR.TUTO_TOUCHMGR_myHero);
                }
                else if (m_tutoStep == 3)
                {
                    tutorialTouchMgr.SetTouchBtn((int)TUTO_TOUCH_MGR.TUTO_TOUCHMGR_slimeLvUp);
                }
            }
        }
        else if (IsTutorial((int)TUTORIAL_IDX.TUTO_HERO_EQUIP))
        {
            // The in-progress path has seven steps through the food, favourite food and seal
            // targets; the other has six and starts from the equip screens. Both end on
            // heroFormation1, heroFormationMoneyBtn and InnClose.
            if (s_Instance.m_tutoIng)
            {
                if (m_tutoStep == 0)
                {
                    tutorialTouchMgr.SetTouchBtn((int)TUTO_TOUCH_MGR.TUTO_TOUCHMGR_Mage);
                }
                else if (m_tutoStep == 1)
                {
                    tutorialTouchMgr.SetTouchBtn((int)TUTO_TOUCH_MGR.TUTO_TOUCHMGR_myHeroFood);
                }
                else if (m_tutoStep == 2)
                {
                    tutorialTouchMgr.SetTouchBtn((int)TUTO_TOUCH_MGR.TUTO_TOUCHMGR_myHeroFoodFav);
                }
                else if (m_tutoStep == 3)
                {
                    tutorialTouchMgr.SetTouchBtn((int)TUTO_TOUCH_MGR.TUTO_TOUCHMGR_myHeroSealBtn);
                }
                else if (m_tutoStep == 4)
                {
                    tutorialTouchMgr.SetTouchBtn((int)TUTO_TOUCH_MGR.TUTO_TOUCHMGR_heroFormation1);
                }
                else if (m_tutoStep == 5)
                {
                    tutorialTouchMgr.SetTouchBtn((int)TUTO_TOUCH_MGR.TUTO_TOUCHMGR_heroFormationMoneyBtn);
                }
                else if (m_tutoStep == 6)
                {
                    tutorialTouchMgr.SetTouchBtn((int)TUTO_TOUCH_MGR.TUTO_TOUCHMGR_InnClose);
                }
            }
            else
            {
                if (m_tutoStep == 0)
                {
                    // Steps 0 and 1 repeat the equip and slot targets of the
                    // TRANNING_LVUP_STATUSSTONE branch.
                    tutorialTouchMgr.SetTouchBtn((int)TUTO_TOUCH_MGR.TUTO_TOUCHMGR_HERO_EQUIP);
                }
                else if (m_tutoStep == 1)
                {
                    tutorialTouchMgr.SetTouchBtn((int)TUTO_TOUCH_MGR.TUTO_TOUCHMGR_HERO_EQUIP_SLOT);
                }
                else if (m_tutoStep == 2)
                {
                    tutorialTouchMgr.SetTouchBtn((int)TUTO_TOUCH_MGR.TUTO_TOUCHMGR_ChangeHeroBtn);
                }
                else if (m_tutoStep == 3)
                {
                    tutorialTouchMgr.SetTouchBtn((int)TUTO_TOUCH_MGR.TUTO_TOUCHMGR_heroFormation1);
                }
                else if (m_tutoStep == 4)
                {
                    tutorialTouchMgr.SetTouchBtn((int)TUTO_TOUCH_MGR.TUTO_TOUCHMGR_heroFormationMoneyBtn);
                }
                else if (m_tutoStep == 5)
                {
                    tutorialTouchMgr.SetTouchBtn((int)TUTO_TOUCH_MGR.TUTO_TOUCHMGR_InnClose);
                }
            }
        }
        else if (IsTutorial((int)TUTORIAL_IDX.TUTO_HERO_EQUIP_INFO))
        {
            // The in-progress path is two steps, InnBtn then HERO_INFO. The other path has five,
            // reaching those same two targets at steps 3 and 4 after the equip, slot and
            // ChangeHeroBtn targets.
            if (s_Instance.m_tutoIng)
            {
                if (m_tutoStep == 0)
                {
                    tutorialTouchMgr.SetTouchBtn((int)TUTO_TOUCH_MGR.TUTO_TOUCHMGR_InnBtn);
                }
                else if (m_tutoStep == 1)
                {
                    tutorialTouchMgr.SetTouchBtn((int)TUTO_TOUCH_MGR.TUTO_TOUCHMGR_HERO_INFO);
                }
            }
            else
            {
                if (m_tutoStep == 0)
                {
                    tutorialTouchMgr.SetTouchBtn((int)TUTO_TOUCH_MGR.TUTO_TOUCHMGR_HERO_EQUIP);
                }
                else if (m_tutoStep == 1)
                {
                    tutorialTouchMgr.SetTouchBtn((int)TUTO_TOUCH_MGR.TUTO_TOUCHMGR_HERO_EQUIP_SLOT);
                }
                else if (m_tutoStep == 2)
                {
                    tutorialTouchMgr.SetTouchBtn((int)TUTO_TOUCH_MGR.TUTO_TOUCHMGR_ChangeHeroBtn);
                }
                else if (m_tutoStep == 3)
                {
                    tutorialTouchMgr.SetTouchBtn((int)TUTO_TOUCH_MGR.TUTO_TOUCHMGR_InnBtn);
                }
                else if (m_tutoStep == 4)
                {
                    tutorialTouchMgr.SetTouchBtn((int)TUTO_TOUCH_MGR.TUTO_TOUCHMGR_HERO_INFO);
                }
            }
        }
        else if (IsTutorial((int)TUTORIAL_IDX.TUTO_HERO_FOOD))
        {
            // The two paths differ only by the Magenta target at step 0 of the in-progress path,
            // which shifts its other four targets one step later: slimeLvUp is step 4 there and
            // step 3 on the other path.
            if (s_Instance.m_tutoIng)
            {
                if (m_tutoStep == 0)
                {
                    tutorialTouchMgr.SetTouchBtn((int)TUTO_TOUCH_MGR.TUTO_TOUCHMGR_Magenta);
                }
                else if (m_tutoStep == 1)
                {
                    tutorialTouchMgr.SetTouchBtn((int)TUTO_TOUCH_MGR.TUTO_TOUCHMGR_HERO_FORMATION_HERO3);
                }
                else if (m_tutoStep == 2)
                {
                    tutorialTouchMgr.SetTouchBtn((int)TUTO_TOUCH_MGR.TUTO_TOUCHMGR_heroFormation);
                }
                else if (m_tutoStep == 3)
                {
                    tutorialTouchMgr.SetTouchBtn((int)TUTO_TOUCH_MGR.TUTO_TOUCHMGR_myHeroFood);
                }
                else if (m_tutoStep == 4)
                {
                    tutorialTouchMgr.SetTouchBtn((int)TUTO_TOUCH_MGR.TUTO_TOUCHMGR_slimeLvUp);
                }
            }
            else
            {
                if (m_tutoStep == 0)
                {
                    tutorialTouchMgr.SetTouchBtn((int)TUTO_TOUCH_MGR.TUTO_TOUCHMGR_HERO_FORMATION_HERO3);
                }
                else if (m_tutoStep == 1)
                {
                    tutorialTouchMgr.SetTouchBtn((int)TUTO_TOUCH_MGR.TUTO_TOUCHMGR_heroFormation);
                }
                else if (m_tutoStep == 2)
                {
                    tutorialTouchMgr.SetTouchBtn((int)TUTO_TOUCH_MGR.TUTO_TOUCHMGR_myHeroFood);
                }
                else if (m_tutoStep == 3)
                {
                    tutorialTouchMgr.SetTouchBtn((int)TUTO_TOUCH_MGR.TUTO_TOUCHMGR_slimeLvUp);
                }
            }
        }
        else if (IsTutorial((int)TUTORIAL_IDX.TUTO_HERO_FAV_FOOD))
        {
            // The in-progress path is three steps, Mage, Witch and slimeLvUp. The other path has
            // four steps and reaches Witch and slimeLvUp at steps 2 and 3 after the HERO3 and
            // heroFormation targets.
            if (s_Instance.m_tutoIng)
            {
                if (m_tutoStep == 0)
                {
                    tutorialTouchMgr.SetTouchBtn((int)TUTO_TOUCH_MGR.TUTO_TOUCHMGR_Mage);
                }
                else if (m_tutoStep == 1)
                {
                    tutorialTouchMgr.SetTouchBtn((int)TUTO_TOUCH_MGR.TUTO_TOUCHMGR_Witch);
                }
                else if (m_tutoStep == 2)
                {
                    tutorialTouchMgr.SetTouchBtn((int)TUTO_TOUCH_MGR.TUTO_TOUCHMGR_slimeLvUp);
                }
            }
            else
            {
                if (m_tutoStep == 0)
                {
                    tutorialTouchMgr.SetTouchBtn((int)TUTO_TOUCH_MGR.TUTO_TOUCHMGR_HERO_FORMATION_HERO3);
                }
                else if (m_tutoStep == 1)
                {
                    tutorialTouchMgr.SetTouchBtn((int)TUTO_TOUCH_MGR.TUTO_TOUCHMGR_heroFormation);
                }
                else if (m_tutoStep == 2)
                {
                    tutorialTouchMgr.SetTouchBtn((int)TUTO_TOUCH_MGR.TUTO_TOUCHMGR_Witch);
                }
                else if (m_tutoStep == 3)
                {
                    tutorialTouchMgr.SetTouchBtn((int)TUTO_TOUCH_MGR.TUTO_TOUCHMGR_slimeLvUp);
                }
            }
        }
        else if (IsTutorial((int)TUTORIAL_IDX.TUTO_HERO_MONEYGET))
        {
            // The in-progress path goes straight from Mage to heroFormationClose1 in two steps.
            // The other path takes four steps and goes through InnMeet at step 2 before that same
            // close target.
            if (s_Instance.m_tutoIng)
            {
                if (m_tutoStep == 0)
                {
                    tutorialTouchMgr.SetTouchBtn((int)TUTO_TOUCH_MGR.TUTO_TOUCHMGR_Mage);
                }
                else if (m_tutoStep == 1)
                {
                    tutorialTouchMgr.SetTouchBtn((int)TUTO_TOUCH_MGR.TUTO_TOUCHMGR_heroFormationClose1);
                }
            }
            else
            {
                if (m_tutoStep == 0)
                {
                    tutorialTouchMgr.SetTouchBtn((int)TUTO_TOUCH_MGR.TUTO_TOUCHMGR_HERO_FORMATION_HERO3);
                }
                else if (m_tutoStep == 1)
                {
                    tutorialTouchMgr.SetTouchBtn((int)TUTO_TOUCH_MGR.TUTO_TOUCHMGR_heroFormation);
                }
                else if (m_tutoStep == 2)
                {
                    tutorialTouchMgr.SetTouchBtn((int)TUTO_TOUCH_MGR.TUTO_TOUCHMGR_InnMeet);
                }
                else if (m_tutoStep == 3)
                {
                    tutorialTouchMgr.SetTouchBtn((int)TUTO_TOUCH_MGR.TUTO_TOUCHMGR_heroFormationClose1);
                }
            }
        }
        else if (IsTutorial((int)TUTORIAL_IDX.TUTO_HERO_PLACE))
        {
            // The shortest branches: the in-progress path is lvUpHero then heroFormationClose, and
            // the other path reaches the same close target at step 2.
            if (s_Instance.m_tutoIng)
            {
                if (m_tutoStep == 0)
                {
                    tutorialTouchMgr.SetTouchBtn((int)TUTO_TOUCH_MGR.TUTO_TOUCHMGR_lvUpHero);
                }
                else if (m_tutoStep == 1)
                {
                    tutorialTouchMgr.SetTouchBtn((int)TUTO_TOUCH_MGR.TUTO_TOUCHMGR_heroFormationClose);
                }
            }
            else
            {
                if (m_tutoStep == 0)
                {
                    tutorialTouchMgr.SetTouchBtn((int)TUTO_TOUCH_MGR.TUTO_TOUCHMGR_HERO_FORMATION_HERO3);
                }
                else if (m_tutoStep == 1)
                {
                    tutorialTouchMgr.SetTouchBtn((int)TUTO_TOUCH_MGR.TUTO_TOUCHMGR_heroFormation);
                }
                else if (m_tutoStep == 2)
                {
                    tutorialTouchMgr.SetTouchBtn((int)TUTO_TOUCH_MGR.TUTO_TOUCHMGR_heroFormationClose);
                }
            }
        }


		// The guide chain does not depend on the tutorial chain above and is checked on every
		// pass, even when offline, so one pass can set two touch targets. Every guide call passes
		// true as SetTouchBtn's second argument. coEndTutorial sets m_tutoGuideIdx when a tutorial
		// ends. Guides 2 to 9 set it back to 0 at their last step, which ends the guide; guide 1
		// does not, so after its step 4 it keeps matching but sets nothing.
		if (s_Instance.m_tutoGuideIdx == 1)
        {
            if (m_tutoStep == 0)
            {
                // Step 0 opens the training school, then yields frame by frame while m_contentOpen
                // is true. The leader target is set only after that flag clears, and if it never
                // clears this pass and the step increment wait with it.
                UIManager.s_Instance.m_ProductionMenuManager.TrainingSchoolOpen();
                while (m_contentOpen)
                {
                    yield return null;
                }
                tutorialTouchMgr.SetTouchBtn((int)TUTO_TOUCH_MGR.TUTO_TOUCHMGR_TEAMFORMATION_LEADER, true);
            }
            else if (m_tutoStep == 1)
            {
                // Reward steps show the reward popup, fill it for one reward kind and point at the
                // launch_Popup_Null target. Guides 4, 6, 7 and 8 use the same pattern at their
                // step 0.
                UIManager.s_Instance.ShowPopup(POPUPNAME_E.TutorialRewardPopup);
                UIManager.s_Instance.m_TutorialRewardPopup.SettingPopup(TutorialRewardKind_E.Tranning);
                tutorialTouchMgr.SetTouchBtn((int)TUTO_TOUCH_MGR.TUTO_TOUCHMGR_launch_Popup_Null, true);
            }
            else if (m_tutoStep == 2)
            {
                // Steps 2 to 4 walk through the skill button, its confirmation and the battle
                // button of the team formation screen.
                tutorialTouchMgr.SetTouchBtn((int)TUTO_TOUCH_MGR.TUTO_TOUCHMGR_TEAMFORMATION_SKILLBUTTON, true);
            }
            else if (m_tutoStep == 3)
            {
                tutorialTouchMgr.SetTouchBtn((int)TUTO_TOUCH_MGR.TUTO_TOUCHMGR_TEAMFORMATION_SKILLBUTTON_DECISION, true);
            }
            else if (m_tutoStep == 4)
            {
                tutorialTouchMgr.SetTouchBtn((int)TUTO_TOUCH_MGR.TUTO_TOUCHMGR_TEAMFORMATION_BATTLE, true);
            }
        }
        else if (s_Instance.m_tutoGuideIdx == 2)
        {
            if (m_tutoStep == 0)
            {
                // Guide 2, set after TUTO_TRANNING_GUIDE ends, is three steps: the formation hero,
                // HERO3, then a closing notice.
                tutorialTouchMgr.SetTouchBtn((int)TUTO_TOUCH_MGR.TUTO_TOUCHMGR_TEAMFORMATION_HERO, true);
            }
            else if (m_tutoStep == 1)
            {
                tutorialTouchMgr.SetTouchBtn((int)TUTO_TOUCH_MGR.TUTO_TOUCHMGR_HERO_HERO3, true);
            }
            else if (m_tutoStep == 2)
            {
                // Closing step of guide 2: shows a notice with a string from the translation table
                // and sets the guide index to 0, so later passes skip the guide chain until
                // coEndTutorial picks a new index. m_tutoStep is still incremented at the end of
                // this pass.
                UIManager.s_Instance.ShowPopup(POPUPNAME_E.NoticePopup);
                UIManager.s_Instance.m_NoticePopup.Setting( Translation.GetStr(6133));
                s_Instance.m_tutoGuideIdx = 0;
            }
        }
        else if (s_Instance.m_tutoGuideIdx == 3)
        {
            if (m_tutoStep == 0)
            {
                // Guide 3, set after TUTO_PORT ends, is two steps: HERO4 and its notice.
                tutorialTouchMgr.SetTouchBtn((int)TUTO_TOUCH_MGR.TUTO_TOUCHMGR_HERO_HERO4, true);
            }
            else if (m_tutoStep == 1)
            {
                UIManager.s_Instance.ShowPopup(POPUPNAME_E.NoticePopup);
                UIManager.s_Instance.m_NoticePopup.Setting( Translation.GetStr(6134));
                s_Instance.m_tutoGuideIdx = 0;
            }
        }
        else if (s_Instance.m_tutoGuideIdx == 4)
        {
            if (m_tutoStep == 0)
            {
                // Guide 4 is set after TUTO_HERO_FORMATION_CHANGE ends, but only when the food
                // popup was open at that moment.
                UIManager.s_Instance.ShowPopup(POPUPNAME_E.TutorialRewardPopup);
                UIManager.s_Instance.m_TutorialRewardPopup.SettingPopup(TutorialRewardKind_E.LevelUp);
                tutorialTouchMgr.SetTouchBtn((int)TUTO_TOUCH_MGR.TUTO_TOUCHMGR_launch_Popup_Null, true);
            }
            else if (m_tutoStep == 1)
            {
                // Step 1 points at the next button after the level-up reward popup; step 2 closes
                // the guide.
                tutorialTouchMgr.SetTouchBtn((int)TUTO_TOUCH_MGR.TUTO_TOUCHMGR_NEXBUTTON, true);
            }
            else if (m_tutoStep == 2)
            {
                UIManager.s_Instance.ShowPopup(POPUPNAME_E.NoticePopup);
                UIManager.s_Instance.m_NoticePopup.Setting( Translation.GetStr(6135));
                s_Instance.m_tutoGuideIdx = 0;
            }
        }
        else if (s_Instance.m_tutoGuideIdx == 5)
        {
            if (m_tutoStep == 0)
            {
                // Guide 5, set after TUTO_HERO_FORMATION_CHANGE_PATTERN1, walks through the bag
                // buff, buying it and closing the bag, then shows its notice at step 3.
                tutorialTouchMgr.SetTouchBtn((int)TUTO_TOUCH_MGR.TUTO_TOUCHMGR_BAG_BUFF, true);
            }
            else if (m_tutoStep == 1)
            {
                tutorialTouchMgr.SetTouchBtn((int)TUTO_TOUCH_MGR.TUTO_TOUCHMGR_BAG_BUFF_BUY, true);
            }
            else if (m_tutoStep == 2)
            {
                tutorialTouchMgr.SetTouchBtn((int)TUTO_TOUCH_MGR.TUTO_TOUCHMGR_BAG_CLOSE, true);
            }
            else if (m_tutoStep == 3)
            {
                UIManager.s_Instance.ShowPopup(POPUPNAME_E.NoticePopup);
                UIManager.s_Instance.m_NoticePopup.Setting( Translation.GetStr(6136));
                s_Instance.m_tutoGuideIdx = 0;
            }
        }
        else if (s_Instance.m_tutoGuideIdx == 6)
        {
            if (m_tutoStep == 0)
            {
                // Guide 6, set after TUTO_HERO_FORMATION_LVUP, is the longest sequence here at 20
                // steps (0 to 19).
                UIManager.s_Instance.ShowPopup(POPUPNAME_E.TutorialRewardPopup);
                UIManager.s_Instance.m_TutorialRewardPopup.SettingPopup(TutorialRewardKind_E.Port);
                tutorialTouchMgr.SetTouchBtn((int)TUTO_TOUCH_MGR.TUTO_TOUCHMGR_launch_Popup_Null, true);
            }
            else if (m_tutoStep == 1)
            {
                tutorialTouchMgr.SetTouchBtn((int)TUTO_TOUCH_MGR.TUTO_TOUCHMGR_ProductionMenu, true);
            }
            else if (m_tutoStep == 2)
            {
				// Yields one frame first, so the FusionRoom target is set on the frame after this
				// step starts rather than in the same frame as the production menu step before it.
				yield return null;
				tutorialTouchMgr.SetTouchBtn((int)TUTO_TOUCH_MGR.TUTO_TOUCHMGR_FusionRoom, true);
            }
            else if (m_tutoStep == 3)
            {
                // Steps 3 to 12 all point at HeroPartybottom, so the hint stays there for ten
                // passes before the magician, warrior and archer targets at steps 13 to 15.
                tutorialTouchMgr.SetTouchBtn((int)TUTO_TOUCH_MGR.TUTO_TOUCHMGR_HeroPartybottom, true);
            }
            else if (m_tutoStep == 4)
            {
                tutorialTouchMgr.SetTouchBtn((int)TUTO_TOUCH_MGR.TUTO_TOUCHMGR_HeroPartybottom, true);
            }
            else if (m_tutoStep == 5)
            {
                tutorialTouchMgr.SetTouchBtn((int)TUTO_TOUCH_MGR.TUTO_TOUCHMGR_HeroPartybottom, true);
            }
            else if (m_tutoStep == 6)
            {
                tutorialTouchMgr.SetTouchBtn((int)TUTO_TOUCH_MGR.TUTO_TOUCHMGR_HeroPartybottom, true);
            }
            else if (m_tutoStep == 7)
            {
                tutorialTouchMgr.SetTouchBtn((int)TUTO_TOUCH_MGR.TUTO_TOUCHMGR_HeroPartybottom, true);
            }
            else if (m_tutoStep == 8)
            {
                tutorialTouchMgr.SetTouchBtn((int)TUTO_TOUCH_MGR.TUTO_TOUCHMGR_HeroPartybottom, true);
            }
            else if (m_tutoStep == 9)
            {
                tutorialTouchMgr.SetTouchBtn((int)TUTO_TOUCH_MGR.TUTO_TOUCHMGR_HeroPartybottom, true);
            }
            else if (m_tutoStep == 10)
            {
                tutorialTouchMgr.SetTouchBtn((int)TUTO_TOUCH_MGR.TUTO_TOUCHMGR_HeroPartybottom, true);
            }
            else if (m_tutoStep == 11)
            {
                tutorialTouchMgr.SetTouchBtn((int)TUTO_TOUCH_MGR.TUTO_TOUCHMGR_HeroPartybottom, true);
            }
            else if (m_tutoStep == 12)
            {
                tutorialTouchMgr.SetTouchBtn((int)TUTO_TOUCH_MGR.TUTO_TOUCHMGR_HeroPartybottom, true);
            }
            else if (m_tutoStep == 13)
            {
                tutorialTouchMgr.SetTouchBtn((int)TUTO_TOUCH_MGR.TUTO_TOUCHMGR_HeroPartyMagician2, true);
            }
            else if (m_tutoStep == 14)
            {
                tutorialTouchMgr.SetTouchBtn((int)TUTO_TOUCH_MGR.TUTO_TOUCHMGR_HeroPartyWarrior2, true);
            }
            else if (m_tutoStep == 15)
            {
                tutorialTouchMgr.SetTouchBtn((int)TUTO_TOUCH_MGR.TUTO_TOUCHMGR_HeroPartyArcher2, true);
            }
            else if (m_tutoStep == 16)
            {
                // Steps 16 to 18 save the party, close it and point at the party hero before the
                // notice at step 19.
                tutorialTouchMgr.SetTouchBtn((int)TUTO_TOUCH_MGR.TUTO_TOUCHMGR_HeroPartySave, true);
            }
            else if (m_tutoStep == 17)
            {
                tutorialTouchMgr.SetTouchBtn((int)TUTO_TOUCH_MGR.TUTO_TOUCHMGR_HeroPartyClose, true);
            }
            else if (m_tutoStep == 18)
            {
                tutorialTouchMgr.SetTouchBtn((int)TUTO_TOUCH_MGR.TUTO_TOUCHMGR_HeroPartyHero, true);
            }
            else if (m_tutoStep == 19)
            {
                UIManager.s_Instance.ShowPopup(POPUPNAME_E.NoticePopup);
                UIManager.s_Instance.m_NoticePopup.Setting( Translation.GetStr(6137));
                s_Instance.m_tutoGuideIdx = 0;
            }
        }
        else if(s_Instance.m_tutoGuideIdx == 7)
        {
            // Guide 7, set after TUTO_HERO_FORMATION_SLIMEEQUIP, is four steps: reward popup, the
            // magic society entry in the production menu, the society itself, then the notice.
            if (m_tutoStep == 0)
            {
                UIManager.s_Instance.ShowPopup(POPUPNAME_E.TutorialRewardPopup);
                UIManager.s_Instance.m_TutorialRewardPopup.SettingPopup(TutorialRewardKind_E.MagicSociey);
                tutorialTouchMgr.SetTouchBtn((int)TUTO_TOUCH_MGR.TUTO_TOUCHMGR_launch_Popup_Null, true);
            }
            else if (m_tutoStep == 1)
            {
                tutorialTouchMgr.SetTouchBtn((int)TUTO_TOUCH_MGR.TUTO_TOUCHMGR_ProductionMenu_MagicSoc, true);
            }
            else if (m_tutoStep == 2)
            {
                tutorialTouchMgr.SetTouchBtn((int)TUTO_TOUCH_MGR.TUTO_TOUCHMGR_MagicSociety, true);
            }
            else if (m_tutoStep == 3)
            {
                UIManager.s_Instance.ShowPopup(POPUPNAME_E.NoticePopup);
                UIManager.s_Instance.m_NoticePopup.Setting( Translation.GetStr(6138));
                s_Instance.m_tutoGuideIdx = 0;
            }
        }
        else if (s_Instance.m_tutoGuideIdx == 8)
        {
            if (m_tutoStep == 0)
            {
                // Guide 8, set after TUTO_BATTLE_COUNT ends, runs eleven steps through the soul
                // stone fusion screens and ends with a notice at step 10.
                UIManager.s_Instance.ShowPopup(POPUPNAME_E.TutorialRewardPopup);
                UIManager.s_Instance.m_TutorialRewardPopup.SettingPopup(TutorialRewardKind_E.SoulStone);
                tutorialTouchMgr.SetTouchBtn((int)TUTO_TOUCH_MGR.TUTO_TOUCHMGR_launch_Popup_Null, true);
            }
            else if (m_tutoStep == 1)
            {
                tutorialTouchMgr.SetTouchBtn((int)TUTO_TOUCH_MGR.TUTO_TOUCHMGR_ProductionMenu_SoulStone, true);
            }
            else if (m_tutoStep == 2)
            {
                // Yields one frame before setting FusionRoom1, as guide 6 does for FusionRoom.
                yield return null;
                tutorialTouchMgr.SetTouchBtn((int)TUTO_TOUCH_MGR.TUTO_TOUCHMGR_FusionRoom1, true);
            }
            else if (m_tutoStep == 3)
            {
                tutorialTouchMgr.SetTouchBtn((int)TUTO_TOUCH_MGR.TUTO_TOUCHMGR_SoulStoneButton, true);
            }
            else if (m_tutoStep == 4)
            {
                tutorialTouchMgr.SetTouchBtn((int)TUTO_TOUCH_MGR.TUTO_TOUCHMGR_SoulStone1_OnClick, true);
            }
            else if (m_tutoStep == 5)
            {
                // Steps 3 to 5 open the soul stone list, pick a stone and select it as an item.
                tutorialTouchMgr.SetTouchBtn((int)TUTO_TOUCH_MGR.TUTO_TOUCHMGR_ItemSelect_SoulStone, true);
            }
            else if (m_tutoStep == 6)
            {
                // Yields a frame, then keeps yielding while the fusion effect's back background
                // canvas is active, so the next target is set only once that canvas is hidden.
                // Steps 8 and 10 wait the same way; the first yield gives the canvas a frame to
                // turn on before the check.
                yield return null;
                while (UIManager.s_Instance.m_FusionMenuManager.GetFusionMenuEff().mg_BackBgCanvas.activeSelf)
                {
                    yield return null;
                }
                tutorialTouchMgr.SetTouchBtn((int)TUTO_TOUCH_MGR.TUTO_TOUCHMGR_SoulStone_Magic_Image, true);
            }
            else if (m_tutoStep == 7)
            {
                tutorialTouchMgr.SetTouchBtn((int)TUTO_TOUCH_MGR.TUTO_TOUCHMGR_Magic_OnClick, true);
            }
            else if (m_tutoStep == 8)
            {
                yield return null;
                // Same wait as step 6, here before the fusion start button.
                while (UIManager.s_Instance.m_FusionMenuManager.GetFusionMenuEff().mg_BackBgCanvas.activeSelf)
                {
                    yield return null;
                }
                tutorialTouchMgr.SetTouchBtn((int)TUTO_TOUCH_MGR.TUTO_TOUCHMGR_Fusion_Start, true);
            }
            else if (m_tutoStep == 9)
            {
                // Step 9 points at the back button after fusion starts; step 10 waits for the
                // effect canvas again before the closing notice.
                tutorialTouchMgr.SetTouchBtn((int)TUTO_TOUCH_MGR.TUTO_TOUCHMGR_Fusion_Back, true);
            }
            else if (m_tutoStep == 10)
            {
                yield return null;
                // Waits for the fusion effect canvas to hide so the notice does not appear over
                // it.
                while (UIManager.s_Instance.m_FusionMenuManager.GetFusionMenuEff().mg_BackBgCanvas.activeSelf)
                {
                    yield return null;
                }
                UIManager.s_Instance.ShowPopup(POPUPNAME_E.NoticePopup);
                UIManager.s_Instance.m_NoticePopup.Setting( Translation.GetStr(6139));
                s_Instance.m_tutoGuideIdx = 0;
            }
        }
        else if(s_Instance.m_tutoGuideIdx == 9)
        {
            // Guide 9 is set after TUTO_HERO_FORMATION_FOOD. Step 0 opens the pages, and each page
            // target then repeats for three passes: Page_1 at steps 1 to 3, Page_2 at 4 to 6,
            // Page_3 at 7 to 9 and Page_4 at 10 to 12. The training target follows at 13 to 15 and
            // the notice at 16.
            if (m_tutoStep == 0)
            {
                tutorialTouchMgr.SetTouchBtn((int)TUTO_TOUCH_MGR.TUTO_TOUCHMGR_Page_OnClick, true);
            }
            else if (m_tutoStep == 1)
            {
                tutorialTouchMgr.SetTouchBtn((int)TUTO_TOUCH_MGR.TUTO_TOUCHMGR_Page_1, true);
            }
            else if (m_tutoStep == 2)
            {
                tutorialTouchMgr.SetTouchBtn((int)TUTO_TOUCH_MGR.TUTO_TOUCHMGR_Page_1, true);
            }
            else if (m_tutoStep == 3)
            {
                tutorialTouchMgr.SetTouchBtn((int)TUTO_TOUCH_MGR.TUTO_TOUCHMGR_Page_1, true);
            }
            else if (m_tutoStep == 4)
            {
                tutorialTouchMgr.SetTouchBtn((int)TUTO_TOUCH_MGR.TUTO_TOUCHMGR_Page_2, true);
            }
            else if (m_tutoStep == 5)
            {
                tutorialTouchMgr.SetTouchBtn((int)TUTO_TOUCH_MGR.TUTO_TOUCHMGR_Page_2, true);
            }
            else if (m_tutoStep == 6)
            {
                tutorialTouchMgr.SetTouchBtn((int)TUTO_TOUCH_MGR.TUTO_TOUCHMGR_Page_2, true);
            }
            else if (m_tutoStep == 7)
            {
                tutorialTouchMgr.SetTouchBtn((int)TUTO_TOUCH_MGR.TUTO_TOUCHMGR_Page_3, true);
            }
            else if (m_tutoStep == 8)
            {
                tutorialTouchMgr.SetTouchBtn((int)TUTO_TOUCH_MGR.TUTO_TOUCHMGR_Page_3, true);
            }
            else if (m_tutoStep == 9)
            {
                tutorialTouchMgr.SetTouchBtn((int)TUTO_TOUCH_MGR.TUTO_TOUCHMGR_Page_3, true);
            }
            else if (m_tutoStep == 10)
            {
                tutorialTouchMgr.SetTouchBtn((int)TUTO_TOUCH_MGR.TUTO_TOUCHMGR_Page_4, true);
            }
            else if (m_tutoStep == 11)
            {
                tutorialTouchMgr.SetTouchBtn((int)TUTO_TOUCH_MGR.TUTO_TOUCHMGR_Page_4, true);
            }
            else if (m_tutoStep == 12)
            {
                tutorialTouchMgr.SetTouchBtn((int)TUTO_TOUCH_MGR.TUTO_TOUCHMGR_Page_4, true);
            }
            else if (m_tutoStep == 13)
            {
                // Steps 13 to 15 keep the hint on the training target for three passes.
                tutorialTouchMgr.SetTouchBtn((int)TUTO_TOUCH_MGR.TUTO_TOUCHMGR_Tranning, true);
            }
            else if (m_tutoStep == 14)
            {
                tutorialTouchMgr.SetTouchBtn((int)TUTO_TOUCH_MGR.TUTO_TOUCHMGR_Tranning, true);
            }
            else if (m_tutoStep == 15)
            {
                tutorialTouchMgr.SetTouchBtn((int)TUTO_TOUCH_MGR.TUTO_TOUCHMGR_Tranning, true);
            }
            else if (m_tutoStep == 16)
            {
                // Closing step of guide 9, which ends the guide the same way as the others.
                UIManager.s_Instance.ShowPopup(POPUPNAME_E.NoticePopup);
                UIManager.s_Instance.m_NoticePopup.Setting( Translation.GetStr(6140));
                s_Instance.m_tutoGuideIdx = 0;
            }
        }

        // Advances the shared step once per pass, after both chains have read it, so the next pass
        // serves the following step of both sequences. SetTutorial sets it back to 0 when a
        // tutorial ends.
        m_tutoStep++;
        
    }

    /// <summary>
    /// Tells whether tutorial flag is still pending. It is false while disconnected, false when the
    /// flag's bit in m_tutoClear is set, and true otherwise. The bit is 1 shifted left by flag. C#
    /// keeps only the low six bits of a shift count on a long, so flag 3 tests mask 8 and flag 64
    /// tests the same bit as 0.
    /// </summary>
    public static bool IsTutorial(int flag)
    {
        // Offline, every tutorial counts as done. That turns off the whole tutorial chain of
        // CoTutoEnd and the server report in SetTutorial.
        if (NetworkMgr.IsConnected() == false)
            return false;

        // Compares the masked value with the mask itself, so only that one bit decides; other
        // cleared bits do not matter.
        if ((m_tutoClear & ((long)1 << flag)) == ((long)1 << flag))
            return false; // 클리어!

        return true;
    }

    /// <summary>
    /// Records a tutorial as cleared on the client and restarts step counting. A tutorial that the
    /// client ends by itself (bReport) is reported to the server, so the account keeps it;
    /// coEndTutorial calls this after the server has accepted the end.
    /// </summary>
    public static void SetTutorial(int flag, bool bReport = true)
    {
        // Only a pending tutorial is reported, and only when bReport is true. StartCoroutine runs
        // coEndTutorial up to its first yield at once, so the request is sent here, while the bit
        // below is set right away without waiting for the reply.
        if (bReport && IsTutorial(flag))
            s_Instance.StartCoroutine(s_Instance.coEndTutorial(flag));
        // flag & 63 keeps the shift inside a long, matching the masking C# applies in IsTutorial,
        // so both methods touch the same bit. Setting a bit that is already set changes nothing,
        // and the bit is set even when offline or when nothing was reported.
        m_tutoClear |= ((long)1 << (flag & 63));
        // Starts the step counter again so CoTutoEnd runs the next tutorial or guide from step 0,
        // and sets m_tutoIng, which CoTutoEnd uses to choose the in-progress sequences.
        m_tutoStep = 0;
        s_Instance.m_tutoIng = true;

    }

    /// <summary>
    /// Reports endTuto to the server and waits for the reply behind a loading bar. On success it
    /// marks the tutorial cleared if it is still pending, then runs that tutorial's follow-up:
    /// usually the next dialogue, and for some tutorials a new m_tutoGuideIdx, reward items or shop
    /// data. On failure the response goes to NetworkMgr.ProcessError and its return code is logged;
    /// no bit is set here.
    /// </summary>
    public IEnumerator coEndTutorial(int endTuto) 
    {
        // The reply carries four results: an int stored as gold, a list of reward items, package
        // shop data and event shop data. Only the TUTO_HERO_PLACE and TUTO_BATTLE_COUNT branches
        // read them.
        var response = NetworkMgr.GameServer.SendOPREncrypted<int, List<SvrRewardItem>, SvrPackageShop, SvrEventShop>("sendEndTutorial", endTuto);
        yield return response.WaitUntilDoneWithLoadingBar();

        if (response.IsSucceeded)
        {
            // Every follow-up below runs only while the tutorial is still pending locally. A
            // tutorial already marked in m_tutoClear gets no dialogue, guide or reward handling
            // here.
            if (EpicTales.IsTutorial(endTuto))
            {
                
                // Passing false keeps SetTutorial from sending a second end request. The call also
                // sets m_tutoStep to 0, so the guide index chosen below starts its CoTutoEnd
                // sequence at step 0.
                EpicTales.SetTutorial(endTuto, false);

                if(endTuto == (int)TUTORIAL_IDX.TUTO_HERO_PLACE)
                {
                    // Sends a tracking event with a fixed token string before the map launch
                    // dialogue.
                    s_Instance.SetTrackEvent("YOUR_EVENT_TOKEN");
                    s_Instance.TutoDialogue((int)SCRIPT_EVENT.SCRIPT_EVENT_TUTO_MAP_LAUNCH);
                    // Gold is replaced with the reply's first result, not added to, and the
                    // package and event shops are loaded from the third and fourth results.
                    s_Instance.m_iGold = response.Result1;
                    s_Instance.SetPackageShop(response.Result3);
                    s_Instance.SetEventShop(response.Result4);
                    // Stores the hero place menu's current right sub-menu as an int under the
                    // HeroPlaceSubMenu key.
                    PlayerPrefsMgr.SaveValue("HeroPlaceSubMenu", (int)UIManager.s_Instance.m_HeroPlaceMenu.m_NowRightSubMenu);
                }
                else if(endTuto == (int)TUTORIAL_IDX.TUTO_PORT)
                {
                    // Starts guide 3 in CoTutoEnd, the HERO4 target followed by its notice.
                    s_Instance.m_tutoGuideIdx = 3;

                    s_Instance.TutoDialogue((int)SCRIPT_EVENT.SCRIPT_EVENT_TUTO_HERO_FORMATION_CHANGE);
                }
                else if (endTuto == (int)TUTORIAL_IDX.TUTO_HERO_FORMATION_CHANGE)
                {
                    // Guide 4 is chosen only when the food popup exists and is active. Otherwise
                    // the guide index stays as it was and only the dialogue plays.
                    if (UIManager.s_Instance.m_HeroPlaceFoodPopup != null && UIManager.s_Instance.m_HeroPlaceFoodPopup.gameObject.activeSelf == true)
                    {
                        s_Instance.m_tutoGuideIdx = 4;
                    }
                    s_Instance.TutoDialogue((int)SCRIPT_EVENT.SCRIPT_EVENT_TUTO_HERO_FORMATION_CHANGE_PATTERN1);
                }
                else if (endTuto == (int)TUTORIAL_IDX.TUTO_HERO_FORMATION_CHANGE_PATTERN1)
                {
                    // Starts guide 5, the bag buff sequence.
                    s_Instance.m_tutoGuideIdx = 5;
                    s_Instance.TutoDialogue((int)SCRIPT_EVENT.SCRIPT_EVENT_TUTO_HERO_FORMATION_LVUP);
                }
                else if (endTuto == (int)TUTORIAL_IDX.TUTO_HERO_FORMATION_LVUP)
                {
                    // Starts guide 6, the port and hero party sequence.
                    s_Instance.m_tutoGuideIdx = 6;
                    s_Instance.TutoDialogue((int)SCRIPT_EVENT.SCRIPT_EVENT_TUTO_HERO_FORMATION_SLIMEEQUIP);
                }
                else if (endTuto == (int)TUTORIAL_IDX.TUTO_HERO_FORMATION_SLIMEEQUIP)
                {
                    // Starts guide 7, the magic society sequence.
                    s_Instance.m_tutoGuideIdx = 7;
                    s_Instance.TutoDialogue((int)SCRIPT_EVENT.SCRIPT_EVENT_TUTO_HERO_FORMATION_FOOD);
                }
                else if (endTuto == (int)TUTORIAL_IDX.TUTO_HERO_FORMATION_FOOD)
                {
                    // Starts guide 9, the page sequence. Guide 8 is set only after
                    // TUTO_BATTLE_COUNT.
                    s_Instance.m_tutoGuideIdx = 9;
                    s_Instance.TutoDialogue((int)SCRIPT_EVENT.SCRIPT_EVENT_TUTO_HERO_FORMATION_FAV_FOOD);
                }
                else if (endTuto == (int)TUTORIAL_IDX.TUTO_HERO_FORMATION_FAV_FOOD)
                {
                    // From here on most tutorials only queue the next dialogue and leave the guide
                    // index unchanged.
                    s_Instance.TutoDialogue((int)SCRIPT_EVENT.SCRIPT_EVENT_TUTO_HERO_FORMATION_MONEYGET);
                }
                else if (endTuto == (int)TUTORIAL_IDX.TUTO_HERO_FORMATION_MONEYGET)
                {
                    s_Instance.TutoDialogue((int)SCRIPT_EVENT.SCRIPT_EVENT_TUTO_HERO_FORMATION_MONEYGET2);
                }
                else if (endTuto == (int)TUTORIAL_IDX.TUTO_HERO_FORMATION_MONEYGET2)
                {
                    s_Instance.TutoDialogue((int)SCRIPT_EVENT.SCRIPT_EVENT_TUTO_MAGIC_SOCIETY);
                }
                else if (endTuto == (int)TUTORIAL_IDX.TUTO_MAGIC_SOCIETY)
                {
                    s_Instance.TutoDialogue((int)SCRIPT_EVENT.SCRIPT_EVENT_TUTO_MAGIC_SOCIETY2);
                }
                else if (endTuto == (int)TUTORIAL_IDX.TUTO_FUSION_SELECT_DIFFERENCE)
                {
                    // TUTO_FUSION_SELECT_DIFFERENCE leads to the formation setting dialogue, and
                    // TUTO_TEAM_FORMATION to the item get dialogue.
                    s_Instance.TutoDialogue((int)SCRIPT_EVENT.SCRIPT_EVENT_TUTO_FORMATION_SETTING);
                }
                else if (endTuto == (int)TUTORIAL_IDX.TUTO_TEAM_FORMATION)
                {
                    s_Instance.TutoDialogue((int)SCRIPT_EVENT.SCRIPT_EVENT_TUTO_ITEMGET);
                }
                else if (endTuto == (int)TUTORIAL_IDX.TUTO_SELECT_WARRIOR)
                {
                    // The tutorials with numbered events each lead to the next event:
                    // TUTO_SELECT_WARRIOR to _502, TUTO_TERRAIN_MOVE to _503 and so on.
                    // TUTO_RESWORD_ACTIVE leads to _505 and TUTO_RUNEIMPRINT to _506, so the
                    // tutorial order here is not the same as the event number order.
                    s_Instance.TutoDialogue((int)SCRIPT_EVENT._502_TERRAIN_MOVE);
                }
                else if (endTuto == (int)TUTORIAL_IDX.TUTO_TERRAIN_MOVE)
                {
                    s_Instance.TutoDialogue((int)SCRIPT_EVENT._503_CHGHERO_STATE);
                }
                else if (endTuto == (int)TUTORIAL_IDX.TUTO_CHGHERO_STATE)
                {
                    s_Instance.TutoDialogue((int)SCRIPT_EVENT._504_RUNEIMPRINT);
                }
                else if (endTuto == (int)TUTORIAL_IDX.TUTO_RESWORD_ACTIVE)
                {
                    s_Instance.TutoDialogue((int)SCRIPT_EVENT._505_RECALL);
                }

                else if (endTuto == (int)TUTORIAL_IDX.TUTO_RUNEIMPRINT)
                {
                    s_Instance.TutoDialogue((int)SCRIPT_EVENT._506_POTIONUSE);
                }
                else if (endTuto == (int)TUTORIAL_IDX.TUTO_RECALL)
                {
                    s_Instance.TutoDialogue((int)SCRIPT_EVENT._507_SKILLINFO);
                }
                else if (endTuto == (int)TUTORIAL_IDX.TUTO_POTION_USE)
                {
                    s_Instance.TutoDialogue((int)SCRIPT_EVENT._508_SHADOWWORLD);
                }
                else if (endTuto == (int)TUTORIAL_IDX.TUTO_SKILL_INFO)
                {
                    s_Instance.TutoDialogue((int)SCRIPT_EVENT._509_RESWORD1);
                }
                else if (endTuto == (int)TUTORIAL_IDX.TUTO_FIRST_STAGE_SOLO)
                {
                    // The FIRST_STAGE tutorials map to events _510 to _515, one each, in the order
                    // solo, solo tile, team, team tile, test, test tile.
                    s_Instance.TutoDialogue((int)SCRIPT_EVENT._510_CAMPWORLD_1);
                }
                else if (endTuto == (int)TUTORIAL_IDX.TUTO_FIRST_STAGE_SOLO_TILE)
                {
                    s_Instance.TutoDialogue((int)SCRIPT_EVENT._511_CAMPWORLD_2);
                }
                else if (endTuto == (int)TUTORIAL_IDX.TUTO_FIRST_STAGE_TEAM)
                {
                    s_Instance.TutoDialogue((int)SCRIPT_EVENT._512_CAMPWORLD_3);
                }
                else if (endTuto == (int)TUTORIAL_IDX.TUTO_FIRST_STAGE_TEAM_TILE)
                {
                    s_Instance.TutoDialogue((int)SCRIPT_EVENT._513_CAMPWORLD_4);
                }
                else if (endTuto == (int)TUTORIAL_IDX.TUTO_FIRST_STAGE_TEST)
                {
                    s_Instance.TutoDialogue((int)SCRIPT_EVENT._514_TESTSOLO);
                }
                else if (endTuto == (int)TUTORIAL_IDX.TUTO_FIRST_STAGE_TEST_TILE)
                {
                    s_Instance.TutoDialogue((int)SCRIPT_EVENT._515_TESTTEAM);
                }
                else if (endTuto == (int)TUTORIAL_IDX.TUTO_BATTLE_COUNT)
                {
                    // Adds every reward item from the reply's list to the inventory in list order,
                    // then refreshes the notification data; an empty list adds nothing but still
                    // refreshes.
                    int idx = 0;
                    while (idx < response.Result2.Count)
                    {
                        s_Instance.AddRewardItemToInven(response.Result2[idx]);
                        ++idx;
                    }

                    s_Instance.m_InfoNotifyData.setNotify();

					// Starts guide 8, the soul stone fusion sequence, together with the soul stone
					// dialogue.
					s_Instance.m_tutoGuideIdx = 8;
                    s_Instance.TutoDialogue((int)SCRIPT_EVENT.SCRIPT_EVENT_TUTO_SOUL_STONE);
				}
				else if (endTuto == (int)TUTORIAL_IDX.TUTO_SOUL_STONE)
                {
                    // 가이드 메세지 출력
                    s_Instance.m_tutoGuideIdx = 1;
                    // Starts guide 1, the training school sequence.
                    s_Instance.TutoDialogue((int)SCRIPT_EVENT.SCRIPT_EVENT_TUTO_TRANNING);
                }
                else if (endTuto == (int)TUTORIAL_IDX.TUTO_TRANNING_GUIDE)
                {
                    // Starts guide 2, the formation hero sequence, with the port dialogue.
                    s_Instance.m_tutoGuideIdx = 2;

                    s_Instance.TutoDialogue((int)SCRIPT_EVENT.SCRIPT_EVENT_TUTO_PORT);
                }
                else if (endTuto == (int)TUTORIAL_IDX.TUTO_PORT_GUIDE)
                {
                    // The STAGE tutorials form a chain: PORT_GUIDE leads to the first solo stage
                    // dialogue, each STAGE tutorial to the next FIRST_STAGE dialogue, and
                    // STAGE_TEST_TILE to the battle count dialogue.
                    s_Instance.TutoDialogue((int)SCRIPT_EVENT.SCRIPT_EVENT_TUTO_FIRST_STAGE_SOLO);
                }
                else if (endTuto == (int)TUTORIAL_IDX.TUTO_STAGE_SOLO)
                {
                    s_Instance.TutoDialogue((int)SCRIPT_EVENT.SCRIPT_EVENT_TUTO_FIRST_STAGE_SOLO_TILE);
                }
                else if (endTuto == (int)TUTORIAL_IDX.TUTO_STAGE_SOLO_TILE)
                {
                    s_Instance.TutoDialogue((int)SCRIPT_EVENT.SCRIPT_EVENT_TUTO_FIRST_STAGE_TEAM);
                }
                else if(endTuto == (int)TUTORIAL_IDX.TUTO_STAGE_TEAM)
                {
					s_Instance.TutoDialogue((int)SCRIPT_EVENT.SCRIPT_EVENT_TUTO_FIRST_STAGE_TEAM_TILE);
				}
                else if(endTuto == (int)TUTORIAL_IDX.TUTO_STAGE_TEAM_TILE)
                {
					s_Instance.TutoDialogue((int)SCRIPT_EVENT.SCRIPT_EVENT_TUTO_FIRST_STAGE_TEST);
				}
                else if(endTuto == (int)TUTORIAL_IDX.TUTO_STAGE_TEST)
                {
					s_Instance.TutoDialogue((int)SCRIPT_EVENT.SCRIPT_EVENT_TUTO_FIRST_STAGE_TEST_TILE);
				}
                else if(endTuto == (int)TUTORIAL_IDX.TUTO_STAGE_TEST_TILE)
                {
					s_Instance.TutoDialogue((int)SCRIPT_EVENT.SCRIPT_EVENT_TUTO_BATTLE_COUNT);
				}
                else if (endTuto == (int)TUTORIAL_IDX.TUTO_STAGE_GUIDE_1)
                {
                    // Each STAGE_GUIDE tutorial maps to its matching _END dialogue; none of them
                    // changes the guide index.
                    s_Instance.TutoDialogue((int)SCRIPT_EVENT.SCRIPT_EVENT_TUTO_STAGE_GUIDE_1_END);
                }
                else if (endTuto == (int)TUTORIAL_IDX.TUTO_STAGE_GUIDE_2)
                {
                    s_Instance.TutoDialogue((int)SCRIPT_EVENT.SCRIPT_EVENT_TUTO_STAGE_GUIDE_2_END);
                }
                else if (endTuto == (int)TUTORIAL_IDX.TUTO_STAGE_GUIDE_3)
                {
                    s_Instance.TutoDialogue((int)SCRIPT_EVENT.SCRIPT_EVENT_TUTO_STAGE_GUIDE_3_END);
                }
                else if (endTuto == (int)TUTORIAL_IDX.TUTO_STAGE_GUIDE_4)
                {
                    s_Instance.TutoDialogue((int)SCRIPT_EVENT.SCRIPT_EVENT_TUTO_STAGE_GUIDE_4_END);
                }
                else if (endTuto == (int)TUTORIAL_IDX.TUTO_STAGE_GUIDE_5)
                {
                    s_Instance.TutoDialogue((int)SCRIPT_EVENT.SCRIPT_EVENT_TUTO_STAGE_GUIDE_5_END);
                }
                else if (endTuto == (int)TUTORIAL_IDX.TUTO_STAGE_GUIDE_6)
                {
                    s_Instance.TutoDialogue((int)SCRIPT_EVENT.SCRIPT_EVENT_TUTO_STAGE_GUIDE_6_END);
                }
                else if (endTuto == (int)TUTORIAL_IDX.TUTO_STAGE_GUIDE_7)
                {
                    s_Instance.TutoDialogue((int)SCRIPT_EVENT.SCRIPT_EVENT_TUTO_STAGE_GUIDE_7_END);
                }
                else if (endTuto == (int)TUTORIAL_IDX.TUTO_STAGE_GUIDE_8)
                {
                    s_Instance.TutoDialogue((int)SCRIPT_EVENT.SCRIPT_EVENT_TUTO_STAGE_GUIDE_8_END);
                }
                else if (endTuto == (int)TUTORIAL_IDX.TUTO_STAGE_GUIDE_9)
                {
                    s_Instance.TutoDialogue((int)SCRIPT_EVENT.SCRIPT_EVENT_TUTO_STAGE_GUIDE_9_END);
                }
                else if (endTuto == (int)TUTORIAL_IDX.TUTO_STAGE_GUIDE_10)
                {
                    s_Instance.TutoDialogue((int)SCRIPT_EVENT.SCRIPT_EVENT_TUTO_STAGE_GUIDE_10_END);
                }
            }
        }
        else
        {
            // Hands the failed response to the network manager's error handling and logs its
            // return code. The tutorial stays pending locally unless the caller already set its
            // bit.
            NetworkMgr.Instance.ProcessError(response);
            DBG.Log(response.ReturnCode);
        }
    }

    // step 튜토리얼.
    public static bool IsStepTutorial(int flag, eStageType stageType)
    {
        // Step tutorials are tracked as one number per stage type rather than as bits. A step is
        // pending when its flag is greater than the highest stored step: with m_abyssTutoClear at
        // 2, flag 3 is pending and flag 2 is not. Stage types other than Abyss and HeroStory, and
        // every stage while disconnected, count as done.
        if (NetworkMgr.IsConnected() == false)
            return false;

        if (eStageType.Abyss == stageType)
        {
            if (m_abyssTutoClear < flag)
            {
                return true;
            }
        }
        else if (eStageType.HeroStory == stageType)
        {
            if (m_heroStoryTutoClear < flag)
            {
                return true;
            }
        }
        
        return false;
    }
    
    /// <summary>
    /// Stores flag as the stage type's cleared step and plays the dialogue at the base event plus
    /// flag; for example flag 3 on Abyss plays _800_ABYSS_BREAK + 3. It assigns instead of keeping
    /// a maximum, so a smaller flag would lower the counter. coStepTutorial checks IsStepTutorial
    /// first, so through that path the counter only rises. Other stage types change nothing.
    /// </summary>
    public static void SetStepTutorial(int flag, eStageType stageType)
    {
		if (eStageType.Abyss == stageType)
        {
            m_abyssTutoClear = flag;
            s_Instance.TutoDialogue((int)SCRIPT_EVENT._800_ABYSS_BREAK + flag);
        }
        else if (eStageType.HeroStory == stageType)
        {
			m_heroStoryTutoClear = flag;
			s_Instance.TutoDialogue((int)SCRIPT_EVENT._700_NEW_MONSTER + flag);
        }
	}

    /// <summary>
    /// Sends the step and stage type to the server and waits behind a loading bar. After a
    /// successful reply it records the step only if it is still above the stored one, so a repeated
    /// or older step plays no dialogue. The bool result is not read.
    /// </summary>
    public IEnumerator coStepTutorial(int endTuto, eStageType stageType)
    {
        var response = NetworkMgr.GameServer.SendOPREncrypted<bool>("sendStepTutorial", endTuto, stageType);
        yield return response.WaitUntilDoneWithLoadingBar();

        if (response.IsSucceeded)
        {
            if (EpicTales.IsStepTutorial(endTuto, stageType))
            {
                EpicTales.SetStepTutorial(endTuto, stageType);
            }
        }
        else
        {
            // On failure nothing is recorded; the error goes to the network manager and the return
            // code is logged.
            NetworkMgr.Instance.ProcessError(response);
            DBG.Log(response.ReturnCode);
        }
    }

}
