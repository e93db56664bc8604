using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Typewriter text of the dialogue panels: SetText writes the line into animText one character
/// at a time; SetTextFinish shows the rest at once (the first tap), GetTextFinish tells whether
/// the whole line is out.
/// </summary>
public class TextAnimation : MonoBehaviour
{
    /// <summary>The label the line is typed into.</summary>
    public Text animText;
    /// <summary>Characters typed per second (real time, so a paused battle does not stop it).</summary>
    public float m_fCharsPerSecond = 30f;

    private string ms_Line = string.Empty;
    private float mf_Shown;
    private bool mb_Finish = true;

    public void SetText(string line)
    {
        ms_Line = line ?? string.Empty;
        mf_Shown = 0f;
        mb_Finish = ms_Line.Length == 0;
        Apply(0);
    }

    public bool GetTextFinish()
    {
        return mb_Finish;
    }

    /// <summary>Shows the whole line now.</summary>
    public void SetTextFinish()
    {
        mb_Finish = true;
        Apply(ms_Line.Length);
    }

    void Update()
    {
        if (mb_Finish)
            return;
        mf_Shown += Time.unscaledDeltaTime * m_fCharsPerSecond;
        int count = Mathf.Min(ms_Line.Length, Mathf.FloorToInt(mf_Shown));
        if (count >= ms_Line.Length)
            mb_Finish = true;
        Apply(count);
    }

    private void Apply(int count)
    {
        if (animText == null)
            animText = GetComponent<Text>();
        if (animText != null)
            animText.text = ms_Line.Substring(0, Mathf.Clamp(count, 0, ms_Line.Length));
    }
}
