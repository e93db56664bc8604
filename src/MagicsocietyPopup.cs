/*
 * Drives a production popup where the player picks a recipe from a scrolling list, starts a timed
 * make, watches its progress bar, and then collects, cancels, or finishes it at once. State lives
 * in EpicTales.s_Instance.m_ProductionMagicSociety; every successful server coroutine writes the
 * reply there through SetProductionInfo and then calls SettingPopup to rebuild the view.
 * SettingPopup prices the current vnum with GoodsSetting, toggles the make widgets with
 * MakingSetting, and rebuilds the list with CreateCell, in that order. Update polls the stored end
 * time each frame to advance the bar and switch to the completed state. Boolean guards block
 * repeat clicks while a request is in flight.
 */
using System.Collections;
using System.Collections.Generic;
using Locus.NetMessage;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Popup controller; child popups (item info, make-now confirm, cancel confirm, item get) are
/// created from bundle prefabs the first time they are needed and parented under this transform.
/// </summary>
public class MagicsocietyPopup : UIPopup
{
    /// <summary>
    /// Rows are MakeItemCellInfo entries built by CreateCell; other methods cast rows back to that
    /// type to change their selection index.
    /// </summary>
    public ReuseableScroller m_ReuseableScroller;

    /// <summary>
    /// SettingPopup deactivates this button every time it runs, so ClickTestReset is only reachable
    /// if something else enables it later.
    /// </summary>
    public GameObject mg_TestResetBtn;
    
    /// <summary>
    /// Shows either the remaining time of a running make, the completed text, or the duration of
    /// the previewed recipe; SelectItemView(false) blanks it.
    /// </summary>
    public UnityEngine.UI.Text mt_MakeTime;

    /// <summary>
    /// Active once MakeTimeUpdate finds the remaining time at or below zero; SettingPopup reads it
    /// to disable the make-now button.
    /// </summary>
    public GameObject mg_CompleteImage;
    /// <summary>
    /// Preview of the item being made or selected; CreateCell reads whether it is active to set
    /// each row's mb_EventTrigger.
    /// </summary>
    public ItemKindSetting m_Item = (ItemKindSetting) null;
    /// <summary>
    /// Item display next to the progress bar, set alongside m_Item when a make is running or
    /// finished at once.
    /// </summary>
    public ItemKindSetting m_ItemBarSet = (ItemKindSetting) null;

    /// <summary>
    /// Progress fill in the range 0 to 1, driven by ProgressImageBar while waiting and by the
    /// coSendMakeNow animation on instant completion.
    /// </summary>
    public UnityEngine.UI.Image mi_ItemBar;
    /// <summary>
    /// Highlight that follows the fill edge; its local y runs from -58.5 at fill 0 up to 61.5 at
    /// fill 1.
    /// </summary>
    public Transform mt_ItemBarLight;

    public UnityEngine.UI.Text mt_Cash;
    public UnityEngine.UI.Text mt_Gold;

    public ButtonSound mg_MakeNowButtonSound;
    public ButtonSound mg_MakeButtonSound;

    public GameObject mg_MakeBtn;
    public GameObject mg_MakeCancelBtn;
    public GameObject mg_GetItemBtn;
    
    public UnityEngine.UI.Text mt_UseMakeCount;
    
    /// <summary>
    /// Public but also created lazily from the ItemGetPopup prefab when still null.
    /// </summary>
    public ItemGetPopup m_ItemGetPopup;

    MagicSocityMakeCancelPopup m_MagicSocityMakeCancelPopup;
    MagicSocityMakeNowPopup m_MagicSocityMakeNowPopup;
    MagicSocietyItemInfoPopup m_MagicSocietyItemInfoPopup;

    /// <summary>
    /// Gem cost of the current recipe, copied from SpellAcademyData.Gem by GoodsSetting, and zero
    /// for unknown item kinds.
    /// </summary>
    private int mi_Cash;
    /// <summary>
    /// Gold cost of the current recipe from SpellAcademyData.Gold; ClickMake compares it with the
    /// player's gold.
    /// </summary>
    private int mi_Gold;

    /// <summary>
    /// Vnum sent with make and make-now requests; SettingPopup reloads it from the production
    /// state, SelectItem replaces it, and success paths set it to 0, which ClickMake treats as
    /// nothing selected.
    /// </summary>
    private int mi_MakeItemVnum;
    /// <summary>
    /// Slot sent with make-now, cancel and get-item requests; set by SelectItem or SetNowMakeSlot.
    /// </summary>
    private int mi_MakeItemSlot;

    /// <summary>
    /// True while the stored production vnum is in a producing range; MakeTimeUpdate does nothing
    /// while it is false.
    /// </summary>
    [HideInInspector] public bool mb_isMaking;

    /// <summary>
    /// Latched by MakeTimeUpdate when the timer runs out so the completed view is set up only once;
    /// success paths clear it before calling SettingPopup.
    /// </summary>
    bool mb_MakeComplete;

    /// <summary>
    /// Set from MakeNow until coSendMakeNow ends; while set, HidePopup, SelectItem and the other
    /// click handlers return at once.
    /// </summary>
    private bool mb_MakeNowState;
    /// <summary>
    /// Re-entry guard for the normal make request, cleared at the end of coSendMake.
    /// </summary>
    private bool mb_MakeState;
    /// <summary>
    /// Re-entry guard for the cancel request, cleared at the end of coSendMakeCancel.
    /// </summary>
    private bool mb_MakeCancelState;
    /// <summary>
    /// Re-entry guard for the get-item request, cleared at the end of coSendGetItem.
    /// </summary>
    private bool mb_GetItemState;
    
