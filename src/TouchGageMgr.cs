/*
 * Runs the timed tap sequence shown during a final skill. InitTouchGage picks a gauge set and show
 * intervals from the skill type, freezes every player and monster through FinalAnimation, blanks
 * the main camera and activates the object. Update then counts down a timer, opens the gauges in
 * slow motion, starts them one after another and finally restores speed, animations and camera
 * before hiding the object. Taps reach OnClick, which hands each one to the first running
 * TouchGage, and each success calls back SkillWeaken to lower the character's remaining gauge
 * count and update the result text.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class TouchGageMgr : MonoBehaviour
{
    /// <summary>
    /// Single live instance; Awake replaces any older one and OnDestroy clears it, so callers check
    /// it for null.
    /// </summary>
    public static TouchGageMgr s_Instance = null;

    public Text skillName;
    public GameObject gageDescObj;
    public GameObject gagePerObj;
    public Text gagePerText;

    public float deSpawnTime = 2f;

    public List<TouchGageInfo> skillGageList;

    /// <summary>
    /// Index of the next gauge in tempGageList to start.
    /// </summary>
    int iShowIdx = 0;

    float fActTime;
    /// <summary>
    /// Real-time countdown to the next gauge start; 0.5 delays the first one.
    /// </summary>
    float fShowTime = 0.5f;

    bool bGageOpen = false;   //게이지가 열렸는지 여부. 열리면 타이머는 멈춘다
    bool bActStart = false;   //게이지 출력이 시작되었는지
    List<TouchGage> tempGageList = new List<TouchGage>();
    List<float> fPlayGageTimeList = new List<float>();
    List<float> fRndShowTimeList = new List<float>();

    CharObj charObj = null;
    int typeIdx = -1;
    int iGageCnt = 0;
    /// <summary>
    /// Real seconds the slowed phase should last; Update sets timeScale to 0.2 divided by it.
    /// </summary>
    float fTimeScale;

    //-------------------------------------
    void Awake()
    {
        if (s_Instance)
        {
            DestroyImmediate(s_Instance);
        }
        s_Instance = this;
    }

    // Use this for initialization
    void Start ()
    {
        // The manager starts hidden; InitTouchGage turns it on.
        gameObject.SetActive(false);
    }

    //씬 끝났을 때 static을 destroy해줌
    void OnDestroy()
    {
        s_Instance = null;
    }

    // Update is called once per frame
    void Update ()
    {
        // Scaled time, so this countdown slows with timeScale while the gauges run on real time.
        fActTime -= Time.deltaTime;

        // At the end m_iFinalSkillTime is zeroed, speed is restored through beforeSpeedBattle,
        // every character's FinalAnimation is switched back with 1f, and cullingMask 1 makes the
        // camera draw only layer 0 again.
        if(fActTime <= 0f)
        {
            BattleMgr.s_Instance.m_iFinalSkillTime = 0;
            BattleMgr.s_Instance.beforeSpeedBattle();

            for (int i = 0; i < BattleMgr.s_Instance.arrPlayerList.Count; i++)
            {
                if (BattleMgr.s_Instance.arrPlayerList[i] == null)
                    continue;

                BattleMgr.s_Instance.arrPlayerList[i].FinalAnimation(1f, false, false, false);
            }

            for (int i = 0; i < BattleMgr.s_Instance.arrMonsterList.Count; i++)
            {
                if (BattleMgr.s_Instance.arrMonsterList[i] == null)
                    continue;

                BattleMgr.s_Instance.arrMonsterList[i].FinalAnimation(1f, false, false, false);
            }

            Camera.main.cullingMask = 1;
            gameObject.SetActive(false);
        }
        else if(fActTime <= 0.8f)
        {
            // From 0.8 down to 0 the game runs at normal speed; gauges not started by now never
            // start, since the spawn code below only runs while the timer is between 0.8 and 1.
            Time.timeScale = 1f;
        }
        else if(fActTime <= 1f)
        {
            // On the first frame at or under 1, time is slowed, the timer reset to 1, each gauge
            // reset and the set's background shown, and the rest waits for the next frame.
            if(bGageOpen == false)
            {
                // fTimeScale is how many real seconds the drop from 1 to 0.8 takes: for idx 0 it
                // is 2.2, timeScale is about 0.091, and 0.2 of scaled time takes 0.2 / 0.091 = 2.2
                // real seconds.
                Time.timeScale = 0.2f / fTimeScale;
                fActTime = 1f;
                bGageOpen = true;

                for (int i = 0; i < tempGageList.Count; i++)
                {
                    tempGageList[i].InitGage();
                }

                skillGageList[iGageCnt].bg.SetActive(true);

                return;
            }

            // On the next frame the timer is reset to 1 once more, so the slowed phase starts from
            // full.
            if (bActStart == false)
            {
                bActStart = true;
                fActTime = 1f;
            }

            if (tempGageList.Count > iShowIdx)
            {
                // Dividing by timeScale gives real elapsed time, so gauge spacing does not stretch
                // with slow motion.
                fShowTime -= Time.deltaTime / Time.timeScale;

                if (fShowTime <= 0f)
                {
                    // After gauge k starts, the wait before the next is fRndShowTimeList[k] when
                    // that list has several entries; single-entry types, and indexes past the
                    // list's end, use entry 0.
                    if (fRndShowTimeList.Count > 1 && fRndShowTimeList.Count > iShowIdx)
                        fShowTime = fRndShowTimeList[iShowIdx];
                    else
                        fShowTime = fRndShowTimeList[0];

                    // Every type adds a single ring time, so all gauges here play with
                    // fPlayGageTimeList[0].
                    if (fPlayGageTimeList.Count > 1)
                        tempGageList[iShowIdx].PlayGage(fPlayGageTimeList[iShowIdx]);
                    else
                        tempGageList[iShowIdx].PlayGage(fPlayGageTimeList[0]);

                    ++iShowIdx;
                }
            }
        }
    }
    /// <summary>
    /// Sets up a fresh sequence for obj and skill type idx, resetting every counter and list; idx
    /// must be 0 to 8, since other values leave both timing lists empty for Update to index.
    /// </summary>
    public void InitTouchGage(CharObj obj, int idx)
    {
        charObj = obj;
        typeIdx = idx;

        gageDescObj.SetActive(true);
        gagePerObj.SetActive(false);

        Time.timeScale = 1f;
        // fActTime starts at deSpawnTime (2 by default) and counts down at normal speed to 1
        // before the gauges open.
        fActTime = deSpawnTime;

        fShowTime = 0.5f;
        iShowIdx = 0;
        bGageOpen = false;   //게이지가 열렸는지 여부. 열리면 타이머는 멈춘다
        bActStart = false;   //게이지 출력이 시작되었는지

        fRndShowTimeList.Clear();
        fPlayGageTimeList.Clear();

        //idx로 연출 디테일을 나눈다
        //2초 안에 끝나야 하므로 노말 필살기 타입은 1초 안에 4개의 게이지를 출력해야한다
        //0_1_2_4개, 3_4_2개, 5_4~5개 6_4~6개 7_4~7개 8_4~10개
        iGageCnt = 0;
        // Each idx picks the gauge set, the wait after each gauge and the ring time. Types 0 to 4
        // use one fixed wait, and fTimeScale is 1.2 plus that wait times a multiplier: for idx 0,
        // 1.2 + 0.5 * 2 = 2.2.
        if(idx == 0)
        {
            iGageCnt = 0;
            float rnd01 = 0.5f;
            fRndShowTimeList.Add(rnd01);
            fTimeScale = 1.2f + (fRndShowTimeList[0] * 2);
            fPlayGageTimeList.Add(0.5f);
        }
        else if(idx == 1)
        {
            iGageCnt = 1;
            float rnd01 = 0.5f;
            fRndShowTimeList.Add(rnd01);
            fTimeScale = 1.2f + (fRndShowTimeList[0] * 3);
            fPlayGageTimeList.Add(0.5f);
        }
        else if(idx == 2)
        {
            iGageCnt = 2;
            float rnd01 = 0.5f;
            fRndShowTimeList.Add(rnd01);
            fTimeScale = 1.2f + (fRndShowTimeList[0] * 4);

            fPlayGageTimeList.Add(0.5f);
        }
        else if (idx == 3)
        {
            iGageCnt = 0;

            float rnd01 = 0.4f;
            fRndShowTimeList.Add(rnd01);
            fTimeScale = 1.2f + (fRndShowTimeList[0] * 3);
            fPlayGageTimeList.Add(0.4f);
        }
        else if (idx == 4)
        {
            iGageCnt = 2;
            float rnd01 = 0.4f;
            fRndShowTimeList.Add(rnd01);
            fTimeScale = 1.2f + (fRndShowTimeList[0] * 4);
            fPlayGageTimeList.Add(0.4f);
        }
        else if (idx == 5)
        {
            // Types 5 to 8 draw four waits, and fTimeScale is 1.2 plus their sum.
            iGageCnt = 2;

            float rndTotal = 0f;
            for(int i = 0; i < 4; i++)
            {
                float rnd01 = 0.5f;
                // Random.Range with int bounds excludes the max, so this is 0 or 1 and each wait
                // is 0.4 or 0.5; waits of 0.4, 0.5, 0.5 and 0.4 sum to 1.8, giving fTimeScale 3.0.
                int idxRnd = Random.Range(0, 2);
                if (idxRnd == 0)
                    rnd01 = 0.4f;

                fRndShowTimeList.Add(rnd01);
                rndTotal += rnd01;
            }
            fTimeScale = 1.2f + rndTotal;
            fPlayGageTimeList.Add(0.4f);
        }
        else if (idx == 6)
        {
            iGageCnt = 2;

            float rndTotal = 0f;
            for (int i = 0; i < 4; i++)
            {
                float rnd01 = 0.5f;
                // Three equal outcomes: a wait of 0.3, 0.4 or 0.5.
                int idxRnd = Random.Range(0, 3);
                if (idxRnd == 0)
                    rnd01 = 0.3f;
                else if(idxRnd == 1)
                    rnd01 = 0.4f;

                fRndShowTimeList.Add(rnd01);
                rndTotal += rnd01;
            }
            fTimeScale = 1.2f + rndTotal;
            fPlayGageTimeList.Add(0.3f);
        }
        else if (idx == 7)
        {
            iGageCnt = 2;

            float rndTotal = 0f;
            for (int i = 0; i < 4; i++)
            {
                float rnd01 = 0.5f;
                int idxRnd = Random.Range(0, 4);
                if (idxRnd == 0)
                    rnd01 = 0.2f;
                else if (idxRnd == 1)
                    rnd01 = 0.3f;
                else if (idxRnd == 2)
                    rnd01 = 0.4f;

                fRndShowTimeList.Add(rnd01);
                rndTotal += rnd01;
            }
            fTimeScale = 1.2f + rndTotal;
            fPlayGageTimeList.Add(0.3f);
        }
        else if (idx == 8)
        {
            iGageCnt = 2;

            float rndTotal = 0f;
            for (int i = 0; i < 4; i++)
            {
                float rnd01 = 0.5f;
                // Five equal outcomes from 0.1 to 0.5, so the four waits sum to between 0.4 and
                // 2.0.
                int idxRnd = Random.Range(0, 5);
                if (idxRnd == 0)
                    rnd01 = 0.1f;
                else if (idxRnd == 1)
                    rnd01 = 0.2f;
                else if (idxRnd == 2)
                    rnd01 = 0.3f;
                else if (idxRnd == 3)
                    rnd01 = 0.4f;

                fRndShowTimeList.Add(rnd01);
                rndTotal += rnd01;
            }
            fTimeScale = 1.2f + rndTotal;
            fPlayGageTimeList.Add(0.3f);
        }


        tempGageList.Clear();
        // Working copy of the chosen set's gauges; its order decides which gauge starts first and
        // which one a tap reaches.
        tempGageList = new List<TouchGage>(skillGageList[iGageCnt].touchGageList);

        // Both counts start at the set's gauge count; SkillWeaken lowers iAbyssTouchGage on each
        // success.
        obj.iAbyssTouchGage = tempGageList.Count;
        obj.iAbyssInitTouchGage = skillGageList[iGageCnt].touchGageList.Count;

        for (int i = 0; i < BattleMgr.s_Instance.arrPlayerList.Count; i++)
        {
            if (BattleMgr.s_Instance.arrPlayerList[i] == null)
                continue;

            // Every non-null player and monster is switched with FinalAnimation(0f, true, ...),
            // which Update undoes with 1f when the timer ends.
            BattleMgr.s_Instance.arrPlayerList[i].FinalAnimation(0f, true, false, false);
        }

        for (int i = 0; i < BattleMgr.s_Instance.arrMonsterList.Count; i++)
        {
            if (BattleMgr.s_Instance.arrMonsterList[i] == null)
                continue;

            BattleMgr.s_Instance.arrMonsterList[i].FinalAnimation(0f, true, false, false);
        }

        // Only the chosen set is shown, with its gauges hidden until InitGage turns each one on;
        // every background stays off until the gauges open.
        for (int i = 0; i < skillGageList.Count; i++)
        {
            if (i == iGageCnt)
            {
                skillGageList[i].gameObject.SetActive(true);

                for(int j = 0; j < skillGageList[i].touchGageList.Count; j++)
                {
                    skillGageList[i].touchGageList[j].gameObject.SetActive(false);
                }
            }
            else
                skillGageList[i].gameObject.SetActive(false);

            skillGageList[i].bg.SetActive(false);
        }

        // A cullingMask of 0 makes the main camera draw no layer while the sequence runs.
        Camera.main.cullingMask = 0; 

        gameObject.SetActive(true);
    }

    public void SkillWeaken()
    {
        // The value passed to string 6070 is the success count times 10: with 4 gauges and one
        // success, 4 - 3 = 1 gives 10; when none remain, string 6071 is shown instead.
        charObj.iAbyssTouchGage -= 1;
        if (charObj.iAbyssTouchGage == 0)
            gagePerText.text = Translation.GetStr(6071);
        else
            gagePerText.text = string.Format(Translation.GetStr(6070), (tempGageList.Count - charObj.iAbyssTouchGage) * 10);
        gageDescObj.SetActive(false);
        gagePerObj.SetActive(true);
    }

    /// <summary>
    /// Forwards a tap to the first gauge whose ring is still above zero and stops there, so one tap
    /// reaches at most one gauge; reset or finished gauges have scale 0 and are skipped.
    /// </summary>
    public void OnClick()
    {
        for(int i = 0; i < tempGageList.Count; i++)
        {
            if (tempGageList[i].magicCircle.transform.localScale.x > 0f)
            {
                tempGageList[i].OnClick();
                return;
            }
        }
    }
}
