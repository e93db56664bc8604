/*
 * Fades the alpha of one UI Graphic, or of every Graphic under a given object, between two values,
 * and leaves the RGB channels untouched. Start sets the first leg, with its base at the from value
 * and its direction as to minus from, and may start a one-shot. Play resets the elapsed fraction
 * and the shown alpha. Update drives AniProcess while either play flag is set, and CheckAni
 * decides at the end of each leg whether to restart, reverse or stop. When both targets are
 * assigned, the single Graphic is used and the object's Graphics are not touched.
 */
using UnityEngine;
using UnityEngine.UI;

public class AlphaAnimation : MonoBehaviour
{
    public UIAnimationState_E	m_Animation;
    public Graphic				m_Target;
    public GameObject m_TargetObj;
    public float				mf_FromAlpha;
    public float				mf_ToAlpha;

    public float				mf_SpeedTime;

    public bool					mb_AlwaysPlay = false;
    public bool					mb_OnShotStartAutoPlay = false;

    private float				mf_FrameTime;
    private bool                mb_Start = false;

    private float				mf_DirValue;
    private float               mf_TargetValue;

    private Graphic[] m_TargetList;


    void Awake()
    {
        if (m_TargetObj)
        {
            // Includes any Graphic on the object itself; the list is gathered only here, so
            // Graphics added later are not faded.
            m_TargetList = m_TargetObj.GetComponentsInChildren<Graphic>();
        }
    }
    // Use this for initialization
    void Start ()
    {
        switch(m_Animation)
        {
            case UIAnimationState_E.Loop:
            case UIAnimationState_E.PingPong:
                {
                    // Loop and PingPong run from the first frame without a Play call, because
                    // Update checks this flag as well as mb_Start.
                    mb_AlwaysPlay = true;
                }
                break;
            case UIAnimationState_E.OneShot:
                {
                    if(mb_OnShotStartAutoPlay)
                    {
                        // Play with its default arguments sets the mode to OneShot and sets
                        // mb_Start, so the fade runs once and then CheckAni stops it.
                        Play();
                    }
                    mb_AlwaysPlay = false;
                }
                break;
        }
        // Each leg computes alpha as mf_TargetValue plus the elapsed fraction times mf_DirValue;
        // for example, from 0.2 to 1 gives 0.2 + 0.5 * 0.8 = 0.6 halfway through.
        mf_TargetValue = mf_FromAlpha;
        mf_DirValue = mf_ToAlpha - mf_FromAlpha;

        if (m_Target)
        {
            m_Target.color = new Color(m_Target.color.r,m_Target.color.g,m_Target.color.b,mf_FromAlpha);
        }
        else if (m_TargetObj)
        {
            for (int i = 0; i < m_TargetList.Length; i++)
            {
                m_TargetList[i].color = new Color(m_TargetList[i].color.r, m_TargetList[i].color.g, m_TargetList[i].color.b, mf_FromAlpha);
            }
        }
    }

    /// <summary>
    /// Resets only the elapsed fraction and the shown alpha; the leg base and direction stay as
    /// CheckAni last left them.
    /// </summary>
    public void Play(UIAnimationState_E ani = UIAnimationState_E.OneShot ,bool isAlways = false)
    {
        m_Animation = ani;
        mb_Start = true;
        mb_AlwaysPlay = isAlways;
        mf_FrameTime = 0;


        if (m_Target)
        {
            m_Target.color = new Color(m_Target.color.r, m_Target.color.g, m_Target.color.b, mf_FromAlpha);
        }
        else if (m_TargetObj)
        {
            for(int i=0; i<m_TargetList.Length; i++)
            {
                m_TargetList[i].color = new Color(m_TargetList[i].color.r,m_TargetList[i].color.g,m_TargetList[i].color.b,mf_FromAlpha);
            }
        }
    }

    public void Stop()
    {
        // Clearing both flags halts Update at the current alpha; nothing is reset until the next
        // Play.
        mb_Start = false;
        mb_AlwaysPlay = false;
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
                    // Loop restarts the same leg from its base, so alpha jumps back in one frame
                    // instead of easing back.
                    mf_FrameTime = 0;
                }
                break;
            case UIAnimationState_E.PingPong:
                {
                    Graphic  TargetImg = null;

                    if (m_Target)
                    {
                        TargetImg = m_Target;
                    }
                    else if (m_TargetObj)
                    {
                        if (0 < m_TargetList.Length)
                        {
                            TargetImg = m_TargetList[0];
                        }
                    }


                    // PingPong picks its next direction from the base of the leg that just ended,
                    // which is always assigned exactly one of the endpoints.
                    if (mf_TargetValue == mf_FromAlpha)
                    {
                        
                        // Example with from 0 and to 1: once the 0 to 1 leg ends, the next leg
                        // starts at 1 with direction -1 and ends at 0, and the branch below then
                        // turns it around again.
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
                    // Stop clears both play flags and leaves alpha at the endpoint just written.
                    Stop();
                }
                break;
        }
    }

    void AniProcess()
    {
        // Both branches add deltaTime / mf_SpeedTime, so mf_SpeedTime is the length of a leg in
        // seconds; for example, 0.5 advances 2 per second and makes a half-second leg.
        if(mf_SpeedTime < 1)
        {
            mf_FrameTime += Time.deltaTime * (1f / mf_SpeedTime);
        }
        else
        {
            mf_FrameTime += Time.deltaTime / mf_SpeedTime;
        }

        if (m_Target)
        {
            m_Target.color = new Color(m_Target.color.r, m_Target.color.g, m_Target.color.b, mf_TargetValue + (mf_FrameTime * mf_DirValue));
        }
        else if (m_TargetObj)
        {
            for (int i = 0; i < m_TargetList.Length; i++)
            {
                m_TargetList[i].color = new Color(m_TargetList[i].color.r, m_TargetList[i].color.g, m_TargetList[i].color.b, mf_TargetValue + (mf_FrameTime * mf_DirValue));
            }
        }

        // Clamping to 1 and writing again makes the leg end on its endpoint.
        if (1 <= mf_FrameTime)
        {
            mf_FrameTime = 1;
            if (m_Target)
            {
                m_Target.color = new Color(m_Target.color.r, m_Target.color.g, m_Target.color.b, mf_TargetValue + (mf_FrameTime * mf_DirValue));
            }
            else if (m_TargetObj)
            {
                for (int i = 0; i < m_TargetList.Length; i++)
                {
                    m_TargetList[i].color = new Color(m_TargetList[i].color.r, m_TargetList[i].color.g, m_TargetList[i].color.b, mf_TargetValue + (mf_FrameTime * mf_DirValue));
                }
            }

            // CheckAni runs after the endpoint is written, so Loop and PingPong begin their next
            // leg at fraction 0 on the following frame.
            CheckAni();
        }

    }



}