    /// <summary>
    /// Re-entry guard for the test reset request.
    /// </summary>
    private bool mb_TestResetBtn;

    /// <summary>
    /// True during the instant-finish bar animation and its 0.2 second pause, so HidePopup cannot
    /// close the popup mid-effect.
    /// </summary>
    private bool mb_isEffPlay;
    
    /// <summary>
    /// Cost and duration row chosen by GoodsSetting; SelectItemView and coSendMake read its Time,
    /// so GoodsSetting must run for the current vnum first.
    /// </summary>
    private SpellAcademyData m_SpellAcademyData;

    /// <summary>
    /// Back-style close that peels one layer per call: if any child popup is open, only the first
    /// open one in the order info, make-now, item-get, cancel is hidden and the method returns.
    /// </summary>
    public void HidePopup()
    {
        // Closing is refused outright while an instant finish is in flight or animating.
        if (mb_MakeNowState)
            return;
        
        if (mb_isEffPlay)
            return;

        if (m_MagicSocietyItemInfoPopup != null && m_MagicSocietyItemInfoPopup.gameObject.activeSelf == true)
        {
            m_MagicSocietyItemInfoPopup.gameObject.SetActive(false);
            return;
        }

        if (m_MagicSocityMakeNowPopup != null && m_MagicSocityMakeNowPopup.gameObject.activeSelf == true)
        {
            m_MagicSocityMakeNowPopup.gameObject.SetActive(false);
            return;
        }

        if (m_ItemGetPopup != null && m_ItemGetPopup.gameObject.activeSelf == true)
        {
            m_ItemGetPopup.gameObject.SetActive(false);
            return;
        }
        
        if (m_MagicSocityMakeCancelPopup != null && m_MagicSocityMakeCancelPopup.gameObject.activeSelf == true)
        {
            m_MagicSocityMakeCancelPopup.gameObject.SetActive(false);
            return;
        }
        
        // With no positive production vnum, row selections are cleared before hiding so the list
        // does not show a stale pick next time.
        if(EpicTales.s_Instance.m_ProductionMagicSociety.mi_Vnum<=0)
        {
            for (int i = 0; i < m_ReuseableScroller.Count; i++)
            {
                ((MakeItemCellInfo)m_ReuseableScroller[i]).mi_ItemSelectIndex = -1;
            }
            m_ReuseableScroller.RefreshAll();
        }
        
        UIManager.s_Instance.HidePopup(POPUPNAME_E.MagicsocietyPopup);
    }

    /// <summary>
    /// Maps an item vnum to a grade, uses grade minus one as the index into spellAcademyDataList,
    /// and shows that row's gem and gold costs; for example a Gem gives grade 1 and reads row 0.
    /// </summary>
    private void GoodsSetting(int Vnum)
    {
        int Grade = 0;

        switch (TYPE_COMMON.FindType(Vnum))
        {
            case eItemKind.Gem:
                Grade = 1;
                break;
            
            case eItemKind.SoulStone:
                // Soul stones, heroes and items take their grade from their own proto tables, so
                // the vnum must exist in the matching dictionary.
                Grade = EpicTales.s_Instance.m_protoDataMgr.soulStoneElementDic[Vnum].Quality;
                break;
            
            case eItemKind.Hero:
                Grade = EpicTales.s_Instance.m_protoDataMgr.heroElementDic[Vnum].startGrade;
                break;
            
            case eItemKind.Seed:
                // Seed vnums are looked up as heroes by their negated value and shifted six grades
                // up; a seed whose hero starts at grade 3 gives grade 9 and reads row 8.
                Grade = 6 + EpicTales.s_Instance.m_protoDataMgr.heroElementDic[-Vnum].startGrade;
                break;
            
            case eItemKind.Item:
                Grade = EpicTales.s_Instance.m_protoDataMgr.itemElementDic[Vnum].ItemGrade;
                break;
            
            // Any other kind, including vnum 0 after a reset, zeroes both costs, disables both
            // make buttons, hides the preview and returns without touching m_SpellAcademyData.
            default:
                mi_Cash = 0;
                mi_Gold = 0;

                mg_MakeButtonSound.interactable = false;
                mg_MakeNowButtonSound.interactable = false;
                SelectItemView(false);
                mt_Cash.text = mi_Cash.ToString("n0");
                mt_Gold.text = mi_Gold.ToString("n0");
                
                return;
        }

        m_SpellAcademyData = EpicTales.s_Instance.m_protoDataMgr.SpellAcademyDataElement.spellAcademyDataList[Grade - 1];
        mi_Cash = m_SpellAcademyData.Gem;
        mi_Gold = m_SpellAcademyData.Gold;

        mg_MakeButtonSound.interactable = true;
        mg_MakeNowButtonSound.interactable = true;


        mt_Cash.text = mi_Cash.ToString("n0");
        mt_Gold.text = mi_Gold.ToString("n0");
    }

