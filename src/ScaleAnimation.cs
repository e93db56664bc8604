using UnityEngine;

/// <summary>
/// Scale-in and scale-out of the dialogue text panel. The panel grows from nothing each time it
/// is shown; SetDialogueData shrinks it away. Either way, once the scale is done the dialogue
/// manager above it (TutorialPanelMgr) is told through SetDescFinish.
/// </summary>
public class ScaleAnimation : MonoBehaviour
{
    public float m_fTime = 0.2f;

    private float mf_From;
    private float mf_To = 1f;
    private float mf_Elapsed;
    private bool mb_Running;

    void OnEnable()
    {
        Begin(0f, 1f);
    }

    /// <summary>Shrinks the panel away (the speaker changes or the line ends).</summary>
    public void SetDialogueData()
    {
        Begin(transform.localScale.x, 0f);
    }

    private void Begin(float from, float to)
    {
        mf_From = from;
        mf_To = to;
        mf_Elapsed = 0f;
        mb_Running = true;
        transform.localScale = Vector3.one * from;
    }

    void Update()
    {
        if (!mb_Running)
            return;
        mf_Elapsed += Time.unscaledDeltaTime;
        float t = m_fTime > 0f ? Mathf.Clamp01(mf_Elapsed / m_fTime) : 1f;
        transform.localScale = Vector3.one * Mathf.Lerp(mf_From, mf_To, t);
        if (t >= 1f)
        {
            mb_Running = false;
            NotifyFinish();
        }
    }

    private void NotifyFinish()
    {
        for (Transform t = transform.parent; t != null; t = t.parent)
        {
            TutorialPanelMgr mgr = t.GetComponent<TutorialPanelMgr>();
            if (mgr != null)
            {
                mgr.SetDescFinish();
                return;
            }
        }
        if (EpicTales.s_Instance != null && EpicTales.s_Instance.tutorialMgr != null)
            EpicTales.s_Instance.tutorialMgr.SetDescFinish();
    }
}
