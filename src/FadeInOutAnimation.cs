/*
 * Slides this object's local position from fromPos to toPos, holds it there for showTime, then
 * slides it back to fromPos unless bNoOutAnim is set. All timing uses unscaled time, so it keeps
 * running while Time.timeScale is zero. Play starts the coroutine only when animState is End, and
 * animState then steps through InStart, ShowStart and OutStart and back to End as the phases pass.
 */
using UnityEngine;
using System.Collections;
 
/// <summary>
/// FadeIn - FadeOut 동시 사용 가능한 Animation Script
/// </summary>
public class FadeInOutAnimation : MonoBehaviour
{
    public Vector3 fromPos;
    public Vector3 toPos;
    public float inTime;
    public float outTime;
    public float showTime;
    public bool bStartPlay;
    public bool bNoOutAnim;

    [HideInInspector] public FadeInOutState_E animState = FadeInOutState_E.End;

    private Vector3 originPos;
    private Transform myTrans = null;

    private void Awake()
    {
        myTrans = gameObject.transform;
        originPos = myTrans.localPosition;
    }

    private void Start()
    {
        if (bStartPlay)
            Play();
    }

    private void OnDisable()
    {
        // Deactivating the object stops the coroutine, so return to idle to let Play run again.
        if (!gameObject.activeInHierarchy)
            animState = FadeInOutState_E.End;
    }

    public void Play()
    {
        // A second Play during a run is ignored rather than restarting the run.
        if (animState != FadeInOutState_E.End)
            return;

        animState = FadeInOutState_E.InStart;
        EpicTales.s_Instance.m_audioBoxMgr.PlayUI2Sound(12);
        StartCoroutine(CoPlayFIOAnimation());
    }

    IEnumerator CoPlayFIOAnimation()
    {
        myTrans.localPosition = fromPos;
        Vector3 distVec = fromPos - toPos;

        float inFps = 0f;
        float animTime = 0f;

        // The loop ends when the previous frame's step would carry past 1, and the position is
        // then snapped to toPos; for example, an inTime of 0.5 with 0.02 s frames adds 0.04 per
        // frame.
        while (animTime + inFps < 1f)
        {
            // Stops the move when the object is deactivated; OnDisable returns animState to End.
            if (!gameObject.activeInHierarchy)
                yield break;

            if (inTime < 1f)
                inFps = Time.unscaledDeltaTime * (1f / inTime);
            else
                inFps = Time.unscaledDeltaTime / inTime;

            animTime += inFps;

            // Position is fromPos minus a fraction of (fromPos - toPos), so an animTime of 0.25
            // puts the object a quarter of the way to toPos.
            Vector3 moveVec = distVec * animTime;
            myTrans.localPosition = fromPos - moveVec;
            yield return null;
        }

        myTrans.localPosition = toPos;
        animState = FadeInOutState_E.ShowStart;

        float waitTime = 0f;

        while (waitTime < showTime)
        {
            if (!gameObject.activeInHierarchy)
                yield break;

            // Setting animState from outside during the hold skips the rest of showTime.
            if (animState != FadeInOutState_E.ShowStart)
                break;

            waitTime += Time.unscaledDeltaTime;
            yield return null;
        }

        if (bNoOutAnim == false)
        {
            animState = FadeInOutState_E.OutStart;

            animTime = 0f;
            // Reversing the vector makes the out leg move from toPos back toward fromPos with the
            // same formula.
            distVec *= -1f;

            float outFps = 0f;

            while (animTime + outFps < 1f)
            {
                if (!gameObject.activeInHierarchy)
                    yield break;

                // Either branch gives unscaledDeltaTime / outTime per frame.
                if (outFps < 1f)
                    outFps = Time.unscaledDeltaTime * (1f / outTime);
                else
                    outFps = Time.unscaledDeltaTime / outTime;

                animTime += outFps;

                Vector3 moveVec = distVec * animTime;
                myTrans.localPosition = toPos - moveVec;
                yield return null;
            }

            myTrans.localPosition = fromPos;
        }

        // With bNoOutAnim set, the object stays at toPos when the state returns to End.
        animState = FadeInOutState_E.End;
    }
}
