using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A fill bar (experience, loading, seed and point gauges). Value, from 0 to 1, sets the fill
/// image; the optional label shows CntValue when it is set, and is empty otherwise.
/// </summary>
public class UIProgressBar : MonoBehaviour
{
    public Image m_FillImage;
    public Text m_ValueText;

    private float mf_Value;
    private string ms_CntValue = string.Empty;

    /// <summary>Fill amount, clamped to 0..1.</summary>
    public float Value
    {
        get { return mf_Value; }
        set
        {
            mf_Value = Mathf.Clamp01(value);
            Refresh();
        }
    }

    /// <summary>Label text such as "3/10"; the label refreshes with the next Value.</summary>
    public string CntValue
    {
        get { return ms_CntValue; }
        set { ms_CntValue = value ?? string.Empty; }
    }

    private void Refresh()
    {
        if (m_FillImage != null)
            m_FillImage.fillAmount = mf_Value;
        if (m_ValueText != null)
            m_ValueText.text = ms_CntValue;
    }
}
