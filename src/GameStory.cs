/*
 * Runs the opening story: narrated story lines fade in and out one by one, then later steps show
 * background art, a full-screen movie and an after-story sequence before TutorialScene loads.
 * Update first lets BlackBg fade the black cover, which hands over to ViewStory through mb_Update.
 * ViewStory walks each line through FadeIn, Stay and FadeOut and ends it with CheckStory.
 * CheckStory either loads the next line with AniInit or advances m_Step, and ShowNowStoryStep
 * starts the coroutine for the new step. Skip buttons feed into the same CheckStory path.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

/*
 *  GameStory - 진행하는 스토리를 출력하고 시네마틱을 보여줌
 *  
 *  - 사용 function : UIFadeFX
 * 
 * */

public class GameStory : MonoBehaviour
{
    public AudioSource m_Narration;    
    public PathAudioClip[] m_NarrationClip;    
    public PathAudioClip[] m_AfterNarrationClip; 
    public GameObject[] mg_GameStap;
    public Image[] mi_GameStapBlackBG;
    public GameObject mg_AllSkipBtn;
    public Image mi_BlackBG;
    public Text mt_Story;
    public float mf_FadeInTime;
    public float mf_StayTime;
    public float mf_FadeOutTime;
    public string[] ms_StoryMsg;
    public int[] ms_StoryMsgID;
    public Text mt_AfterStory;
    public string[] ms_AfterStoryMsg;
    public int[] ms_AfterStoryMsgID;
    public float[] mf_AfterTime = new float[3];
    public GameObject mg_SunShineObj;
    public GameObject mg_SummonBookObj;

    private LogoManager m_LogoManager;
    private int mi_StoryStep;
    private int mi_StoryMaxStep;
    private bool mb_Update;

    /// <summary>
    /// m_AniState, mf_AniFrame and mi_StoryStep describe the line on screen. BlackBg borrows
    /// mf_AniFrame too, but mb_Update keeps the two from running in the same frame, and BlackBg
    /// resets it to 0 when it hands over.
    /// </summary>
    private LogoTimeState_E m_AniState;
    private float mf_AniFrame;
    private float mf_BlackBGFrame;
    private GameStoryStep m_Step;

    private float[] mf_Time = new float[3];
    private float mf_BlackBGStayTime = 1f;
    private float mf_BlackBGFadeOutTime = 1f;

    private GameObject sunShineObj;
    private GameObject summonBookObj;

    private bool bOtherNext;
    /// <summary>
    /// True once the current line's narration has started; cleared whenever a new line is loaded,
    /// so the next FadeIn frame starts that line's clip.
    /// </summary>
    private bool bNarration;

    /// <summary>
    /// The sun-shine object made here is destroyed when CheckStory advances a step by the branch
    /// without the movie.
    /// </summary>
    void Start()
    {
        sunShineObj = Instantiate(mg_SunShineObj) as GameObject;
        EpicTales.s_Instance.m_audioBoxMgr.PlayBgm((int)BGMInde_E.TITLE, true);
    }

    /// <summary>
    /// Taps are ignored while the previous index's black background is more than 10% opaque. During
    /// OtherStory a tap only sets bOtherNext; otherwise, including when m_Step's index is 0, it
    /// goes to CheckStory.
    /// </summary>
    public void ClickStoryStepSkip()
    {
        if ((int)m_Step - 1 >= 0)
        {
            if (mi_GameStapBlackBG[(int)m_Step - 1].color.a > 0.1f)
                return;

            if (m_Step == GameStoryStep.OtherStory)
            {
                bOtherNext = true;
                return;
            }
        }

        CheckStory();
    }

    public void ClickAllSkip()
    {
        StartCoroutine("LoadMovie");
    }

    /// <summary>
    /// Plays full.mp4 from the persistent path, then one frame later calls CheckStory, which moves
    /// on from wherever the story stands.
    /// </summary>
    IEnumerator LoadMovie()
    {
        DBG.Log("something1");
        yield return new WaitForSeconds(0.3f);
        ShowMovie();
        yield return new WaitForEndOfFrame();
        CheckStory();
    }

    void ShowMovie()
    {
        Handheld.PlayFullScreenMovie("file:///" + RootSingleTone.s_Instance.persistantPath + "/" + "full.mp4", Color.black, FullScreenMovieControlMode.CancelOnInput);
    }

