using UnityEngine;

/// <summary>
/// The string table facade. It sits on the PlanData/TranslationPrefab object next to the
/// TranslationData that holds the rows, remembers the chosen language and looks texts up by ID
/// in that language. The loader sets s_Instance and builds the dictionary before any lookup.
/// </summary>
public class Translation : MonoBehaviour
{
    public static Translation s_Instance;

    /// <summary>Language every GetStr call returns.</summary>
    public eLocalizationType m_LocalizationType = eLocalizationType.KOREAN_0;

    private TranslationData m_translationData;

    /// <summary>The table rows, on the same object.</summary>
    public TranslationData translationData
    {
        get
        {
            if (m_translationData == null)
            {
                m_translationData = GetComponent<TranslationData>();
                if (m_translationData == null)
                    m_translationData = gameObject.AddComponent<TranslationData>();
            }
            return m_translationData;
        }
    }

    /// <summary>
    /// The text of string ID in the current language; empty for an unknown ID or before the table
    /// is loaded.
    /// </summary>
    public static string GetStr(int iStrID)
    {
        if (s_Instance == null)
        {
            DBG.LogWarning("Translation.GetStr(" + iStrID + ") before the string table was loaded");
            return string.Empty;
        }
        return s_Instance.translationData.GetStr(iStrID, s_Instance.m_LocalizationType);
    }

    /// <summary>
    /// Loads the string table prefab and builds its dictionary when no table is set yet, so that
    /// labels show text outside play mode.
    /// </summary>
    public static void CreateStringTableForEditor()
    {
        if (s_Instance != null)
            return;
        GameObject prefab = Resources.Load("PlanData/TranslationPrefab") as GameObject;
        if (prefab == null)
            return;
        s_Instance = prefab.GetComponent<Translation>();
        if (s_Instance != null)
            s_Instance.translationData.ConvertListToDictionary();
    }
}
