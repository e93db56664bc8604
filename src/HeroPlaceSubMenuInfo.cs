/*
 * Shows a rotatable 3D preview of the selected hero in the hero place menu and plays its
 * animations. Setting records the hero vnum and starts the CreateCharacter coroutine. That
 * coroutine builds the model from its prefab or reuses a cached one, fills the list of animations
 * the hero may play, then starts a victory pose unless it is suppressed. For three hero vnums an
 * Emily companion model is shown, hidden and animated alongside the hero. RandomAni and VictroyAni
 * start one timed clip, Update returns the model to stand_pose when it runs out, and OnDisable
 * destroys every cached model and resets the selection.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class HeroPlaceSubMenuInfo : MonoBehaviour
{
    

	private HeroElement m_HeroElement;
	private CharObj m_CharObj;
	private RuntimeAnimAdder m_runAnimObj;

    private GameObject mg_HeroObj;
    private CharObj m_EmilyCharObj;
    private RuntimeAnimAdder m_runAnimEmilyObj;
    private GameObject mg_EmilyObj;

    /// <summary>
    /// Cache of instantiated models keyed by vnum, including the companion under its own vnum.
    /// CreateCharacter evicts the oldest hero in m_HeroObjVnumList once this holds 20 or more
    /// objects.
    /// </summary>
    private Dictionary<int, GameObject> m_HeroObjectDic = new Dictionary<int, GameObject>();

    /// <summary>
    /// Order in which hero vnums were cached, used to pick the oldest model to evict. The companion
    /// is never added here.
    /// </summary>
    private List<int> m_HeroObjVnumList = new List<int>();

    /// <summary>
    /// Vnum whose preview is wanted, reset to -1 by OnDisable. mi_NowShowHero is set only after
    /// CreateCharacter has shown a hero, so it still names the previous hero while a new one is
    /// being built.
    /// </summary>
    public int mi_SelectHero;
    private int mi_NowShowHero;

    //히어로 스킬 Ani 보여주는것
    //============
    private List<AnimState> mlst_HeroUseSkillAni = new List<AnimState>();
    /// <summary>
    /// mf_AniTime is the clip length returned by Play. Update advances mf_AniFrame by deltaTime *
    /// 1.05 and returns to stand_pose once it reaches mf_AniTime, so a 2 second clip ends after
    /// about 1.9 seconds.
    /// </summary>
    private float mf_AniTime;
    private float mf_AniFrame;
    /// <summary>
    /// True while a timed clip plays. RandomAni and VictroyAni refuse to start another until Update
    /// clears it.
    /// </summary>
    private bool mb_AniState;

    /// <summary>
    /// Same timer and busy flag for the companion model.
    /// </summary>
    private float mf_EmilyAniTime;
    private float mf_EmilyAniFrame;
    private bool mb_EmilyAniState;
    //============

    private bool mb_NoVictoryAni;

    /// <summary>
    /// True right after switching to a different hero. It lets VictroyAni play victory at once, and
    /// it makes a reused cached model snap to stand_pose.
    /// </summary>
    private bool mb_VictoryState;
    private bool mb_EmilyVictoryState;

    private BaseObj m_CreatureBaseObj;

    /// <summary>
    /// True while CreateCharacter runs, so Setting stops the running instance before starting a new
    /// one.
    /// </summary>
    private bool mb_CreateCharacter;
	public void Setting(int heroVnum)
	{
        

        // Re-selecting the current hero only rebuilds the preview while the hero place menu is
        // active.
        if (mi_SelectHero == heroVnum)
        {
            if (UIManager.s_Instance.m_HeroPlaceMenu != null && UIManager.s_Instance.m_HeroPlaceMenu.gameObject.activeSelf)
            {
                if (mb_CreateCharacter)
                {
                    this.StopCoroutine("CreateCharacter");
                    this.StartCoroutine("CreateCharacter");
                }
                else
                {
                    // Makes this rebuild skip the victory animation; it is cleared below when a
                    // different hero is chosen.
                    mb_NoVictoryAni = true;
                    this.StartCoroutine("CreateCharacter");
                }
            }
            return;
        }

        mb_NoVictoryAni = false;

		// Zero or negative vnums change nothing.
		if(heroVnum > 0)
		{
            mlst_HeroUseSkillAni.Clear();

			if(mi_SelectHero == heroVnum)
            {
                mb_VictoryState = false;
            }
			else
            {
                // Hides the model of the hero last shown; mi_NowShowHero still names that hero
                // until CreateCharacter finishes.
                OffHeroObject();
                mb_VictoryState = true;
            }

            // For the three heroes shown with the companion, the companion's victory flag follows
            // the hero's.
            if (heroVnum == 12019 || heroVnum == 13033 || heroVnum == 15023)
            {
                mb_EmilyVictoryState = mb_VictoryState;
            }


            mi_SelectHero = heroVnum;

            

            // Unknown vnums are logged and stop here, after mi_SelectHero has already been
            // updated.
            if(!EpicTales.s_Instance.m_protoDataMgr.heroElementDic.ContainsKey(heroVnum))
            {
                DBG.Log(heroVnum);
                return;
            }

            m_HeroElement = EpicTales.s_Instance.m_protoDataMgr.heroElementDic[heroVnum];

            // The model is built only while the hero place menu is active. StopCoroutine by name
            // halts a build in progress so only one build runs.
            if (UIManager.s_Instance.m_HeroPlaceMenu != null && UIManager.s_Instance.m_HeroPlaceMenu.gameObject.activeSelf)
            {
                if(mb_CreateCharacter)
                {
                    this.StopCoroutine("CreateCharacter");
                    this.StartCoroutine("CreateCharacter");
                }
                else
                {
                    this.StartCoroutine("CreateCharacter");
                }
            }
		}
    }

    /// <summary>
    /// Hides the model of mi_NowShowHero. For the companion heroes it also hides the entry cached
    /// under key 1207, which the rest of this class treats as the companion.
    /// </summary>
    private void OffHeroObject()
    {
        if (mi_NowShowHero > 0)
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

    /// <summary>
    /// Destroys every cached model and drops all references, so the next build starts from the
    /// prefab. CleanUp is started on the EpicTales instance rather than on this component.
    /// </summary>
    private void OnDisable()
    {
        List<int> ls = new List<int>(m_HeroObjectDic.Keys);
        for (int i = 0; i < ls.Count; i++)
        {
            GameObject go = m_HeroObjectDic[ls[i]];
            GameObject.Destroy(go);
        }

        m_HeroObjectDic.Clear();
        m_HeroObjVnumList.Clear();
        // With -1 stored, no vnum above zero counts as a re-selection in Setting.
        mi_SelectHero = -1;
        m_runAnimObj = null;
        m_CharObj = null;
        mg_HeroObj = null;

        m_runAnimEmilyObj = null;
        m_EmilyCharObj = null;
        mg_EmilyObj = null;

        if (EpicTales.s_Instance != null)
            EpicTales.s_Instance.StartCoroutine(EpicTales.s_Instance.CleanUp());
    }

    private void OnEnable()
    {
        if (UIManager.s_Instance.m_HeroPlaceMenu != null && UIManager.s_Instance.m_HeroPlaceMenu.gameObject.activeSelf)
        {
        }        
    }

    public CharObj getNowHeroObj()
    {
        return m_CharObj;
    }

    IEnumerator CreateCharacter()
    {
        mb_CreateCharacter = true;

        // The requested vnum is captured and compared after two frames. If Setting picked another
        // hero in the meantime, this run ends without building anything.
        int iSelectHero = mi_SelectHero;

        yield return null;
        yield return null;

        if (iSelectHero != mi_SelectHero)
        {
            mb_CreateCharacter = false;
            yield break;
        }

        // Cache miss. For example, with 20 objects cached, the vnum at m_HeroObjVnumList[0] is
        // destroyed and removed from both collections before the prefab is instantiated.
        if (!m_HeroObjectDic.ContainsKey(mi_SelectHero))
        {
            if (m_HeroObjectDic.Count >= 20)
            {
                GameObject.Destroy(m_HeroObjectDic[m_HeroObjVnumList[0]].gameObject);
                m_HeroObjectDic.Remove(m_HeroObjVnumList[0]);
                m_HeroObjVnumList.RemoveAt(0);

                if (EpicTales.s_Instance != null)
                    EpicTales.s_Instance.StartCoroutine(EpicTales.s_Instance.CleanUp());
            }

            yield return null;

            CharObj prefab = EpicTales.s_Instance.m_protoDataMgr.GetCharObj(mi_SelectHero);

            yield return null;

            mg_HeroObj = Instantiate(prefab.gameObject, prefab.transform.position, Quaternion.identity) as GameObject;

            mg_HeroObj.gameObject.transform.localPosition = Vector3.zero;

            m_CharObj = mg_HeroObj.GetComponent<CharObj>();

            mg_HeroObj.gameObject.transform.localScale *= m_CharObj.fViewScale;

            // The model is scaled by fViewScale and raised to fViewYPoint. The companion heroes
            // sit at x 0.25, and the companion itself at x -0.25 and z 1.0.
            if (mi_SelectHero == 12019 || mi_SelectHero == 13033 || mi_SelectHero == 15023)
            {
                mg_HeroObj.transform.localPosition = new Vector3(0.25f, m_CharObj.fViewYPoint, 0);
            }
            else
            {
                mg_HeroObj.transform.localPosition = new Vector3(0, m_CharObj.fViewYPoint, 0);
            }

            // baseObj comes from the global baseObjDic, so HeroRandomSkillSetting sees this hero's
            // grade and skills.
            m_CharObj.baseObj = EpicTales.s_Instance.baseObjDic[mi_SelectHero];

            m_runAnimObj = mg_HeroObj.GetComponent<RuntimeAnimAdder>();
            // Animation clips are added at runtime, and their names are kept on the CharObj.
            m_CharObj.animNameList = m_runAnimObj.AddClipsFromResources();

            m_CharObj.InitSkillEffectPlayer();
            
            // The hero is cached, and its vnum is appended to the eviction order.
            m_HeroObjectDic.Add(mi_SelectHero, mg_HeroObj);
            m_HeroObjVnumList.Add(mi_SelectHero);

            m_CharObj.shadowTransHide();

            // A companion left from an earlier build is destroyed and replaced by a new one, which
            // gets a fresh BaseObj built from its own vnum. The new companion is cached but not
            // placed in the eviction order.
            if (mi_SelectHero == 12019 || mi_SelectHero == 13033 || mi_SelectHero == 15023)
            {
                if (m_EmilyCharObj != null && m_HeroObjectDic.ContainsKey(m_EmilyCharObj.m_iVnum))
                {
                    GameObject.DestroyObject(m_HeroObjectDic[m_EmilyCharObj.m_iVnum]);
                    m_HeroObjectDic.Remove(m_EmilyCharObj.m_iVnum);
                }

                CharObj emilyPrefab = EpicTales.s_Instance.m_protoDataMgr.GetCharObj("WorldObj/Player/1207_Emily");

                mg_EmilyObj = Instantiate
                    (emilyPrefab.gameObject, emilyPrefab.transform.position, Quaternion.identity) as GameObject;

                mg_EmilyObj.gameObject.transform.localPosition = Vector3.zero;

                m_EmilyCharObj = mg_EmilyObj.GetComponent<CharObj>();

                mg_EmilyObj.transform.localPosition = new Vector3(-0.25f, m_EmilyCharObj.fViewYPoint, 1.0f);

                m_EmilyCharObj.baseObj = new BaseObj(m_EmilyCharObj.m_iVnum);

                m_runAnimEmilyObj = mg_EmilyObj.GetComponent<RuntimeAnimAdder>();
                m_EmilyCharObj.animNameList = m_runAnimEmilyObj.AddClipsFromResources();

                m_EmilyCharObj.InitSkillEffectPlayer();

                if (!m_HeroObjectDic.ContainsKey(m_EmilyCharObj.m_iVnum))
                    m_HeroObjectDic.Add(m_EmilyCharObj.m_iVnum, mg_EmilyObj);

                m_EmilyCharObj.shadowTransHide();
            }
        }
        else
        {
            // Cache hit: the model is reactivated, and its component references and baseObj are
            // refreshed. When switching heroes it is forced into stand_pose, and the companion
            // under key 1207 is handled the same way.
            m_HeroObjectDic[mi_SelectHero].SetActive(true);

            m_CharObj = m_HeroObjectDic[mi_SelectHero].GetComponent<CharObj>();
            m_runAnimObj = m_HeroObjectDic[mi_SelectHero].GetComponent<RuntimeAnimAdder>();

            if (mb_VictoryState)
            {
                m_runAnimObj.PlayNow(AnimState.stand_pose.GetName(), 0f);
            }

            m_CharObj.baseObj = EpicTales.s_Instance.baseObjDic[mi_SelectHero];

            if (mi_SelectHero == 12019 || mi_SelectHero == 13033 || mi_SelectHero == 15023)
            {
                m_HeroObjectDic[1207].SetActive(true);

                m_EmilyCharObj = m_HeroObjectDic[1207].GetComponent<CharObj>();
                m_runAnimEmilyObj = m_HeroObjectDic[1207].GetComponent<RuntimeAnimAdder>();

                if (mb_VictoryState)
                {
                    m_runAnimEmilyObj.PlayNow(AnimState.stand_pose.GetName(), 0f);
                }
            }
        }

        // Each build faces the model at 180 degrees, replacing any rotation left by HeroMoving.
        m_HeroObjectDic[mi_SelectHero].transform.localEulerAngles = new Vector3(0, 180, 0);




        // Fills the animation list from the baseObj that was just assigned.
        HeroRandomSkillSetting();

        // Only now is the hero counted as shown, which OffHeroObject and the victory dialogue
        // lookup read.
        mi_NowShowHero = mi_SelectHero;

        yield return null;

        if (mi_SelectHero == 12019 || mi_SelectHero == 13033 || mi_SelectHero == 15023)
        {
            m_HeroObjectDic[1207].transform.localEulerAngles = new Vector3(0, 180, 0);

            // A companion victory clip that is already playing is left alone. Otherwise its busy
            // flag is cleared so VictroyEmilyAni can start, unless victory is suppressed.
            if (m_runAnimEmilyObj.currentAnimation != AnimState.victory.GetName())
            {
                mb_EmilyAniState = false;
                if (!mb_NoVictoryAni)
                {
                    VictroyEmilyAni();
                }
            }
        }

        // When victory is suppressed, only the hero's busy flag is cleared so that RandomAni can
        // start a clip later.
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
            mb_AniState = false;
        }

        mb_CreateCharacter = false;
    }

	/// <summary>
	/// Adds nothing when baseObj is null. Otherwise it adds attack first and victory last. Between
	/// them, a Hero-type object with grade above 0 gets one entry for each non-null skill among
	/// AUTO1, AUTO2, AUTO3, FINAL and ACTIVE. For example, a grade 1 hero with only AUTO1 and FINAL
	/// yields attack, skill_auto1, skill_final, victory.
	/// </summary>
	private void HeroRandomSkillSetting()
	{
		BaseObj selfBase = m_CharObj.baseObj;
		if (selfBase == null)
		{
			return;
		}

        mlst_HeroUseSkillAni.Add(AnimState.attack);

        if (selfBase.IsCharType () == eCharType.Hero && selfBase.m_iGrade > 0)
		{
            if (selfBase.GetSkill(eSkillType.AUTO1) != null)
			{
                mlst_HeroUseSkillAni.Add(AnimState.skill_auto1);
			}

            if (selfBase.GetSkill(eSkillType.AUTO2) != null)
			{
                mlst_HeroUseSkillAni.Add(AnimState.skill_auto2);
			}

            if (selfBase.GetSkill(eSkillType.AUTO3) != null)
			{
                mlst_HeroUseSkillAni.Add(AnimState.skill_auto3);
			}

            if (selfBase.GetSkill(eSkillType.FINAL) != null)
			{
                mlst_HeroUseSkillAni.Add(AnimState.skill_final);
			}

            if (selfBase.GetSkill(eSkillType.ACTIVE) != null)
			{
                mlst_HeroUseSkillAni.Add(AnimState.skill_active);
			}
		}

        mlst_HeroUseSkillAni.Add(AnimState.victory);
	}

	/// <summary>
	/// Turns the selected hero's model about Y by -value degrees; for example, value 10 turns 180
	/// into 170. It does nothing when that model is not cached or is inactive, and the companion is
	/// never rotated.
	/// </summary>
	public void HeroMoving(float value)
	{
        if (!m_HeroObjectDic.ContainsKey(mi_SelectHero))
        {
            return;
        }

        if(!m_HeroObjectDic[mi_SelectHero].activeSelf)
        {
            return;
        }

        Vector3 v3ea = m_HeroObjectDic[mi_SelectHero].transform.localEulerAngles;

        m_HeroObjectDic[mi_SelectHero].transform.localEulerAngles = new Vector3(v3ea.x, v3ea.y - value, v3ea.z);
	}

    /// <summary>
    /// Indexes the cache directly, so the selected hero must already be cached. Showing the model
    /// resets it to stand_pose, and the companion is not toggled.
    /// </summary>
    public void HeroView(bool st)
    {
        m_HeroObjectDic[mi_SelectHero].SetActive(st);
        if (st)
        {
            m_runAnimObj.Play(AnimState.stand_pose.GetName(), 0.05f, true);
        }
    }

    /// <summary>
    /// Picks a uniformly random entry, since the int form of Random.Range excludes Count. It starts
    /// that entry's effect and plays its clip if the model has one; if the clip is missing,
    /// mf_AniTime keeps its old value. When victory is drawn for a companion hero, the companion
    /// plays victory too.
    /// </summary>
    public void RandomAni()
    {
        if (mb_AniState) return;

        mb_AniState = true;
        mf_AniFrame = 0;

        if (mlst_HeroUseSkillAni.Count == 0)
        {
            mb_AniState = false;
            return;
        }

        int rnd = Random.Range(0, mlst_HeroUseSkillAni.Count);

        AniEffect(rnd);

        if (m_runAnimObj.IsAnimClip(mlst_HeroUseSkillAni[rnd].GetName()))
        {
            mf_AniTime = m_runAnimObj.Play(mlst_HeroUseSkillAni[rnd].GetName(), 0.05f, true);
        }

        if (mi_SelectHero == 12019 || mi_SelectHero == 13033 || mi_SelectHero == 15023)
        {
            if(mlst_HeroUseSkillAni[rnd].GetName() == AnimState.victory.GetName() && m_runAnimEmilyObj.IsAnimClip(AnimState.victory.GetName()))
            {
                mb_EmilyAniState = true;
                mf_EmilyAniFrame = 0;
                mf_EmilyAniTime = m_runAnimEmilyObj.Play(AnimState.victory.GetName(), 0.05f, true);
            }
        }
    }

    /// <summary>
    /// Right after a hero switch, victory plays at once. Otherwise it waits until the timer is at
    /// zero and the model idles in stand_pose, and a model in any other clip is first sent to
    /// stand_pose and the call returns. Without a victory clip the model falls back to stand_pose
    /// with the timer off. With one, it plays the victory sound and shows the hero's translated
    /// victory line, passing 2.0 to ShowHelpInfo.
    /// </summary>
    public void VictroyAni()
    {
        

        if (mb_AniState) return;

        if (!mb_VictoryState)
        {
            if (mf_AniFrame > 0) return;

            if (m_runAnimObj.currentAnimation == string.Empty || m_runAnimObj.currentAnimation != AnimState.stand_pose.GetName())
            {
                m_runAnimObj.Play(AnimState.stand_pose.GetName(), 0.05f, true);
                return;
            }
        }

        
        
        mb_AniState = true;
        mf_AniFrame = 0;

        

        if (m_runAnimObj.IsAnimClip(AnimState.victory.GetName()))
        {
            mf_AniTime = m_runAnimObj.Play(AnimState.victory.GetName(), 0.05f, true);

            

            if (m_CharObj.m_SoundPlayer != null)
            {
                m_CharObj.m_SoundPlayer.Sound_Victory(true);
            }

            if (UIManager.s_Instance.m_HeroPlaceMenu)
            {
                UIManager.s_Instance.m_HeroPlaceMenu.m_HeroPlaceBaseInfo.mt_VictoryText.text =
                    Translation.GetStr(EpicTales.s_Instance.m_protoDataMgr.heroElementDic[mi_NowShowHero].victoryDialogueID);
                UIManager.s_Instance.m_HeroPlaceMenu.m_HeroPlaceBaseInfo.mg_VictoryObj.ShowHelpInfo(2.0f);
            }
        }
        else
        {
            mb_AniState = false;
            mf_AniTime = m_runAnimObj.Play(AnimState.stand_pose.GetName(), 0.05f, true);
        }
    }

    /// <summary>
    /// Uses the same gating as VictroyAni for the companion, but plays victory without checking
    /// that the clip exists and shows no dialogue.
    /// </summary>
    public void VictroyEmilyAni()
    {
        if (mb_EmilyAniState) return;

        if (!mb_EmilyVictoryState)
        {
            if (mf_EmilyAniFrame > 0) return;

            if (m_runAnimEmilyObj.currentAnimation == string.Empty || m_runAnimEmilyObj.currentAnimation != AnimState.stand_pose.GetName())
            {
                m_runAnimEmilyObj.Play(AnimState.stand_pose.GetName(), 0.05f, true);
                return;
            }
        }

        mb_EmilyAniState = true;
        mf_EmilyAniFrame = 0;

        mf_EmilyAniTime = m_runAnimEmilyObj.Play(AnimState.victory.GetName(), 0.05f, true);

        if (m_EmilyCharObj.m_SoundPlayer != null)
        {
            m_EmilyCharObj.m_SoundPlayer.Sound_Victory(true);
        }
    }

    /// <summary>
    /// Attack uses attackSlot, and each auto or final skill uses the first skillSlot whose aniState
    /// matches. skill_active starts nothing, and victory plays the sound and dialogue the same way
    /// VictroyAni does.
    /// </summary>
    void AniEffect(int rndIndex)
    {
        switch (mlst_HeroUseSkillAni[rndIndex])
        {
            case AnimState.attack:
                m_CharObj.EffectStartProcess(m_CharObj.baseObj.attackSlot);
                break;

            case AnimState.skill_active:
                break;

            case AnimState.skill_auto1:
                for (int i = 0; i < m_CharObj.baseObj.skillSlot.Length; i++)
                {
                    if (m_CharObj.baseObj.skillSlot[i].aniState == AnimState.skill_auto1)
                    {
                        m_CharObj.EffectStartProcess(m_CharObj.baseObj.skillSlot[i]);
                        break;
                    }
                }

                break;

            case AnimState.skill_auto2:
                for (int i = 0; i < m_CharObj.baseObj.skillSlot.Length; i++)
                {
                    if (m_CharObj.baseObj.skillSlot[i].aniState == AnimState.skill_auto2)
                    {
                        m_CharObj.EffectStartProcess(m_CharObj.baseObj.skillSlot[i]);
                        break;
                    }
                }
                break;

            case AnimState.skill_auto3:
                for (int i = 0; i < m_CharObj.baseObj.skillSlot.Length; i++)
                {
                    if (m_CharObj.baseObj.skillSlot[i].aniState == AnimState.skill_auto3)
                    {
                        m_CharObj.EffectStartProcess(m_CharObj.baseObj.skillSlot[i]);
                        break;
                    }
                }
                break;

            case AnimState.skill_final:
                for (int i = 0; i < m_CharObj.baseObj.skillSlot.Length; i++)
                {
                    if (m_CharObj.baseObj.skillSlot[i].aniState == AnimState.skill_final)
                    {
                        m_CharObj.EffectStartProcess(m_CharObj.baseObj.skillSlot[i]);
                        break;
                    }
                }
                break;

            case AnimState.victory:
                if (m_CharObj.m_SoundPlayer != null)
                {
                    m_CharObj.m_SoundPlayer.Sound_Victory(true);
                }

                if (UIManager.s_Instance.m_HeroPlaceMenu)
                {
                    UIManager.s_Instance.m_HeroPlaceMenu.m_HeroPlaceBaseInfo.mt_VictoryText.text =
                         Translation.GetStr(EpicTales.s_Instance.m_protoDataMgr.heroElementDic[mi_NowShowHero].victoryDialogueID);
                    UIManager.s_Instance.m_HeroPlaceMenu.m_HeroPlaceBaseInfo.mg_VictoryObj.ShowHelpInfo(2.0f);
                }
                break;
        }
    }

    /// <summary>
    /// Both timers run 5% faster than real time; for example, an mf_AniTime of 1.05 ends after 1
    /// second, and the model then returns to stand_pose.
    /// </summary>
    private void Update()
    {
        if (mb_AniState)
        {
            mf_AniFrame += Time.deltaTime * 1.05f;
            if (mf_AniFrame >= mf_AniTime)
            {
                if (m_runAnimObj != null)
                {
                    m_runAnimObj.Play(AnimState.stand_pose.GetName(), 0.05f, true);
                }

                mb_AniState = false;
                mf_AniFrame = 0;
            }
        }

        if (mb_EmilyAniState)
        {
            mf_EmilyAniFrame += Time.deltaTime * 1.05f;
            if (mf_EmilyAniFrame >= mf_EmilyAniTime)
            {
                if (m_runAnimEmilyObj != null)
                {
                    m_runAnimEmilyObj.Play(AnimState.stand_pose.GetName(), 0.05f, true);
                }

                mb_EmilyAniState = false;
                mf_EmilyAniFrame = 0;
            }
        }
    }
}
