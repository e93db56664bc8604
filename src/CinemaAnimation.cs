using System.Reflection;
using UnityEngine;

/// <summary>
/// One of the two letterbox bars of a cinematic (dialogue scenes, banner popups). When shown it
/// slides in from beyond the screen edge to its place; SetDisable slides it back out and hides
/// it. The owner above it (TutorialPanelMgr, BannerBuyPopup) hears SetCinemaInFinish and
/// SetCinemaOutFinish once per pair: the bar that finishes last reports.
/// </summary>
public class CinemaAnimation : MonoBehaviour
{
    /// <summary>Offset of the hidden position from the shown one (a top bar moves up, a bottom bar down).</summary>
    public Vector3 m_v3HideOffset = new Vector3(0f, 200f, 0f);
    public float m_fTime = 0.3f;

    private Vector3 mv3_ShowPos;
    private bool mb_HasShowPos;
    private bool mb_Out;
    private float mf_Elapsed;
    private bool mb_Running;

    void OnEnable()
    {
        if (!mb_HasShowPos)
        {
            mv3_ShowPos = transform.localPosition;
            mb_HasShowPos = true;
        }
        mb_Out = false;
        Begin();
    }

    /// <summary>Slides the bar out; it hides itself at the end.</summary>
    public void SetDisable()
    {
        if (!gameObject.activeInHierarchy)
            return;
        mb_Out = true;
        Begin();
    }

    private void Begin()
    {
        mf_Elapsed = 0f;
        mb_Running = true;
        transform.localPosition = mb_Out ? mv3_ShowPos : mv3_ShowPos + m_v3HideOffset;
    }

    void Update()
    {
        if (!mb_Running)
            return;
        mf_Elapsed += Time.unscaledDeltaTime;
        float t = m_fTime > 0f ? Mathf.Clamp01(mf_Elapsed / m_fTime) : 1f;
        Vector3 hidden = mv3_ShowPos + m_v3HideOffset;
        transform.localPosition = mb_Out ? Vector3.Lerp(mv3_ShowPos, hidden, t) : Vector3.Lerp(hidden, mv3_ShowPos, t);
        if (t < 1f)
            return;
        mb_Running = false;
        if (mb_Out)
        {
            transform.localPosition = mv3_ShowPos;
            Notify("SetCinemaOutFinish");
            gameObject.SetActive(false);
        }
        else
        {
            Notify("SetCinemaInFinish");
        }
    }

    /// <summary>
    /// Calls method on the nearest component above that has it, unless another bar under that
    /// component is still moving (that one reports when it ends).
    /// </summary>
    private void Notify(string method)
    {
        for (Transform t = transform.parent; t != null; t = t.parent)
        {
            MonoBehaviour[] behaviours = t.GetComponents<MonoBehaviour>();
            for (int i = 0; i < behaviours.Length; i++)
            {
                if (behaviours[i] == null)
                    continue;
                MethodInfo info = behaviours[i].GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, System.Type.EmptyTypes, null);
                if (info == null)
                    continue;
                CinemaAnimation[] bars = t.GetComponentsInChildren<CinemaAnimation>();
                for (int b = 0; b < bars.Length; b++)
                    if (bars[b] != this && bars[b].mb_Running)
                        return;
                info.Invoke(behaviours[i], null);
                return;
            }
        }
    }
}
