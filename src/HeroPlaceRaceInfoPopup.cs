using UnityEngine;
using UnityEngine.UI;

public class HeroPlaceRaceInfoPopup : MonoBehaviour {
    public Image mainBG;
    public GameObject backBgObj;  // 투명한 크기 키운 obj
    public GameObject popupObj;   // info에 뜨는 obj

    /// <summary>
    /// Position and width used when the popup sits inside the unit select screen; originWidth
    /// restores the full width.
    /// </summary>
    private Vector3 unitSelectPos = new Vector3(-344, -122, 0);
    private float unitSelectWidth = 438.0f;
    private float originWidth = 1366.0f;

    /// <summary>
    /// Only the background's width changes; its height is kept as it is.
    /// </summary>
    public void SettingPopup(eHeroRace race, bool bUnitSelect = false) {
        // 유닛 선택 창에서만 1:1 정보창을 못 보게 감추기 위해서 관련된 탭(검은부분이랑 믹스해서 생각해야함...;) 은 크기를 줄이도록 수정
        // bUnitSelect true: 유닛 선택 하는 부분에서 떠야할 때의 인포창 셋팅
        if (bUnitSelect) {
            popupObj.transform.localPosition = unitSelectPos;
            // Hiding the enlarged transparent backing lets the unit select area beside the popup
            // stay visible.
            backBgObj.SetActive(false);
            mainBG.rectTransform.sizeDelta = new Vector2(unitSelectWidth, mainBG.rectTransform.sizeDelta.y);
        }
        else {
            popupObj.transform.localPosition = Vector3.zero;
            backBgObj.SetActive(true);
            mainBG.rectTransform.sizeDelta = new Vector2(originWidth, mainBG.rectTransform.sizeDelta.y);
        }
    }

    void Update() {
        // Any click release anywhere, including on the popup itself, closes it.
        if (Input.GetMouseButtonUp(0)) {
            gameObject.SetActive(false);
        }
    }
}
