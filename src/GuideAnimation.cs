using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The battle guide frame of the tutorial (this object, shown while guide text is up): shows a list of guide lines one after another, each
/// faded in, held and faded out. With bAutoHide the frame closes after the last line; otherwise
/// the last line stays until HideText.
/// </summary>
public class GuideAnimation : MonoBehaviour
{
    public Text m_Text;

    private Coroutine m_Routine;

    /// <summary>
    /// Shows lines in order: each fades in over fFadeTime, stays fShowTime and (except the last
    /// when it stays) fades out. bUnscaledTime runs the timing on real time instead of game time
    /// (a paused battle then does not hold the lines).
    /// </summary>
    public void SetText(List<string> lines, bool bAutoHide, float fShowTime = 3f, float fFadeTime = 0.5f, bool bUnscaledTime = true)
    {
        if (m_Routine != null)
        {
            StopCoroutine(m_Routine);
            m_Routine = null;
        }
        Frame().SetActive(true);
        if (!gameObject.activeSelf)
            gameObject.SetActive(true);
        if (!gameObject.activeInHierarchy)
        {
            // Nothing can run while a parent is hidden: the first line is put up as it is.
            if (m_Text != null && lines != null && lines.Count > 0)
                m_Text.text = lines[0];
            return;
        }
        m_Routine = StartCoroutine(coShow(new List<string>(lines ?? new List<string>()), bAutoHide, fShowTime, fFadeTime, bUnscaledTime));
    }

    /// <summary>Closes the frame at once.</summary>
    public void HideText()
    {
        if (m_Routine != null)
        {
            StopCoroutine(m_Routine);
            m_Routine = null;
        }
        if (m_Text != null)
            m_Text.text = string.Empty;
        Frame().SetActive(false);
    }

    private GameObject Frame()
    {
        return gameObject;
    }

    private IEnumerator coShow(List<string> lines, bool bAutoHide, float fShowTime, float fFadeTime, bool bUnscaled)
    {
        for (int i = 0; i < lines.Count; i++)
        {
            bool last = i == lines.Count - 1;
            if (m_Text != null)
                m_Text.text = lines[i];
            yield return coFade(0f, 1f, fFadeTime, bUnscaled);
            yield return coWait(fShowTime, bUnscaled);
            if (!last || bAutoHide)
                yield return coFade(1f, 0f, fFadeTime, bUnscaled);
        }
        m_Routine = null;
        if (bAutoHide)
            HideText();
    }

    private IEnumerator coWait(float seconds, bool bUnscaled)
    {
        float time = 0f;
        while (time < seconds)
        {
            time += bUnscaled ? Time.unscaledDeltaTime : Time.deltaTime;
            yield return null;
        }
    }

    private IEnumerator coFade(float from, float to, float seconds, bool bUnscaled)
    {
        float time = 0f;
        while (true)
        {
            float t = seconds > 0f ? Mathf.Clamp01(time / seconds) : 1f;
            SetAlpha(Mathf.Lerp(from, to, t));
            if (t >= 1f)
                yield break;
            yield return null;
            time += bUnscaled ? Time.unscaledDeltaTime : Time.deltaTime;
        }
    }

    private void SetAlpha(float alpha)
    {
        if (m_Text == null)
            return;
        Color c = m_Text.color;
        c.a = alpha;
        m_Text.color = c;
    }
}
