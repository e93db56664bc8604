/*
 * Popup that replaces a hero's legend equipment in equip slot 3 with an item chosen from the
 * inventory. SettingPopup receives the chosen item and the equipped ProtoEquip, takes the hero
 * from the equipped item, and fills two LegendEquipInfo panels. ClickChange starts coSendChange,
 * which sends the hero and item id to the game server. On success, coSendChange updates the
 * inventory and slot 3, then reopens the hero's equip menu on that slot.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using Locus.NetMessage;

public class LegendEquipChangePopup : UIPopup
{
    public LegendEquipInfo  m_NowEquipInfo;
    public LegendEquipInfo  m_ChangeEquipInfo;
    public Image            mi_RewardIcon;
    public Text             mt_RewardCount;

    bool                    mb_EquipChange          = false;
    int                     mi_HeroVnum             = 0;
    ItemElement             m_TargetItem            = null;
    EquipElement            m_TargetEquip           = null;
    
    public void HidePopup()
    {
        UIManager.s_Instance.HidePopup(POPUPNAME_E.LegendEquipChangePopup);
    }

    public void SettingPopup( ItemElement NowItem, ProtoEquip ChangeEquip )
    {
        // The hero id comes from the currently equipped item's EquipUseHero, not from the selected
        // inventory item.
        mi_HeroVnum         = ChangeEquip.equipElement.EquipUseHero;
        m_TargetItem        = NowItem;
        m_TargetEquip       = EpicTales.s_Instance.m_protoDataMgr.equipElementDic[m_TargetItem.EquipId];
        
        // m_NowEquipInfo receives the selected item's static data, with no upgrade level;
        // m_ChangeEquipInfo receives the equipped ProtoEquip, including its upgrade level.
        m_NowEquipInfo.SettingInfo( m_TargetEquip );
        m_ChangeEquipInfo.SettingInfo( ChangeEquip );

        mi_RewardIcon.gameObject.SetActive( false );
    }
    
    public void ClickChange()
    {
        // Ignores clicks while a change request is running.
        if( mb_EquipChange )
            return;
        
        mb_EquipChange          = true;
        StartCoroutine( "coSendChange" );
    }

    IEnumerator coSendChange()
    {
        // The hero id is sent as a short. Result1 is the inventory item to remove, Result2 is the
        // equip id now in slot 3, and Result3 is an item added to the inventory.
        var res = NetworkMgr.GameServer.SendOPREncrypted<int, int, SvrRewardItem>("sendHeroLegendEquipChange", (short)mi_HeroVnum, m_TargetItem.ItemId );
        yield return res.WaitUntilDoneWithLoadingBar();
        if( res.IsSucceeded )
        {
            EpicTales.s_Instance.DelInvenItem( res.Result1, 1 );
            EpicTales.s_Instance.AddRewardItemToInven( res.Result3 );

            BaseObj     bo      = EpicTales.s_Instance.baseObjDic[mi_HeroVnum];
            EquipElement    ee  = EpicTales.s_Instance.m_protoDataMgr.equipElementDic[res.Result2];
            // Slot 3 is changed in place, and the new equipment starts with zero exp and zero
            // upgrades.
            ProtoEquip      pe  = bo.equipSlot[3];
            pe.equipElement     = ee;
            pe.Vnum             = ee.EquipId;
            pe.equipExp         = 0;
            pe.totalUpgrade     = 0;

            // Refreshes the hero place menu, then shows the equip menu focused on slot 3 of the
            // same hero.
            UIManager.s_Instance.m_HeroPlaceMenu.SettingMenu( true );
            UIManager.s_Instance.ShowMenu(MENUNAME_E.HeroEquipMenu);
            UIManager.s_Instance.m_HeroEquipMenu.SettingMenu( bo, 3 );
            
            HidePopup();

            mb_EquipChange  = true;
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
        
        // Cleared at the end of every outcome so another change can be requested.
        mb_EquipChange          = false;
    }
}
