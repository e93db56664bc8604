/*
 * Drives a popup where the player feeds experience-material items to one chosen hero. SettingPopup
 * or RefreshPopup fills the hero cell via setHero and rebuilds the item cells via CreateUseItem,
 * and each cell info carries a back-reference to this popup. Cells report a pending amount through
 * setHeroEatFood, which previews the gained experience on the hero cell. SendExpUp turns that
 * amount into a server request, and on success the new level, experience and item count are
 * written back into the hero and the shared inventory before the cells are rebuilt. SettingPopup
 * must run before the feeding methods, since they dereference the selected hero and the hero cell
 * info.
 */
using Locus.NetMessage;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class HeroPlaceFoodPopup : UIPopup
{
    public HeroPlaceFoodHero m_HeroPlaceFoodHero = null;

    public UnityEngine.UI.Text mt_Title = null;

    public HeroPlaceFoodItemCell[] m_HeroPlaceFoodItemCell = null;

    private HeroPlaceHeroCellInfo m_HeroPlaceHeroCellInfo = null;

    // 현재 선택된 영웅이 최대 레벨인지.
    public bool mb_SelectHeroMaxLevel = false;

    // 현재 어떤 경험치 타입 인지.
    public eExpType m_NowExpType = eExpType.None;

    // 선택되어있는 영웅.
    public BaseObj m_SelectHeroBaseObj = null;

    // 선택되어있는 재료아이템.
    public ProtoItem m_SelectProtoItem = null;

    // 재료아이템 사용 양.
    private int mi_EatCount = 0;

    // Shop 프리팹.
    private GameObject mg_FoodShopPopupPrefab = null;

    // 푸드샵 팝업.
    private FoodShopPopup m_FoodShopPopup = null;

    /// <summary>
    /// Clears the selected hero and item before hiding, so getSelectHeroNow reports false until
    /// SettingPopup runs again.
    /// </summary>
    public void HidePopup()
    {
        m_SelectHeroBaseObj = null;
        m_SelectProtoItem = null;

        UIManager.s_Instance.HidePopup(POPUPNAME_E.HeroPlaceFoodPopup);
    }

    public void SettingPopup(BaseObj bo)
    {
        mt_Title.text = Translation.GetStr(248);
        m_SelectHeroBaseObj = bo;

        m_NowExpType = eExpType.None;

        setHero();

        CreateUseItem();

        // The tutorial-ending coroutine is started on the EpicTales instance, so that object owns
        // it rather than this popup.
        if (EpicTales.IsTutorial(14))
        {
            EpicTales.s_Instance.StartCoroutine(EpicTales.s_Instance.coEndTutorial(14));
        }
    }

    /// <summary>
    /// Same as SettingPopup but keeps the current hero and skips the tutorial check;
    /// m_SelectHeroBaseObj must already be set.
    /// </summary>
    public void RefreshPopup()
    {
        mt_Title.text = Translation.GetStr(248);

        m_NowExpType = eExpType.None;

        setHero();

        CreateUseItem();
    }

    public void setHero()
    {
        int index = 0;
        // A new cell info replaces the previous one on each call, so preview values held by the
        // old object are no longer used.
        m_HeroPlaceHeroCellInfo = new HeroPlaceHeroCellInfo();
        m_HeroPlaceHeroCellInfo.m_BaseObj = m_SelectHeroBaseObj;
        m_HeroPlaceHeroCellInfo.mi_Index = index;
        m_HeroPlaceHeroCellInfo.mb_Select = false;
        m_HeroPlaceHeroCellInfo.m_HeroPlaceFoodPopup = this;

        m_HeroPlaceFoodHero.SetLevel(m_SelectHeroBaseObj.m_iHeroLevel);

        m_HeroPlaceFoodHero.SettingCell(m_HeroPlaceHeroCellInfo);
    }

    public void CreateUseItem()
    {
        // Every cell is hidden first and only cells that receive a material are shown again, so
        // cells beyond the current count stay hidden.
        for( int i = 0; i < m_HeroPlaceFoodItemCell.Length; ++i)
        {
            m_HeroPlaceFoodItemCell[i].gameObject.SetActive(false);
        }

        List<int> itemList = null;
        itemList = new List<int>(EpicTales.s_Instance.m_protoDataMgr.itemElementDic.Keys);

        // Cell slots are indexed by position among material items only.
        int cellIndex = 0;
        // Walks item definitions in dictionary key order and keeps only ExpMaterial ones; their
        // number must not exceed m_HeroPlaceFoodItemCell.Length, or the cell index goes out of
        // range.
        for (int i = 0; i < itemList.Count; ++i)
        {
            if (EpicTales.s_Instance.m_protoDataMgr.itemElementDic[itemList[i]].ItemType != eItemType.ExpMaterial)
            {
                continue;
            }

            HeroPlaceFoodItemCellInfo m = new HeroPlaceFoodItemCellInfo();

            // Materials the player does not own still get a cell, with a null ProtoItem and only
            // the definition.
            if (EpicTales.s_Instance.itemInven.ContainsKey(itemList[i]))
            {
                m.m_ProtoItem = EpicTales.s_Instance.itemInven[itemList[i]];
            }
            else
            {
                m.m_ProtoItem = null;
            }

            m.m_ItemElement = EpicTales.s_Instance.m_protoDataMgr.itemElementDic[itemList[i]];

            m.mi_Index = cellIndex;
            m.mb_Select = false;
            m.m_HeroPlaceFoodPopup = this;

            m_HeroPlaceFoodItemCell[cellIndex].gameObject.SetActive(true);

            m_HeroPlaceFoodItemCell[cellIndex].SettingCell(m);
            ++cellIndex;
        }
    }

    public bool getSelectHeroNow()
    {
        if (m_SelectHeroBaseObj == null)
        {
            return false;
        }

        return true;
    }

    /// <summary>
    /// EatCount is the amount left over, not the amount eaten: items used = Count - EatCount.
    /// Example: Count 10, EatCount 7 and Exp 50 give 3 items and an AddExp preview of 150. When the
    /// two are equal, no items are used and the hero cell is not touched.
    /// </summary>
    public void setHeroEatFood(ProtoItem pi, int EatCount)
    {
        m_SelectProtoItem = pi;
        mi_EatCount = EatCount;

        if (mi_EatCount == m_SelectProtoItem.Count)
        {
            return;
        }

        int eatExp = (m_SelectProtoItem.Count - mi_EatCount) * m_SelectProtoItem.itemElement.Exp;
        m_HeroPlaceHeroCellInfo.mi_AddExp = eatExp;

        // For a max-level hero the experience preview is still set, but the item-use count shown
        // is zero.
        if (mb_SelectHeroMaxLevel == false)
        {
            m_HeroPlaceHeroCellInfo.mi_UseItemCount = m_SelectProtoItem.Count - mi_EatCount;
        }
        else
        {
            m_HeroPlaceHeroCellInfo.mi_UseItemCount = 0;
        }

        m_HeroPlaceFoodHero.SettingCell(m_HeroPlaceHeroCellInfo);
    }

    public bool FoodEatState()
    {
        return m_HeroPlaceFoodHero.GetNowHeroEatState();
    }

    /// <summary>
    /// UseCount follows the same leftover convention as setHeroEatFood, so the coroutine receives
    /// Count - UseCount as the number to consume.
    /// </summary>
    public void SendExpUp(int UseCount)
    {
        StartCoroutine(SendHeroExpUp(m_SelectProtoItem.Count - UseCount));
    }

    IEnumerator SendHeroExpUp(int UseCount)
    {
        // Sends the item id, the count to consume and the hero id. The three results are read
        // below as the new level, the new experience and the remaining item count.
        Response<short, int, int> res = NetworkMgr.GameServer.SendOPREncrypted<short, int, int>("SendHeroExpUp", m_SelectProtoItem.Vnum, UseCount, m_SelectHeroBaseObj.m_iVnum);

        yield return res.WaitUntilDoneWithLoadingBar();

        if(res.IsSucceeded == true)
        {
            bool isLevelUp = false;

            if (m_SelectHeroBaseObj.m_iHeroLevel != res.Result1)
            {
                isLevelUp = true;
            }

            m_SelectHeroBaseObj.m_iHeroLevel = res.Result1;
            m_SelectHeroBaseObj.m_iHeroExp = res.Result2;

            m_SelectProtoItem.Count = res.Result3;

            // Keeps the shared inventory in step: a count of zero or less removes the entry, so
            // CreateUseItem then shows that material as not owned.
            if(m_SelectProtoItem.Count <= 0)
            {
                EpicTales.s_Instance.itemInven.Remove(m_SelectProtoItem.Vnum);
            }
            else
            {
                EpicTales.s_Instance.itemInven[m_SelectProtoItem.Vnum].Count = m_SelectProtoItem.Count;
            }  

            m_HeroPlaceHeroCellInfo.mi_AddExp = 0;
            m_HeroPlaceHeroCellInfo.mi_UseItemCount = 0;

            m_HeroPlaceHeroCellInfo.mb_LevelUp = isLevelUp;

            m_HeroPlaceFoodHero.SettingCell(m_HeroPlaceHeroCellInfo);

            // SettingPopup and RefreshPopup reset m_NowExpType to None. If it is MaxLevel here, a
            // notice is shown and later previews use zero items.
            if(m_NowExpType == eExpType.MaxLevel)
            {
                UIManager.s_Instance.ShowPopup(POPUPNAME_E.NoticePopup);

                UIManager.s_Instance.m_NoticePopup.Setting(Translation.GetStr(250));

                mb_SelectHeroMaxLevel = true;
            }              

            EpicTales.s_Instance.m_InfoNotifyData.setNotify(m_SelectHeroBaseObj.m_iVnum);

            CreateUseItem();

            UIManager.s_Instance.m_HeroPlaceMenu.SettingMenu(true, 0);
        }
        else if (res.ReturnCode == (short)eRESPONSE.FAIL)
        {
            UIManager.s_Instance.ShowPopup(POPUPNAME_E.NoticePopup);

            UIManager.s_Instance.m_NoticePopup.Setting(Translation.GetStr(34));
        }
        else if (res.ReturnCode == (short)eRESPONSE.NOT_ENOUGH_ITEM)
        {
            UIManager.s_Instance.ShowPopup(POPUPNAME_E.NoticePopup);

            UIManager.s_Instance.m_NoticePopup.Setting(Translation.GetStr(251));
        }
        else
        {
            NetworkMgr.Instance.ProcessError(res);
            DBG.Log(res.ReturnCode);
        }
    }

    public void ClickClose()
    {
        HidePopup();
    }

    public void ClickLeft()
    {
        UIManager.s_Instance.m_HeroPlaceMenu.LeftChange(false);
    }

    public void ClickRight()
    {
        UIManager.s_Instance.m_HeroPlaceMenu.RightChange(false);
    }

    public void ClickFoodShop()
    {
        // The food shop popup is instantiated once, parented under this popup at its origin with
        // unit scale, and reused on later clicks.
        if(m_FoodShopPopup == null)
        {
            GameObject prefab = BundleResources.Load<GameObject>("Prefabs/UI/Popup/FoodShopPopup");

            GameObject obj = GameObject.Instantiate(prefab, Vector3.zero, Quaternion.identity) as GameObject;
            obj.transform.SetParent(this.transform);
            obj.transform.localPosition = Vector3.zero;
            obj.transform.localScale = Vector3.one;

            m_FoodShopPopup = obj.GetComponent<FoodShopPopup>();
        }

        m_FoodShopPopup.gameObject.SetActive(true);
        m_FoodShopPopup.SettingPopup();
    }
}
