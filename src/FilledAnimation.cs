/*
 * Animates an experience bar. StartAnimation shows the starting level, fill and percent; after an
 * optional delay, Update pours the earned experience into the bar over about one second, rolling
 * over into new levels as each threshold in the level table is reached. EndAnimation jumps
 * straight to the final state, applies every remaining level-up, and reports through EndAction
 * with obj.m_iVnum if a level was gained, or 0 otherwise. tempVal counts the experience shown so
 * far, lvUpVal counts the levels gained and lvUpExp the experience spent on them, so the current
 * progress is (initExp + shown - lvUpExp) / expTable[current level + 1].
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using System;

public class FilledAnimation : MonoBehaviour
{
    public Image filledImg;
    public Image levelUpImg;
    public Text expPerNum;
    public AutoMakeSpriteNumber levelPanel;

    private bool updateValues;

    public System.Action<int> EndAction = null;

    List<int> expTable = new List<int>();

    bool levelUp = false;

    /// <summary>
    /// Guards EndAnimation so the final state and EndAction run at most once.
    /// </summary>
    bool disposed = false;

    int tempVal;
    int lvUpExp = 0;
    int lvUpVal = 0;

    int initLv;
    int initExp;
    int earnedExp;

    float delayTime = 0f;

    BaseObj obj;

    void Awake()
    {
        // The bar, the level-up image and the percent text start hidden or empty until
        // StartAnimation fills them in.
        if (filledImg != null)
            filledImg.fillAmount = 0f;

        if (levelUpImg != null)
            levelUpImg.enabled = false;

        if (expPerNum != null)
            expPerNum.enabled = false;
    }
	
	void Start ()
    {
    }

    public void StartAnimation(int initLv, int initExp, int earendExp, Action<int> EndAction, float delayTime, BaseObj obj)
    {
        this.initLv = initLv;
        this.initExp = initExp;
        this.earnedExp = earendExp;
        this.delayTime = delayTime;
        
        // expTable[n + 1] is used as the experience needed to leave level n, so the table must
        // reach one entry past every level shown.
        expTable = EpicTales.s_Instance.m_protoDataMgr.levelElementDic[(int)obj.m_eHeroRank + 2].level;
        this.EndAction = EndAction;

        this.obj = obj;

        if (filledImg != null)
        {
            bool isMax = false;

            // At the real max level the bar is drawn empty instead of showing a ratio.
            if (initLv == obj.GetRealMaxLevel())
                isMax = true;

            if (isMax)
                filledImg.fillAmount = 0f;
            else
                filledImg.fillAmount = (float)initExp / expTable[initLv + 1];
        }

        bool isAni = true;

        if (expPerNum != null)
        {
            expPerNum.enabled = true;

            if (initLv == obj.GetRealMaxLevel())
            {
                expPerNum.text = "MAX";
                isAni = false;
            }
            else
            {
                float perVal = (float)initExp / expTable[initLv + 1];
                int perVal2 = Mathf.RoundToInt(perVal * 100f);

                // Rounding never shows 0% for a nonzero amount or 100% short of full: 4 of 1000
                // rounds to 0 and shows 1%, and 998 of 1000 rounds to 100 and shows 99%.
                if (perVal2 == 0 && initExp > 0f)
                    perVal2 = 1;
                else if (perVal2 == 100 && perVal < 1f)
                    perVal2 = 99;

                expPerNum.text = string.Format("{0}%", perVal2);
            }
        }

        if (levelPanel != null)
            levelPanel.SetSpriteNumber(initLv);

        // With no earned experience, or with MAX shown (checked only when the percent text
        // exists), EndAction gets 0 at once and Update never starts.
        if (earendExp <= 0)
            isAni = false;

        if (isAni)
        {
            updateValues = true;
        }
        else
        {
            EndAction(0);
        }
       
    }

    public void EndAnimation()
    {
        if (disposed)
            return;

        disposed = true;

        updateValues = false;

        // Works one level at a time through the whole earned amount, stopping at the real max
        // level or once the remainder no longer fills the current level.
        while (true)
        {
            bool isMax = false;

            if (initLv + lvUpVal == obj.GetRealMaxLevel())
                isMax = true;

            if (isMax)
            {
                if (filledImg != null)
                    filledImg.fillAmount = 0f;

                if (expPerNum != null)
                    expPerNum.text = "MAX";

                if (levelPanel != null)
                    levelPanel.SetSpriteNumber(initLv + lvUpVal);

                break;
            }

            float perVal = (float)(initExp + earnedExp - lvUpExp) / expTable[lvUpVal + initLv + 1];

            if (perVal >= 1f)
            {
                lvUpExp += expTable[lvUpVal + initLv + 1];
                ++lvUpVal;

                // CoLevelUp returns at once after its first run, so several level-ups here show
                // the effect only once.
                StartCoroutine(CoLevelUp(1f));
            }
            else
            {
                if (filledImg != null)
                    filledImg.fillAmount = perVal;

                if (expPerNum != null)
                {
                    int percent = Mathf.RoundToInt(perVal * 100f);

                    if (percent == 0 && (initExp + earnedExp - lvUpExp) > 0f)
                        percent = 1;
                    else if (percent == 100 && perVal < 1f)
                        percent = 99;

                    expPerNum.text = string.Format("{0}%", percent);
                }

                if (levelPanel != null)
                    levelPanel.SetSpriteNumber(initLv + lvUpVal);

                break;
            }
        }

        // levelUp is already set here, because a started coroutine runs up to its first yield
        // inside StartCoroutine.
        if (levelUp)
        {
            EndAction.Invoke(obj.m_iVnum);
        }
        else
        {
            EndAction.Invoke(0);
        }
    }

    /// <summary>
    /// Plays the level-up sound and effect, then fades levelUpImg in from transparent to opaque
    /// over actionTime seconds; later calls do nothing once levelUp is set.
    /// </summary>
    IEnumerator CoLevelUp(float actionTime)
    {
        if (levelUp)
            yield break;
        
        levelUp = true;
        EpicTales.s_Instance.m_audioBoxMgr.PlayUISound(13);
        ShowLevelIpEff();
        levelUpImg.enabled = true;
        levelUpImg.color = new Color(1f, 1f, 1f, 0f);

        while (actionTime > 0)
        {
            yield return null;

            actionTime -= Time.deltaTime;
            // Alpha is 1 minus the time left, which spans 0 to 1 for the actionTime of 1 that
            // every caller here passes.
            levelUpImg.color = new Color(1f, 1f, 1f, (1f - actionTime) / 1f);
        }
        levelUpImg.color = new Color(1f, 1f, 1f, 1f);
    }

    void ShowLevelIpEff()
    {
        // Spawns the level-up effect under this object at its local origin with unit scale, and
        // destroys it after two seconds.
        GameObject eff = (GameObject)GameObject.Instantiate(BundleResources.Load("Prefabs/UI/UIEff/Fx_LevelUp_02"), Vector3.zero, Quaternion.identity);
        eff.transform.SetParent(transform);
        eff.transform.localPosition = Vector3.zero;
        eff.transform.localScale = Vector3.one;
        eff.name = "LevelUpEff";
        UnityEngine.Object.DestroyObject(eff.gameObject, 2f);

    }

    void Update()
    {
        if (updateValues == false)
            return;

        if (delayTime > 0f)
        {
            delayTime -= Time.deltaTime;
            return;
        }

        // The step scales with frame time, so the whole earned amount is added in about one
        // second; for example, an earnedExp of 600 with 0.02 s frames adds 12 per frame, and any
        // step below 1 is raised to 1.
        int step = Mathf.RoundToInt(Time.deltaTime * earnedExp);

        if (step <= 0)
            step = 1;

        tempVal += step;


        // The last step can overshoot earnedExp, so the final values come from EndAnimation rather
        // than from this frame.
        if (tempVal > earnedExp)
        {
            EndAnimation();
            return;
        }

        float perVal = 0f;

        if (filledImg != null)
        {

            perVal = (float)(initExp + tempVal - lvUpExp) / expTable[lvUpVal + initLv + 1];

            // Up to two level-ups are taken in one frame; if the current level is the real max,
            // the animation ends instead of rolling over.
            if (perVal >= 1f)
            {
                if (initLv + lvUpVal == obj.GetRealMaxLevel())
                {
                    EndAnimation();
                    return;
                }

                lvUpExp += expTable[lvUpVal + initLv + 1];
                ++lvUpVal;

                perVal = (float)(initExp + tempVal - lvUpExp) / expTable[lvUpVal + initLv + 1];

                if (perVal >= 1f)
                {
                    if (initLv + lvUpVal == obj.GetRealMaxLevel())
                    {
                        EndAnimation();
                        return;
                    }

                    lvUpExp += expTable[lvUpVal + initLv + 1];
                    ++lvUpVal;
                }

                StartCoroutine(CoLevelUp(1f));
            }

            filledImg.fillAmount = perVal;
        }

        if (expPerNum != null)
        {

            // Without filledImg, perVal stays 0, so the text shows 0% or 1% rather than the true
            // progress.
            int percent = Mathf.RoundToInt(perVal * 100f);

            if (percent == 0 && (initExp + tempVal - lvUpExp) > 0f)
                percent = 1;
            else if (percent == 100 && perVal < 1f)
                percent = 99;

            expPerNum.text = string.Format("{0}%", percent);
        }

        if (levelPanel != null)
            levelPanel.SetSpriteNumber(initLv + lvUpVal);
    }
}
