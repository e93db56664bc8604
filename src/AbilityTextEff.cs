using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A floating stat text ("Attack +12") shown when training or levelling raises a hero's stats:
/// it pops from nothing to full size, rises and fades out, then removes itself.
/// </summary>
public class AbilityTextEff : MonoBehaviour
{
    // The label of the effect prefab.
    private Text m_Text;
    public float m_fPopTime = 0.15f;
    public float m_fLifeTime = 1.2f;
    /// <summary>Distance risen over the life time.</summary>
    public float m_fRise = 60f;

    private float mf_Elapsed;
    private bool mb_Running;
    private Vector3 mv3_Start;
    private Color m_Color = Color.white;

    /// <summary>Shows the stat's name followed by value (such as "+12"), or only the name.</summary>
    public void StartEff(eAbilityType type, string value = null)
    {
        string name = EpicTales.s_Instance != null ? EpicTales.s_Instance.getAbility(type) : type.ToString();
        Begin(string.IsNullOrEmpty(value) ? name : name + " " + value);
    }

    /// <summary>Shows a plain value; with bPlus it is written as a gain ("+5").</summary>
    public void StartEff(object value, bool bPlus)
    {
        string text = value != null ? value.ToString() : string.Empty;
        if (bPlus && !text.StartsWith("+") && !text.StartsWith("-"))
            text = "+" + text;
        Begin(text);
    }

    private void Begin(string text)
    {
        if (m_Text == null)
            m_Text = GetComponentInChildren<Text>();
        if (m_Text != null)
        {
            m_Text.text = text;
            m_Color = m_Text.color;
        }
        mv3_Start = transform.localPosition;
        mf_Elapsed = 0f;
        mb_Running = true;
    }

    void Update()
    {
        if (!mb_Running)
            return;
        mf_Elapsed += Time.unscaledDeltaTime;
        float pop = m_fPopTime > 0f ? Mathf.Clamp01(mf_Elapsed / m_fPopTime) : 1f;
        transform.localScale = Vector3.one * pop;
        float life = m_fLifeTime > 0f ? Mathf.Clamp01(mf_Elapsed / m_fLifeTime) : 1f;
        transform.localPosition = mv3_Start + new Vector3(0f, m_fRise * life, 0f);
        if (m_Text != null)
        {
            Color c = m_Color;
            c.a = m_Color.a * (1f - Mathf.Clamp01((life - 0.5f) * 2f));
            m_Text.color = c;
        }
        if (life >= 1f)
        {
            mb_Running = false;
            Destroy(gameObject);
        }
    }
}
