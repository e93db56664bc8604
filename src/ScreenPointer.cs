/*
 * Drives the on-screen targeting for a character's final skill, reading and writing battle state
 * on the BattleMgr singleton every frame. Update first refreshes the cached skill from
 * BattleMgr.s_Instance.finalChar and, in tutorial stages, shows or hides a marker aimed at a
 * chosen character. While finalChar is set it lazily spawns a range ring around the caster, sized
 * and coloured from the skill's target kind. While finalTargeting is set it raycasts the mouse
 * onto Ground, clamps the aim point to the skill's reach and moves a second indicator there. It
 * then collects the covered characters into finalChar.finalTargetList, highlighting them with
 * FinalAnimation(0) and resetting the rest with FinalAnimation(0, true, false). When aiming stops
 * it removes the indicator and clears highlights, and OnDisable destroys both rings and clears
 * finalChar.
 */
using System.Collections.Generic;
using UnityEngine;

public class ScreenPointer : MonoBehaviour
{
    /// <summary>
    /// Holds the child transform returned by CreateVFX, so moving, rotating and destroying act on
    /// its parent. It stays null until the first Ground hit while aiming, and it is rebuilt once
    /// Unity reports the destroyed object as null again. It is never assigned for WIDTH skills.
    /// </summary>
    private Transform TargetRing; //타겟되는 링
    /// <summary>
    /// Created once at the caster's flattened position and never recreated until OnDisable, so a
    /// later skill keeps the first ring's size and colour. Its position is the origin for every
    /// range clamp and distance test while aiming.
    /// </summary>
    private Transform SkillRangeRing; //사정범위 링
    /// <summary>
    /// Instance of the TutoTargeting prefab. It is created on first need and afterwards only
    /// deactivated and reactivated, never destroyed here.
    /// </summary>
    private Transform SkillPosition; //튜토리얼 대상 타겟 스킬 위치
    /// <summary>
    /// Refreshed from finalChar each frame. It keeps the last fetched skill when finalChar is null.
    /// </summary>
    ProtoSkill skill;
    /// <summary>
    /// Fed to CreateVFX as the _TintColor of the range ring; the aiming indicators use their own
    /// inline colours instead.
    /// </summary>
    private Color AllyColor = new Color(0, 0.77f, 0); //아군 색깔
    /// <summary>
    /// Used for every range ring except ally-targeting POSITION skills and the ally PARTY case.
    /// </summary>
    private Color EnemyColor = new Color(0.77f, 0, 0); //적군 색깔

    //타겟팅
    Transform CreateVFX(string vfxName, Vector3 pos, Color color)
    {
        // Spawns a battle VFX prefab by name under Prefabs/Battle/ and returns its first child, or
        // null when the prefab can't be loaded. Callers scale the returned child directly, so a
        // missing prefab fails at their next line.
        GameObject vfxObj = BundleResources.Load("Prefabs/Battle/" + vfxName) as GameObject;

        if (vfxObj == null)
        {
            return null;
        }

        // Forces the spawn onto the y = 0 ground plane whatever height the caller passed. This
        // keeps later distance checks between rings purely horizontal.
        pos.y = 0.0f;
        // Uses the prefab's own rotation so its authored orientation is kept instead of being
        // reset to identity.
        GameObject go = Instantiate(vfxObj, pos, vfxObj.transform.rotation) as GameObject;

        // Returns the first child rather than the root. Callers scale this child and move or
        // rotate the parent, so both transforms can be set independently.
        Transform vfxTransform = go.transform.GetChild(0);
        Renderer childRenderer = vfxTransform.gameObject.GetComponent<Renderer>();

        if (childRenderer != null)
        {
            // Renderer.materials hands back per-renderer material instances, so the tint changes
            // only this spawned copy and not the shared prefab material.
            childRenderer.materials[0].SetColor("_TintColor", color);
        }

        return vfxTransform;
    }

