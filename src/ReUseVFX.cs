/*
 * Pooled visual effect that follows a character and deactivates itself after a set time or when
 * its owner dies, calling releaseAction so the pool can reclaim it. Setting Time starts the
 * countdown. Both the countdown and the death check pause while BattleMgr reports final skill
 * time.
 */
using UnityEngine;
using System;

public class ReUseVFX : MonoBehaviour {

    public string key;
    public bool withDead;
    public CharObj parent;

    private Fx_ParentDummy _fxParentDummy;
    public Fx_ParentDummy fxParentDummy {
        get {
            if (_fxParentDummy == null) {
                _fxParentDummy = GetComponent<Fx_ParentDummy>();
            }
            return _fxParentDummy;
        }
    }

    private float _durTime;
    private float _totPlayTime;

    /// <summary>
    /// Sets both the total and the remaining time; a total of 0 leaves the effect running until it
    /// is released.
    /// </summary>
    public float Time {
        set {
            _totPlayTime = value;
            _durTime = value;
        }
    }

    public Action<ReUseVFX> releaseAction;

    public void ChangeOwner(CharObj newOwner)
    {
        // A null owner is ignored here, while the bone overload accepts any values.
        if (newOwner != null)
        {
            parent = newOwner;
            fxParentDummy.ParentObj = newOwner;
            fxParentDummy.ParentDummy = newOwner.transform;
        }
    }

    public void ChangeOwner(CharObj newOwner, Transform bone)
    {
        parent = newOwner;
        fxParentDummy.ParentObj = newOwner;
        fxParentDummy.ParentDummy = bone;
    }

    void LateUpdate () {
        if (BattleMgr.s_Instance != null) {
            if (BattleMgr.s_Instance.m_iFinalSkillTime > 0) {
                return;
            }

            if (withDead && parent != null && parent.IsDead())
            {
                if (releaseAction != null)
                {
                    releaseAction(this);
                }

                // The death path deactivates the object but does not clear timers, unlike Release.
                fxParentDummy.Reset();
                gameObject.SetActive(false);
            }
            else
            {
                // Uses scaled deltaTime, so the effect lasts longer in slowed time: 1.5 seconds at
                // a scale of 0.1 takes 15 real seconds.
                _durTime -= UnityEngine.Time.deltaTime;

                if (_durTime < 0f && _totPlayTime > 0f)
                {
                    Release();
                }
            }
        }
    }

    public void Reset()
    {
        fxParentDummy.Reset();
    }

    public void Release()
    {
        if (fxParentDummy != null) {
            fxParentDummy.Reset();
        }

        if (releaseAction != null)
        {
            releaseAction(this);
        }

        _totPlayTime = 0f;
        _durTime = 0f;

        gameObject.SetActive(false);
    }
}
