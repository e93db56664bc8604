/*
 * Runs the town production popup: a row of ProductionItem slots, a hero selection sub menu, a
 * dispatch cancel popup and an item reward popup, all tied together by mi_SelectItemIndex. Slot
 * clicks set that index and branch on townProductionDic. A slot with Reward either collects, when
 * its complete button is visible, or offers a cancel; any other slot goes to hero selection or
 * starts production. Each server call runs as a coroutine, applies the returned state through
 * SetProductionInfo and rebuilds the slot list. StartProduce and ClickGetItem use mb_Production
 * and mb_GetItem to refuse a second request while one is running.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using Locus.NetMessage;

public class TownPopup : UIPopup {
	
	public Text mt_Title;
	public Text mt_Msg;
	
	/// <summary>
	/// The array position of each slot is the production index used with townProductionDic and sent
	/// to the server.
	/// </summary>
	public ProductionItem[] m_ProductionItem;	
	/// <summary>
	/// Indexed by ProductionPopupSubMenu_E values; entry 1 is filled with the hero selector when
	/// that selector is first created.
	/// </summary>
	public GameObject[] mg_SubMenu;
    [HideInInspector]
	public TownSelectHero m_HeroSelect;
	
	HeroDispatchCancelPopup m_HeroDispatchCancelPopup;
	
    ItemGetPopup m_ItemGetPopup;
	
	ProductionPopupSubMenu_E m_NowSubMenu;
    [HideInInspector]
    public int mi_SelectItemIndex;
    [HideInInspector]
    public int mi_SelectHeroIndex;
    int mi_OutSlotIndex;
	
	/// <summary>
	/// Busy flags, set before a request coroutine starts and cleared when it ends.
	/// </summary>
	bool mb_GetItem;
	bool mb_Production;
	
	/// <summary>
	/// Each back press closes one layer, in this order: the reward popup, the cancel popup, the
	/// hero sub menu (returning to the item list), and only then the whole popup.
	/// </summary>
	new public void HidePopup ()
	{		
		if(m_ItemGetPopup != null && m_ItemGetPopup.gameObject.activeSelf)
		{
			m_ItemGetPopup.gameObject.SetActive(false);
			return;
		}
		
		if (m_HeroDispatchCancelPopup != null && m_HeroDispatchCancelPopup.gameObject.activeSelf)
        {
			m_HeroDispatchCancelPopup.gameObject.SetActive(false);
			return;
        }

        if (mg_SubMenu[1] != null && mg_SubMenu[1].activeSelf)
        {
            SubMenuSetting(ProductionPopupSubMenu_E.ItemChoice);
            return;
        }
        UIManager.s_Instance.HidePopup(POPUPNAME_E.TownPopup);
	}

    new public void SettingPopup()
    {		
		// The popup always reopens on the item list and hides any child popups left open before.
		m_NowSubMenu = ProductionPopupSubMenu_E.ItemChoice;
        SubMenuSetting(m_NowSubMenu);
		if(m_ItemGetPopup != null)
		{
			m_ItemGetPopup.gameObject.SetActive(false);	
		}
		if (m_HeroDispatchCancelPopup != null)
        {
			m_HeroDispatchCancelPopup.gameObject.SetActive(false);
		}
		
		if(EpicTales.IsTutorial(15))
		{
			// The coroutine runs on the EpicTales instance, so it does not depend on this popup
			// staying active.
			EpicTales.s_Instance.StartCoroutine(EpicTales.s_Instance.coEndTutorial(15));
		}
    }

    void ViewSubMenu()
    {
        for (int i = 0; i < mg_SubMenu.Length; i++)
        {
            // Null entries are skipped, so a sub menu that has not been created yet is ignored.
            if (mg_SubMenu[i] == null)
            {
                continue;
            }

            if (i == (int)m_NowSubMenu)
            {
                mg_SubMenu[i].SetActive(true);
            }
            else
            {
                mg_SubMenu[i].SetActive(false);
            }
        }
    }

    public void SubMenuSetting(ProductionPopupSubMenu_E submenu)
    {
		m_NowSubMenu = submenu;
        ViewSubMenu();
        switch (m_NowSubMenu)
        {
            case ProductionPopupSubMenu_E.ItemChoice:
                for (int i = 0; i < m_ProductionItem.Length; i++)
                {
                    m_ProductionItem[i].ItemSetting();
                }
                break;
            case ProductionPopupSubMenu_E.HeroSelect:
                mi_SelectHeroIndex = -1;
                // The hero selector is created from its prefab on first use and stored in
                // mg_SubMenu[1], the slot HidePopup checks.
                if (m_HeroSelect == null)
                {
                    GameObject Prefab = BundleResources.Load("Prefabs/UI/Popup/TownSelectHero") as GameObject;
                    GameObject obj = Instantiate(Prefab, Vector3.zero, Quaternion.identity) as GameObject;
                    obj.transform.SetParent(this.transform);
                    obj.transform.localScale = Vector3.one;
                    m_HeroSelect = obj.GetComponent<TownSelectHero>();
                    mg_SubMenu[1] = obj;
                }
                m_HeroSelect.CreaetHero();
                break;
        }
    }

    public void CheckDispatch(int index)
    {
        mi_SelectItemIndex = index;
		// Unlike SelectItem, this never collects or starts production: a rewarded slot offers a
		// cancel, and any other slot opens hero selection.
		if(EpicTales.s_Instance.townProductionDic[index].Reward)
		{
			ShowDispatchCancelPopup();
		}
		else
		{
			SubMenuSetting(ProductionPopupSubMenu_E.HeroSelect);
		}		
    }
	
	public void SelectItem (int index)
	{
		mi_SelectItemIndex = index;
		if(EpicTales.s_Instance.townProductionDic[index].Reward)
		{
			// Reward alone is not enough to collect; the slot's complete button must also be
			// visible, which ProductionItem shows only after the countdown reaches zero. Otherwise
			// the cancel popup opens.
			if(m_ProductionItem[mi_SelectItemIndex].mg_CompleteBtn.activeSelf)
			{
				ClickGetItem(mi_SelectItemIndex);
			}
			else
			{
				ShowDispatchCancelPopup();
			}
		}
		else if(EpicTales.s_Instance.townProductionDic[index].HeroID <= 0)
		{
			SubMenuSetting(ProductionPopupSubMenu_E.HeroSelect);
		}
		else
		{
			StartProduce();
		}
	}
			
	public void ClickHeroSlot (int index)
	{
        mi_SelectItemIndex = index;
		if(EpicTales.s_Instance.townProductionDic[index].Reward)
		{
			if(m_ProductionItem[mi_SelectItemIndex].mg_CompleteBtn.activeSelf)
			{
				ClickGetItem(mi_SelectItemIndex);
			}
			else
			{
				ShowDispatchCancelPopup();
			}
		}
		else if(EpicTales.s_Instance.townProductionDic[index].HeroID >= 0)
		{
			SubMenuSetting(ProductionPopupSubMenu_E.HeroSelect);
		}
		else
		{
			StartProduce();
		}
	}
	
	void ShowDispatchCancelPopup ()
	{
		if(m_HeroDispatchCancelPopup==null)
		{
			GameObject Prefab = BundleResources.Load("Prefabs/UI/Popup/HeroDispatchCancelPopup") as GameObject;
			GameObject obj = Instantiate(Prefab, Vector3.zero, Quaternion.identity) as GameObject;
			obj.transform.SetParent(this.transform);
			obj.transform.localScale = Vector3.one;
			m_HeroDispatchCancelPopup = obj.GetComponent<HeroDispatchCancelPopup>();
			// Gives the cancel popup a reference back to this popup.
			m_HeroDispatchCancelPopup.m_TownPopup = this;
		}		
		m_HeroDispatchCancelPopup.gameObject.SetActive(true);
	}
	
		
	public void StartProduce ()
	{		
		if(mb_Production) return;
		
		// When disconnected, a notice is shown and the busy flag is left unset.
		if(!NetworkMgr.IsConnected())
		{
			UIManager.s_Instance.ShowPopup(POPUPNAME_E.NoticePopup, false);
			UIManager.s_Instance.m_NoticePopup.Setting(Translation.GetStr(99));
			return;
		}
		mb_Production = true;
		StartCoroutine("SendProduction");
	}
	
	IEnumerator SendProduction ()
	{
		int Vnum = 0;
		// A HeroID of 0 means a hero is being newly assigned, so the ID comes from the scroller
		// entry at mi_SelectHeroIndex; otherwise the slot's current hero is sent again.
		if(EpicTales.s_Instance.townProductionDic[mi_SelectItemIndex].HeroID == 0)
		{
			Vnum = ((ProductionHeroCellInfo)m_HeroSelect.m_ReuseableScroller[mi_SelectHeroIndex]).m_BaseObj.m_iVnum;
		}
		else
		{
			Vnum = EpicTales.s_Instance.townProductionDic[mi_SelectItemIndex].HeroID;
		}

        Response<SvrProductionTown> response = NetConnectionExtension.SendOPREncrypted<SvrProductionTown>(NetworkMgr.GameServer, "sendTownProductionOPR", new object[] { mi_SelectItemIndex, Vnum });
        yield return ResponseExtention.WaitUntilDoneWithLoadingBar(response);

		if(response.IsSucceeded){
			// On success each slot schedules its own local notification, with IDs 2, 3 and 4 and
			// delays of 3600, 14400 and 36000 seconds, which are 1, 4 and 10 hours and match
			// mi_CompleteTime.
			if(mi_SelectItemIndex == 0) LanberexService.SendNotification(2, Translation.GetStr(6123), Translation.GetStr(6123), Translation.GetStr(6125), 3600);//1시간
			else if(mi_SelectItemIndex == 1) LanberexService.SendNotification(3, Translation.GetStr(6123), Translation.GetStr(6123), Translation.GetStr(6126), 14400);//4시간
			if(mi_SelectItemIndex == 2) LanberexService.SendNotification(4, Translation.GetStr(6123), Translation.GetStr(6123), Translation.GetStr(6127), 36000);//10시간
			EpicTales.s_Instance.SetProductionInfo(response.Result);
			SubMenuSetting(ProductionPopupSubMenu_E.ItemChoice);
		}else if(response.ReturnCode == 63){
			UIManager.s_Instance.ShowPopup(POPUPNAME_E.NoticePopup, false);
			UIManager.s_Instance.m_NoticePopup.Setting(Translation.GetStr(109));
		}else if(response.ReturnCode == 64){
			UIManager.s_Instance.ShowPopup(POPUPNAME_E.NoticePopup, false);
			UIManager.s_Instance.m_NoticePopup.Setting(Translation.GetStr(110));
		}else if(response.ReturnCode == 101){
			UIManager.s_Instance.ShowPopup(POPUPNAME_E.NoticePopup, false);
			UIManager.s_Instance.m_NoticePopup.Setting(Translation.GetStr(314));
		}else{
			NetworkMgr.Instance.ProcessError(response);
			DBG.Log(response.ReturnCode);
			// The busy flag is cleared before leaving, so a later production request can start.
			mb_Production = false;
			yield break;
		}
		
		mb_Production = false;
	}
	
	public void HeroCancel ()
	{
		if(!NetworkMgr.IsConnected())
		{
			UIManager.s_Instance.ShowPopup(POPUPNAME_E.NoticePopup, false);
			UIManager.s_Instance.m_NoticePopup.Setting(Translation.GetStr(99));
			return;
		}
		StartCoroutine("SendHeroCancel");
	}
	
	IEnumerator SendHeroCancel ()
	{
        Response<SvrProductionTown> response = NetConnectionExtension.SendOPREncrypted<SvrProductionTown>(NetworkMgr.GameServer, "sendTownDispatchCancelOPR", new object[] { mi_SelectItemIndex });
        yield return ResponseExtention.WaitUntilDoneWithLoadingBar(response);

		if(response.IsSucceeded){
			// A successful cancel clears the notification that slot scheduled, using the same IDs
			// 2 to 4.
			if(mi_SelectItemIndex == 0) LanberexService.SendClearNotification(2);
			else if(mi_SelectItemIndex == 1) LanberexService.SendClearNotification(3);
			if(mi_SelectItemIndex == 2) LanberexService.SendClearNotification(4);
			EpicTales.s_Instance.SetProductionInfo(response.Result);
			// Clears the hero choice so the next production on this slot starts without a selected
			// hero.
			mi_SelectHeroIndex = -1;
			SubMenuSetting(ProductionPopupSubMenu_E.ItemChoice);
		}else if(response.ReturnCode == 62){
			UIManager.s_Instance.ShowPopup(POPUPNAME_E.NoticePopup, false);
			UIManager.s_Instance.m_NoticePopup.Setting(Translation.GetStr(112));
		}else if(response.ReturnCode == 64){
			UIManager.s_Instance.ShowPopup(POPUPNAME_E.NoticePopup, false);
			UIManager.s_Instance.m_NoticePopup.Setting(Translation.GetStr(113));
		}else if(response.ReturnCode == 101){
			UIManager.s_Instance.ShowPopup(POPUPNAME_E.NoticePopup, false);
			UIManager.s_Instance.m_NoticePopup.Setting(Translation.GetStr(314));
		}else{
			NetworkMgr.Instance.ProcessError(response);
			DBG.Log(response.ReturnCode);
			yield break;
		}
	}
	
	public void ClickGetItem (int Slot)
	{
		mi_SelectItemIndex = Slot;
		if(mb_GetItem) return;
		
		if(!NetworkMgr.IsConnected())
		{
			UIManager.s_Instance.ShowPopup(POPUPNAME_E.NoticePopup, false);
			UIManager.s_Instance.m_NoticePopup.Setting(Translation.GetStr(99));
			return;
		}		
		mb_GetItem = true;
		StartCoroutine("SendGetItem");
	}
	
	IEnumerator SendGetItem ()
	{		
		// The hero's battle power is computed on the client and sent along with the reward
		// request.
		int Power = EpicTales.s_Instance.baseObjDic[EpicTales.s_Instance.townProductionDic[mi_SelectItemIndex].HeroID].GetBattlePower();
		
        Response<SvrRewardItem, SvrProductionTown> response = NetConnectionExtension.SendOPREncrypted<SvrRewardItem, SvrProductionTown>(NetworkMgr.GameServer, "sendTownDispatchRewardOPR", new object[] { mi_SelectItemIndex, Power });
        yield return ResponseExtention.WaitUntilDoneWithLoadingBar(response);
		
		if(response.IsSucceeded)
		{
			// Result2 carries the new production state and Result1 the reward item. The item is
			// added to the inventory before the reward popup shows it.
			EpicTales.s_Instance.SetProductionInfo(response.Result2);
			EpicTales.s_Instance.AddRewardItemToInven(response.Result1);			
			EpicTales.s_Instance.m_InfoNotifyData.setNotify();
			
            if (m_ItemGetPopup == null)
            {
                GameObject Prefab = BundleResources.Load("Prefabs/UI/Popup/ItemGetPopup") as GameObject;
                GameObject obj = Instantiate(Prefab, Vector3.zero, Quaternion.identity) as GameObject;
                obj.transform.SetParent(this.transform);
                obj.transform.localScale = Vector3.one;
                m_ItemGetPopup = obj.GetComponent<ItemGetPopup>();
            }
			m_ItemGetPopup.gameObject.SetActive(true);
			
			eItemKind m_Kind = TYPE_COMMON.FindType(response.Result1.Vnum);
			m_ItemGetPopup.SettingPopup(ProductionSubMenuKind_E.Town, m_Kind, response.Result1.Vnum, response.Result1.Cnt);
			
			SubMenuSetting(ProductionPopupSubMenu_E.ItemChoice);
			
			// Collecting from slot 2 also advances achievement 21 by one.
			if(mi_SelectItemIndex == 2)
			{
				EpicTales.s_Instance.AchievementUpdate(21, 1);
			}
		}
		else if(response.ReturnCode == 3)
		{
			UIManager.s_Instance.ShowPopup(POPUPNAME_E.NoticePopup, false);
			UIManager.s_Instance.m_NoticePopup.Setting(Translation.GetStr(114));
		}
		else if(response.ReturnCode == 62)
		{
			UIManager.s_Instance.ShowPopup(POPUPNAME_E.NoticePopup, false);
			UIManager.s_Instance.m_NoticePopup.Setting(Translation.GetStr(115));
		}else if(response.ReturnCode == 101){
			UIManager.s_Instance.ShowPopup(POPUPNAME_E.NoticePopup, false);
			UIManager.s_Instance.m_NoticePopup.Setting(Translation.GetStr(314));
		}
		else
		{
			NetworkMgr.Instance.ProcessError(response);
			DBG.Log(response.ReturnCode);
			// As with production, mb_GetItem is cleared before leaving so later collect clicks work.
			mb_GetItem = false;
			yield break;
		}
		
		mb_GetItem = false;		
	}
}