    public void SettingStart()
    {
        m_Step = GameStoryStep.Story;
        ShowNowStoryStep();
        mi_StoryStep = 0;
        mi_StoryMaxStep = ms_StoryMsg.Length;
        mf_Time[0] = mf_FadeInTime;
        mf_Time[1] = mf_StayTime;
        mf_Time[2] = mf_FadeOutTime;
        AniInit();
        mf_BlackBGFrame = 0f;
    }

    void ShowNowStoryStep()
    {
        for (int i = 0; i < mg_GameStap.Length; i++)
        {
            if (mg_GameStap[i] == null)
                continue;

            if (i == (int)m_Step)
                mg_GameStap[i].SetActive(true);
            else
                mg_GameStap[i].SetActive(false);
        }

        if (m_Step == GameStoryStep.OtherStory)
        {
            StartCoroutine("StepOtherStory");
        }
        else if ((int)m_Step > 0)
        {
            StartCoroutine("StepBg");
        }
    }

    /// <summary>
    /// After a second, enables the fade on the previous index's black background. MagicBook then
    /// calls CheckStory at once instead of waiting for a tap.
    /// </summary>
    IEnumerator StepBg()
    {
        yield return new WaitForSeconds(1f);
        mi_GameStapBlackBG[(int)m_Step - 1].GetComponent<UIFadeFX>().enabled = true;
        if (m_Step == GameStoryStep.MagicBook)
        {
            CheckStory();
        }
    }

    /// <summary>
    /// Waits frame by frame until the summon book object has been destroyed, which Unity's null
    /// check reports, then advances as a tap would.
    /// </summary>
    IEnumerator SummonBook()
    {
        summonBookObj = Instantiate(mg_SummonBookObj) as GameObject;
        EpicTales.s_Instance.m_audioBoxMgr.PlayUISound((int)UISND_E.ADD_ITEM, -1, false);

        while (true)
        {
            yield return null;
            if (summonBookObj == null)
                break;
        }
        ClickStoryStepSkip();
    }