    void OnDisable()
    {
        // Clearing finalChar ends targeting on the manager. Update then has no caster when it next
        // runs, so no ring is rebuilt until a new final character is set.
        BattleMgr.s_Instance.finalChar = null;

        // Destroys the parent because the fields hold the child returned by CreateVFX. Destroying
        // only the child would leave the empty root behind.
        if (TargetRing != null)
            DestroyObject(TargetRing.parent.gameObject);
        if (SkillRangeRing != null)
            DestroyObject(SkillRangeRing.parent.gameObject);

        // The tutorial marker is hidden, not destroyed, so Update can reactivate the same instance
        // later.
        if (SkillPosition != null && SkillPosition.gameObject.activeSelf)
        {
            SkillPosition.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Runs in four stages each frame, and the order matters: refresh the skill, update the
    /// tutorial marker, create the range ring, then either aim or reset. A TARGET aim that finds no
    /// candidate returns early and skips nothing but the rest of its own branch.
    /// </summary>
    void Update()
    {
        if (BattleMgr.s_Instance.finalChar != null)
        {
            // Later stages read skill without fetching it again, so this must run before them.
            skill = BattleMgr.s_Instance.finalChar.baseObj.GetSkill(eSkillType.FINAL);
        }

        //튜토리얼 일때만 생성
        if (EpicTales.s_Instance.stageInfo.stageType == eStageType.tutorial)
        {
            // Hides the marker whenever there is no final character or it isn't flagged with
            // bTutoSkill. Otherwise it is shown for the marked character.
            if (BattleMgr.s_Instance.finalChar == null || BattleMgr.s_Instance.finalChar.bTutoSkill == false)
            {
                if (SkillPosition != null && SkillPosition.gameObject.activeSelf)
                {
                    SkillPosition.gameObject.SetActive(false);
                }
            }
            else
            {
                // Stays null when the caster's vnum matches neither case or no living match is
                // found. SetTarget then receives null.
                CharObj targetObj = null;
                // The caster's vnum decides which side is searched: one value scans the enemy
                // array and another scans the hero array, each for a specific vnum.
                if (BattleMgr.s_Instance.finalChar.m_iVnum == 14021) //세나일때
                {
                    for (int i = 0; i < BattleMgr.s_Instance.m_EnemyCharList.Length; ++i)
                    {
                        // Array slots may be empty or hold dead characters; both are skipped so
                        // only a living match is chosen. The first living match ends the search.
                        if (BattleMgr.s_Instance.m_EnemyCharList[i] == null || BattleMgr.s_Instance.m_EnemyCharList[i].IsDead())
                        {
                            continue;
                        }

                        if (BattleMgr.s_Instance.m_EnemyCharList[i].m_iVnum == 15016) //더미 타겟 찾기
                        {
                            targetObj = BattleMgr.s_Instance.m_EnemyCharList[i];
                            break;
                        }
                    }
                }
                else if (BattleMgr.s_Instance.finalChar.m_iVnum == 15020) //콘사일때
                {
                    for (int i = 0; i < BattleMgr.s_Instance.m_HeroCharList.Length; ++i)
                    {
                        if (BattleMgr.s_Instance.m_HeroCharList[i] == null || BattleMgr.s_Instance.m_HeroCharList[i].IsDead())
                        {
                            continue;
                        }

                        if (BattleMgr.s_Instance.m_HeroCharList[i].m_iVnum == 14001) //엘린 찾기
                        {
                            targetObj = BattleMgr.s_Instance.m_HeroCharList[i];
                            break;
                        }
                    }
                }

                if (SkillPosition == null)
                {
                    // First use: instantiate the marker and hang it under the parent of btnInfo's
                    // transform.
                    GameObject go = Instantiate(BundleResources.Load("Prefabs/Battle/TutoTargeting"), Vector3.zero, Quaternion.identity) as GameObject;

                    SkillPosition = go.transform;
                    // SetParent keeps the world position by default, so the local position and
                    // scale are reset right after. That pins the marker to its new parent's origin
                    // at unit scale.
                    SkillPosition.SetParent(BattleMgr.s_Instance.btnInfo.transform.parent);
                    SkillPosition.localPosition = new Vector3(0,0,0);
                    SkillPosition.localScale = new Vector3(1,1,1);

                    // The target is only assigned when the marker is created or reactivated. While
                    // it stays active, a change of target isn't picked up.
                    SkillPosition.GetComponent<TutorialTarget>().SetTarget(targetObj);
                }
                else if (SkillPosition.gameObject.activeSelf == false)
                {
                    // Reactivates the existing marker and aims it at the freshly searched target.
                    SkillPosition.gameObject.SetActive(true);
                    SkillPosition.GetComponent<TutorialTarget>().SetTarget(targetObj);
                }
            }
        }

        //타게팅 범위 표시
        if (BattleMgr.s_Instance.finalChar)
        {
            // Ring scales below are radius times two. For example, a Splashrange of 3 gives an x/y
            // scale of 6, 6, 1. LineAngle is only used later in the ANGLE aiming branch.
            float Splashrange = skill.m_fSplashRange;
            float Targetrange = skill.m_fTargetRange;
            float Linerange = skill.m_fLineRange;
            float Linewidth = skill.m_fLineWidth;
            float LineAngle = skill.m_fLineAngle;

            // PARTY skills need no aiming. Every frame, each valid character within Splashrange of
            // the caster is highlighted.
            if (skill.m_eTargetKind == eTargetKind.PARTY)
            {
                List<CharObj> arrTarget = new List<CharObj>();
                List<CharObj> arrOther = new List<CharObj>();

                // A player caster treats monsters as targets and its own players as the other
                // side; a monster caster swaps the two.
                if (BattleMgr.s_Instance.finalChar.IsPlayer())
                {
                    arrOther = BattleMgr.s_Instance.arrPlayerList;
                    arrTarget = BattleMgr.s_Instance.arrMonsterList;
                }
                else
                {
                    arrOther = BattleMgr.s_Instance.arrMonsterList;
                    arrTarget = BattleMgr.s_Instance.arrPlayerList;
                }

                List<CharObj> temp = new List<CharObj>();
                // Target type 5 or one of the three listed caster vnums means the skill lands on
                // the caster's own side. It then gets a green ring and searches arrOther instead
                // of arrTarget.
                if (skill.m_iTargetType == 5 || BattleMgr.s_Instance.finalChar.m_iVnum == 12009 || BattleMgr.s_Instance.finalChar.m_iVnum == 13017 || BattleMgr.s_Instance.finalChar.m_iVnum == 15011) //아군 타게팅 스킬, 윈드보름
                {
                    if (!SkillRangeRing)
                    {
                        SkillRangeRing = CreateVFX("Target_Range", BattleMgr.s_Instance.finalChar.gameObject.transform.position, AllyColor);
                        SkillRangeRing.transform.localScale = new Vector3(Splashrange * 2, Splashrange * 2, 1);
                    }

                    // Measures the splash from the caster itself, not from a chosen point.
                    temp = RangeUtility.GetRangeContains<CharObj>(Splashrange, BattleMgr.s_Instance.finalChar, arrOther);
                }
                else
                {
                    if (!SkillRangeRing)
                    {
                        SkillRangeRing = CreateVFX("Target_Range", BattleMgr.s_Instance.finalChar.gameObject.transform.position, EnemyColor);
                        SkillRangeRing.transform.localScale = new Vector3(Splashrange * 2, Splashrange * 2, 1);
                    }

                    temp = RangeUtility.GetRangeContains<CharObj>(Splashrange, BattleMgr.s_Instance.finalChar, arrTarget);
                }

                // In a dragon battle, a dummy first hit means enemy slot 0 is highlighted as well.
                if (BattleMgr.IsDragonBattle() && temp.Count > 0 && temp[0].bDummyMon)
                {
                    BattleMgr.s_Instance.m_EnemyCharList[0].FinalAnimation(0);
                }

                // Highlights each living, searchable character found in range. This block never
                // resets highlights on characters that leave the range.
                for (int i = 0; i < temp.Count; ++i)
                {
                    if (temp[i] == null || temp[i].IsDead())
                    {
                        continue;
                    }

                    if (temp[i].NonSearchTarget())
                    {
                        continue;
                    }

                    temp[i].FinalAnimation(0);
                 }
            }
            else if (skill.m_eTargetKind == eTargetKind.POSITION)
            {
                // POSITION ring radius is the throw distance Targetrange. Its colour follows
                // IsTargettForAlly on the caster's vnum, green for ally skills and red otherwise.
                if (!SkillRangeRing)
                {
                    if (IsTargettForAlly(BattleMgr.s_Instance.finalChar.m_iVnum))
                    {
                        SkillRangeRing = CreateVFX("Target_Range", BattleMgr.s_Instance.finalChar.gameObject.transform.position, AllyColor);
                    }
                    else
                    {
                        SkillRangeRing = CreateVFX("Target_Range", BattleMgr.s_Instance.finalChar.gameObject.transform.position, EnemyColor);
                    }

                    SkillRangeRing.transform.localScale = new Vector3(Targetrange * 2, Targetrange * 2, 1);
                }
            }
            else if (skill.m_eTargetKind == eTargetKind.TARGET)
            {
                if (!SkillRangeRing)
                {
                    // TARGET skills always get a red ring sized to Targetrange, the farthest a
                    // main target may stand from the caster.
                    SkillRangeRing = CreateVFX("Target_Range", BattleMgr.s_Instance.finalChar.gameObject.transform.position, EnemyColor);
                    SkillRangeRing.transform.localScale = new Vector3(Targetrange * 2, Targetrange * 2, 1);
                }
            }
            else if (skill.m_eTargetKind == eTargetKind.RECT)
            {
                if (!SkillRangeRing)
                {
                    // RECT uses Linerange as the radius, the full length the rectangle reaches
                    // from the caster.
                    SkillRangeRing = CreateVFX("Target_Range", BattleMgr.s_Instance.finalChar.gameObject.transform.position, EnemyColor);
                    SkillRangeRing.transform.localScale = new Vector3(Linerange * 2, Linerange * 2, 1);
                }
            }
            else if (skill.m_eTargetKind == eTargetKind.ANGLE)
            {
                if (!SkillRangeRing)
                {
                    // ANGLE also uses Linerange as the radius, the reach of the sector.
                    SkillRangeRing = CreateVFX("Target_Range", BattleMgr.s_Instance.finalChar.gameObject.transform.position, EnemyColor);
                    SkillRangeRing.transform.localScale = new Vector3(Linerange * 2, Linerange * 2, 1);
                }
            }
            else if (skill.m_eTargetKind == eTargetKind.WIDTH)
            {
                if (!SkillRangeRing)
                {
                    // WIDTH uses a different prefab. Only its y scale is set to Linewidth, and its
                    // authored x scale is kept.
                    SkillRangeRing = CreateVFX("Target_Width", BattleMgr.s_Instance.finalChar.gameObject.transform.position, EnemyColor);
                    SkillRangeRing.transform.localScale = new Vector3(SkillRangeRing.transform.localScale.x, Linewidth, 1);
                }
            }
        }

        //최종기 준비가 완료 되서 타게팅 
        if (BattleMgr.s_Instance.finalTargeting == true)
        {
            // Aiming phase. It needs SkillRangeRing from the block above, because every clamp and
            // placement measures from its position.
            float Splashrange = skill.m_fSplashRange;
            float Targetrange = skill.m_fTargetRange;
            float Linerange = skill.m_fLineRange;
            float Linewidth = skill.m_fLineWidth;
            float LineAngle = skill.m_fLineAngle;

            // Casts from the mouse up to 1000 units. Only hits on Ground-tagged objects update the
            // aim; any other hit leaves last frame's targets and indicator as they were.
            Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
            RaycastHit hit;

            if (Physics.Raycast(ray, out hit, 1000))
            {
                if (hit.transform.gameObject.CompareTag("Ground"))
                {
                    // The first Ground hit only creates the indicator in the else branch below.
                    // From the next frame on, this branch moves it and recomputes the targets.
                    if (TargetRing != null)
                    {
                        Vector3 targetPos = hit.point;
                        targetPos.y = 0;

                        // Clamps the aim point onto the range circle. For example, with the ring
                        // at the origin, Targetrange 5 and a hit at (8, 0, 6), the distance is 10,
                        // so the point becomes (4, 0, 3).
                        if (skill.m_eTargetKind == eTargetKind.POSITION)
                        {
                            if (Vector3.Distance(SkillRangeRing.position, targetPos) > Targetrange)
                            {
                                Vector3 dir = targetPos - SkillRangeRing.position;
                                targetPos = SkillRangeRing.position + dir.normalized * Targetrange;
                            }

                            targetPos.y = 0;

                            // POSITION always publishes the clamped point as the caster's
                            // targetPos.
                            BattleMgr.s_Instance.finalChar.targetPos = targetPos;

                            TargetRing.parent.gameObject.transform.position = targetPos;

                            List<CharObj> arrTarget = new List<CharObj>();

                            // Ally-targeting casters pick their own side as candidates. All others
                            // pick the opposing side.
                            if (IsTargettForAlly(BattleMgr.s_Instance.finalChar.m_iVnum))
                            {
                                if (BattleMgr.s_Instance.finalChar.IsPlayer())
                                {
                                    arrTarget = BattleMgr.s_Instance.arrPlayerList;
                                }
                                else
                                {
                                    arrTarget = BattleMgr.s_Instance.arrMonsterList;
                                }
                            }
                            else
                            {
                                if (BattleMgr.s_Instance.finalChar.IsPlayer())
                                {
                                    arrTarget = BattleMgr.s_Instance.arrMonsterList;
                                }
                                else
                                {
                                    arrTarget = BattleMgr.s_Instance.arrPlayerList;
                                }
                            }

                            // Splash is centred on the clamped aim point, not on the caster.
                            List<CharObj> temp = RangeUtility.GetRangeContains<CharObj>(Splashrange, targetPos, arrTarget);
                            // In dragon battles against monsters, enemy slot 0 mirrors whether
                            // anything is in range: highlighted when temp is non-empty, reset
                            // otherwise.
                            if (BattleMgr.IsDragonBattle() && arrTarget.Count > 0 && arrTarget[0].IsMonster())
                            {
                                if (temp.Count > 0)
                                {
                                    BattleMgr.s_Instance.m_EnemyCharList[0].FinalAnimation(0);
                                }
                                else
                                {
                                    BattleMgr.s_Instance.m_EnemyCharList[0].FinalAnimation(0, true, false);
                                }
                            }

                            // For each candidate, dead, revive-target and caster entries are
                            // skipped. An in-range searchable one is highlighted, an in-range
                            // unsearchable one is dropped from temp and reset, and an out-of-range
                            // one is reset. Removing from temp is safe because the loop walks
                            // arrTarget.
                            for (int i = 0; i < arrTarget.Count; ++i)
                            {
                                if (arrTarget[i] == null || arrTarget[i].IsDead() || arrTarget[i].IsReviveTarget)
                                {
                                    continue;
                                }

                                if (arrTarget[i] == BattleMgr.s_Instance.finalChar)
                                {
                                    continue;
                                }

                                if (temp.Contains(arrTarget[i]))
                                {
                                    if (arrTarget[i].NonSearchTarget())
                                    {
                                        temp.Remove(arrTarget[i]);
                                        arrTarget[i].FinalAnimation(0, true, false);
                                    }
                                    else
                                    {
                                        arrTarget[i].FinalAnimation(0);
                                    }
                                }
                                else
                                {
                                    arrTarget[i].FinalAnimation(0, true, false);
                                }
                            }

                            // Publishes the filtered splash list as the caster's target list for
                            // this frame.
                            BattleMgr.s_Instance.finalChar.finalTargetList = temp;
                        }
                        else if (skill.m_eTargetKind == eTargetKind.TARGET)
                        {
                            // Same clamp as POSITION, but outside tutorials targetPos isn't
                            // written. The caster's final target comes from the list built below.
                            if (Vector3.Distance(SkillRangeRing.position, targetPos) > Targetrange)
                            {
                                Vector3 dir = targetPos - SkillRangeRing.position;
                                targetPos = SkillRangeRing.position + dir.normalized * Targetrange;
                            }

                            targetPos.y = 0;
                            if (EpicTales.s_Instance.stageInfo.stageType == eStageType.tutorial)
                            {
                                BattleMgr.s_Instance.finalChar.targetPos = targetPos;
                            }

                            List<CharObj> arrTarget = new List<CharObj>();

                            if (BattleMgr.s_Instance.finalChar.IsPlayer())
                            {
                                arrTarget = BattleMgr.s_Instance.arrMonsterList;
                            }
                            else
                            {
                                arrTarget = BattleMgr.s_Instance.arrPlayerList;
                            }

                            // Finds the living, searchable candidate nearest the cursor among
                            // those within Targetrange of the ring. Starting curDist at 999 means
                            // a candidate 999 or more from the cursor is never picked.
                            CharObj targetObj = null;
                            float curDist = 999;
                            for (int i = 0; i < arrTarget.Count; ++i)
                            {
                                if (arrTarget[i] == null || arrTarget[i].IsDead() || arrTarget[i].IsReviveTarget)
                                {
                                    continue;
                                }

                                if (arrTarget[i].NonSearchTarget())
                                {
                                    continue;
                                }

                                if (Vector3.Distance(SkillRangeRing.position, arrTarget[i].transform.position) > Targetrange)
                                {
                                    continue;
                                }

                                float dist = Vector3.Distance(targetPos, arrTarget[i].transform.position);
                                if (dist < curDist)
                                {
                                    curDist = dist;
                                    targetObj = arrTarget[i];
                                }
                            }

                            // With no candidate, the rest of Update is skipped this frame. The
                            // indicator, highlights and finalTargetList keep last frame's state.
                            if (targetObj == null)
                            {
                                return;
                            }

                            // Snaps the indicator and the splash centre onto the chosen target
                            // rather than the cursor.
                            targetPos = targetObj.transform.position;

                            TargetRing.parent.gameObject.transform.position = targetPos;

                            // The main target goes first, then every other character within
                            // Splashrange of it, so the main target is never listed twice.
                            List<CharObj> finalTarget = new List<CharObj>();
                            finalTarget.Add(targetObj);

                            List<CharObj> temp = RangeUtility.GetRangeContains<CharObj>(Splashrange, targetPos, arrTarget);
                            for (int i = 0; i < temp.Count; ++i)
                            {
                                if (targetObj == temp[i])
                                {
                                    continue;
                                }

                                finalTarget.Add(temp[i]);
                            }

                            if (BattleMgr.IsDragonBattle() && arrTarget.Count > 0 && arrTarget[0].IsMonster())
                            {
                                if (finalTarget.Count > 0)
                                {
                                    BattleMgr.s_Instance.m_EnemyCharList[0].FinalAnimation(0);
                                }
                                else
                                {
                                    BattleMgr.s_Instance.m_EnemyCharList[0].FinalAnimation(0, true, false);
                                }
                            }

                            // Same highlight and reset pass as POSITION over finalTarget. Here the
                            // caster isn't skipped explicitly, since arrTarget is the opposing
                            // side.
                            for (int i = 0; i < arrTarget.Count; ++i)
                            {
                                if (arrTarget[i] == null || arrTarget[i].IsDead() || arrTarget[i].IsReviveTarget)
                                {
                                    continue;
                                }

                                if (finalTarget.Contains(arrTarget[i]))
                                {
                                    if (arrTarget[i].NonSearchTarget())
                                    {
                                        finalTarget.Remove(arrTarget[i]);
                                        arrTarget[i].FinalAnimation(0, true, false);
                                    }
                                    else
                                    {
                                        arrTarget[i].FinalAnimation(0);
                                    }
                                }
                                else
                                {
                                    arrTarget[i].FinalAnimation(0, true, false);
                                }
                            }

                            BattleMgr.s_Instance.finalChar.finalTargetList = finalTarget;
                        }
                        else if (skill.m_eTargetKind == eTargetKind.RECT)
                        {
                            // Clamps the cursor into Linerange, then derives newPos at exactly
                            // Linerange along that direction. For example, with the ring at the
                            // origin, Linerange 10 and the cursor at (3, 0, 4), targetPos stays
                            // (3, 0, 4) and newPos becomes (6, 0, 8).
                            if (Vector3.Distance(SkillRangeRing.position, targetPos) > Linerange)
                            {
                                Vector3 dir = targetPos - SkillRangeRing.position;
                                targetPos = SkillRangeRing.position + dir.normalized * Linerange;
                            }

                            targetPos.y = 0;
                            BattleMgr.s_Instance.finalChar.targetPos = targetPos;

                            Vector3 newPos = Vector3.zero;

                            Vector3 dir2 = targetPos - SkillRangeRing.position;
                            newPos = SkillRangeRing.position + dir2.normalized * Linerange;

                            // Moves the indicator to the caster first so that LookAt aims from the
                            // caster's position. Only then is it moved to the far end, so it
                            // points along the line while sitting at its end.
                            TargetRing.parent.gameObject.transform.position = SkillRangeRing.position;
                            TargetRing.parent.transform.LookAt(newPos);
                            TargetRing.parent.gameObject.transform.position = newPos;

                            // Lifting the aim point to the caster's own height makes LookAt turn
                            // the caster around the vertical axis only.
                            targetPos.y = BattleMgr.s_Instance.finalChar.gameObject.transform.position.y;
                            BattleMgr.s_Instance.finalChar.gameObject.transform.LookAt(targetPos);

                            List<CharObj> arrTarget = new List<CharObj>();

                            if (BattleMgr.s_Instance.finalChar.IsPlayer())
                            {
                                arrTarget = BattleMgr.s_Instance.arrMonsterList;
                            }
                            else
                            {
                                arrTarget = BattleMgr.s_Instance.arrPlayerList;
                            }

                            // The rectangle is tested from the caster, so it depends on the LookAt
                            // just above having turned the caster toward the aim point.
                            List<CharObj> temp = RangeUtility.GetRectContains<CharObj>(Linewidth, Linerange, BattleMgr.s_Instance.finalChar, arrTarget, false);
                            if (BattleMgr.IsDragonBattle() && arrTarget.Count > 0 && arrTarget[0].IsMonster())
                            {
                                if (temp.Count > 0)
                                {
                                    BattleMgr.s_Instance.m_EnemyCharList[0].FinalAnimation(0);
                                }
                                else
                                {
                                    BattleMgr.s_Instance.m_EnemyCharList[0].FinalAnimation(0, true, false);
                                }
                            }

                            // Unlike the other kinds, this pass doesn't skip revive targets.
                            // Unsearchable hits are dropped from temp and reset.
                            for (int i = 0; i < arrTarget.Count; ++i)
                            {
                                if (arrTarget[i] == null || arrTarget[i].IsDead())
                                {
                                    continue;
                                }

                                if (temp.Contains(arrTarget[i]))
                                {
                                    if (arrTarget[i].NonSearchTarget())
                                    {
                                        temp.Remove(arrTarget[i]);
                                        arrTarget[i].FinalAnimation(0, true, false);
                                    }
                                    else
                                    {
                                        arrTarget[i].FinalAnimation(0);
                                    }
                                }
                                else
                                {
                                    arrTarget[i].FinalAnimation(0, true, false);
                                }
                            }

                            BattleMgr.s_Instance.finalChar.finalTargetList = temp;
                        }
                        else if (skill.m_eTargetKind == eTargetKind.ANGLE)
                        {
                            // Same clamp and newPos as RECT. The sector indicator, however, stays
                            // at the caster after LookAt, because a sector fans out from its apex.
                            if (Vector3.Distance(SkillRangeRing.position, targetPos) > Linerange)
                            {
                                Vector3 dir = targetPos - SkillRangeRing.position;
                                targetPos = SkillRangeRing.position + dir.normalized * Linerange;
                            }

                            targetPos.y = 0;
                            BattleMgr.s_Instance.finalChar.targetPos = targetPos;

                            Vector3 newPos = Vector3.zero;

                            Vector3 dir2 = targetPos - SkillRangeRing.position;
                            newPos = SkillRangeRing.position + dir2.normalized * Linerange;

                            TargetRing.parent.gameObject.transform.position = SkillRangeRing.position;
                            TargetRing.parent.transform.LookAt(newPos);

                            targetPos.y = BattleMgr.s_Instance.finalChar.gameObject.transform.position.y;
                            BattleMgr.s_Instance.finalChar.gameObject.transform.LookAt(targetPos);

                            List<CharObj> arrTarget = new List<CharObj>();

                            if (BattleMgr.s_Instance.finalChar.IsPlayer())
                            {
                                arrTarget = BattleMgr.s_Instance.arrMonsterList;
                            }
                            else
                            {
                                arrTarget = BattleMgr.s_Instance.arrPlayerList;
                            }

                            // The sector is tested from the caster with reach Linerange and spread
                            // LineAngle, after the caster has been turned toward the aim.
                            List<CharObj> temp = RangeUtility.GetSectorContains<CharObj>(Linerange, LineAngle, BattleMgr.s_Instance.finalChar, arrTarget, false);
                            if (BattleMgr.IsDragonBattle() && arrTarget.Count > 0 && arrTarget[0].IsMonster())
                            {
                                if (temp.Count > 0)
                                {
                                    BattleMgr.s_Instance.m_EnemyCharList[0].FinalAnimation(0);
                                }
                                else
                                {
                                    BattleMgr.s_Instance.m_EnemyCharList[0].FinalAnimation(0, true, false);
                                }
                            }

                            for (int i = 0; i < arrTarget.Count; ++i)
                            {
                                if (arrTarget[i] == null || arrTarget[i].IsDead() || arrTarget[i].IsReviveTarget)
                                {
                                    continue;
                                }

                                if (temp.Contains(arrTarget[i]))
                                {
                                    if (arrTarget[i].NonSearchTarget())
                                    {
                                        temp.Remove(arrTarget[i]);
                                        arrTarget[i].FinalAnimation(0, true, false);
                                    }
                                    else
                                    {
                                        arrTarget[i].FinalAnimation(0);
                                    }
                                }
                                else
                                {
                                    arrTarget[i].FinalAnimation(0, true, false);
                                }
                            }

                            BattleMgr.s_Instance.finalChar.finalTargetList = temp;
                        }
                    }
                    else
                    {
                        // Spawns the indicator for the current kind at the clamped aim point on
                        // the first Ground hit. Target lists are filled from the following frame.
                        if (skill.m_eTargetKind == eTargetKind.POSITION)
                        {
                            Vector3 targetPos = hit.point;
                            targetPos.y = 0;

                            if (Vector3.Distance(SkillRangeRing.position, targetPos) > Targetrange)
                            {
                                Vector3 dir = targetPos - SkillRangeRing.position;
                                targetPos = SkillRangeRing.position + dir.normalized * Targetrange;
                            }

                            targetPos.y = 0;

                            if (IsTargettForAlly(BattleMgr.s_Instance.finalChar.m_iVnum))
                            {
                                // Ally POSITION skills get a lime indicator and all others a red
                                // one. The scale below is the splash diameter.
                                TargetRing = CreateVFX("Target_Pos", targetPos, new Color(0.4f, 1f, 0.04f));
                            }
                            else
                            {
                                TargetRing = CreateVFX("Target_Pos", targetPos, new Color(1f, 0.13f, 0.04f));
                            }

                            TargetRing.transform.localScale = new Vector3(Splashrange * 2, Splashrange * 2, 1);
                        }
                        else if (skill.m_eTargetKind == eTargetKind.TARGET)
                        {
                            Vector3 targetPos = hit.point;
                            targetPos.y = 0;

                            if (Vector3.Distance(SkillRangeRing.position, targetPos) > Targetrange)
                            {
                                Vector3 dir = targetPos - SkillRangeRing.position;
                                targetPos = SkillRangeRing.position + dir.normalized * Targetrange;
                            }

                            targetPos.y = 0;

                            TargetRing = CreateVFX("Target_Target", targetPos, new Color(1f, 0.13f, 0.04f));

                            // A zero splash would shrink the indicator to nothing, so
                            // single-target skills get a fixed 0.5 scale marker instead.
                            if (Splashrange > 0)
                            {
                                TargetRing.transform.localScale = new Vector3(Splashrange * 2, Splashrange * 2, 1);
                            }
                            else
                            {
                                TargetRing.transform.localScale = new Vector3(0.5f, 0.5f, 1);
                            }
                        }
                        else if (skill.m_eTargetKind == eTargetKind.RECT)
                        {
                            Vector3 targetPos = hit.point;
                            targetPos.y = 0;

                            if (Vector3.Distance(SkillRangeRing.position, targetPos) > Linerange)
                            {
                                Vector3 dir = targetPos - SkillRangeRing.position;
                                targetPos = SkillRangeRing.position + dir.normalized * Linerange;
                            }

                            targetPos.y = 0;

                            // Placed like the RECT update branch: aimed from the caster, then
                            // moved to the far end. The child's z scale is stretched to Linerange
                            // along the facing.
                            TargetRing = CreateVFX("Target_Rect", targetPos, new Color(0.04f, 0.9f, 1f));

                            Vector3 newPos = Vector3.zero;
                            Vector3 dir2 = targetPos - SkillRangeRing.position;
                            newPos = SkillRangeRing.position + dir2.normalized * Linerange;

                            TargetRing.parent.gameObject.transform.position = SkillRangeRing.position;
                            TargetRing.parent.transform.LookAt(newPos);
                            TargetRing.parent.gameObject.transform.position = newPos;

                            TargetRing.transform.localScale = new Vector3(TargetRing.gameObject.transform.localScale.x, TargetRing.gameObject.transform.localScale.y, Linerange);

                        }
                        else if (skill.m_eTargetKind == eTargetKind.ANGLE)
                        {
                            Vector3 targetPos = hit.point;
                            targetPos.y = 0;

                            if (Vector3.Distance(SkillRangeRing.position, targetPos) > Linerange)
                            {
                                Vector3 dir = targetPos - SkillRangeRing.position;
                                targetPos = SkillRangeRing.position + dir.normalized * Linerange;
                            }

                            targetPos.y = 0;

                            TargetRing = CreateVFX("Target_Angle", targetPos, new Color(1f, 0.13f, 0.04f));

                            Vector3 newPos = Vector3.zero;
                            Vector3 dir2 = targetPos - SkillRangeRing.position;
                            newPos = SkillRangeRing.position + dir2.normalized * Linerange;

                            TargetRing.parent.gameObject.transform.position = SkillRangeRing.position;
                            TargetRing.parent.transform.LookAt(newPos);

                            // Passes LineAngle to the material's _Angle so the drawn sector
                            // matches the spread tested in the update branch. Its radius is scaled
                            // to Linerange.
                            Renderer childRenderer = TargetRing.gameObject.GetComponent<Renderer>();

                            if (childRenderer != null)
                            {
                                childRenderer.materials[0].SetFloat("_Angle", LineAngle);
                            }

                            TargetRing.transform.localScale = new Vector3(Linerange * 2, Linerange * 2, 1);
                        }
                        else if (skill.m_eTargetKind == eTargetKind.WIDTH)
                        {
                            // WIDTH never assigns TargetRing, so every aiming frame for it lands
                            // here. The range ring slides along z to the cursor, keeping its x and
                            // y.
                            Vector3 targetPos = hit.point;
                            targetPos.y = 0;

                            BattleMgr.s_Instance.finalChar.targetPos = targetPos;
                            SkillRangeRing.position = new Vector3(SkillRangeRing.position.x, SkillRangeRing.position.y, targetPos.z);

                            List<CharObj> arrTarget = new List<CharObj>();

                            if (BattleMgr.s_Instance.finalChar.IsPlayer())
                            {
                                arrTarget = BattleMgr.s_Instance.arrMonsterList;
                            }
                            else
                            {
                                arrTarget = BattleMgr.s_Instance.arrPlayerList;
                            }

                            List<CharObj> temp = new List<CharObj>();
                            // A candidate is in the band when its z is within half of Linewidth of
                            // the ring's z. For example, with Linewidth 4, any z within 2 counts.
                            // Null and dead entries are filtered only in the pass below.
                            for (int i = 0; i < arrTarget.Count; ++i)
                            {
                                float calWidth = Mathf.Abs(arrTarget[i].gameObject.transform.position.z - SkillRangeRing.position.z);
                                if (calWidth <= Linewidth / 2)
                                {
                                    temp.Add(arrTarget[i]);
                                }
                            }

                            if (BattleMgr.IsDragonBattle() && arrTarget.Count > 0 && arrTarget[0].IsMonster())
                            {
                                if (temp.Count > 0)
                                {
                                    BattleMgr.s_Instance.m_EnemyCharList[0].FinalAnimation(0);
                                }
                                else
                                {
                                    BattleMgr.s_Instance.m_EnemyCharList[0].FinalAnimation(0, true, false);
                                }
                            }

                            for (int i = 0; i < arrTarget.Count; ++i)
                            {
                                if (arrTarget[i] == null || arrTarget[i].IsDead() || arrTarget[i].IsReviveTarget)
                                {
                                    continue;
                                }

                                if (temp.Contains(arrTarget[i]))
                                {
                                    if (arrTarget[i].NonSearchTarget())
                                    {
                                        temp.Remove(arrTarget[i]);
                                        arrTarget[i].FinalAnimation(0, true, false);
                                    }
                                    else
                                    {
                                        arrTarget[i].FinalAnimation(0);
                                    }
                                }
                                else
                                {
                                    arrTarget[i].FinalAnimation(0, true, false);
                                }
                            }

                            // WIDTH publishes the filtered band list, and targetPos was set to the
                            // raw cursor point above.
                            BattleMgr.s_Instance.finalChar.finalTargetList = temp;
                        }
                    }
                }
            }
        }
        else
        {
            // Not aiming: the indicator is destroyed each frame until Unity reports it gone.
            if (TargetRing != null)
                DestroyObject(TargetRing.parent.gameObject);

            if (BattleMgr.s_Instance.finalChar != null)
            {

                // WIDTH previews its band even before aiming. The ring is recentred on the caster
                // at ground level, and in-band searchable characters are highlighted.
                // finalTargetList is left untouched here.
                if (skill.m_eTargetKind == eTargetKind.WIDTH)
                {
                    float Linewidth = skill.m_fLineWidth;

                    SkillRangeRing.position = new Vector3(BattleMgr.s_Instance.finalChar.transform.position.x, 0, BattleMgr.s_Instance.finalChar.transform.position.z);

                    List<CharObj> arrTarget = new List<CharObj>();

                    if (BattleMgr.s_Instance.finalChar.IsPlayer())
                    {
                        arrTarget = BattleMgr.s_Instance.arrMonsterList;
                    }
                    else
                    {
                        arrTarget = BattleMgr.s_Instance.arrPlayerList;
                    }

                    List<CharObj> temp = new List<CharObj>();
                    for (int i = 0; i < arrTarget.Count; ++i)
                    {
                        float calWidth = Mathf.Abs(arrTarget[i].gameObject.transform.position.z - SkillRangeRing.position.z);
                        if (calWidth <= Linewidth / 2)
                        {
                            temp.Add(arrTarget[i]);
                        }
                    }

                    if (BattleMgr.IsDragonBattle() && arrTarget.Count > 0 && arrTarget[0].IsMonster())
                    {
                        if (temp.Count > 0)
                        {
                            BattleMgr.s_Instance.m_EnemyCharList[0].FinalAnimation(0);
                        }
                        else
                        {
                            BattleMgr.s_Instance.m_EnemyCharList[0].FinalAnimation(0, true, false);
                        }
                    }

                    for (int i = 0; i < arrTarget.Count; ++i)
                    {
                        if (arrTarget[i] == null || arrTarget[i].IsDead())
                        {
                            continue;
                        }

                        if (temp.Contains(arrTarget[i]))
                        {
                            // In-band unsearchable characters are neither highlighted nor reset
                            // here, so they keep whatever state they had.
                            if (!arrTarget[i].NonSearchTarget())
                            {
                                arrTarget[i].FinalAnimation(0);
                            }
                        }
                        else
                        {
                            arrTarget[i].FinalAnimation(0, true, false);
                        }
                    }
                }
                else
                {
                    // PARTY returns early so the highlights set by the range block above aren't
                    // immediately undone.
                    if (skill.m_eTargetKind == eTargetKind.PARTY) return;

                    // Resets the highlight on every player and every monster except the caster
                    // itself, on whichever side the caster belongs.
                    for (int i = 0; i < BattleMgr.s_Instance.arrPlayerList.Count; ++i )
                    {
                        CharObj compare = BattleMgr.s_Instance.arrPlayerList[i];

                        if (compare == null)
                        {
                            continue;
                        }

                        if (BattleMgr.s_Instance.finalChar.IsPlayer() && compare == BattleMgr.s_Instance.finalChar)
                        {
                            continue;
                        }

                        compare.FinalAnimation(0, true, false);
                    }

                    for (int i = 0; i < BattleMgr.s_Instance.arrMonsterList.Count; ++i)
                    {
                        CharObj compare = BattleMgr.s_Instance.arrMonsterList[i];

                        if (compare == null)
                        {
                            continue;
                        }

                        if (BattleMgr.s_Instance.finalChar.IsMonster() && compare == BattleMgr.s_Instance.finalChar)
                        {
                            continue;
                        }

                        compare.FinalAnimation(0, true, false);
                    }

                    // In dragon battles, enemy slot 0 is reset too, since it is highlighted
                    // separately from the lists.
                    if (BattleMgr.IsDragonBattle())
                    {
                        BattleMgr.s_Instance.m_EnemyCharList[0].FinalAnimation(0, true, false);
                    }

                    // Clears the aim result, then turns the caster back toward its main target if
                    // it has one. This repeats every frame while finalChar is set and no aiming is
                    // in progress.
                    BattleMgr.s_Instance.finalChar.finalTargetList.Clear();
                    BattleMgr.s_Instance.finalChar.targetPos = Vector3.zero;

                    if (BattleMgr.s_Instance.finalChar.m_MainTarget != null)
                    {
                        BattleMgr.s_Instance.finalChar.RotateToTarget(BattleMgr.s_Instance.finalChar, BattleMgr.s_Instance.finalChar.m_MainTarget, 0);
                    }
                }
            }
        }

    }

    /// <summary>
    /// Returns true only for the vnums listed below. Callers use it to decide whether a POSITION
    /// skill searches the caster's own side and gets the green colours. Every other vnum targets
    /// the opposing side.
    /// </summary>
    private bool IsTargettForAlly(int vnum)
    {
        if (vnum == 11016 || vnum == 13027 || vnum == 14020 // 사엘
            || vnum == 11013 || vnum == 13020 || vnum == 14017 // 레나
            || vnum == 12017 || vnum == 13030 || vnum == 15020 // 콘사
            || vnum == 12023 || vnum == 13037 || vnum == 15027 // 클록
            || vnum == 11010 || vnum == 13015 || vnum == 14012 // 레이나
            || vnum == 12009 || vnum == 13017 || vnum == 15011 // 오벨
            || vnum == 15031
            || vnum == 14027 || vnum == 15036 // 나미엘, 휴드란
            || vnum == 14028 || vnum == 15037 // 마틸라, 테이저
            || vnum == 14039 || vnum == 15048  // 티나, 하바리
            )
        {
            return true;
        }

        return false;
    }
}
