/*
 * Drives the "_Intensity" float of a material between two values in legs, on the same plan as the
 * alpha faders. The value is the leg base plus the elapsed fraction times the direction; Update
 * advances it while a play flag is set, and CheckAni restarts, reverses or stops at the end of
 * each leg. Start writes the from value and sets the first direction, and Loop or PingPong run on
 * their own from the first frame.
 */
using UnityEngine;

public class MaterialAnimation : MonoBehaviour
{
    public UIAnimationState_E	m_Animation;
    /// <summary>
    /// Start, Play and AniProcess all write to this material without a null check.
    /// </summary>
    public Material				m_Target;
    public float				mf_FromValue;
    public float				mf_ToValue;

    public float				mf_SpeedTime;

    public bool					mb_AlwaysPlay = false;
    public bool					mb_OnShotStartAutoPlay = false;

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
                    mf_TargetValue = mf_FromValue;
                    mb_AlwaysPlay = true;
                }
                break;
            case UIAnimationState_E.PingPong:
                {
                    mb_AlwaysPlay = true;
                    mf_TargetValue = mf_FromValue;
                }
                break;
            case UIAnimationState_E.OneShot:
                {
                    if (mb_OnShotStartAutoPlay)
                    {
                        // With its default arguments, Play sets the mode to OneShot and sets
                        // mb_Start, so one leg runs and CheckAni then stops it.
                        Play();
                    }
                    mb_AlwaysPlay = false;
                    mf_TargetValue = mf_FromValue;
                }
                break;
        }
        mf_DirValue = mf_ToValue - mf_FromValue;
        m_Target.SetFloat("_Intensity", mf_FromValue);
    }

    /// <summary>
    /// Resets only the elapsed fraction and the shown value, not the leg base or direction.
    /// </summary>
    public void Play(UIAnimationState_E ani = UIAnimationState_E.OneShot ,bool isAlways = false)
    {
        m_Animation = ani;
        mb_Start = true;
        mb_AlwaysPlay = isAlways;
        mf_FrameTime = 0;
        m_Target.SetFloat("_Intensity", mf_FromValue);
    }

    public void Stop()
    {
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
                    mf_FrameTime = 0;
                }
                break;
            case UIAnimationState_E.PingPong:
                {
                    // PingPong picks its next direction from the base of the leg that just ended,
                    // which is always assigned exactly one of the endpoints.
                    if (mf_TargetValue == mf_FromValue)
                    {
                        
                        // Example with from 0 and to 2: after the 0 to 2 leg, the next leg starts
                        // at 2 with direction -2 and ends at 0.
                        mf_DirValue = mf_FromValue - mf_ToValue;
                        mf_TargetValue = mf_ToValue;
                    }
                    else if (mf_TargetValue == mf_ToValue)
                    {
                        mf_DirValue = mf_ToValue - mf_FromValue;
                        mf_TargetValue = mf_FromValue;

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
        // Below 1, the rate is deltaTime times (mf_SpeedTime + 1) rather than a division: 0.5
        // gives 1.5 per second and a leg of about 0.67 s, and 0 gives a one-second leg, while 2
        // takes the other branch and gives a two-second leg.
        if(mf_SpeedTime < 1)
        {
            mf_FrameTime += Time.deltaTime * (mf_SpeedTime+1f);
        }
        else
        {
            mf_FrameTime += Time.deltaTime / mf_SpeedTime;
        }

       
        m_Target.SetFloat("_Intensity", mf_TargetValue + (mf_FrameTime * mf_DirValue));
       

        if (1 <= mf_FrameTime)
        {
            // Clamping and rewriting lands the value on the endpoint before CheckAni chooses what
            // follows.
            mf_FrameTime = 1;
            m_Target.SetFloat("_Intensity",mf_TargetValue + (mf_FrameTime * mf_DirValue));
            CheckAni();
        }

    }

   

}
