/*
 * Fades a CanvasGroup's alpha between two values, using the same leg scheme as the Graphic fader.
 * Alpha is the leg base plus the elapsed fraction times the direction; Update advances it while a
 * play flag is set, and CheckAni restarts, reverses or stops at the end of each leg. Play here
 * also resets the leg base and direction, so every Play starts a fresh leg from the from value to
 * the to value. mb_isPlay mirrors whether the fade is running.
 */
using UnityEngine;
using UnityEngine.UI;

public class CanvasGroupAlphaAnimation : MonoBehaviour
{
    public UIAnimationState_E   m_Animation;
    public CanvasGroup            m_Target;
    public float				mf_FromAlpha;
    public float				mf_ToAlpha;

    public float				mf_SpeedTime;

    public bool					mb_AlwaysPlay = false;
    public bool					mb_OnShotStartAutoPlay = false;

    /// <summary>
    /// Set true by Start for Loop and PingPong and by Play; set false only by Stop, which CheckAni
    /// calls when a OneShot ends.
    /// </summary>
    public bool                 mb_isPlay;


    private float				mf_FrameTime;
    private bool                mb_Start = false;

    private float				mf_DirValue;
    private float               mf_TargetValue;



    // Use this for initialization
    void Start ()
    {
        switch(m_Animation)
        {
            case UIAnimationState_E.Loop:
                {
                    mf_TargetValue = mf_FromAlpha;
                    mb_AlwaysPlay = true;
                    mb_isPlay = true;
                }
                break;
            case UIAnimationState_E.PingPong:
                {
                    mb_AlwaysPlay = true;
                    mb_isPlay = true;
                    mf_TargetValue = mf_FromAlpha;
                    

                }
                break;
            case UIAnimationState_E.OneShot:
                {
                    if (mb_OnShotStartAutoPlay)
                    {
                        // Play's default arguments switch the mode to OneShot and set mb_isPlay,
                        // so one fade runs and then Stop clears the flags.
                        Play();
                    }
                    mb_AlwaysPlay = false;
                    mf_TargetValue = mf_FromAlpha;
                    
                }
                break;
        }
        mf_DirValue = mf_ToAlpha - mf_FromAlpha;

        // m_Target must be assigned, because Start, Play and AniProcess all write to it without a
        // check.
        m_Target.alpha = mf_FromAlpha;
    }

    public void Play(UIAnimationState_E ani = UIAnimationState_E.OneShot ,bool isAlways = false)
    {
        m_Animation = ani;
        mb_Start = true;
        mb_AlwaysPlay = isAlways;
        mf_FrameTime = 0;
        m_Target.alpha = mf_FromAlpha;
        // Resetting the base and direction here means a PingPong interrupted mid-reverse restarts
        // at the from value, heading toward the to value.
        mf_TargetValue = mf_FromAlpha;
        mf_DirValue = mf_ToAlpha - mf_FromAlpha;

        mb_isPlay = true;


    }

    public void Stop()
    {
        mb_Start = false;
        mb_AlwaysPlay = false;
        mb_isPlay = false;
    }

    // Update is called once per frame
	void Update ()
    {
        if(mb_AlwaysPlay || mb_Start)
        AniProcess();


    }

    void CheckAni()
    {
        switch(m_Animation)
        {
            case UIAnimationState_E.Loop:
                {
                    mf_FrameTime = 0;
                }
                break;
            case UIAnimationState_E.PingPong:
                {
                    // PingPong picks its next direction from the base of the leg that just ended,
                    // which is always assigned exactly one of the endpoints.
                    if (mf_TargetValue == mf_FromAlpha)
                    {
                        
                        // Example with from 1 and to 0: after the 1 to 0 leg, the next leg starts
                        // at 0 with direction +1.
                        mf_DirValue = mf_FromAlpha - mf_ToAlpha;
                        mf_TargetValue = mf_ToAlpha;
                    }
                    else if (mf_TargetValue == mf_ToAlpha)
                    {
                        mf_DirValue = mf_ToAlpha - mf_FromAlpha;
                        mf_TargetValue = mf_FromAlpha;

                    }
                    mf_FrameTime = 0;
                }
                break;
            case UIAnimationState_E.OneShot:
                {
                    Stop();
                }
                break;
        }
    }

    void AniProcess()
    {
        // Both branches add deltaTime / mf_SpeedTime, so an mf_SpeedTime of 2 advances 0.5 per
        // second.
        if(mf_SpeedTime < 1)
        {
            mf_FrameTime += Time.deltaTime * (1f / mf_SpeedTime);
        }
        else
        {
            mf_FrameTime += Time.deltaTime / mf_SpeedTime;
        }

       
        m_Target.alpha = mf_TargetValue + (mf_FrameTime * mf_DirValue);
       

        if (1 <= mf_FrameTime)
        {
            // Clamping and then rewriting leaves alpha exactly on the endpoint before CheckAni
            // picks the next leg.
            mf_FrameTime = 1;
            m_Target.alpha = mf_TargetValue + (mf_FrameTime * mf_DirValue);
            CheckAni();
        }

    }

   

}