    /// <summary>
    /// Sets the cutoffs as NarrationInit does, switches to the main BGM, and after a second fades
    /// the previous step's cover. Each line then runs FadeIn, Stay and FadeOut, timed by
    /// mf_AfterTime per state: with a 2 s fade-in, fOtherTime gains deltaTime / 2 and reaches 1
    /// after 2 s. ms_AfterStoryMsg needs at least one entry, and the ID and clip arrays at least as
    /// many.
    /// </summary>
    IEnumerator StepOtherStory()
    {
        if (EpicTales.s_Instance.m_audioBoxMgr.AHPF.cutoffFrequency < EpicTales.s_Instance.m_audioBoxMgr.maxHighCutoffFrequency)
            EpicTales.s_Instance.m_audioBoxMgr.AHPF.cutoffFrequency = EpicTales.s_Instance.m_audioBoxMgr.maxHighCutoffFrequency;

        if (EpicTales.s_Instance.m_audioBoxMgr.ALPF.cutoffFrequency > EpicTales.s_Instance.m_audioBoxMgr.minLowCutoffFrequency)
            EpicTales.s_Instance.m_audioBoxMgr.ALPF.cutoffFrequency = EpicTales.s_Instance.m_audioBoxMgr.minLowCutoffFrequency;

        EpicTales.s_Instance.m_audioBoxMgr.PlayBgm((int)BGMInde_E.MAIN, true);
        mt_AfterStory.text = string.Empty;
        yield return new WaitForSeconds(1f);
        mi_GameStapBlackBG[(int)m_Step - 1].GetComponent<UIFadeFX>().enabled = true;
        int nCnt = 0;
        mt_AfterStory.color = new Color(1f, 1f, 1f, 0f);
        string msg = Translation.GetStr(ms_AfterStoryMsgID[nCnt]);
        if (string.IsNullOrEmpty(msg))
        {
            msg = ms_AfterStoryMsg[nCnt];
        }
        mt_AfterStory.text = msg;

        float fOtherTime = 0f;
        LogoTimeState_E m_asAniState = LogoTimeState_E.FadeIn;
        while (true)
        {
            yield return null;
            fOtherTime += Time.deltaTime / mf_AfterTime[(int)m_asAniState];

            switch (m_asAniState)
            {
                case LogoTimeState_E.FadeIn:
                    if (!bNarration)
                    {
                        bNarration = true;
                        AfterNarrationInit(nCnt);
                    }
                    mt_AfterStory.color = new Color(1f, 1f, 1f, fOtherTime);
                    break;
                case LogoTimeState_E.Stay:
                    break;
                case LogoTimeState_E.FadeOut:
                    mt_AfterStory.color = new Color(1f, 1f, 1f, 1f - fOtherTime);
                    break;
            }

            // A flagged tap ends the current line at once in any state; after the last line it
            // hides the text before leaving the loop.
            if (fOtherTime >= 1f || bOtherNext)
            {
                if (bOtherNext)
                {
                    bOtherNext = false;
                    nCnt++;
                    if(ms_AfterStoryMsg.Length == nCnt)
                    {
                        mt_AfterStory.color = new Color(1f, 1f, 1f, 0f);
                        break;
                    }
                    else
                    {
                        bNarration = false;
                        m_asAniState = LogoTimeState_E.FadeIn;
                        fOtherTime = 0f;
                        msg = Translation.GetStr(ms_AfterStoryMsgID[nCnt]);
                        if (string.IsNullOrEmpty(msg))
                        {
                            msg = ms_AfterStoryMsg[nCnt];
                        }
                        mt_AfterStory.text = msg;
                        mt_AfterStory.color = new Color(1f, 1f, 1f, 0f);
                    }
                }
                else
                {
                    // When a state runs out, the next one starts at 0. After FadeOut the next line
                    // is loaded, or the loop ends when no lines are left.
                    fOtherTime = 0f;
                    m_asAniState++;
                    if (m_asAniState == LogoTimeState_E.Max)
                    {
                        nCnt++;
                        if(ms_AfterStoryMsg.Length == nCnt)
                        {
                            break;
                        }
                        else
                        {
                            bNarration = false;
                            m_asAniState = LogoTimeState_E.FadeIn;
                            msg = Translation.GetStr(ms_AfterStoryMsgID[nCnt]);
                            if (string.IsNullOrEmpty(msg))
                            {
                                msg = ms_AfterStoryMsg[nCnt];
                            }
                            mt_AfterStory.text = msg;
                            mt_AfterStory.color = new Color(1f, 1f, 1f, 0f);
                        }
                    }
                }
            }
        }
        EpicTales.s_Instance.splashScreen.ShowSplash(true);
        SceneManager.s_Instance.ChangeScene("TutorialScene");
    }
    void Update()
    {
        BlackBg();
        if (!mb_Update)
            return;

        ViewStory();
    }
    /// <summary>
    /// Runs only before the story lines start and while the cover is active. The cover stays opaque
    /// for 1 s and then fades over 1 s. When fully faded, it hides and sets mb_Update, so ViewStory
    /// runs from the same Update call on.
    /// </summary>
    void BlackBg()
    {
        if (mb_Update)
            return;

        if (!mi_BlackBG.gameObject.activeSelf)
            return;

        mf_BlackBGFrame += Time.deltaTime;

        if (mf_BlackBGFrame >= mf_BlackBGStayTime)
        {
            mf_AniFrame += Time.deltaTime / mf_BlackBGFadeOutTime;
            mi_BlackBG.color = new Color(0f, 0f, 0f, 1f - mf_AniFrame);
            if (mf_AniFrame >= 1f)
            {
                mf_AniFrame = 0f;
                mb_Update = true;
                mi_BlackBG.gameObject.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Progress runs from 0 to 1 in each state: with a 1.5 s fade-in and 0.02 s frames it gains
    /// about 0.0133 per frame and ends after about 75 frames. Reaching Max after FadeOut hands
    /// control to CheckStory.
    /// </summary>
    void ViewStory()
    {
        mf_AniFrame += Time.deltaTime / mf_Time[(int)m_AniState];

        switch (m_AniState)
        {
            case LogoTimeState_E.FadeIn:
                if (!bNarration)
                {
                    bNarration = true;
                    NarrationInit();
                }
                mt_Story.color = new Color(1f, 1f, 1f, mf_AniFrame);
                break;
            case LogoTimeState_E.Stay:
                break;
            case LogoTimeState_E.FadeOut:
                mt_Story.color = new Color(1f, 1f, 1f, 1f - mf_AniFrame);
                break;
        }

        if (mf_AniFrame >= 1f)
        {
            mf_AniFrame = 0f;
            m_AniState++;
            if (m_AniState == LogoTimeState_E.Max)
                CheckStory();
        }
    }

    /// <summary>
    /// With 3 lines, indices 0 and 1 load the next line and index 2 ends the lines, since 2 + 1
    /// &gt;= 3. At the end the cutoffs go back to minimum high-pass and maximum low-pass, and the
    /// narration is stopped only if the high-pass cutoff was above its minimum.
    /// </summary>
    void CheckStory()
    {
        if (mi_StoryStep + 1 >= mi_StoryMaxStep)
        {
            // Cleared whether or not the last line's clip is still playing, so that the first
            // after-story line starts its own narration.
            bNarration = false;
            if (EpicTales.s_Instance.m_audioBoxMgr.AHPF.cutoffFrequency > EpicTales.s_Instance.m_audioBoxMgr.minHighCutoffFrequency)
            {
                if (m_Narration.isPlaying)
                    m_Narration.Stop();
                EpicTales.s_Instance.m_audioBoxMgr.AHPF.cutoffFrequency = EpicTales.s_Instance.m_audioBoxMgr.minHighCutoffFrequency;
            }

            if (EpicTales.s_Instance.m_audioBoxMgr.ALPF.cutoffFrequency < EpicTales.s_Instance.m_audioBoxMgr.maxLowCutoffFrequency)
                EpicTales.s_Instance.m_audioBoxMgr.ALPF.cutoffFrequency = EpicTales.s_Instance.m_audioBoxMgr.maxLowCutoffFrequency;

            mb_Update = false;
            // The opening black cover goes too: a skip tapped while it is still up would otherwise
            // have its fade start the story's lines again over the later steps.
            mi_BlackBG.gameObject.SetActive(false);
            // When the step being entered has index 2, its object is shown and the movie plays.
            // LoadMovie then calls CheckStory again; the lines are still exhausted, so this time
            // it takes the other branch and continues through ShowNowStoryStep.
            if ((int)m_Step + 1 == 2)
            {
                m_Step++;

                for (int i = 0; i < mg_GameStap.Length; i++)
                {
                    if (mg_GameStap[i] == null)
                        continue;

                    if (i == (int)m_Step)
                        mg_GameStap[i].SetActive(true);
                    else
                        mg_GameStap[i].SetActive(false);
                }

                StartCoroutine("LoadMovie");
            }
            else
            {
                m_Step++;
                ShowNowStoryStep();
                Destroy(sunShineObj);
            }
        }
        else
        {
            mi_StoryStep++;
            AniInit();
        }
    }

    /// <summary>
    /// Called for each new line: resets to FadeIn at progress 0 and sets the text fully
    /// transparent; clearing bNarration makes ViewStory start this line's clip.
    /// </summary>
    void AniInit()
    {
        m_AniState = LogoTimeState_E.FadeIn;
        mf_AniFrame = 0f;
        string msg = Translation.GetStr(ms_StoryMsgID[mi_StoryStep]);
        if (string.IsNullOrEmpty(msg))
        {
            msg = ms_StoryMsg[mi_StoryStep];
        }
        mt_Story.text = msg;
        mt_Story.color = new Color(1f, 1f, 1f, 0f);
        bNarration = false;
    }

    /// <summary>
    /// Raises the high-pass cutoff to its maximum and lowers the low-pass cutoff to its minimum
    /// when they are not there yet, then restarts m_Narration with the current line's clip.
    /// </summary>
    void NarrationInit()
    {
        if (EpicTales.s_Instance.m_audioBoxMgr.AHPF.cutoffFrequency < EpicTales.s_Instance.m_audioBoxMgr.maxHighCutoffFrequency)
            EpicTales.s_Instance.m_audioBoxMgr.AHPF.cutoffFrequency = EpicTales.s_Instance.m_audioBoxMgr.maxHighCutoffFrequency;

        if (EpicTales.s_Instance.m_audioBoxMgr.ALPF.cutoffFrequency > EpicTales.s_Instance.m_audioBoxMgr.minLowCutoffFrequency)
            EpicTales.s_Instance.m_audioBoxMgr.ALPF.cutoffFrequency = EpicTales.s_Instance.m_audioBoxMgr.minLowCutoffFrequency;

        if (m_Narration.isPlaying)
            m_Narration.Stop();
        m_Narration.clip = m_NarrationClip[mi_StoryStep].GetBundleValue();
        m_Narration.Play();
    }

    void AfterNarrationInit(int nCnt)
    {
        if (m_Narration.isPlaying)
            m_Narration.Stop();
        m_Narration.clip = m_AfterNarrationClip[nCnt].GetBundleValue();
        m_Narration.Play();
    }
}