    /// <summary>
    /// Rebuilds the whole view from the stored production state; called when shown and after every
    /// successful request.
    /// </summary>
    public void SettingPopup()
    {
        // Child confirmation and info popups are closed so a rebuild never leaves a stale dialog
        // over the new state.
        mg_TestResetBtn.SetActive(false);
        
        if (m_MagicSocityMakeNowPopup != null)
        {
            m_MagicSocityMakeNowPopup.gameObject.SetActive(false);
        }
        
        if (m_MagicSocityMakeCancelPopup != null)
        {
            m_MagicSocityMakeCancelPopup.gameObject.SetActive(false);
        }

        if (m_MagicSocietyItemInfoPopup != null)
            m_MagicSocietyItemInfoPopup.gameObject.SetActive(false);

        mi_MakeItemVnum = EpicTales.s_Instance.m_ProductionMagicSociety.mi_Vnum;
        
        // Fills the usage text from translation string 145 with the remaining make count and the
        // constant 5.
        mt_UseMakeCount.text = string.Format(Translation.GetStr(145), EpicTales.s_Instance.m_ProductionMagicSociety.mi_UseMakeCount,
            5);

        GoodsSetting(mi_MakeItemVnum);
        // MakingSetting must run after GoodsSetting because the default branch of GoodsSetting
        // hides m_Item, which MakingSetting may show again, and before CreateCell, which reads
        // m_Item's active state.
        MakingSetting();

        CreateCell();
        
        // The completed image is only active after MakeTimeUpdate saw the timer expire, so
        // finishing at once is disabled for a make that is already done.
        if (mg_CompleteImage.activeSelf)
        {
            mg_MakeNowButtonSound.interactable = false;
        }
        else
        {
            // Same vnum ranges as MakingSetting: positive, exactly -2, or strictly between -16000
            // and -10000 count as a make in progress that can be finished at once.
            if (mi_MakeItemVnum > 0 ||
                mi_MakeItemVnum == -2 ||
                (mi_MakeItemVnum < -10000 && mi_MakeItemVnum > -16000))
            {
                mg_MakeNowButtonSound.interactable = true;
            }
            else
            {
                mg_MakeNowButtonSound.interactable = false;
            }
        }

        // Opening this popup finishes tutorial step 17 if it is running; the coroutine runs on the
        // EpicTales instance rather than on this popup.
        if (EpicTales.IsTutorial(17))
        {
            EpicTales.s_Instance.StartCoroutine(EpicTales.s_Instance.coEndTutorial(17));
        }
    }

    /// <summary>
    /// Splits the view into making and idle modes using the stored production vnum; for example -2
    /// or -12000 count as making, while 0, -1 or -16000 are idle.
    /// </summary>
    private void MakingSetting()
    {
        if (EpicTales.s_Instance.m_ProductionMagicSociety.mi_Vnum > 0 ||
            EpicTales.s_Instance.m_ProductionMagicSociety.mi_Vnum == -2 ||
            (EpicTales.s_Instance.m_ProductionMagicSociety.mi_Vnum < -10000 &&
             EpicTales.s_Instance.m_ProductionMagicSociety.mi_Vnum > -16000))
        {
            mb_isMaking = true;

            mg_MakeBtn.SetActive(false);

            m_Item.gameObject.SetActive(true);
            m_Item.SetItem(EpicTales.s_Instance.m_ProductionMagicSociety.mi_Vnum, 1);
            m_ItemBarSet.SetItem(EpicTales.s_Instance.m_ProductionMagicSociety.mi_Vnum, 1);
            // The bar light stays hidden here; MakeTimeUpdate turns it on through ProgressImageBar
            // on the next frame if time remains.
            mt_ItemBarLight.gameObject.SetActive(false);
        }
        else
        {
            // Idle mode shows the make button and hides preview, completion, cancel and get-item
            // widgets.
            mb_isMaking = false;

            m_Item.gameObject.SetActive(false);
            mg_CompleteImage.SetActive(false);

            mg_MakeBtn.SetActive(true);

            mg_GetItemBtn.SetActive(false);
            mg_MakeCancelBtn.SetActive(false);
        }
    }

    /// <summary>
    /// Runs every frame; mf_ProductionTime is an end time on the TimeManager.realtimeSinceStartup
    /// clock, so the difference is the remaining seconds.
    /// </summary>
    private void MakeTimeUpdate()
    {
        if (mb_isMaking == false)
            return;
        
        if(mb_MakeComplete)
            return;
        float Distance = EpicTales.s_Instance.m_ProductionMagicSociety.mf_ProductionTime - TimeManager.realtimeSinceStartup;
        
        mi_ItemBar.gameObject.SetActive(true);
        
        // Finished: swap cancel for get-item, disable finishing at once, fill the bar and latch
        // mb_MakeComplete so this branch runs once per make.
        if(Distance<=0)
        {
            mg_MakeCancelBtn.SetActive(false);
            mg_MakeNowButtonSound.interactable = false;
            mg_GetItemBtn.SetActive(true);
            mt_MakeTime.text = Translation.GetStr(151);
            mg_CompleteImage.SetActive(true);
            mb_MakeComplete = true;
            m_Item.gameObject.SetActive(true);
            mi_ItemBar.fillAmount = 1f;
            mt_ItemBarLight.gameObject.SetActive(false);

            // Any open make-now or cancel confirmation is closed because neither applies to a
            // finished make.
            if (m_MagicSocityMakeNowPopup != null)
            {
                m_MagicSocityMakeNowPopup.gameObject.SetActive(false);
            }
            if (m_MagicSocityMakeCancelPopup != null)
            {
                m_MagicSocityMakeCancelPopup.gameObject.SetActive(false);
            }
        }
        else
        {
            mg_CompleteImage.SetActive(false);
            mg_MakeCancelBtn.SetActive(true);
            mg_GetItemBtn.SetActive(false);
            // Remaining seconds are truncated to int before formatting with translation string
            // 150.
            mt_MakeTime.text = string.Format(Translation.GetStr(150),
                EpicTales.s_Instance.RemainTimeToString2((int) Distance));
            
            ProgressImageBar();
        }
    }

