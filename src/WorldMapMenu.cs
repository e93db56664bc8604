/*
 * Shows the world map. SettingMenu resets the saved menu info and can scroll the map to the act
 * last chosen in the adventure menu. It then rebuilds the buttons through btnManager, and shows
 * the full soul stone inventory popup if that flag is set.
 */
using UnityEngine;
using UnityEngine.UI;

public class WorldMapMenu : UIMenu
{
    public Transform mapTrans;
    public float[] focusXList;

    public WorldMapBtnManager btnManager;

    int maxActCnt;

    void Awake()
    {
        // Same integer division as in WorldMapBtnManager: 75 entries give 15.
        maxActCnt = (EpicTales.s_Instance.m_protoDataMgr.adventureElementDic.Count / 5);
    }

    public void HideMenu()
    {
        UIManager.s_Instance.HideMenu(MENUNAME_E.WorldMapMenu);
    }

    public void SettingMenu(bool bAdventure = false)
    {
        if (EpicTales.s_Instance != null)
            EpicTales.s_Instance.m_SaveMenuInfo.Init();

        if (bAdventure)
            SetBGPos();

        btnManager.SettingBtns();

        if (EpicTales.s_Instance != null)
        {
            // The flag is cleared before the popup is shown, so the popup appears once each time
            // the flag is raised.
            if (EpicTales.s_Instance.m_bMaxSoulStoneInven == true)
            {
                EpicTales.s_Instance.m_bMaxSoulStoneInven = false;
                UIManager.s_Instance.ShowPopup(POPUPNAME_E.TermsNotSatisfyPopup);
                UIManager.s_Instance.m_TermsNotSatisfyPopup.SettingPopup(TermsNotSatisfyKind_E.SoulStoneInven);
            }
        }
    }

    void SetBGPos()
    {
        // The act number set by WorldMapActCell.ClickAct is wrapped by maxActCnt and bucketed into
        // six x positions, so focusXList needs at least six entries. For example, with maxActCnt
        // 15, act 17 wraps to 2 and uses focusXList[0]; wrapped values above 14 leave the map
        // where it is.
        switch((UIManager.s_Instance.m_AdventureMenu.currentActNum % maxActCnt))
        {
            case 0:
            case 1:
            case 2:
                mapTrans.localPosition = new Vector3(focusXList[0], 0f, 0f);
                break;
            case 3:
            case 4:
            case 5:
                mapTrans.localPosition = new Vector3(focusXList[1], 0f, 0f); 
                break;
            case 6:
            case 7:
                mapTrans.localPosition = new Vector3(focusXList[2], 0f, 0f);
                break;
            case 8:
            case 9:
            case 10:
                mapTrans.localPosition = new Vector3(focusXList[3], 0f, 0f);
                break;
            case 11:
            case 12:
                mapTrans.localPosition = new Vector3(focusXList[4], 0f, 0f);
                break;
            case 13:
            case 14:
                mapTrans.localPosition = new Vector3(focusXList[5], 0f, 0f);
                break;
            default:
                break;
        }
    }
}
