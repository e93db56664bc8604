/*
 * Drives a hero's soul stone screen: it lists inventory stones filtered by affiliation set or by
 * slot, shows the hero's equipped stones and the affiliation bonuses they add up to, and sends
 * equip, unequip and sell requests to the game server. SettingSubMenu is the central refresh; each
 * server coroutine ends by calling it again, so the lists, counters and slots are rebuilt from
 * EpicTales' shared inventory and equipped-stone maps. The list builders assign mlst_SoulStone,
 * which the counters read, so a builder must run before CheckSetCount or CheckSlotCount. A
 * per-action bool flag stops a second request while one is pending.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Locus.NetMessage;
using UnityEngine;
using UnityEngine.UI;

public class HeroPlaceSolidarity : MonoBehaviour
{
    public GameObject mg_Left;
    public GameObject mg_LeftAttributeTab;
    public GameObject mg_LeftSlotTab;

    public GameObject mg_AttributeTab;
    public GameObject mg_SlotTab;

    public GameObject mg_SlideSoulStoneKindBtns;
    public Transform mt_SlideBtnArrow;

    public GameObject mg_NoneLight;
    public GameObject mg_Light;

    public Image mi_HeroIcon;

    public Text mt_HaveCount;
    public HeroPlaceSolidaritySlotBtn[] m_Slot;

    public ReuseableScroller m_ReuseableScroller;

    public Text mt_SelectSetAbility;
    public Text mt_SelectSetMsg;

    /// <summary>
    /// Zeroed for every ability type from HitPoint through the value 15 on each SettingSubMenu
    /// call.
    /// </summary>
    Dictionary<eAbilityType, float> m_AbilityDic = new Dictionary<eAbilityType, float>();

    public Image[] mi_LeftSlotTabBtn;

    public Image[] mi_SlotTabBtn;
    public Sprite[] msp_SlotTabBtn;

    public GameObject[] mg_Popups;

    public GameObject[] mg_SelectBtn;
    public Image[] mi_SetBtns;
    public Text[] mt_SetInCount;

    public GameObject[] mg_SelectSlotBtn;
    public Image[] mi_SlotBtns;
    public Text[] mt_SlotInCount;
    public Text[] mt_SlideSetInCount;
    public Text[] mt_SlideSlotInCount;

    public Text[] mt_SetAbility;
    public Text[] mt_SetText;

    [HideInInspector]
    public BaseObj m_BaseObj;

    HeroElement m_HeroElement;

    SoulStoneSet_E m_NowSoulStoneSet;

    [HideInInspector]
    public ProtoSoulStone m_SelectInvenSoulStone;
    [HideInInspector]
    public ProtoSoulStone m_SelectEquipSoulStone;

    /// <summary>
    /// Guard flags for the server coroutines: each is set before its coroutine starts and cleared
    /// at its end, whether or not the request succeeded, so clicks made meanwhile are dropped.
    /// </summary>
    bool mb_EquipSoulStoneClick;
    bool mb_EquipOutSoulSoneClick;
    bool mb_SellSoulSoneClick;
    bool mb_ReinforceSoulStoneClick;

    bool mb_SendSoulStoneSell;
    /// <summary>
    /// Key of the stone confirmed for sale, stored by the confirm callback so coSoulStoneSell can
    /// read it after the popup closes.
    /// </summary>
    long ml_SellSoulStoneKey;

    /// <summary>
    /// Last list assigned by CreateSoulStone or CreateSoulStoneSlot; the count methods read it and
    /// fail with a null reference if neither builder has run yet.
    /// </summary>
    List<ProtoSoulStone> mlst_SoulStone;

    /// <summary>
    /// Open state of the left panel, flipped on each ClickLeftMenuOpen call; callers that need the
    /// panel opened set it to false first.
    /// </summary>
    bool mb_LeftOpen;

    /// <summary>
    /// True when the slot tab is active instead of the attribute tab; it decides which list
    /// SettingSubMenu and ClickLeftMenuOpen rebuild.
    /// </summary>
    bool mb_IsSlotTab;
    /// <summary>
    /// Zero-based slot filter; a stone matches when its SoulStoneSlot equals this plus one.
    /// </summary>
    int mi_SelectSlotIndex;

    /// <summary>
    /// Closes every soul stone popup, so none is still open the next time the screen is enabled.
    /// </summary>
    void OnDisable()
    {
        for (int i = 0; i < mg_Popups.Length; i++)
        {
            mg_Popups[i].SetActive(false);
        }
    }
    /// <summary>
    /// Refreshes only once SettingSubMenu has stored a hero; before that there is nothing to
    /// redraw.
    /// </summary>
    public void Resetting()
    {
        if (m_BaseObj != null)
        {
            SettingSubMenu(m_BaseObj);
        }
    }
    /// <summary>
    /// Rebuilds the whole screen for one hero. The LeftOpen argument is not read here. The saved
    /// set is reloaded from PlayerPrefs (default 0) before CheckBtn, so the highlighted set button
    /// matches it.
    /// </summary>
    public void SettingSubMenu(BaseObj bo, bool LeftOpen = false)
    {
        m_NowSoulStoneSet = (SoulStoneSet_E)PlayerPrefsMgr.LoadValueInt("SoulStoneSet", 0);

        CheckBtn();

        m_BaseObj = bo;
        mi_HeroIcon.sprite = EpicTales.s_Instance.getHeroIcon(m_BaseObj.heroElement.heroIcon);
        m_HeroElement = EpicTales.s_Instance.m_protoDataMgr.heroElementDic[m_BaseObj.m_iVnum];

        // Stays 0 when the hero has no entry in the equipped map or the map is empty, and that
        // leads to the empty-slot branch below.
        int nEquipCount = 0;
        if (EpicTales.s_Instance.equipedSoulStone.Count > 0)
        {
            if (EpicTales.s_Instance.equipedSoulStone.ContainsKey((short)m_BaseObj.m_iVnum))
            {
                nEquipCount = EpicTales.s_Instance.equipedSoulStone[(short)m_BaseObj.m_iVnum].Count;
            }
            else
            {
                // Clears the slot widgets at once when other heroes have stones but this one has
                // none.
                for (int i = 0; i < m_Slot.Length; i++)
                {
                    m_Slot[i].Setting(null);
                }
            }
        }

        // Each tab pair swaps the two sprites to mark the active tab. Only the list for the active
        // tab is rebuilt, together with its counters.
        if (mb_IsSlotTab == false)
        {
            mi_LeftSlotTabBtn[0].sprite = msp_SlotTabBtn[1];
            mi_LeftSlotTabBtn[1].sprite = msp_SlotTabBtn[0];

            mi_SlotTabBtn[0].sprite = msp_SlotTabBtn[1];
            mi_SlotTabBtn[1].sprite = msp_SlotTabBtn[0];

            CreateSoulStone();
            CheckSetCount();
        }
        else
        {
            mi_LeftSlotTabBtn[0].sprite = msp_SlotTabBtn[0];
            mi_LeftSlotTabBtn[1].sprite = msp_SlotTabBtn[1];

            mi_SlotTabBtn[0].sprite = msp_SlotTabBtn[0];
            mi_SlotTabBtn[1].sprite = msp_SlotTabBtn[1];

            CreateSoulStoneSlot();
            CheckSlotCount();
        }

        // Walks the enum by integer value, so every type from HitPoint up to 15 gets a zero entry,
        // added the first time and overwritten later.
        for (eAbilityType etype = eAbilityType.HitPoint; (int)etype <= 15; etype++)
        {
            if (m_AbilityDic.ContainsKey(etype) == false)
            {
                m_AbilityDic.Add(etype, 0);
            }
            else
            {
                m_AbilityDic[etype] = 0;
            }
        }

        // All bonus rows are hidden and the light is turned off first, so SetAbilitySetting only
        // has to switch on the rows and the light that apply.
        for (int i = 0; i < mt_SetAbility.Length; i++)
        {
            mt_SetAbility[i].transform.parent.gameObject.SetActive(false);
            mt_SetText[i].transform.parent.gameObject.SetActive(false);
        }

        mg_Light.SetActive(false);
        mg_NoneLight.SetActive(true);

        if (nEquipCount <= 0)
        {
            for (int i = 0; i < m_Slot.Length; i++)
            {
                m_Slot[i].Setting(null);
            }
        }
        else
        {
            SetAbilitySetting();
            // Widget index i shows equipped slot i + 1, because the inner map is keyed by
            // one-based slot number.
            for (int i = 0; i < m_Slot.Length; i++)
            {
                if (EpicTales.s_Instance.equipedSoulStone[(short)m_BaseObj.m_iVnum].ContainsKey(i + 1))
                {
                    ProtoSoulStone soulStone = EpicTales.s_Instance.equipedSoulStone[(short)m_BaseObj.m_iVnum][i + 1];
                    m_Slot[i].Setting(soulStone);
                }
                else
                {
                    m_Slot[i].Setting(null);
                }
            }
        }
    }
    /// <summary>
    /// Toggles the left panel. The isSlot argument is replaced by mb_IsSlotTab, so the tab shown
    /// always follows the stored tab state. mg_Left is activated before SelectSlotKind or
    /// ClickSetBtn is called. Those methods call back here only while mg_Left is inactive, so this
    /// order prevents an endless loop.
    /// </summary>
    public void ClickLeftMenuOpen(bool isSlot)
    {
        mb_LeftOpen = !mb_LeftOpen;
        isSlot = mb_IsSlotTab;

        if (mb_LeftOpen == true)
        {
            mt_SlideBtnArrow.localEulerAngles = new Vector3(0f, 0f, 180f);
            mg_SlideSoulStoneKindBtns.SetActive(false);
            mg_Left.SetActive(true);

            if (isSlot == true)
            {
                mi_LeftSlotTabBtn[0].sprite = msp_SlotTabBtn[0];
                mi_LeftSlotTabBtn[1].sprite = msp_SlotTabBtn[1];

                mi_SlotTabBtn[0].sprite = msp_SlotTabBtn[0];
                mi_SlotTabBtn[1].sprite = msp_SlotTabBtn[1];

                mg_LeftAttributeTab.SetActive(false);
                mg_LeftSlotTab.SetActive(true);
                // Rebuilds the list for the slot already chosen, because SelectSlotKind assigns
                // mi_SelectSlotIndex before it opens the panel.
                SelectSlotKind(mi_SelectSlotIndex);
            }
            else
            {
                mi_LeftSlotTabBtn[0].sprite = msp_SlotTabBtn[1];
                mi_LeftSlotTabBtn[1].sprite = msp_SlotTabBtn[0];

                mi_SlotTabBtn[0].sprite = msp_SlotTabBtn[1];
                mi_SlotTabBtn[1].sprite = msp_SlotTabBtn[0];

                mg_LeftAttributeTab.SetActive(true);
                mg_LeftSlotTab.SetActive(false);
                ClickSetBtn(0);
            }
        }
        else
        {
            // On close, the right-hand tab pair is shown for the same tab, the arrow turns back
            // and the slide buttons return. Any open popup is hidden.
            if (isSlot == true)
            {
                mi_LeftSlotTabBtn[0].sprite = msp_SlotTabBtn[0];
                mi_LeftSlotTabBtn[1].sprite = msp_SlotTabBtn[1];

                mi_SlotTabBtn[0].sprite = msp_SlotTabBtn[0];
                mi_SlotTabBtn[1].sprite = msp_SlotTabBtn[1];

                mg_AttributeTab.SetActive(false);
                mg_SlotTab.SetActive(true);
            }
            else
            {
                mi_LeftSlotTabBtn[0].sprite = msp_SlotTabBtn[1];
                mi_LeftSlotTabBtn[1].sprite = msp_SlotTabBtn[0];

                mi_SlotTabBtn[0].sprite = msp_SlotTabBtn[1];
                mi_SlotTabBtn[1].sprite = msp_SlotTabBtn[0];

                mg_AttributeTab.SetActive(true);
                mg_SlotTab.SetActive(false);
            }

            mt_SlideBtnArrow.localEulerAngles = new Vector3(0f, 0f, 0f);
            mg_SlideSoulStoneKindBtns.SetActive(true);
            mg_Left.SetActive(false);
            for (int i = 0; i < mg_Popups.Length; i++)
            {
                mg_Popups[i].SetActive(false);
            }
        }
    }
    /// <summary>
    /// Counts the affiliations of the hero's equipped stones into nine buckets; affiliation n goes
    /// to bucket n - 1, and 0 means none. A stone with two affiliations counts toward both. A
    /// bucket with a count of at least 2 gives count / 2 sets, and the bonus is the affiliation
    /// value times that number of sets.
    /// </summary>
    void SetAbilitySetting()
    {
        // Assumes affiliation ids run from 1 to 9; the bucket index is the id minus one.
        int[] nAbilityArr = new int[9];
        for (int i = 0; i < m_Slot.Length; i++)
        {
            if (EpicTales.s_Instance.equipedSoulStone[(short)m_BaseObj.m_iVnum].ContainsKey(i + 1))
            {
                ProtoSoulStone soulStone = EpicTales.s_Instance.equipedSoulStone[(short)m_BaseObj.m_iVnum][i + 1];
                int nAffi1 = soulStone.soulStoneElement.Affiliation1 - 1;
                int nAffi2 = soulStone.soulStoneElement.Affiliation2 - 1;
                if (nAffi1 >= 0)
                {
                    nAbilityArr[nAffi1] += 1;
                }
                if (nAffi2 >= 0)
                {
                    nAbilityArr[nAffi2] += 1;
                }
            }
        }

        int nCount = 0;
        for (int i = 0; i < nAbilityArr.Length; i++)
        {
            if (nAbilityArr[i] <= 0)
            {
                continue;
            }
            // This is true for every count of 2 or more. Example: three stones of affiliation 3
            // give bucket 2 a count of 3, which is odd but above 2, so setCount = 1 and the row
            // shows the value × 1. A count of 4 gives ×2. A count of 1 shows nothing.
            if (nAbilityArr[i] % 2 == 0 || nAbilityArr[i] > 2)
            {
                int setCount = nAbilityArr[i] / 2;
                int value = EpicTales.s_Instance.m_protoDataMgr.soulStoneAffiliationElementDic[i + 1].AffiliationValue;
                string ability = EpicTales.s_Instance.getAbility(EpicTales.s_Instance.m_protoDataMgr.soulStoneAffiliationElementDic[i + 1].AffiliationType);

                mt_SetAbility[nCount].transform.parent.gameObject.SetActive(true);
                // AffiliationValueType 1 selects format string 83; any other type selects 82. Both
                // receive the affiliation name, the ability name and the scaled value.
                if (EpicTales.s_Instance.m_protoDataMgr.soulStoneAffiliationElementDic[i + 1].AffiliationValueType == 1)
                {
                    mt_SetAbility[nCount].text = string.Format(Translation.GetStr(83), EpicTales.s_Instance.getAffiliation(i + 1), ability, value * setCount);
                }
                else
                {
                    mt_SetAbility[nCount].text = string.Format(Translation.GetStr(82), EpicTales.s_Instance.getAffiliation(i + 1), ability, value * setCount);
                }


                mt_SetText[nCount].transform.parent.gameObject.SetActive(true);
                mt_SetText[nCount].text = EpicTales.s_Instance.getAffiliation(i + 1);

                // Rows are filled in order from index 0, one row per active bucket, in bucket
                // order.
                nCount++;

                mg_Light.SetActive(true);
                mg_NoneLight.SetActive(false);
            }
        }

        // The light being on means at least one set bonus was shown, and that is the condition for
        // closing tutorial 49.
        if(mg_Light.activeSelf && EpicTales.IsTutorial(49))
        {
            EpicTales.s_Instance.StartCoroutine(EpicTales.s_Instance.coEndTutorial(49));
        }
    }

    /// <summary>
    /// Counts stones per affiliation over the whole sorted inventory list, not only the filtered
    /// rows. A label becomes visible only when a stone adds to its bucket, yet every label gets a
    /// number, zeros included. CheckHaveSoulStoneBtnFocus later relies on which labels are visible.
    /// </summary>
    void CheckSetCount()
    {
        for (int i = 0; i < mt_SetInCount.Length; i++)
        {
            mt_SetInCount[i].transform.parent.gameObject.SetActive(false);
            mt_SlideSetInCount[i].transform.parent.gameObject.SetActive(false);
        }

        // Nine buckets, as in SetAbilitySetting, indexed by affiliation minus one; mt_SetInCount
        // and mt_SlideSetInCount must have at most nine entries.
        int[] nCount = new int[9];
        for (int i = 0; i < mlst_SoulStone.Count; i++)
        {
            int nAffi1 = mlst_SoulStone[i].soulStoneElement.Affiliation1 - 1;
            int nAffi2 = mlst_SoulStone[i].soulStoneElement.Affiliation2 - 1;

            if (nAffi1 >= 0)
            {
                mt_SetInCount[nAffi1].transform.parent.gameObject.SetActive(true);
                mt_SlideSetInCount[nAffi1].transform.parent.gameObject.SetActive(true);
                nCount[nAffi1]++;
            }
            if (nAffi2 >= 0)
            {
                mt_SetInCount[nAffi2].transform.parent.gameObject.SetActive(true);
                mt_SlideSetInCount[nAffi2].transform.parent.gameObject.SetActive(true);
                nCount[nAffi2]++;
            }
        }

        for (int i = 0; i < mt_SetInCount.Length; i++)
        {
            mt_SetInCount[i].text = nCount[i].ToString();
            mt_SlideSetInCount[i].text = nCount[i].ToString();
        }
    }
    /// <summary>
    /// Same pattern as CheckSetCount, but with one bucket per slot number, from 1 to 4.
    /// </summary>
    void CheckSlotCount()
    {
        for (int i = 0; i < mt_SlotInCount.Length; i++)
        {
            mt_SlotInCount[i].transform.parent.gameObject.SetActive(false);
            mt_SlideSlotInCount[i].transform.parent.gameObject.SetActive(false);
        }

        int[] nCount = new int[4];
        for (int i = 0; i < mlst_SoulStone.Count; i++)
        {
            int nSlot = mlst_SoulStone[i].soulStoneElement.SoulStoneSlot - 1;
            if (nSlot >= 0)
            {
                mt_SlotInCount[nSlot].transform.parent.gameObject.SetActive(true);
                mt_SlideSlotInCount[nSlot].transform.parent.gameObject.SetActive(true);
                nCount[nSlot]++;
            }
        }

        for (int i = 0; i < mt_SlotInCount.Length; i++)
        {
            mt_SlotInCount[i].text = nCount[i].ToString();
            mt_SlideSlotInCount[i].text = nCount[i].ToString();
        }
    }
    /// <summary>
    /// Marks only the button whose index equals the current set; mg_SelectBtn needs at least as
    /// many entries as mi_SetBtns.
    /// </summary>
    void CheckBtn()
    {
        for (int i = 0; i < mi_SetBtns.Length; i++)
        {
            if (i == (int)m_NowSoulStoneSet)
            {
                mg_SelectBtn[i].SetActive(true);
            }
            else
            {
                mg_SelectBtn[i].SetActive(false);
            }
        }
    }
    /// <summary>
    /// Sorts the shared inventory list and keeps the stones whose first or second affiliation
    /// equals the current set plus one. Each cell's mi_Index is the stone's position in the full
    /// sorted list, not in the filtered rows.
    /// </summary>
    void CreateSoulStone()
    {
        m_ReuseableScroller.Clear();
        EpicTales.s_Instance.setQualitySortSoulStoneInvenList();
        mlst_SoulStone = EpicTales.s_Instance.mlst_SoulStoneInven;
        for (int i = 0; i < mlst_SoulStone.Count; i++)
        {
            if (mlst_SoulStone[i].soulStoneElement.Affiliation1 == (int)m_NowSoulStoneSet + 1 || mlst_SoulStone[i].soulStoneElement.Affiliation2 == (int)m_NowSoulStoneSet + 1)
            {
                SoulStoneCellInfo cell = new SoulStoneCellInfo();
                cell.mi_Index = i;
                cell.m_ProtoSoulStone = mlst_SoulStone[i];
                m_ReuseableScroller.Add(cell);
            }
        }

        // Format string 86 gets the inventory count and the constant 200.
        mt_HaveCount.text = string.Format(Translation.GetStr(86), EpicTales.s_Instance.soulStoneInven.Count, 200);

        mt_SelectSetMsg.gameObject.SetActive(true);
        mt_SelectSetAbility.gameObject.SetActive(true);
        mt_SelectSetMsg.text = string.Format(Translation.GetStr(81), EpicTales.s_Instance.getAffiliation((int)m_NowSoulStoneSet + 1));
        // The affiliation table is keyed by one-based id, so set index 0 reads entry 1. ValueType
        // 1 selects format string 84 and any other type selects 85, as in SetAbilitySetting.
        int value = EpicTales.s_Instance.m_protoDataMgr.soulStoneAffiliationElementDic[(int)m_NowSoulStoneSet + 1].AffiliationValue;
        string ability = EpicTales.s_Instance.getAbility(EpicTales.s_Instance.m_protoDataMgr.soulStoneAffiliationElementDic[(int)m_NowSoulStoneSet + 1].AffiliationType);
        mt_SelectSetAbility.gameObject.SetActive(true);
        if (EpicTales.s_Instance.m_protoDataMgr.soulStoneAffiliationElementDic[(int)m_NowSoulStoneSet + 1].AffiliationValueType == 1)
        {
            mt_SelectSetAbility.text = string.Format(Translation.GetStr(84), ability, value);
        }
        else
        {
            mt_SelectSetAbility.text = string.Format(Translation.GetStr(85), ability, value);
        }

        CheckSetCount();
    }
    /// <summary>
    /// Selects the first affiliation whose count label is visible, which means the first set with
    /// at least one stone in the last CheckSetCount pass. It does nothing when no label is visible.
    /// </summary>
    public void CheckHaveSoulStoneBtnFocus()
    {
        for (int i = 0; i < mt_SetInCount.Length; i++)
        {
            if (mt_SetInCount[i].transform.parent.gameObject.activeSelf == true)
            {
                ClickSetBtn(i);
                return;
            }
        }
    }
    /// <summary>
    /// If the panel is closed, mb_LeftOpen is set to false so the toggle opens it. While opening,
    /// it may call ClickSetBtn(0), which runs with the panel already active, and then this call
    /// overwrites the set with index. The choice is saved to PlayerPrefs so SettingSubMenu restores
    /// it later.
    /// </summary>
    public void ClickSetBtn(int index)
    {
        if (mg_Left.activeSelf == false)
        {
            mb_LeftOpen = false;
            ClickLeftMenuOpen(false);
        }

        m_NowSoulStoneSet = (SoulStoneSet_E)index;
        PlayerPrefsMgr.SaveValue("SoulStoneSet", (int)m_NowSoulStoneSet);
        CheckBtn();
        CreateSoulStone();
    }
    /// <summary>
    /// The enum value is used directly as the index into mg_Popups.
    /// </summary>
    public void ShowSoulStonePopup(SoulStonePopup_E kind)
    {
        mg_Popups[(int)kind].SetActive(true);
    }
    public void HideSoulStonePopup(SoulStonePopup_E kind)
    {
        mg_Popups[(int)kind].SetActive(false);
    }
    /// <summary>
    /// Checks in order: a network connection, a chosen inventory stone, and no equip request
    /// pending. Only then is the request started.
    /// </summary>
    public void EquipSoulStone()
    {
        if (!NetworkMgr.IsConnected())
        {
            UIManager.s_Instance.ShowPopup(POPUPNAME_E.NoticePopup, false);
            UIManager.s_Instance.m_NoticePopup.Setting(Translation.GetStr(99));
            return;
        }

        if (m_SelectInvenSoulStone == null)
        {
            UIManager.s_Instance.ShowPopup(POPUPNAME_E.NoticePopup, false);
            UIManager.s_Instance.m_NoticePopup.Setting(Translation.GetStr(206));
            return;
        }

        if (mb_EquipSoulStoneClick == true)
        {
            return;
        }
        mb_EquipSoulStoneClick = true;
        StartCoroutine("coSoulStoneEquip");
    }
    IEnumerator coSoulStoneEquip()
    {
        // Sends the hero vnum and the stone's slotKey. The server picks the slot; on success the
        // client records it under the stone's own SoulStoneSlot.
        Response<bool> response = NetworkMgr.GameServer.SendOPREncrypted<bool>
        (
            "SendEquipSoulStone",
            m_BaseObj.m_iVnum,
            m_SelectInvenSoulStone.slotKey
        );
        yield return response.WaitUntilDoneWithLoadingBar();

        if (response.IsSucceeded)
        {
            // Updates the local equipped map before SettingSubMenu, so the refresh reads the new
            // stone. Stats are recalculated, and the selections are cleared so a later click needs
            // a fresh choice.
            EpicTales.s_Instance.SetEquipedSoulStone((short)m_BaseObj.m_iVnum, m_SelectInvenSoulStone.soulStoneElement.SoulStoneSlot, m_SelectInvenSoulStone.slotKey);
            for (int i = 0; i < mg_Popups.Length; i++)
            {
                mg_Popups[i].SetActive(false);
            }
            if (UIManager.s_Instance.m_SoulStoneChangePopup != null)
            {
                UIManager.s_Instance.HidePopup(POPUPNAME_E.SoulStoneChangePopup);
            }
            m_BaseObj.SetUpdateCharStat();
            m_SelectEquipSoulStone = null;
            m_SelectInvenSoulStone = null;
            SettingSubMenu(m_BaseObj);

            // Quest step 10 is advanced only while the player's step is below 10.
            if (EpicTales.s_Instance.m_iQuestStep < 10)
            {
                EpicTales.s_Instance.QuestUpdate(10, 1);
            }

            if(EpicTales.IsTutorial(48))
            {
                EpicTales.s_Instance.StartCoroutine(EpicTales.s_Instance.coEndTutorial(48));
            }
        }
        else
        {
            // Return code 44 shows notice 207; any other failure goes to the shared error handler
            // and is logged.
            if (response.ReturnCode == 44)
            {
                UIManager.s_Instance.ShowPopup(POPUPNAME_E.NoticePopup, false);
                UIManager.s_Instance.m_NoticePopup.Setting(Translation.GetStr(207));
            }
            else
            {
                NetworkMgr.Instance.ProcessError(response);
                DBG.Log(response.ReturnCode);
            }
        }
        mb_EquipSoulStoneClick = false;
    }
    /// <summary>
    /// Requires m_SelectEquipSoulStone to be set, because it is read without a null check. The
    /// removal price comes from the table for the stone's quality, indexed by the stone's grade.
    /// The request is refused on the client when that price is above the current gold.
    /// </summary>
    public void ClickSoulStoneEquipOut()
    {
        if (!NetworkMgr.IsConnected())
        {
            UIManager.s_Instance.ShowPopup(POPUPNAME_E.NoticePopup, false);
            UIManager.s_Instance.m_NoticePopup.Setting(Translation.GetStr(99));
            return;
        }

        int nPrice = EpicTales.s_Instance.m_protoDataMgr.soulStoneClearGoldElementDic[m_SelectEquipSoulStone.soulStoneElement.Quality].GoldList[m_SelectEquipSoulStone.grade];
        if (nPrice > EpicTales.s_Instance.m_iGold)
        {
            UIManager.s_Instance.ShowPopup(POPUPNAME_E.TermsNotSatisfyPopup, false);
            UIManager.s_Instance.m_TermsNotSatisfyPopup.SettingPopup(TermsNotSatisfyKind_E.Gold);
            return;
        }

        if (mb_EquipOutSoulSoneClick == true)
        {
            return;
        }
        mb_EquipOutSoulSoneClick = true;
        StartCoroutine("coSoulStoneEquipOut");
    }
    IEnumerator coSoulStoneEquipOut()
    {
        // The server returns an int that is stored as the player's gold, so the local total
        // follows the server after the cost is taken.
        Response<int> response = NetworkMgr.GameServer.SendOPREncrypted<int>
        (
            "SendEquipOutSoulStone",
            m_BaseObj.m_iVnum,
            m_SelectEquipSoulStone.soulStoneElement.SoulStoneSlot
        );

        yield return response.WaitUntilDoneWithLoadingBar();

        if (response.IsSucceeded)
        {
            EpicTales.s_Instance.m_iGold = response.Result;
            // Key 0 marks the slot as empty in the local equipped map.
            EpicTales.s_Instance.SetEquipedSoulStone((short)m_BaseObj.m_iVnum, m_SelectEquipSoulStone.soulStoneElement.SoulStoneSlot, (long)0);
            m_BaseObj.SetUpdateCharStat();
            for (int i = 0; i < mg_Popups.Length; i++)
            {
                mg_Popups[i].SetActive(false);
            }
            m_SelectEquipSoulStone = null;
            m_SelectInvenSoulStone = null;
            SettingSubMenu(m_BaseObj);
        }
        else
        {
            if (response.ReturnCode == 44)
            {
                UIManager.s_Instance.ShowPopup(POPUPNAME_E.NoticePopup, false);
                UIManager.s_Instance.m_NoticePopup.Setting(Translation.GetStr(207));
            }
            else if (response.ReturnCode == 8)
            {
                UIManager.s_Instance.ShowPopup(POPUPNAME_E.TermsNotSatisfyPopup, false);
                UIManager.s_Instance.m_TermsNotSatisfyPopup.SettingPopup(TermsNotSatisfyKind_E.Gold);
            }
            else
            {
                NetworkMgr.Instance.ProcessError(response);
                DBG.Log(response.ReturnCode);
            }
        }
        mb_EquipOutSoulSoneClick = false;
    }

    /// <summary>
    /// The pending flag is checked before the confirm popup is shown, but it is set only on
    /// confirm. pss is captured by the callback, and its key is copied into ml_SellSoulStoneKey for
    /// the coroutine.
    /// </summary>
    public void ClickSell(ProtoSoulStone pss)
    {
        if (!NetworkMgr.IsConnected())
        {
            UIManager.s_Instance.ShowPopup(POPUPNAME_E.NoticePopup, false);
            UIManager.s_Instance.m_NoticePopup.Setting(Translation.GetStr(99));
            return;
        }

        if (mb_SendSoulStoneSell == true)
        {
            return;
        }

        UIManager.s_Instance.ShowPopup(POPUPNAME_E.ChoosePopup, false);
        UIManager.s_Instance.m_ChoosePopup.SettingPopup(true, Translation.GetStr(504), string.Format("<color=#FFCC00>{0}</color>", Translation.GetStr(501)), Translation.GetStr(176),
            bOk =>
            {
                if (bOk)
                {
                    mb_SendSoulStoneSell = true;
                    ml_SellSoulStoneKey = pss.slotKey;
                    StartCoroutine("coSoulStoneSell");
                    UIManager.s_Instance.m_ChoosePopup.HidePopup();
                }
            }
            );
    }
    IEnumerator coSoulStoneSell()
    {
        // The request takes a list of keys; here it always holds the one stone from
        // ml_SellSoulStoneKey.
        List<long> SoulStoneKey = new List<long>();
        SoulStoneKey.Add(ml_SellSoulStoneKey);

        Response<int> response = NetworkMgr.GameServer.SendOPREncrypted<int>
        (
            "SendSoulStoneSell",
            SoulStoneKey
        );

        yield return response.WaitUntilDoneWithLoadingBar();

        if (response.IsSucceeded)
        {
            UIManager.s_Instance.ShowPopup(POPUPNAME_E.NoticePopup, false);
            UIManager.s_Instance.m_NoticePopup.Setting(Translation.GetStr(208));
            // Popup 0 is closed on success. The returned int becomes the gold total, and each sold
            // key is removed from the inventory before the refresh.
            mg_Popups[0].SetActive(false);
            EpicTales.s_Instance.m_iGold = response.Result;

            for (int i = 0; i < SoulStoneKey.Count; i++)
            {
                if (EpicTales.s_Instance.soulStoneInven.ContainsKey(SoulStoneKey[i]))
                {
                    EpicTales.s_Instance.soulStoneInven.Remove(SoulStoneKey[i]);
                }
            }

            SettingSubMenu(m_BaseObj);
        }
        else
        {
            // Return code 32 shows notice 209; other failures go to the shared error handler.
            if (response.ReturnCode == 32)
            {
                UIManager.s_Instance.ShowPopup(POPUPNAME_E.NoticePopup, false);
                UIManager.s_Instance.m_NoticePopup.Setting(Translation.GetStr(209));
            }
            else
            {
                NetworkMgr.Instance.ProcessError(response);      
                DBG.Log(response.ReturnCode);
            }
        }
        mb_SendSoulStoneSell = false;
    }

    public void ClickShowSellPopup()
    {
        UIManager.s_Instance.ShowPopup(POPUPNAME_E.SoulStoneSellPopup, false);
        UIManager.s_Instance.m_SoulStoneSellPopup.SettingPopup();
    }
    /// <summary>
    /// Switches to the attribute tab and returns when it is already active. The left panel rebuilds
    /// its list through ClickSetBtn(0). The right side only resets the slot choice and recounts
    /// sets from the current mlst_SoulStone.
    /// </summary>
    public void ClickSoulStoneAttribute(bool isLeft)
    {
        if(mb_IsSlotTab == false)
        {
            return;
        }

        mb_IsSlotTab = false;

        if (isLeft)
        {
            mi_LeftSlotTabBtn[0].sprite = msp_SlotTabBtn[1];
            mi_LeftSlotTabBtn[1].sprite = msp_SlotTabBtn[0];

            mg_LeftAttributeTab.SetActive(true);
            mg_LeftSlotTab.SetActive(false);
            ClickSetBtn(0);
        }
        else
        {
            mi_SlotTabBtn[0].sprite = msp_SlotTabBtn[1];
            mi_SlotTabBtn[1].sprite = msp_SlotTabBtn[0];

            mi_SelectSlotIndex = 0;

            mg_AttributeTab.SetActive(true);
            mg_SlotTab.SetActive(false);
            CheckSetCount();
        }
    }

    /// <summary>
    /// Mirror of ClickSoulStoneAttribute for the slot tab. The left panel starts at slot 0 through
    /// SelectSlotKind, and the right side resets the slot choice and recounts slots.
    /// </summary>
    public void ClickSoulStoneSlot(bool isLeft)
    {
        if (mb_IsSlotTab == true)
        {
            return;
        }

        mb_IsSlotTab = true;

        if (isLeft)
        {
            mi_LeftSlotTabBtn[0].sprite = msp_SlotTabBtn[0];
            mi_LeftSlotTabBtn[1].sprite = msp_SlotTabBtn[1];

            mg_LeftAttributeTab.SetActive(false);
            mg_LeftSlotTab.SetActive(true);
            SelectSlotKind(0);
        }
        else
        {
            mi_SlotTabBtn[0].sprite = msp_SlotTabBtn[0];
            mi_SlotTabBtn[1].sprite = msp_SlotTabBtn[1];

            mi_SelectSlotIndex = 0;

            mg_AttributeTab.SetActive(false);
            mg_SlotTab.SetActive(true);
            CheckSlotCount();
        }
    }

    /// <summary>
    /// The index is stored first, because opening the panel calls back into SelectSlotKind with
    /// mi_SelectSlotIndex. The closed-panel path then rebuilds the same slot without looping, since
    /// mg_Left is active by that time.
    /// </summary>
    public void SelectSlotKind(int SlotNum)
    {
        mi_SelectSlotIndex = SlotNum;

        if (mg_Left.activeSelf == false)
        {
            mi_LeftSlotTabBtn[0].sprite = msp_SlotTabBtn[0];
            mi_LeftSlotTabBtn[1].sprite = msp_SlotTabBtn[1];

            mb_LeftOpen = false;
            ClickLeftMenuOpen(true);
        }

        for (int i = 0; i < mg_SelectSlotBtn.Length; i++)
        {
            if (i == mi_SelectSlotIndex)
            {
                mg_SelectSlotBtn[i].SetActive(true);
            }
            else
            {
                mg_SelectSlotBtn[i].SetActive(false);
            }
        }

        CreateSoulStoneSlot();
        CheckSlotCount();
    }

    /// <summary>
    /// Keeps the inventory stones whose SoulStoneSlot equals the selected index plus one; mi_Index
    /// again refers to the full sorted list. The set message and set bonus text are hidden because
    /// they belong to the attribute tab.
    /// </summary>
    void CreateSoulStoneSlot()
    {
        m_ReuseableScroller.Clear();
        EpicTales.s_Instance.setQualitySortSoulStoneInvenList();
        mlst_SoulStone = EpicTales.s_Instance.mlst_SoulStoneInven;
        for (int i = 0; i < mlst_SoulStone.Count; i++)
        {
            if (mlst_SoulStone[i].soulStoneElement.SoulStoneSlot == mi_SelectSlotIndex+1)
            {
                SoulStoneCellInfo cell = new SoulStoneCellInfo();
                cell.mi_Index = i;
                cell.m_ProtoSoulStone = mlst_SoulStone[i];
                m_ReuseableScroller.Add(cell);
            }
        }

        mt_HaveCount.text = string.Format(Translation.GetStr(86), EpicTales.s_Instance.soulStoneInven.Count, 200);
        mt_SelectSetMsg.gameObject.SetActive(false);
        mt_SelectSetAbility.gameObject.SetActive(false);
    }
}