    /// <summary>
    /// Treats mf_StartProductionTime as the total duration; fraction done is (total minus
    /// remaining) divided by total, so with 600 total and 150 remaining the fill is 450 / 600 =
    /// 0.75.
    /// </summary>
    private void ProgressImageBar()
    {
        mt_ItemBarLight.gameObject.SetActive(true);
        
        float Distance = EpicTales.s_Instance.m_ProductionMagicSociety.mf_StartProductionTime - (EpicTales.s_Instance.m_ProductionMagicSociety.mf_ProductionTime - TimeManager.realtimeSinceStartup);
        float Value = Distance / EpicTales.s_Instance.m_ProductionMagicSociety.mf_StartProductionTime;

        mi_ItemBar.fillAmount = Value;
        
        // The light y is -120 times the unfilled share plus 61.5; at fill 0.75 that is -120 * 0.25
        // + 61.5 = 31.5.
        mt_ItemBarLight.localPosition = new Vector3(mt_ItemBarLight.localPosition.x, (-120f * ((1f - Value))) + 61.5f, mt_ItemBarLight.localPosition.z);
    }

    /// <summary>
    /// Shows the info popup for a vnum placed 1.5 world units above the given position; Update
    /// hides it on the next left mouse release.
    /// </summary>
    public void ShowItemInfo(int Vnum, Vector3 Pos)
    {
        if (m_MagicSocietyItemInfoPopup == null)
        {
            Object Prefab = BundleResources.Load("Prefabs/UI/Popup/MagicSocietyItemInfoPopup");
            GameObject obj = (GameObject)Instantiate(Prefab, Vector3.zero, Quaternion.identity);

            obj.transform.SetParent(transform);
            obj.transform.localScale = Vector3.one;

            m_MagicSocietyItemInfoPopup = obj.GetComponent<MagicSocietyItemInfoPopup>();
        }

        m_MagicSocietyItemInfoPopup.gameObject.SetActive(true);
        m_MagicSocietyItemInfoPopup.transform.position = new Vector3(Pos.x, Pos.y + 1.5f, Pos.z);
        m_MagicSocietyItemInfoPopup.Setting(Vnum);
    }

