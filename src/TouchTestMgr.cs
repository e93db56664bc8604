using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Test counterpart of TouchGageMgr for a scene that tries the tap minigame alone: it counts the
/// rings hit and shows the count, with no battle to weaken.
/// </summary>
public class TouchTestMgr : MonoBehaviour
{
    public static TouchTestMgr s_Instance = null;

    /// <summary>Optional label for the hit count.</summary>
    public Text hitText;

    public int hitCount = 0;

    void Awake()
    {
        // Only one instance exists; a newer one removes the old component.
        if (s_Instance)
        {
            DestroyImmediate(s_Instance);
        }
        s_Instance = this;
    }

    void OnDestroy()
    {
        if (s_Instance == this)
            s_Instance = null;
    }

    /// <summary>
    /// Called by a ring tapped inside its success window.
    /// </summary>
    public void SkillWeaken()
    {
        ++hitCount;
        if (hitText != null)
            hitText.text = hitCount.ToString();
        DBG.Log("[TouchTestMgr] hit " + hitCount);
    }

    public void ResetCount()
    {
        hitCount = 0;
        if (hitText != null)
            hitText.text = "0";
    }
}
