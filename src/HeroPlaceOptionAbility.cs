/*
 * Fills a reusable scroller with one cell for each nonzero ability value in a dictionary and shows
 * a formatted power text beside it. When every value is zero, the power panel is hidden instead.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
public class MonsterOptionAbilityCellInfo {
    public int mi_Index;                    // 리스트에 출력될 순서
    public eAbilityType m_AbilityType;      // 어빌리티 타입
    public float mf_Value;                  // 어빌리티 수치
} 

public class HeroPlaceOptionAbilityInfo : MonoBehaviour {

    public ReuseableScroller m_ReuseableScroller;              // 스크롤
    public Text mt_Power;                                       // 몬스터 파워
    private GameObject mg_AbilityCell;                          // 어빌리티 셀 오브젝트
    public void SetAbility(Dictionary<eAbilityType, float> Optiondic, int Power) {
        if (mg_AbilityCell == null) {
            mg_AbilityCell = BundleResources.Load<GameObject>("Prefabs/UI/Cell/MonsterOptionAbilityCell");
        }
        m_ReuseableScroller.Clear();
        int cellCnt = 0;
        List<eAbilityType> keys = new List<eAbilityType>(Optiondic.Keys);
        for (int i = 0; i < keys.Count; i++) {
            if (Optiondic[keys[i]] == 0)
                continue;
            MonsterOptionAbilityCellInfo Info = new MonsterOptionAbilityCellInfo();
            // mi_Index is the key's position among all keys, zeros included, so gaps can appear:
            // values {0, 5} give a single cell with index 1.
            Info.mi_Index = i;
            Info.m_AbilityType = keys[i];
            Info.mf_Value = Optiondic[keys[i]];
            m_ReuseableScroller.Add(Info);
            cellCnt++;
        }
        // With no cells added, the power panel is hidden and the scroller stays empty, so
        // FocusIndex is only called on a nonempty list.
        if (cellCnt != 0) {
            m_ReuseableScroller.FocusIndex(0);
        } else {
            mt_Power.transform.parent.gameObject.SetActive(false);
            return;
        }

        mt_Power.transform.parent.gameObject.SetActive(true);
        mt_Power.text = string.Format(Translation.GetStr(403), Power);
    }
}