    void Update()
    {
        // Timer polling must run each frame while the popup is active, because nothing else
        // updates the bar or triggers completion.
        MakeTimeUpdate();

        // Any left button release anywhere hides the item info popup, so it stays only while the
        // press is held.
        if (Input.GetMouseButtonUp(0))
        {
            if (m_MagicSocietyItemInfoPopup != null)
            {
                m_MagicSocietyItemInfoPopup.gameObject.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Builds one row per key of productionSpellElementDic, taking each key as a level, in the
    /// dictionary's enumeration order.
    /// </summary>
    void CreateCell()
    {
        m_ReuseableScroller.Clear();

        // Counts rows above the lord level so only the first locked row is shown faintly.
        int Lock = 1;

        List<int> mI_List = new List<int>(EpicTales.s_Instance.m_protoDataMgr.productionSpellElementDic.Keys);
        for (int i = 0; i < mI_List.Count; i++)
        {
            MakeItemCellInfo Temp = new MakeItemCellInfo();
            Temp.mi_Index = i;
            Temp.m_ProductionSpellElement =
                EpicTales.s_Instance.m_protoDataMgr.productionSpellElementDic[mI_List[i]];
            Temp.mi_Level = mI_List[i];
            Temp.mi_MakeVnum = EpicTales.s_Instance.m_ProductionMagicSociety.mi_Vnum;
            Temp.mi_ItemSelectIndex = -1;
            // Marks which entry in this row matches the vnum being made; if it appears more than
            // once, the last match wins, and -1 means no match.
            for (int j = 0; j < Temp.m_ProductionSpellElement.productionSpellDataList.Count; j++)
            {
                if (Temp.m_ProductionSpellElement.productionSpellDataList[j] == Temp.mi_MakeVnum)
                {
                    Temp.mi_ItemSelectIndex = j;
                }
            }

            // Rows get event triggers only while the preview item is visible, which depends on
            // MakingSetting having run first.
            if (m_Item.gameObject.activeSelf)
            {
                Temp.mb_EventTrigger = true;
            }
            else
            {
                Temp.mb_EventTrigger = false;
            }

            // For example with lord level 10 and keys 5, 10, 15, 20: 5 and 10 get alpha 1, 15 gets
            // 0.25, and 20 gets 0.
            if (mI_List[i] > EpicTales.s_Instance.m_iLordLevel)
            {
                if (Lock == 1)
                {
                    Temp.mf_Alpha = 0.25f;
                }
                else
                {
                    Temp.mf_Alpha = 0f;
                }

                Lock++;
            }
            else
            {
                Temp.mf_Alpha = 1f;
            }

            m_ReuseableScroller.Add(Temp);
        }
    }

    /// <summary>
    /// Called with the clicked row index and entry index; keeps a single selection across all rows,
    /// then reprices and previews the chosen vnum.
    /// </summary>
    public void SelectItem(int Index, int selectitem, int ItemVnum, int ItemSlot)
    {
        if (mb_MakeNowState)
            return;

        mi_MakeItemVnum = ItemVnum;
        mi_MakeItemSlot = ItemSlot;
        
        for (int i = 0; i < m_ReuseableScroller.Count; i++)
        {
            if (i == Index)
            {
                ((MakeItemCellInfo)m_ReuseableScroller[i]).mi_ItemSelectIndex = selectitem;
            }
            else
            {
                ((MakeItemCellInfo)m_ReuseableScroller[i]).mi_ItemSelectIndex = -1;
            }
        }

        m_ReuseableScroller.RefreshAll();

        GoodsSetting(mi_MakeItemVnum);
        // Shows the preview even if GoodsSetting hid it for an unknown kind, and reads the
        // duration GoodsSetting just stored.
        SelectItemView(true);
    }

    /// <summary>
    /// Toggles the preview item; when shown, the bar is hidden and the time text gives the recipe's
    /// full duration instead of a countdown.
    /// </summary>
    private void SelectItemView(bool view)
    {
        if (view == false)
        {
            m_Item.gameObject.SetActive(false); 
            mt_ItemBarLight.gameObject.SetActive(false);
            mt_MakeTime.text = string.Empty;
        }
        else
        {
            m_Item.gameObject.SetActive(true);
            m_Item.SetItem(mi_MakeItemVnum, 1);
            mi_ItemBar.gameObject.SetActive(false);
            mt_ItemBarLight.gameObject.SetActive(false);
            mt_MakeTime.text = string.Format(Translation.GetStr(150),
                EpicTales.s_Instance.RemainTimeToString2((int) m_SpellAcademyData.Time));

        }
    }

    /// <summary>
    /// First step of finishing at once: pre-checks, then opens the confirmation popup with the gem
    /// cost.
    /// </summary>
    public void ClickMakeNow()
    {
        if (mb_MakeNowState)
            return;

        if (EpicTales.s_Instance.m_iGold < mi_Cash)
        {
            UIManager.s_Instance.ShowPopup(POPUPNAME_E.TermsNotSatisfyPopup, false);
            UIManager.s_Instance.m_TermsNotSatisfyPopup.SettingPopup(TermsNotSatisfyKind_E.Gold);
            return;
        }
        // Blocked only when no makes remain and nothing is currently running, with the remaining
        // time truncated to whole seconds; a running make can still be finished with zero uses
        // left.
        if (EpicTales.s_Instance.m_ProductionMagicSociety.mi_UseMakeCount <= 0 && (int)(EpicTales.s_Instance.m_ProductionMagicSociety.mf_ProductionTime - TimeManager.realtimeSinceStartup) <= 0)
        {
            UIManager.s_Instance.ShowPopup(POPUPNAME_E.NoticePopup, false);
            UIManager.s_Instance.m_NoticePopup.Setting(Translation.GetStr(153));
            return;
        }

        if (m_MagicSocityMakeNowPopup == null)
        {
            Object Prefab = BundleResources.Load("Prefabs/UI/Popup/MagicSocietyMakeNowPopup");
            GameObject obj = (GameObject) Instantiate(Prefab, Vector3.zero, Quaternion.identity);

            obj.transform.SetParent(transform);
            obj.transform.localScale = Vector3.one;

            m_MagicSocityMakeNowPopup = obj.GetComponent<MagicSocityMakeNowPopup>();
        }

        m_MagicSocityMakeNowPopup.gameObject.SetActive(true);
        m_MagicSocityMakeNowPopup.SettingPopup(mi_Cash);
    }

    /// <summary>
    /// Repeats the ClickMakeNow checks, adds a connection check, then sets the guard before
    /// starting the request coroutine.
    /// </summary>
    public void MakeNow()
    {
        if (EpicTales.s_Instance.m_iGold < mi_Cash)
        {
            UIManager.s_Instance.ShowPopup(POPUPNAME_E.TermsNotSatisfyPopup, false);
            UIManager.s_Instance.m_TermsNotSatisfyPopup.SettingPopup(TermsNotSatisfyKind_E.Gold);
            return;
        }
        if (EpicTales.s_Instance.m_ProductionMagicSociety.mi_UseMakeCount <= 0 &&
            (int) (EpicTales.s_Instance.m_ProductionMagicSociety.mf_ProductionTime - TimeManager.realtimeSinceStartup) <= 0)
        {
            UIManager.s_Instance.ShowPopup(POPUPNAME_E.NoticePopup, false);
            UIManager.s_Instance.m_NoticePopup.Setting(Translation.GetStr(153));
            return;
        }
        if (!NetworkMgr.IsConnected())
        {
            UIManager.s_Instance.ShowPopup(POPUPNAME_E.NoticePopup, false);
            UIManager.s_Instance.m_NoticePopup.Setting(Translation.GetStr(99));
            return;
        }
        
        mb_MakeNowState = true;
        StartCoroutine("coSendMakeNow");
    }
    /// <summary>
    /// Sends vnum and slot; on success the reply carries new production info, the reward item, and
    /// the player's gold value, which replaces the local one.
    /// </summary>
    IEnumerator coSendMakeNow()
    {
        var response = NetworkMgr.GameServer.SendOPREncrypted<SvrProductionMagicSociety, SvrRewardItem, int>("SendMakeNow", mi_MakeItemVnum, mi_MakeItemSlot);
        yield return response.WaitUntilDoneWithLoadingBar();
        
        if (response.IsSucceeded)
        {
            LanberexService.SendClearNotification(5);
            EpicTales.s_Instance.SetProductionInfo(response.Result1);
            EpicTales.s_Instance.AddRewardItemToInven(response.Result2);
            
            EpicTales.s_Instance.m_iGold = response.Result3;
            EpicTales.s_Instance.m_InfoNotifyData.setNotify();

            mi_ItemBar.gameObject.SetActive(true);
            mt_ItemBarLight.gameObject.SetActive(true);
            mg_CompleteImage.SetActive(true);
            m_Item.SetItem(mi_MakeItemVnum, 1);
            m_ItemBarSet.SetItem(mi_MakeItemVnum, 1);
            mb_isMaking = false;
            
            // Animation length is a quarter second scaled by the unfilled share, so a bar at 0.6
            // takes 0.25 * 0.4 = 0.1 seconds.
            float TimeSpeed = 0.25f * (1 - mi_ItemBar.fillAmount);
            float Time = TimeSpeed + TimeManager.realtimeSinceStartup;
            float OldValue = 0;

            mb_isEffPlay = true;
            // Each frame adds the elapsed fraction of that length minus the amount added on the
            // previous frame; the loop exits once fill reaches 1 and clamps it there.
            while (true)
            {
                float PTime = TimeSpeed - (Time - TimeManager.realtimeSinceStartup);
                float Value = PTime / TimeSpeed - OldValue;

                if (mi_ItemBar.fillAmount >= 1)
                {
                    mi_ItemBar.fillAmount = 1;
                    mt_ItemBarLight.gameObject.SetActive(false);
            
                    break;
                }
                mi_ItemBar.fillAmount += Value;
                mt_ItemBarLight.localPosition = new Vector3(mt_ItemBarLight.localPosition.x, (-120f * ((1f - mi_ItemBar.fillAmount))) + 61.5f, mt_ItemBarLight.localPosition.z);
                OldValue = Value;
                
                yield return null;
            }
            
            // A short pause after the fill before the effect flag clears and the reward popup
            // appears.
            yield return new WaitForSeconds(0.2f);
            mb_isEffPlay = false;
            

            if (m_ItemGetPopup == null)
            {
                Object Prefab = BundleResources.Load("Prefabs/UI/Popup/ItemGetPopup");
                GameObject obj = (GameObject)Instantiate(Prefab, Vector3.zero, Quaternion.identity);

                obj.transform.SetParent(transform);
                obj.transform.localScale = Vector3.one;

                m_ItemGetPopup = obj.GetComponent<ItemGetPopup>();
            }

            m_ItemGetPopup.gameObject.SetActive(true);
            var m_Kind = TYPE_COMMON.FindType(response.Result2.Vnum);
            m_ItemGetPopup.SettingPopup(ProductionSubMenuKind_E.MagicSociety, m_Kind, response.Result2.Vnum,response.Result2.Cnt);
            
            // Achievement 22 advances by one on a successful instant finish, the same call
            // coSendMake makes.
            EpicTales.s_Instance.AchievementUpdate(22,1);

            // Local completion state is cleared before SettingPopup so the rebuilt view starts
            // from the new production info rather than the old make.
            mg_CompleteImage.SetActive(false);
            mi_ItemBar.fillAmount = 0f;
            m_Item.gameObject.SetActive(false);
            
            mb_MakeComplete = false;
            mi_MakeItemVnum = 0;
            
            SettingPopup();
        }
        else if (response.ReturnCode == 69)
        {
            UIManager.s_Instance.ShowPopup(POPUPNAME_E.NoticePopup, false);
            UIManager.s_Instance.m_NoticePopup.Setting(Translation.GetStr(153));
        }
        else if (response.ReturnCode == 8)
        {
            UIManager.s_Instance.ShowPopup(POPUPNAME_E.TermsNotSatisfyPopup, false);
            UIManager.s_Instance.m_TermsNotSatisfyPopup.SettingPopup(TermsNotSatisfyKind_E.Gold);
        }
        else if (response.ReturnCode == 44)
        {
            UIManager.s_Instance.ShowPopup(POPUPNAME_E.NoticePopup, false);
            UIManager.s_Instance.m_NoticePopup.Setting(Translation.GetStr(34));
        }
        else
        {
            NetworkMgr.Instance.ProcessError(response);
            DBG.Log(response.ReturnCode);
            yield break;
        }

        mb_MakeNowState = false;
    }

    /// <summary>
    /// Starts a normal timed make after checking the guards, a selected vnum, remaining uses, gold
    /// against mi_Gold, and the connection.
    /// </summary>
    public void ClickMake()
    {
        if (mb_MakeNowState)
            return;

        if (mb_MakeState)
            return;

        if(mi_MakeItemVnum==0)
        {
            UIManager.s_Instance.ShowPopup(POPUPNAME_E.NoticePopup, false);
            UIManager.s_Instance.m_NoticePopup.Setting(Translation.GetStr(152));
            return;
        }
        
        if (EpicTales.s_Instance.m_ProductionMagicSociety.mi_UseMakeCount <= 0)
        {
            UIManager.s_Instance.ShowPopup(POPUPNAME_E.NoticePopup, false);
            UIManager.s_Instance.m_NoticePopup.Setting(Translation.GetStr(153));
            return;
        }

        if (mi_Gold > EpicTales.s_Instance.m_iGold)
        {
            UIManager.s_Instance.ShowPopup(POPUPNAME_E.TermsNotSatisfyPopup, false);
            UIManager.s_Instance.m_TermsNotSatisfyPopup.SettingPopup(TermsNotSatisfyKind_E.Gold);
            return;
        }
        if (EpicTales.s_Instance.m_ProductionMagicSociety.mi_UseMakeCount <= 0)
        {
            UIManager.s_Instance.ShowPopup(POPUPNAME_E.NoticePopup, false);
            UIManager.s_Instance.m_NoticePopup.Setting(Translation.GetStr(153));
            return;
        }
        if (!NetworkMgr.IsConnected())
        {
            UIManager.s_Instance.ShowPopup(POPUPNAME_E.NoticePopup, false);
            UIManager.s_Instance.m_NoticePopup.Setting(Translation.GetStr(99));
            return;
        }

        mb_MakeState = true;
        StartCoroutine("coSendMake");
    }
    IEnumerator coSendMake()
    {
        // Sends only the vnum; on success the reply carries production info and the player's new
        // gold value.
        var response = NetworkMgr.GameServer.SendOPREncrypted<SvrProductionMagicSociety, int>("SendMakeNormal", mi_MakeItemVnum);
        yield return response.WaitUntilDoneWithLoadingBar();
        
        if (response.IsSucceeded)
        {
            // Schedules local notification 5 to fire after the recipe duration; coSendMakeNow and
            // coSendMakeCancel clear the same id.
            LanberexService.SendNotification(5, Translation.GetStr(6123), Translation.GetStr(6123), Translation.GetStr(6128), (int)m_SpellAcademyData.Time);
            DBG.Log((int)m_SpellAcademyData.Time);
            
            EpicTales.s_Instance.SetProductionInfo(response.Result1);
            EpicTales.s_Instance.m_iGold = response.Result2;
            EpicTales.s_Instance.AchievementUpdate(22,1);
            SettingPopup();
        }
        else if (response.ReturnCode == 8)
        {
            UIManager.s_Instance.ShowPopup(POPUPNAME_E.TermsNotSatisfyPopup, false);
            UIManager.s_Instance.m_TermsNotSatisfyPopup.SettingPopup(TermsNotSatisfyKind_E.Gold);
        }
        else if (response.ReturnCode == 63)
        {
            UIManager.s_Instance.ShowPopup(POPUPNAME_E.NoticePopup, false);
            UIManager.s_Instance.m_NoticePopup.Setting(Translation.GetStr(154));
        }
        else if (response.ReturnCode == 44)
        {
            UIManager.s_Instance.ShowPopup(POPUPNAME_E.NoticePopup, false);
            UIManager.s_Instance.m_NoticePopup.Setting(Translation.GetStr(34));
        }
        else
        {
            NetworkMgr.Instance.ProcessError(response);
            DBG.Log(response.ReturnCode);
            yield break;
        }

        mb_MakeState = false;
    }

    /// <summary>
    /// Only opens the cancel confirmation; the request is sent by MakeCancel.
    /// </summary>
    public void ClickMakeCancel()
    {
        if (mb_MakeNowState)
            return;

        if (m_MagicSocityMakeCancelPopup == null)
        {
            Object Prefab = BundleResources.Load("Prefabs/UI/Popup/MagicSocietyMakeCancelPopup");
            GameObject obj = (GameObject) Instantiate(Prefab, Vector3.zero, Quaternion.identity);

            obj.transform.SetParent(transform);
            obj.transform.localScale = Vector3.one;

            m_MagicSocityMakeCancelPopup = obj.GetComponent<MagicSocityMakeCancelPopup>();
        }

        m_MagicSocityMakeCancelPopup.gameObject.SetActive(true);
    }

    /// <summary>
    /// Sends the cancel for mi_MakeItemSlot; this path does not check mb_MakeNowState, only its own
    /// guard and the connection.
    /// </summary>
    public void MakeCancel()
    {
        if (mb_MakeCancelState)
            return;

        if (!NetworkMgr.IsConnected())
        {
            UIManager.s_Instance.ShowPopup(POPUPNAME_E.NoticePopup, false);
            UIManager.s_Instance.m_NoticePopup.Setting(Translation.GetStr(99));
            return;
        }
        
        mb_MakeCancelState = true;
        StartCoroutine("coSendMakeCancel");
    }

    /// <summary>
    /// On success the local make is torn down and the view rebuilt; code 9 shows the gem-shortage
    /// popup.
    /// </summary>
    IEnumerator coSendMakeCancel()
    {
        var response = NetworkMgr.GameServer.SendOPREncrypted<SvrProductionMagicSociety>("SendMakeCancel", mi_MakeItemSlot);
        yield return response.WaitUntilDoneWithLoadingBar();
        
        if (response.IsSucceeded)
        {
            LanberexService.SendClearNotification(5);
            EpicTales.s_Instance.SetProductionInfo(response.Result);
            mb_isMaking = false;
            mg_CompleteImage.SetActive(false);
            mi_ItemBar.fillAmount = 0f;
            mt_ItemBarLight.gameObject.SetActive(false);
            m_Item.gameObject.SetActive(false);
            mb_MakeComplete = false;
            mi_MakeItemVnum = 0;
            SettingPopup();
        }
        else if (response.ReturnCode == 9)
        {
            UIManager.s_Instance.ShowPopup(POPUPNAME_E.TermsNotSatisfyPopup, false);
            UIManager.s_Instance.m_TermsNotSatisfyPopup.SettingPopup(TermsNotSatisfyKind_E.Gem);
        }
        else
        {
            NetworkMgr.Instance.ProcessError(response);
            DBG.Log(response.ReturnCode);
            yield break;
        }

        mb_MakeCancelState = false;
    }

    /// <summary>
    /// Collects a finished make for mi_MakeItemSlot; enabled in the UI when MakeTimeUpdate shows
    /// the get-item button.
    /// </summary>
    public void ClickGetItem()
    {
        if (mb_MakeNowState)
            return;

        if (mb_GetItemState)
            return;

        if (!NetworkMgr.IsConnected())
        {
            UIManager.s_Instance.ShowPopup(POPUPNAME_E.NoticePopup, false);
            UIManager.s_Instance.m_NoticePopup.Setting(Translation.GetStr(99));
            return;
        }

        mb_GetItemState = true;
        StartCoroutine("coSendGetItem");
    }
    IEnumerator coSendGetItem()
    {
        // The reply pairs the reward item with updated production info, in the reverse order of
        // the make-now reply.
        var response = NetworkMgr.GameServer.SendOPREncrypted<SvrRewardItem, SvrProductionMagicSociety>("SendMagicSocietyGetItem", mi_MakeItemSlot);
        yield return response.WaitUntilDoneWithLoadingBar();
        
        if (response.IsSucceeded)
        {
            if (m_ItemGetPopup == null)
            {
                Object Prefab = BundleResources.Load("Prefabs/UI/Popup/ItemGetPopup");
                GameObject obj = (GameObject)Instantiate(Prefab, Vector3.zero, Quaternion.identity);
            
                obj.transform.SetParent(transform);
                obj.transform.localScale = Vector3.one;

                m_ItemGetPopup = obj.GetComponent<ItemGetPopup>();
            }
            
            // The reward popup is set up before the item is added to the inventory, and the
            // production state is then replaced and the view rebuilt.
            m_ItemGetPopup.gameObject.SetActive(true);
            var m_Kind = TYPE_COMMON.FindType(response.Result1.Vnum);
            m_ItemGetPopup.SettingPopup(ProductionSubMenuKind_E.MagicSociety, m_Kind, response.Result1.Vnum,response.Result1.Cnt);
            
            EpicTales.s_Instance.AddRewardItemToInven(response.Result1);

            EpicTales.s_Instance.SetProductionInfo(response.Result2);
            EpicTales.s_Instance.m_InfoNotifyData.setNotify();
            mb_isMaking = false;
            mg_CompleteImage.SetActive(false);
            mi_ItemBar.fillAmount = 0f;
            m_Item.gameObject.SetActive(false);
            mb_MakeComplete = false;
            mi_MakeItemVnum = 0;
            SettingPopup();
        }
        else if (response.ReturnCode == 69)
        {
            UIManager.s_Instance.ShowPopup(POPUPNAME_E.NoticePopup, false);
            UIManager.s_Instance.m_NoticePopup.Setting(Translation.GetStr(153));
        }
        else if (response.ReturnCode == 9)
        {
            UIManager.s_Instance.ShowPopup(POPUPNAME_E.TermsNotSatisfyPopup, false);
            UIManager.s_Instance.m_TermsNotSatisfyPopup.SettingPopup(TermsNotSatisfyKind_E.Gem);
        }

        else if (response.ReturnCode == 62)
        {
            UIManager.s_Instance.ShowPopup(POPUPNAME_E.NoticePopup, false);
            UIManager.s_Instance.m_NoticePopup.Setting(Translation.GetStr(154));
        }
        else
        {
            NetworkMgr.Instance.ProcessError(response);
            DBG.Log(response.ReturnCode);
            yield break;
        }

        mb_GetItemState = false;
    }

    /// <summary>
    /// Starts a reset request guarded by its own flag; it does not check the connection or the
    /// other guards.
    /// </summary>
    public void ClickTestReset()
    {
        if (mb_TestResetBtn)
            return;

        mb_TestResetBtn = true;
        StartCoroutine("coSendTestReset");
    }
    
    IEnumerator coSendTestReset()
    {
        // On success the stored production state is replaced and the local make state cleared, as
        // after a cancel.
        var response = NetworkMgr.GameServer.SendOPREncrypted<SvrProductionMagicSociety>("SendMagicSocietyTestReset");
        yield return response.WaitUntilDoneWithLoadingBar();
        
        if (response.IsSucceeded)
        {
            EpicTales.s_Instance.SetProductionInfo(response.Result);
            mb_isMaking = false;
            mg_CompleteImage.SetActive(false);
            mi_ItemBar.fillAmount = 0f;
            m_Item.gameObject.SetActive(false);
            mb_MakeComplete = false;
            mi_MakeItemVnum = 0;
            SettingPopup();
        }
        else if (response.ReturnCode == 69)
        {
            UIManager.s_Instance.ShowPopup(POPUPNAME_E.NoticePopup, false);
            UIManager.s_Instance.m_NoticePopup.Setting(Translation.GetStr(153));
        }
        else if (response.ReturnCode == 9)
        {
            UIManager.s_Instance.ShowPopup(POPUPNAME_E.TermsNotSatisfyPopup, false);
            UIManager.s_Instance.m_TermsNotSatisfyPopup.SettingPopup(TermsNotSatisfyKind_E.Gem);
        }
        else
        {
            NetworkMgr.Instance.ProcessError(response);
            DBG.Log(response.ReturnCode);
            yield break;
        }

        mb_TestResetBtn = false;
    }

    /// <summary>
    /// Lets other code set the slot used by make-now, cancel and get-item requests without changing
    /// the selected vnum.
    /// </summary>
    public void SetNowMakeSlot(int slot)
    {
        mi_MakeItemSlot = slot;
    }
}
