using System.Collections;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The short notice that slides in when a mission reaches a reward step. EpicTales hands it one
/// achievement at a time (AddPopupInfo) and waits while bAdd is set, so notices show one after
/// another in arrival order.
/// </summary>
public class AchievementDirectPopupManager : MonoBehaviour
{
    /// <summary>The notice panel.</summary>
    public GameObject m_Popup;
    public Text m_NameText;
    public Text m_DescText;
    public Image m_Icon;
    /// <summary>Seconds the notice stays (real time).</summary>
    public float m_fShowTime = 2f;

    /// <summary>Set while a notice is on screen.</summary>
    public bool bAdd;

    /// <summary>Shows the notice of achievement vnum achievementType.</summary>
    public void AddPopupInfo(int achievementType)
    {
        AchievementElement element = null;
        if (EpicTales.s_Instance != null && EpicTales.s_Instance.m_protoDataMgr != null)
            EpicTales.s_Instance.m_protoDataMgr.achievementElementDic.TryGetValue(achievementType, out element);
        if (element == null)
            return;

        if (m_NameText != null)
            m_NameText.text = Translation.GetStr(element.MissionNameID);
        if (m_DescText != null)
            m_DescText.text = string.Format(Translation.GetStr(element.MissionDescID), element.GiveValue);
        if (m_Icon != null)
            m_Icon.sprite = EpicTales.s_Instance.getMissionIcon(element.IconType);

        bAdd = true;
        if (!gameObject.activeInHierarchy)
        {
            bAdd = false;
            return;
        }
        StartCoroutine(coShow());
    }

    private IEnumerator coShow()
    {
        if (m_Popup != null)
            m_Popup.SetActive(true);
        float time = 0f;
        while (time < m_fShowTime)
        {
            time += Time.unscaledDeltaTime;
            yield return null;
        }
        if (m_Popup != null)
            m_Popup.SetActive(false);
        bAdd = false;
    }

    void OnDisable()
    {
        bAdd = false;
    }
}
