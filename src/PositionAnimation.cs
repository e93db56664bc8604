/*
 * Moves a target Transform's local position in a straight line between two points, in legs of
 * mf_AniTime seconds. Play runs from the from point to the to point and ReversPlay runs the other
 * way; each is ignored while a leg is running. Update advances the leg, and CheckAnimation decides
 * at its end whether to stop, repeat or reverse. Loop and PingPong start by themselves on every
 * enable.
 */
using UnityEngine;
using System.Collections;

public class PositionAnimation : MonoBehaviour
{
    public UIAnimationState_E m_Animation;
    public Transform mt_TargetObj;
    public Vector3 mv3_FromPosition;
    public Vector3 mv3_ToPosition;
    public float mf_AniTime;




    /// <summary>
    /// True during a leg; CheckAnimation clears it before choosing the next leg, so Play and
    /// ReversPlay are not blocked.
    /// </summary>
    [HideInInspector] public bool mb_IsPlay;

    private Vector3 mv3_StartPosition;
    private Vector3 mv3_TargetPosition;
    private Vector3 mv3_MoveValue;
    private float mf_Frame;
    private float mf_AniFrame;

    /// <summary>
    /// Flips at the end of each PingPong leg; true means the next leg runs backward.
    /// </summary>
    private bool mb_PingPongState;

    private bool mb_Start = false;

    void OnDisable()
    {
    }

   
    /// <summary>
    /// mb_IsPlay survives disabling, so re-enabling mid-leg makes Play return early and the leg
    /// resumes where it stopped.
    /// </summary>
    void OnEnable()
    {
        if (m_Animation == UIAnimationState_E.Loop || m_Animation == UIAnimationState_E.PingPong)
        {
            Play();
        }
    }

    public void Play()
    {
        if (mb_IsPlay == true)
            return;

        mb_IsPlay = true;
        mf_AniFrame = 0;
        mv3_StartPosition = mv3_FromPosition;
        mv3_TargetPosition = mv3_ToPosition;
        mv3_MoveValue = mv3_StartPosition - mv3_TargetPosition;
    }

    public void ReversPlay()
    {
        if (mb_IsPlay == true)
            return;

        mb_IsPlay = true;
        mf_AniFrame = 0;
        mv3_StartPosition = mv3_ToPosition;
        mv3_TargetPosition = mv3_FromPosition;
        mv3_MoveValue = mv3_StartPosition - mv3_TargetPosition;
    }

    
    void Update()
    {
        AniProcess();
    }

    void AniProcess()
    {
        if (mb_IsPlay == false)
            return;

        // Both branches give deltaTime / mf_AniTime, the fraction of the leg covered this frame.
        if (mf_AniTime < 1)
        {
            mf_Frame = Time.deltaTime * (1f / mf_AniTime);
        }
        else
        {
            mf_Frame = Time.deltaTime / mf_AniTime;
        }


        // A step that would reach 1 snaps straight to the target instead of overshooting; for
        // example, an mf_AniTime of 1 with 0.02 s frames takes about 50 frames, the last one
        // snapping.
        if (mf_AniFrame + mf_Frame < 1)
        {
            mf_AniFrame += mf_Frame;
            Vector3 Value = mv3_MoveValue * mf_AniFrame;
            // Position is start minus a fraction of (start - target), a linear blend toward the
            // target.
            mt_TargetObj.localPosition = new Vector3(mv3_StartPosition.x - Value.x, mv3_StartPosition.y - Value.y, mv3_StartPosition.z - Value.z);
        }
        else
        {
            mt_TargetObj.localPosition = mv3_TargetPosition;
            CheckAnimation();
        }
    }
    
    /// <summary>
    /// Coroutine form of the same leg; it works out its step once from the first frame's deltaTime
    /// and keeps that step for every later frame.
    /// </summary>
    IEnumerator coAnimationProcess()
    {
        mb_IsPlay = true;
        mf_AniFrame = 0;
        mv3_MoveValue = mv3_StartPosition - mv3_TargetPosition;

        float frame = Time.deltaTime / mf_AniTime;
        while (mf_AniFrame + frame < 1)
        {
            mf_AniFrame += frame;
            Vector3 Value = mv3_MoveValue * mf_AniFrame;
            mt_TargetObj.localPosition = new Vector3(mv3_StartPosition.x - Value.x, mv3_StartPosition.y - Value.y, mv3_StartPosition.z - Value.z);
            yield return null;
        }

        mt_TargetObj.localPosition = mv3_TargetPosition;
        CheckAnimation();
    }


    void CheckAnimation()
    {
        mb_IsPlay = false;
        switch (m_Animation)
        {
            case UIAnimationState_E.Loop:
                {
                    Play();
                }
                break;
            case UIAnimationState_E.PingPong:
                {
                    
                    // Starting from false, the first PingPong end sets the flag to true and runs
                    // backward, and the next sets it to false and runs forward again.
                    mb_PingPongState = !mb_PingPongState;
              
                    if (mb_PingPongState)
                    {
                        ReversPlay();
                    }
                    else
                    {
                        Play();
                    }
                }
                break;
            // OneShot leaves mb_IsPlay false and the target resting on the end point.
            case UIAnimationState_E.OneShot:
                {
                }
                break;
        }
    }


}
