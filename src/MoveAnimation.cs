using UnityEngine;

/// <summary>
/// Slides a dialogue actor (hero model or NPC) in from the side it enters on, or back out to that
/// side. Actors are placed beside their slot (x -10 or 10) when created; sliding in brings them
/// to x 0 of the slot. After sliding out, the owning dialogue (TutorialPanelMgr or
/// BannerBuyPopup) is told through SetCharFinish / SetNpcFinish so it can remove the actor.
/// </summary>
public class MoveAnimation : MonoBehaviour
{
    /// <summary>Distance from the slot to the off-stage position.</summary>
    public float m_fDistance = 10f;
    public float m_fTime = 0.4f;

    private eFromType m_From = eFromType.eLeft;
    private bool mb_In;
    private bool mb_Running;
    private bool mb_Started;
    private float mf_Elapsed;
    private float mf_StartX;

    /// <summary>Starts a slide: in from side (bIn true) or out to it.</summary>
    public void SetDialogueData(eFromType from, bool bIn)
    {
        m_From = from;
        mb_In = bIn;
        mb_Running = true;
        mb_Started = false;
        mf_Elapsed = 0f;
    }

    /// <summary>The dialogue table's side value (eCharInfo: eLeft, eRight).</summary>
    public void SetDialogueData(eCharInfo from, bool bIn)
    {
        SetDialogueData(from == eCharInfo.eLeft ? eFromType.eLeft : eFromType.eRight, bIn);
    }

    void Update()
    {
        if (!mb_Running)
            return;
        // The start is taken on the first frame, because the actor is placed after the slide is
        // requested.
        if (!mb_Started)
        {
            mb_Started = true;
            mf_StartX = transform.localPosition.x;
        }
        float side = m_From == eFromType.eLeft ? -m_fDistance : m_fDistance;
        float targetX = mb_In ? 0f : side;
        mf_Elapsed += Time.unscaledDeltaTime;
        float t = m_fTime > 0f ? Mathf.Clamp01(mf_Elapsed / m_fTime) : 1f;
        Vector3 pos = transform.localPosition;
        pos.x = Mathf.Lerp(mf_StartX, targetX, t);
        transform.localPosition = pos;
        if (t < 1f)
            return;
        mb_Running = false;
        if (!mb_In)
            NotifyOut();
    }

    private void NotifyOut()
    {
        for (Transform t = transform.parent; t != null; t = t.parent)
        {
            BannerBuyPopup banner = t.GetComponent<BannerBuyPopup>();
            if (banner != null)
            {
                banner.SetNpcFinish();
                return;
            }
            TutorialPanelMgr panel = t.GetComponent<TutorialPanelMgr>();
            if (panel != null)
            {
                NotifyPanel(panel);
                return;
            }
        }
        if (EpicTales.s_Instance != null && EpicTales.s_Instance.tutorialMgr != null)
            NotifyPanel(EpicTales.s_Instance.tutorialMgr);
    }

    private void NotifyPanel(TutorialPanelMgr panel)
    {
        CharObj charObj = GetComponent<CharObj>();
        if (charObj != null && charObj.baseObj != null && charObj.baseObj.heroElement != null)
            panel.SetCharFinish(charObj.baseObj.heroElement.heroID);
        else
            panel.SetNpcFinish(gameObject.name);
    }
}
