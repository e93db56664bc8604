/*
 * Records this object's X and Z movement as keyframes in two AnimationCurves, along with the
 * sequence of animation names reported by RuntimeAnimAdder. It can then replay both. The shared
 * currentStatus field drives every coroutine loop, so StopRecord and StopPlay end a loop by
 * changing it. Play has no data until Record has run once. The Y position is never recorded, and
 * during playback it keeps its current value.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using CurveExtended;

public class PositionRecorder : MonoBehaviour
{
    public Transform lookTarget;

    private Transform trans;
    private Status currentStatus;
    private AnimationCurve xCurve = new AnimationCurve();
    private AnimationCurve zCurve = new AnimationCurve();
    private List<AnimCrossFadeEvent> animList = new List<AnimCrossFadeEvent>();

    public enum Status
    {
        Stop,
        Record,
        Play,
    }

    public Status CurrentStatus
    {
        get { return currentStatus; }
    }

    class AnimCrossFadeEvent
    {
        public AnimCrossFadeEvent(float eventTime, string animName)
        {
            time = eventTime;
            name = animName;
        }

        public float time { get; private set; }

        public string name { get; private set; }
    }

    void Awake()
    {
        trans = transform;
        // ClampForever holds the first and last recorded positions when playback time is outside
        // the recorded range.
        xCurve.postWrapMode = WrapMode.ClampForever;
        zCurve.postWrapMode = WrapMode.ClampForever;
        xCurve.preWrapMode = WrapMode.ClampForever;
        zCurve.preWrapMode = WrapMode.ClampForever;
    }

    public void StartRecord()
    {
        StartCoroutine(Record());
    }

    public float StopRecord()
    {
        if (currentStatus == Status.Record)
        {
            currentStatus = Status.Stop;
            // This is the time of the last X key, which is the recorded length. Record adds a key
            // before its first yield, and StartCoroutine runs until that yield, so the array is
            // not empty here.
            return xCurve.keys[xCurve.keys.Length - 1].time;
        }
        return 0;
    }

    public void StartPlay()
    {
        StartCoroutine(Play());
    }

    public void StopPlay()
    {
        if (currentStatus == Status.Play)
        {
            currentStatus = Status.Stop;
        }
    }

    IEnumerator Play()
    {
        DBG.Log("Play start");
        currentStatus = Status.Play;
        float startTime = Time.time;
        RuntimeAnimAdder anim = GetComponent<RuntimeAnimAdder>();
        int animIndex = 0;
        // Tangents are recomputed for the keys' stored Linear mode, so playback runs in straight
        // segments between samples.
        xCurve.UpdateAllLinearTangents();
        zCurve.UpdateAllLinearTangents();
        while (currentStatus == Status.Play)
        {
            float recordTime = Time.time - startTime;
            // At most one animation event is applied per frame. Events are replayed in the order
            // they were recorded.
            if (anim != null && animList.Count > animIndex && animList[animIndex].time <= recordTime)
            {
                anim.Play(animList[animIndex].name, 0.05f, true);
                ++animIndex;
            }
            trans.position = new Vector3(xCurve.Evaluate(recordTime), trans.position.y,
                zCurve.Evaluate(Time.time - startTime));

            if (lookTarget != null)
            {
                // Uses Slerp with a factor of deltaTime*4, so the object turns gradually toward
                // lookTarget rather than snapping to face it.
                trans.rotation = Quaternion.Slerp(trans.rotation,
                    Quaternion.LookRotation(lookTarget.position - trans.position),
                    Time.deltaTime*4f);
            }
            yield return null;
        }
        DBG.Log("Play end");
    }

    IEnumerator Record()
    {
        DBG.Log("record start");
        currentStatus = Status.Record;
        // RecordAnim shares this frame's start time and currentStatus, so its event times line up
        // with the curve times.
        StartCoroutine(RecordAnim());
        // Clears the keys left from any earlier recording.
        xCurve.keys = null;
        zCurve.keys = null;
        float startTime = Time.time;

        Vector3 lastPos = trans.position;
        bool wasStop = true;
        float lastStopTime = Time.time;
        xCurve.AddKey(KeyframeUtil.GetNew(Time.time - startTime, trans.position.x, TangentMode.Linear));
        zCurve.AddKey(KeyframeUtil.GetNew(Time.time - startTime, trans.position.z, TangentMode.Linear));
        yield return null;
        while (currentStatus == Status.Record)
        {
            // A squared distance below 0.001 (about 0.03 units) counts as standing still.
            // lastStopTime then moves forward with each still frame.
            if (Vector3.SqrMagnitude(lastPos - trans.position) < 0.001f)
            {
                wasStop = true;
                lastStopTime = Time.time;
                yield return null;
            }
            else
            {
                // When movement resumes, a key at the last still time with the old position makes
                // playback wait in place. Stopping at t=2 and moving again at t=5 gives a flat
                // segment from t=2 to about t=5 instead of a slow drift across the pause.
                if (wasStop)
                {
                    wasStop = false;
                    xCurve.AddKey(KeyframeUtil.GetNew(lastStopTime - startTime, lastPos.x, TangentMode.Linear));
                    zCurve.AddKey(KeyframeUtil.GetNew(lastStopTime - startTime, lastPos.z, TangentMode.Linear));
                }
                xCurve.AddKey(KeyframeUtil.GetNew(Time.time - startTime, trans.position.x, TangentMode.Linear));
                zCurve.AddKey(KeyframeUtil.GetNew(Time.time - startTime, trans.position.z, TangentMode.Linear));
                lastPos = trans.position;
                // While moving, samples are taken at most once per 0.1*Time.timeScale seconds, as
                // timed by WaitForSeconds.
                yield return new WaitForSeconds(0.1f*Time.timeScale);
            }
        }
        DBG.Log("record end");
    }

    IEnumerator RecordAnim()
    {
        // Without a RuntimeAnimAdder the list stays empty, and Play then skips animation events.
        animList.Clear();
        RuntimeAnimAdder anim = GetComponent<RuntimeAnimAdder>();
        if (anim == null)
        {
            yield break;
        }
        string lastAnim = anim.currentAnimation;
        float startTime = Time.time;
        // The animation playing when recording starts is stored at time 0, so playback begins with
        // it.
        animList.Add(new AnimCrossFadeEvent(0, lastAnim));
        yield return null;
        while (currentStatus == Status.Record)
        {
            // Only changes of animation name are stored, each one with its time since recording
            // started.
            if (lastAnim != anim.currentAnimation)
            {
                animList.Add(new AnimCrossFadeEvent(Time.time - startTime, anim.currentAnimation));
                lastAnim = anim.currentAnimation;
            }
            yield return null;
        }
    }
}
