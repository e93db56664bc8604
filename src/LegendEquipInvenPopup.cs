/*
 * Popup listing the player's legend equipment items usable by one hero and equipping the one
 * selected. SettingPopup records the hero and mode, then CreateCell filters the inventory, sorts
 * it with SortGradeItemElement and fills the scroller. Clicking a cell calls SelectLegendEquip,
 * which marks one row and remembers its item. ClickEquip then either hands off to
 * LegendEquipChangePopup when slot 3 is occupied, or sends the item to the server: to slot 3 in
 * normal mode, to slot 4 in keep mode. Both send coroutines share mb_SendEquip, so only one
 * request runs at a time.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using Locus.NetMessage;

public class LegendEquipInvenPopup : UIPopup
{

    //  public variables

    public ReuseableScroller        m_ReuseableScroller;
    
    public Image                    mi_KeepEquipImage;
    public Image                    mi_KeepEquipGrade;
    public UIImageFont              mt_KeepEquipReinforce;
    public GameObject               mg_KeepEquipBtn;
    public GameObject               mg_KeepMsg;


    /// <summary>
    /// Row index of the last selection; m_SelectItemElement holds that row's item and is reset to
    /// null by SettingPopup.
    /// </summary>
    int                             mi_SelectIndex  = 0;
    ItemElement                     m_SelectItemElement = null;
    int                             mi_HeroVnum         = 0;

    /// <summary>
    /// Shared by SendHeroLegendEquip and SendHeroLegendEquipKeep; set before either starts and
    /// cleared when it ends.
    /// </summary>
    bool                            mb_SendEquip    = false;

    BaseObj                         m_BaseObj       = null;
    
    /// <summary>
    /// True in keep mode, where the keep message replaces the keep button and ClickEquip targets
    /// slot 4.
    /// </summary>
    bool                            mb_isKeepMenu   = false;
    
    public void HidePopup()
    {
        UIManager.s_Instance.HidePopup(POPUPNAME_E.LegendEquipInvenPopup);
    }

    public void SettingPopup( int HeroVnum, bool isKeepMenu )
    {
        // Hides both objects, then shows exactly one according to the mode.
        mg_KeepEquipBtn.gameObject.SetActive(false);
        mg_KeepMsg.gameObject.SetActive(false);

        mb_isKeepMenu   = isKeepMenu;

        if( mb_isKeepMenu )
        {
            mg_KeepMsg.gameObject.SetActive(true);
        }
        else
        {
            mg_KeepEquipBtn.gameObject.SetActive(true);
        }

        mi_HeroVnum     = HeroVnum;
        m_BaseObj       = EpicTales.s_Instance.baseObjDic[mi_HeroVnum];
        // With the selection cleared, ClickEquip does nothing until a cell is clicked.
        m_SelectItemElement = null;
        
        CreateCell();
    }

    void CreateCell()
    {
        // The list is rebuilt from scratch on every SettingPopup call.
        m_ReuseableScroller.Clear();

        List<ProtoItem>                 lst_Protoitem       = new List<ProtoItem>(EpicTales.s_Instance.itemInven.Values);
        List<ItemElement>               lst_ItemElement     = new List<ItemElement>();

        for( int i = 0; i < lst_Protoitem.Count; i++ )
        {
            // An item is kept only if it is a legend equipment item, its EquipId exists in the
            // equip table, and that equip's EquipUseHero is this hero.
            if( lst_Protoitem[i].itemElement.ItemType != eItemType.LegendEquipItem )
                continue;

            if( !EpicTales.s_Instance.m_protoDataMgr.equipElementDic.ContainsKey( lst_Protoitem[i].itemElement.EquipId ) )
                continue;

            EquipElement    ee  = EpicTales.s_Instance.m_protoDataMgr.equipElementDic[lst_Protoitem[i].itemElement.EquipId];

            if( ee.EquipUseHero != mi_HeroVnum )
                continue;

            lst_ItemElement.Add( lst_Protoitem[i].itemElement );
        }

        if( lst_ItemElement.Count > 0)
            lst_ItemElement.Sort( new SortGradeItemElement() );
        
        for( int i = 0; i < lst_ItemElement.Count; i++ )
        {
            LegendEquipInvenCellInfo    Info    = new LegendEquipInvenCellInfo();
            // Index is the position after sorting, which SelectLegendEquip later uses to find the
            // row.
            Info.mi_Index                       = i;
            Info.m_ItemElement                  = lst_ItemElement[i];
            Info.mb_Select                      = false;
            
            m_ReuseableScroller.Add(Info);
        }

        if( m_ReuseableScroller.Count > 0 )
            m_ReuseableScroller.FocusIndex( 0 );
    }
    
    public void SelectLegendEquip( int Index )
    {
        mi_SelectIndex      = Index;

        // Every row's flag is rewritten so at most one row is marked. An index outside the list
        // clears all marks and leaves the previous m_SelectItemElement in place.
        for( int i = 0; i < m_ReuseableScroller.Count; i++ )
        {
            LegendEquipInvenCellInfo Info       = (LegendEquipInvenCellInfo)m_ReuseableScroller[i];
            if( i == mi_SelectIndex )
            {
                Info.mb_Select                  = true;
                m_SelectItemElement             = Info.m_ItemElement;
            }
            else
            {
                Info.mb_Select                  = false;
            }
        }

        // Redraws the rows so the visible cells pick up the new flags.
        m_ReuseableScroller.RefreshAll();
    }
    
    public void ClickKeepEquip()
    {
        
    }


    
    public void ClickEquip()
    {
        if( !NetworkMgr.IsConnected() )
        {
            UIManager.s_Instance.ShowPopup(POPUPNAME_E.NoticePopup);
            UIManager.s_Instance.m_NoticePopup.Setting( Translation.GetStr(99) );
            return;
        }

        if( m_SelectItemElement == null )
            return;

        // In normal mode, a non-zero Vnum in slot 3 hides this popup and opens the change popup
        // with the selected item; otherwise the item is equipped directly.
        if( !mb_isKeepMenu )
        {
            if( m_BaseObj.equipSlot[3].Vnum != 0 )
            {
                HidePopup();
                UIManager.s_Instance.ShowPopup(POPUPNAME_E.LegendEquipChangePopup);
                UIManager.s_Instance.m_LegendEquipChangePopup.SettingPopup( m_SelectItemElement,  m_BaseObj.equipSlot[3] );
            }
            else
            {
                if( mb_SendEquip )
                    return;

                mb_SendEquip        = true;
                
                StartCoroutine( "SendHeroLegendEquip" );
            }
        }
        else
        {
            if( mb_SendEquip )
                return;

            mb_SendEquip        = true;
            
            StartCoroutine( "SendHeroLegendEquipKeep" );            
        }

    }
    
    IEnumerator SendHeroLegendEquip()
    {
        // The hero id is sent as a short. Result1 is the inventory item to remove and Result2 is
        // the equip id placed in slot 3.
        var res = NetworkMgr.GameServer.SendOPREncrypted<int, int>("sendHeroLegendEquip", (short)mi_HeroVnum, m_SelectItemElement.ItemId );
        yield return res.WaitUntilDoneWithLoadingBar();
        if( res.IsSucceeded )
        {
            EpicTales.s_Instance.DelInvenItem( res.Result1, 1 );            
            EquipElement    ee  = EpicTales.s_Instance.m_protoDataMgr.equipElementDic[res.Result2];

            // Slot 3 is changed in place, and the new equipment starts with zero exp and zero
            // upgrades.
            ProtoEquip      pe  = m_BaseObj.equipSlot[3];
            pe.equipElement     = ee;
            pe.Vnum             = ee.EquipId;
            pe.equipExp         = 0;
            pe.totalUpgrade     = 0;

            UIManager.s_Instance.m_HeroPlaceMenu.SettingMenu( true );
            UIManager.s_Instance.ShowMenu(MENUNAME_E.HeroEquipMenu);
            UIManager.s_Instance.m_HeroEquipMenu.SettingMenu( m_BaseObj, 3 );
            
            HidePopup();
        }
        //  장비 장착 실패.
        else if( res.ReturnCode == 55 )
        {
            UIManager.s_Instance.ShowPopup(POPUPNAME_E.NoticePopup);
            UIManager.s_Instance.m_NoticePopup.Setting( "장비 장착에 실패 하였습니다." );
        }
        else if( res.ReturnCode == 65 )
        {
            UIManager.s_Instance.ShowPopup(POPUPNAME_E.NoticePopup);
            UIManager.s_Instance.m_NoticePopup.Setting( "존재 하지 않는 장비 입니다." );

        }
        else
        {
            NetworkMgr.Instance.ProcessError(res);
            DBG.Log(res.ReturnCode);
        }

        mb_SendEquip          = false;
    }
    
    IEnumerator SendHeroLegendEquipKeep()
    {
        // Same request shape as SendHeroLegendEquip, but the result is written into slot 4.
        var res = NetworkMgr.GameServer.SendOPREncrypted<int, int>("sendHeroLegendEquipKeep", (short)mi_HeroVnum, m_SelectItemElement.ItemId );
        yield return res.WaitUntilDoneWithLoadingBar();
        if( res.IsSucceeded )
        {
            EpicTales.s_Instance.DelInvenItem( res.Result1, 1 );            
            EquipElement    ee  = EpicTales.s_Instance.m_protoDataMgr.equipElementDic[res.Result2];

            ProtoEquip      pe  = m_BaseObj.equipSlot[4];
            pe.equipElement     = ee;
            pe.Vnum             = ee.EquipId;
            pe.equipExp         = 0;
            pe.totalUpgrade     = 0;

            // Each menu is refreshed only if it exists and is active, so this works from either
            // screen. The equip menu is still opened on slot 3.
            if( UIManager.s_Instance.m_HeroPlaceMenu != null && UIManager.s_Instance.m_HeroPlaceMenu.gameObject.activeSelf )
            {
                UIManager.s_Instance.m_HeroPlaceMenu.SettingMenu( true );
                UIManager.s_Instance.ShowMenu(MENUNAME_E.HeroEquipMenu);
                UIManager.s_Instance.m_HeroEquipMenu.SettingMenu( m_BaseObj, 3 );
            }

            if( UIManager.s_Instance.m_LegendEquipKeepMenu != null && UIManager.s_Instance.m_LegendEquipKeepMenu.gameObject.activeSelf )
            {
                UIManager.s_Instance.m_LegendEquipKeepMenu.SettingMenu();
            }
            
            HidePopup();
        }
        //  장비 장착 실패.
        else if( res.ReturnCode == 55 )
        {
            UIManager.s_Instance.ShowPopup(POPUPNAME_E.NoticePopup);
            UIManager.s_Instance.m_NoticePopup.Setting( "장비 장착에 실패 하였습니다." );
        }
        else if( res.ReturnCode == 65 )
        {
            UIManager.s_Instance.ShowPopup(POPUPNAME_E.NoticePopup);
            UIManager.s_Instance.m_NoticePopup.Setting( "존재 하지 않는 장비 입니다." );

        }
        else
        {
            NetworkMgr.Instance.ProcessError(res);
            DBG.Log(res.ReturnCode);
        }

        // Cleared on every outcome so another request can be sent.
        mb_SendEquip          = false;
    }
}
