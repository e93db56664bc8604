/*
 * Shows one hero model in a UI view and plays its victory animation. Setting picks a hero id and
 * starts the CreateCharacter coroutine. That coroutine either instantiates the hero or reactivates
 * a cached instance, places it, turns it to face the view and starts a victory clip. Update times
 * each one-shot clip and returns the model to stand_pose when the clip ends. Heroes 12019, 13033
 * and 15023 also bring a companion object, cached under key 1207, which has its own parallel set
 * of animation state fields. OnDisable destroys every cached object and resets the selection.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class UICreateCharObj : MonoBehaviour {

    HeroElement m_HeroElement;
    /// <summary>
    /// -1 means no hero is selected; OnDisable resets it to that value.
    /// </summary>
    public int mi_SelectHero = -1;
    /// <summary>
    /// Set only after CreateCharacter has set the hero up; OffHeroObject uses it to hide the
    /// previous hero when the selection changes.
    /// </summary>
    int mi_NowShowHero;

    CharObj m_CharObj;
    RuntimeAnimAdder m_runAnimObj;
    /// <summary>
    /// Cache of instantiated models keyed by hero id, capped at 20 entries; the companion is looked
    /// up by the literal key 1207, so its stored key must match that.
    /// </summary>
    Dictionary<int, GameObject> m_HeroObjectDic = new Dictionary<int, GameObject>();
    GameObject mg_HeroObj = null;

    CharObj m_EmilyCharObj;
    RuntimeAnimAdder m_runAnimEmilyObj;
    GameObject mg_EmilyObj = null;

    /// <summary>
    /// Animations that RandomAni picks from; cleared at the start of each CreateCharacter.
    /// </summary>
    List<AnimState> mlst_HeroUseSkillAni = new List<AnimState>();

    /// <summary>
    /// Length of the current one-shot clip, as returned by Play; Update compares mf_AniFrame
    /// against it.
    /// </summary>
    float mf_AniTime = 0f;
    float mf_AniFrame = 0f;
    /// <summary>
    /// True while a one-shot clip is being timed; while it is set, RandomAni and VictroyAni do
    /// nothing.
    /// </summary>
    bool mb_AniState = false;

    float mf_EmilyAniTime = 0f;
    float mf_EmilyAniFrame = 0f;
    bool mb_EmilyAniState;

    bool mb_NoVictoryAni = false;
    /// <summary>
    /// True when Setting switched to a different hero; VictroyAni then skips its stand_pose checks
    /// and starts victory at once.
    /// </summary>
    bool mb_VictoryState = false;
    bool mb_EmilyVictoryState = false;

    Vector3 mv3_Pos;
    /// <summary>
    /// Ids of 0 or below are ignored. Choosing the same hero again clears mb_VictoryState, while
    /// choosing a new one hides the old model first. mi_SelectHero is updated before the proto-data
    /// check, so an unknown id still becomes the selection but creates no model.
    /// </summary>
    public void Setting(Vector3 pos, int heroVnum = -1, bool noVictoryAni = false)
    {
        mb_NoVictoryAni = noVictoryAni;
        mv3_Pos = pos;
        if (heroVnum > 0)
        {
            
            if (mi_SelectHero == heroVnum)
            {
                mb_VictoryState = false;
            }
            else
            {
                OffHeroObject();
                mb_VictoryState = true;
            }

            // The companion's flag is copied only for these three ids; for other heroes it keeps
            // its previous value.
            if (heroVnum == 12019 || heroVnum == 13033 || heroVnum == 15023)
            {
                mb_EmilyVictoryState = mb_VictoryState;
            }

            mi_SelectHero = heroVnum;
            if (!EpicTales.s_Instance.m_protoDataMgr.heroElementDic.ContainsKey(heroVnum))
            {
                DBG.Log(heroVnum);
                return;
            }
            m_HeroElement = EpicTales.s_Instance.m_protoDataMgr.heroElementDic[heroVnum];
            // The coroutine is started by name, so it runs on this component.
            StartCoroutine("CreateCharacter");
        }
    }

    /// <summary>
    /// For companion heroes this also hides entry 1207, which CreateCharacter adds for those ids.
    /// </summary>
    void OffHeroObject()
    {
        if(mi_NowShowHero > 0)
        {
            if (m_HeroObjectDic.ContainsKey(mi_NowShowHero))
            {
                m_HeroObjectDic[mi_NowShowHero].SetActive(false);
                if (mi_NowShowHero == 12019 || mi_NowShowHero == 13033 || mi_NowShowHero == 15023)
                {
                    m_HeroObjectDic[1207].SetActive(false);
                }
            }
        }
    }

    void OnDisable()
    {
        // Keys are copied to a list and the dictionary is cleared only after the loop, so every
        // cached object is destroyed.
        List<int> rmList = new List<int>(m_HeroObjectDic.Keys);
        for (int i = 0; i < rmList.Count; i++)
        {
            GameObject obj = m_HeroObjectDic[rmList[i]];
            {
                Destroy(obj);
            }
        }
        mi_SelectHero = -1;
        m_HeroObjectDic.Clear();
        m_runAnimObj = null;
        m_CharObj = null;
        mg_HeroObj = null;

        m_runAnimEmilyObj = null;
        m_EmilyCharObj = null;
        mg_EmilyObj = null;
        if (EpicTales.s_Instance != null)
        {
            // The cleanup coroutine is started on the EpicTales instance rather than on this
            // component, which is being disabled.
            EpicTales.s_Instance.StartCoroutine(EpicTales.s_Instance.CleanUp());
        }
       
    }


    public CharObj getNowHeroObj()
    {
        return m_CharObj;
    }

    IEnumerator CreateCharacter()
    {
        mlst_HeroUseSkillAni.Clear();
        if(!m_HeroObjectDic.ContainsKey(mi_SelectHero))
        {
            // At 20 cached models, the first enumerated entry other than the companion is
            // destroyed. The break right after Remove stops the foreach, because a Dictionary
            // changed mid-enumeration throws on the next step.
            if(m_HeroObjectDic.Count >= 20)
            {
                foreach(KeyValuePair<int,GameObject> obj in m_HeroObjectDic)
                {
                    if (obj.Key == 1207) continue;
                    Object.DestroyObject(obj.Value);
                    m_HeroObjectDic.Remove(obj.Key);
                    break;
                }
            }

            CharObj newCharObj = EpicTales.s_Instance.m_protoDataMgr.GetCharObj(mi_SelectHero);
            yield return null;
     
            mg_HeroObj = Instantiate(newCharObj.gameObject, newCharObj.transform.position, Quaternion.identity) as GameObject;
            mg_HeroObj.gameObject.transform.localPosition = Vector3.zero;
            
            
                m_CharObj = mg_HeroObj.GetComponent<CharObj>();
                // Companion heroes are shifted +0.25 on x and the companion −0.25, so the two
                // stand side by side. For example, with pos (1,2,0) and fViewYPoint 0.5, the hero
                // is placed at (1.25, 2.5, 0).
                if (mi_SelectHero == 12019 || mi_SelectHero == 13033 || mi_SelectHero == 15023)
                {
                    mg_HeroObj.transform.localPosition = new Vector3(0.25f + mv3_Pos.x, m_CharObj.fViewYPoint + mv3_Pos.y, 0);
                }
                else
                {
                    mg_HeroObj.transform.localPosition = new Vector3(0 + mv3_Pos.x, m_CharObj.fViewYPoint + mv3_Pos.y, 0);
                }
                m_CharObj.baseObj = new BaseObj(mi_SelectHero);
                m_runAnimObj = mg_HeroObj.GetComponent<RuntimeAnimAdder>();

                // The clip names returned by the animation adder become the CharObj's
                // animNameList.
                m_CharObj.animNameList = m_runAnimObj.AddClipsFromResources();
                m_CharObj.InitSkillEffectPlayer();
                m_HeroObjectDic.Add(mi_SelectHero, mg_HeroObj);

                m_CharObj.shadowTransHide();




            if (mi_SelectHero == 12019 || mi_SelectHero == 13033 || mi_SelectHero == 15023)
            {
                CharObj newEmilyCharObj = EpicTales.s_Instance.m_protoDataMgr.GetCharObj("WorldObj/Player/1207_Emily");
                mg_EmilyObj = Instantiate(newEmilyCharObj.gameObject, newEmilyCharObj.transform.position, Quaternion.identity) as GameObject;
                mg_EmilyObj.gameObject.transform.localPosition = Vector3.zero;


                m_EmilyCharObj = mg_EmilyObj.GetComponent<CharObj>();
                mg_EmilyObj.transform.localPosition = new Vector3(-0.25f + mv3_Pos.x, m_EmilyCharObj.fViewYPoint + mv3_Pos.y, 1);
                m_EmilyCharObj.baseObj = new BaseObj(m_EmilyCharObj.m_iVnum);
                m_runAnimEmilyObj = mg_EmilyObj.GetComponent<RuntimeAnimAdder>();

                m_EmilyCharObj.animNameList = m_runAnimEmilyObj.AddClipsFromResources();
                m_EmilyCharObj.InitSkillEffectPlayer();
                // Any companion already cached is destroyed and replaced, so only one copy stays
                // in the dictionary.
                if (m_HeroObjectDic.ContainsKey(m_EmilyCharObj.m_iVnum))
                {
                    Object.DestroyObject(m_HeroObjectDic[m_EmilyCharObj.m_iVnum]);
                }
                m_HeroObjectDic[m_EmilyCharObj.m_iVnum] = mg_EmilyObj;

                m_EmilyCharObj.shadowTransHide();
            }
        }
        else
        {
            // Reuse path: the components are fetched again and baseObj is rebuilt. When switching
            // heroes, the model first snaps to stand_pose so that a victory clip can start
            // cleanly.
            m_HeroObjectDic[mi_SelectHero].SetActive(true);
            m_CharObj = m_HeroObjectDic[mi_SelectHero].GetComponent<CharObj>();
            m_runAnimObj = m_HeroObjectDic[mi_SelectHero].GetComponent<RuntimeAnimAdder>();
            if (mb_VictoryState)
            {
                m_runAnimObj.PlayNow(AnimState.stand_pose.GetName());
            }
            m_CharObj.baseObj = new BaseObj(mi_SelectHero);


            if (mi_SelectHero == 12019 || mi_SelectHero == 13033 || mi_SelectHero == 15023)
            {
                m_HeroObjectDic[1207].SetActive(true);
                m_EmilyCharObj = m_HeroObjectDic[1207].GetComponent<CharObj>();
                m_runAnimEmilyObj = m_HeroObjectDic[1207].GetComponent<RuntimeAnimAdder>();
                if (mb_VictoryState)
                {
                    m_runAnimEmilyObj.PlayNow(AnimState.stand_pose.GetName());
                }

            }
        }
        // Resetting yaw to 180 on every show undoes any turning done by HeroMoving.
        m_HeroObjectDic[mi_SelectHero].transform.localEulerAngles = new Vector3(0, 180, 0);

        HeroRandomSkillSetting();

        mi_NowShowHero = mi_SelectHero;
        // Waits one frame before reading currentAnimation and deciding whether to start victory.
        yield return null;

        if (mi_SelectHero == 12019 || mi_SelectHero == 13033 || mi_SelectHero == 15023)
        {
            m_HeroObjectDic[1207].transform.localEulerAngles = new Vector3(0, 180, 0);
            // Victory starts only if it is not already playing. The ani-state flag is cleared
            // first so that the victory method's guard lets it through.
            if (m_runAnimEmilyObj.currentAnimation != AnimState.victory.GetName())
            {
                mb_EmilyAniState = false;
                if (!mb_NoVictoryAni)
                {
                    VictroyEmilyAni();
                }
                
            }
        }

        if (!mb_NoVictoryAni)
        {
            if (m_runAnimObj.currentAnimation != AnimState.victory.GetName())
            {
                mb_AniState = false;
                if (!mb_NoVictoryAni)
                {
                    VictroyAni();
                }
                
            }
        }
        else
        {
            // With noVictoryAni set, only the timing flag is cleared and the model keeps its
            // current clip.
            mb_AniState = false;
        }
    }

    /// <summary>
    /// This is the only place the list is filled, and only with victory (and only when baseObj
    /// exists), so RandomAni always picks victory and AniEffect does nothing.
    /// </summary>
    void HeroRandomSkillSetting()
    {
        BaseObj mBaseObj = m_CharObj.baseObj;
        if (mBaseObj == null) return;

            mlst_HeroUseSkillAni.Add(AnimState.victory);
    }

    //캐릭터를 우측얼굴 좌측얼굴 돌림
    public void HeroMoving(float value)
    {
        // Subtracts value from the yaw; for example, 180 with value 10 gives 170. It is ignored
        // when the hero is not cached or is hidden.
        if (!m_HeroObjectDic.ContainsKey(mi_SelectHero)) return;

        if (!m_HeroObjectDic[mi_SelectHero].activeSelf) return;
        Vector3 angle = m_HeroObjectDic[mi_SelectHero].transform.localEulerAngles;
        m_HeroObjectDic[mi_SelectHero].transform.localEulerAngles = new Vector3(angle.x, angle.y - value, angle.z);
    }

    //캐릭터 숨기기
    public void HeroView(bool st)
    {
        // Has no guard, so the selected hero must already be in the cache.
        m_HeroObjectDic[mi_SelectHero].SetActive(st);
        if (st)
            m_runAnimObj.Play(AnimState.stand_pose.GetName());
    }

    //캐릭터 스킬 사용
    public void RandomAni()
    {
        // Ignored while a clip is being timed. If the list is empty, the flag is reset and nothing
        // plays.
        if (mb_AniState) return;
        mb_AniState = true;
        mf_AniFrame = 0f;
        if (mlst_HeroUseSkillAni.Count == 0)
        {
            mb_AniState = false;
            return;
        }
        // Random.Range with int arguments excludes the upper bound, so the index runs from 0 to
        // Count−1.
        int rndIndex = Random.Range(0, mlst_HeroUseSkillAni.Count);
        AniEffect(rndIndex);
        if (m_runAnimObj.IsAnimClip(mlst_HeroUseSkillAni[rndIndex].GetName()))
        {
            // If the clip is missing, mf_AniTime keeps its previous value, and Update ends the
            // timing against that value.
            mf_AniTime = m_runAnimObj.Play(mlst_HeroUseSkillAni[rndIndex].GetName());
        }

        if(mlst_HeroUseSkillAni[rndIndex] == AnimState.victory)
        {
            if(m_CharObj.m_SoundPlayer != null)
            {
                m_CharObj.m_SoundPlayer.Sound_Victory();
            }
        }

        // When the hero plays victory and the companion has that clip, the companion plays and
        // times its own victory in step.
        if (mi_SelectHero == 12019 || mi_SelectHero == 13033 || mi_SelectHero == 15023)
        {
            if (mlst_HeroUseSkillAni[rndIndex].GetName() == AnimState.victory.GetName() && m_runAnimEmilyObj.IsAnimClip(AnimState.victory.GetName()))
            {
                mb_EmilyAniState = true;
                mf_EmilyAniFrame = 0f;
                mf_EmilyAniTime = m_runAnimEmilyObj.Play(AnimState.victory.GetName());

                if (m_EmilyCharObj.m_SoundPlayer != null)
                {
                    m_EmilyCharObj.m_SoundPlayer.Sound_Victory();
                }
            }
        }
    }

    /// <summary>
    /// When the hero was not just switched, it refuses while a timing is still counted in
    /// mf_AniFrame. If the model is not in stand_pose, it plays stand_pose and returns without
    /// starting victory. A hero with no victory clip falls back to stand_pose with no timing.
    /// </summary>
    public void VictroyAni()
    {
        if (mb_AniState) return;
        if (!mb_VictoryState)
        {
            if (mf_AniFrame > 0) return;
            if (m_runAnimObj.currentAnimation == string.Empty || m_runAnimObj.currentAnimation != AnimState.stand_pose.GetName())
            {
                m_runAnimObj.Play(AnimState.stand_pose.GetName());
                return;
            }
        }
        mb_AniState = true;
        mf_AniFrame = 0f;
        if (m_runAnimObj.IsAnimClip(AnimState.victory.GetName()))
        {
            mf_AniTime = m_runAnimObj.Play(AnimState.victory.GetName());

            if (m_CharObj.m_SoundPlayer != null)
            {
                m_CharObj.m_SoundPlayer.Sound_Victory();
            }
        }
        else
        {
            mb_AniState = false;
            mf_AniTime = m_runAnimObj.Play(AnimState.stand_pose.GetName());
        }
    }

    /// <summary>
    /// Same gating as VictroyAni, but it plays victory without checking whether the clip exists and
    /// plays no sound.
    /// </summary>
    public void VictroyEmilyAni()
    {
        if (mb_EmilyAniState) return;
        if (!mb_EmilyVictoryState)
        {
            if (mf_EmilyAniFrame > 0) return;
            if (m_runAnimEmilyObj.currentAnimation == string.Empty || m_runAnimEmilyObj.currentAnimation != AnimState.stand_pose.GetName())
            {
                m_runAnimEmilyObj.Play(AnimState.stand_pose.GetName());
                return;
            }
        }
        mb_EmilyAniState = true;
        mf_EmilyAniFrame = 0f;
        mf_EmilyAniTime = m_runAnimEmilyObj.Play(AnimState.victory.GetName());
    }

    /// <summary>
    /// For skill states it starts the effect of the first skill slot whose aniState matches; attack
    /// uses attackSlot, and victory has no effect.
    /// </summary>
    void AniEffect(int rndIndex)
    {
        switch (mlst_HeroUseSkillAni[rndIndex])
        {
            case AnimState.attack:
                m_CharObj.EffectStartProcess(m_CharObj.baseObj.attackSlot);
                break;
            case AnimState.skill_auto1:
                for (int a = 0; a < m_CharObj.baseObj.skillSlot.Length; a++)
                {
                    if(m_CharObj.baseObj.skillSlot[a].aniState == AnimState.skill_auto1)
                    {
                        m_CharObj.EffectStartProcess(m_CharObj.baseObj.skillSlot[a]);
                        break;
                    }
                }
                break;
            case AnimState.skill_auto2:
                for (int b = 0; b < m_CharObj.baseObj.skillSlot.Length; b++)
                {
                    if (m_CharObj.baseObj.skillSlot[b].aniState == AnimState.skill_auto2)
                    {
                        m_CharObj.EffectStartProcess(m_CharObj.baseObj.skillSlot[b]);
                        break;
                    }
                }
                break;
            case AnimState.skill_auto3:
                for (int c = 0; c < m_CharObj.baseObj.skillSlot.Length; c++)
                {
                    if (m_CharObj.baseObj.skillSlot[c].aniState == AnimState.skill_auto3)
                    {
                        m_CharObj.EffectStartProcess(m_CharObj.baseObj.skillSlot[c]);
                        break;
                    }
                }
                break;
            case AnimState.skill_final:
                for (int d = 0; d < m_CharObj.baseObj.skillSlot.Length; d++)
                {
                    if (m_CharObj.baseObj.skillSlot[d].aniState == AnimState.skill_final)
                    {
                        m_CharObj.EffectStartProcess(m_CharObj.baseObj.skillSlot[d]);
                        break;
                    }
                }
                break;
            case AnimState.victory:
                break;
        }
    }

    void Update()
    {
        if (mb_AniState)
        {
            // For example, a 2.1 s clip counts as finished after 2.0 s of real frame time.
            mf_AniFrame += Time.deltaTime * 1.05f;//애니재생속도 1.05
            if (mf_AniFrame >= mf_AniTime)
            {
                if (m_runAnimObj != null)
                {
                    m_runAnimObj.Play(AnimState.stand_pose.GetName());
                }
                mb_AniState = false;
                mf_AniFrame = 0f;
            }
        }
        // The companion's timer runs on its own, so its clip can end on a different frame from the
        // hero's.
        if (mb_EmilyAniState)
        {
            mf_EmilyAniFrame += Time.deltaTime * 1.05f;//애니재생속도 1.05
            if (mf_EmilyAniFrame >= mf_EmilyAniTime)
            {
                if (m_runAnimEmilyObj != null)
                {
                    m_runAnimEmilyObj.Play(AnimState.stand_pose.GetName());
                }
                mb_EmilyAniState = false;
                mf_EmilyAniFrame = 0f;
            }
        }
    }
}
