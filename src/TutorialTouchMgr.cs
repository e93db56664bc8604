/*
 * Places tutorial touch markers. SetTouchBtn flags the tutorial as active, hides every marker in
 * both arrays, shows touchBg, hides msgInfo, then shows one marker picked by index from either the
 * guide array or the normal array, with per-index adjustments such as placing a text label, moving
 * onto a matching cell in an open popup's scroller, or shifting to a hero slot. iHeroSlot, counted
 * when index 10 is shown, is read when index 11 is shown, so 11 relies on an earlier call with 10.
 * EffNewRePosition scales a world position by the touch camera's current orthographic size
 * relative to its OrthoRatioScaler original size.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;


public class TutorialTouchMgr : MonoBehaviour
{
    public TutorialTouchInfo[] touchList;
    public TutorialTouchInfo[] touchGuideList;
    public Camera touchCamera;
    public GameObject touchBg;
    public UnityEngine.UI.Text msgInfo;
    /// <summary>
    /// Written by SetTouchBtn for index 10 and read for index 11; stays 0 until index 10 is shown.
    /// </summary>
    public int iHeroSlot = 0;

    // Use this for initialization
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
    }

    /// <summary>
    /// idx must be within the bounds of whichever array bGuide selects.
    /// </summary>
    public void SetTouchBtn(int idx, bool bGuide = false)
    {
        EpicTales.s_Instance.isTutorial = true;
        for (int i = 0; i < touchList.Length; i++)
        {
            touchList[i].gameObject.SetActive(false);
        }
        for (int i = 0; i < touchGuideList.Length; i++)
        {
            touchGuideList[i].gameObject.SetActive(false);
        }

        touchBg.SetActive(true);
        msgInfo.gameObject.SetActive(false);

        if (bGuide) //터치 가이드
        {
            touchGuideList[idx].gameObject.SetActive(true);
            // The label sits at the marker's x with y fixed at 36 and its text formatted with 10.
            if (idx == 14)
            {
                msgInfo.transform.localPosition = new Vector3(touchGuideList[idx].transform.localPosition.x, 36, touchGuideList[idx].transform.localPosition.z);
                msgInfo.text = string.Format(Translation.GetStr(6141), 10);
                msgInfo.gameObject.SetActive(true);
            } else if (idx == 33 || idx == 34 || idx == 35 || idx == 36 || idx == 37)
            {
                // For guide indices 33 to 37 the label sits 80 units above the marker and its text
                // is formatted with 3.
                msgInfo.transform.localPosition = new Vector3(touchGuideList[idx].transform.localPosition.x, touchGuideList[idx].transform.localPosition.y + 80, touchGuideList[idx].transform.localPosition.z);
                msgInfo.text = string.Format(Translation.GetStr(6141), 3);
                msgInfo.gameObject.SetActive(true);
            } else if (idx == 13) //터치 가이드_타우리엘_포트교환
            {
                // Moves the marker onto the first exchange cell under the scroller's "Grid" child
                // whose item Vnum is 60360; if none matches, the marker keeps its position.
                PortExchangeItemCell[] ExchangeCell = UIManager.s_Instance.m_PortPopup.GetPortExchangePopup().m_ReuseableScroller.transform.FindChild("Grid").GetComponentsInChildren<PortExchangeItemCell>();
                for (int i = 0; i < ExchangeCell.Length; i++)
                {
                    if (ExchangeCell[i].GetProtoItem().Vnum == 60360) //포트 5성간 교환
                    {
                        touchGuideList[idx].transform.position = EffNewRePosition(ExchangeCell[i].transform.position);
                        break;
                    }
                }
            } else if (idx == 24 || idx == 25 || idx == 26)
            {
                FusionSoulStoneCell[] ExchangeCell = UIManager.s_Instance.m_FusionSoulStoneInvenPopup.m_ReuseableScroller.transform.FindChild("Grid").GetComponentsInChildren<FusionSoulStoneCell>();
                // Guide indices 24, 25 and 26 map to cells 0, 1 and 2; for example, 25 targets the
                // second cell.
                touchGuideList[idx].transform.position = EffNewRePosition(ExchangeCell[idx - 24].transform.position);
            }
        }
        else
        {
            touchList[idx].gameObject.SetActive(true);
            if (idx == 10)
            {
                // Counts heroes with a positive grade in the Front or Free position that come
                // before the one with Vnum 11001; if that hero is absent, every qualifying hero is
                // counted. Example: two qualifying heroes ahead of it give 2.
                iHeroSlot = 0;
                List<BaseObj> mlst_BaseObj = EpicTales.s_Instance.adventureBaseObjList;
                for (int i = 0; i < mlst_BaseObj.Count; i++)
                {
                    if (mlst_BaseObj[i].m_iGrade <= 0)
                        continue;
                    if (mlst_BaseObj[i].m_eBattlePosition == eBattlePosition.Front || mlst_BaseObj[i].m_eBattlePosition == eBattlePosition.Free)
                    {
                        if (mlst_BaseObj[i].m_iVnum == 11001)    //눈에 띄는 슬롯 아레아 (터치 슬롯 변경)
                            break;
                        iHeroSlot++;
                    }
                }
                if (iHeroSlot == 0)
                {
                    // Any non-zero count uses the same y of -262; only zero gives -130.
                    touchList[idx].transform.localPosition = new Vector3(touchList[idx].transform.localPosition.x, -130, touchList[idx].transform.localPosition.z);
                }
                else
                {
                    touchList[idx].transform.localPosition = new Vector3(touchList[idx].transform.localPosition.x, -262, touchList[idx].transform.localPosition.z);
                }
            } else if (idx == 11)
            {
                if (iHeroSlot == 0)
                {
                    // Mirrors the index 10 choice on x: -39 for slot zero, 94 otherwise.
                    touchList[idx].transform.localPosition = new Vector3(-39, touchList[idx].transform.localPosition.y, touchList[idx].transform.localPosition.z);
                } else { 
                    touchList[idx].transform.localPosition = new Vector3(94, touchList[idx].transform.localPosition.y, touchList[idx].transform.localPosition.z);
                }
            } else if (idx == 20)
            {
                // After sorting by power, the position of Vnum 11001 picks x: 0 gives -476, 1
                // gives -283, 2 gives -90, 3 gives 103, 193 apart; at position 4 or later the
                // marker keeps its position.
                EpicTales.s_Instance.SortSelectHeroBaseObjList(HeroSelectSort_E.Pow);
                for (int i = 0; i < EpicTales.s_Instance.mlst_BaseObj.Count; i++)
                {
                    if (EpicTales.s_Instance.mlst_BaseObj[i].m_iVnum == 11001)  //터치_소환 능력치>데크>타우리엘 위치 변경
                    {
                        if (i == 0)
                        {
                            touchList[idx].transform.localPosition = new Vector3(-476, touchList[idx].transform.localPosition.y, touchList[idx].transform.localPosition.z);
                        } else if (i == 1)
                        {
                            touchList[idx].transform.localPosition = new Vector3(-283, touchList[idx].transform.localPosition.y, touchList[idx].transform.localPosition.z);
                        } else if (i == 2)
                        {
                            touchList[idx].transform.localPosition = new Vector3(-90, touchList[idx].transform.localPosition.y, touchList[idx].transform.localPosition.z);
                        } else if (i == 3)
                        {
                            touchList[idx].transform.localPosition = new Vector3(103, touchList[idx].transform.localPosition.y, touchList[idx].transform.localPosition.z);
                        }
                        break;
                    }
                }
            }
        }
        // The manager activates itself only after all markers are set.
        this.gameObject.SetActive(true);
    }

    // 특정 UI의 레이아웃을 맞추는 함수
    public Vector3 EffNewRePosition(Vector3 Pos)
    {
        // Example: an original size of 5 and a current size of 6 give a ratio of 1.2, so (100, 50,
        // 0) becomes (120, 60, 0); all three components are scaled.
        float DefaultX = touchCamera.GetComponent<OrthoRatioScaler>().originalSize;
        float Ratio = (touchCamera.orthographicSize / DefaultX);
        Vector3 Hp_Positon = new Vector3(Pos.x * Ratio, Pos.y * Ratio, Pos.z * Ratio);
        return Hp_Positon;
    }
}
