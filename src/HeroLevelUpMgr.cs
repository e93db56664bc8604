using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The "level up" effect shown on the battle result screen: the portraits of the heroes that
/// gained a level, for a short while, after which the effect object removes itself. Callers wait
/// for the object to be destroyed.
/// </summary>
public class HeroLevelUpMgr : MonoBehaviour
{
    /// <summary>Portrait slots; slots past the hero count are hidden.</summary>
    public Image[] heroIcon = new Image[0];
    /// <summary>Seconds the effect stays on screen.</summary>
    public float showTime = 2f;

    List<int> levelUpVnums = new List<int>();

    /// <summary>
    /// Shows the heroes of vnums and starts the countdown to removal.
    /// </summary>
    public void SetHeroLevelUp(List<int> vnums)
    {
        levelUpVnums = (vnums != null) ? new List<int>(vnums) : new List<int>();

        for (int i = 0; i < heroIcon.Length; i++)
        {
            if (heroIcon[i] == null)
                continue;

            if (i < levelUpVnums.Count && EpicTales.s_Instance != null
                && EpicTales.s_Instance.m_protoDataMgr.heroElementDic.ContainsKey(levelUpVnums[i]))
            {
                heroIcon[i].gameObject.SetActive(true);
                heroIcon[i].sprite = EpicTales.s_Instance.getHeroIcon(EpicTales.s_Instance.m_protoDataMgr.heroElementDic[levelUpVnums[i]].heroIcon);
            }
            else
            {
                heroIcon[i].gameObject.SetActive(false);
            }
        }

        DBG.Log("[HeroLevelUpMgr] level up : " + string.Join(",", levelUpVnums));
        StartCoroutine(CoClose());
    }

    /// <summary>
    /// Counts real time, so the effect also ends while the battle is paused or slowed.
    /// </summary>
    IEnumerator CoClose()
    {
        float waited = 0f;
        while (waited < showTime)
        {
            waited += Time.unscaledDeltaTime;
            yield return null;
        }
        Destroy(gameObject);
    }
}
