/*
 * Popup for feeding experience-material items to a hero. One scroller lists heroes and the other
 * lists ExpMaterial items. The chosen hero lives in m_SelectHeroBaseObj and mi_SelectHeroIndex;
 * hero cells read them on every refresh and write back mb_SelectHeroMaxLevel and m_NowExpType.
 * setHeroEatFood stores the pending experience on the chosen cell for preview. SendExpUp sends the
 * server request, applies the returned level, experience and count, and rebuilds the item list and
 * the inventory menu.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using Locus.NetMessage;

public class InventoryUseFoodHeroPopup : UIPopup
{

    //  public variables

    public ReuseableScroller        m_HeroReuseableScroller;
    public ReuseableScroller        m_ItemReuseableScroller;
    public Text                     mt_LordLevel;

    /// <summary>
    /// Set by the chosen hero's cell during refresh; while true, setHeroEatFood shows no use count.
    /// </summary>
    public bool                     mb_SelectHeroMaxLevel = false;

    public eExpType                 m_NowExpType = eExpType.None;

    //  Select
    public BaseObj                  m_SelectHeroBaseObj     = null;
    public ProtoItem                m_SelectProtoItem       = null;
    /// <summary>
    /// -1 means no hero is chosen. Otherwise this is the index into the full hero list, not the
    /// scroller position.
    /// </summary>
    public int                      mi_SelectHeroIndex      = -1;
    /// <summary>
    /// Holds the amount left over, not the amount fed, so the amount fed is the item count minus
    /// this value.
    /// </summary>
    int                             mi_EatCount             = 0;
    
    //  member private variables
    List<BaseObj>                   mlst_BaseObj;

    public void HidePopup()
    {
        m_SelectHeroBaseObj     = null;
        m_SelectProtoItem       = null;
        mi_SelectHeroIndex      = -1;
        UIManager.s_Instance.HidePopup(POPUPNAME_E.UseFoodHeroPopup);
    }

    public void SettingPopup()
    {
        mi_SelectHeroIndex      = -1;
        m_SelectHeroBaseObj     = null;
        
        CreateHero();
        CreateUseItem();
        
        // The lord level is shown through format string 290.
        mt_LordLevel.text = string.Format(Translation.GetStr(290), EpicTales.s_Instance.m_iLordLevel);

        //  Tuto 
        if( EpicTales.IsTutorial( 14 ) )
            EpicTales.s_Instance.StartCoroutine(EpicTales.s_Instance.coEndTutorial( 14 ));
    }
    
    public void CreateHero()
    {
        m_HeroReuseableScroller.Clear();
        EpicTales.s_Instance.setGradeSortBaseObjList();
        // The list is sorted first, then copied. Grade 0 heroes are skipped but keep their index,
        // so [grade 2, grade 0, grade 1] yields cells with mi_Index 0 and 2 at scroller positions
        // 0 and 1.
        mlst_BaseObj = new List<BaseObj>(EpicTales.s_Instance.mlst_BaseObj);
        for( int i = 0; i < mlst_BaseObj.Count; i++ )
        {
            if( mlst_BaseObj[i].m_iGrade <= 0 )
                continue;

            InventoryHeroCellInfo Info      = new InventoryHeroCellInfo();
            Info.m_BaseObj                  = mlst_BaseObj[i];
            Info.mi_Index                   = i;
            Info.mb_Select                  = false;
            Info.m_InventoryUseFoodHeroPopup= this;

            m_HeroReuseableScroller.Add(Info);
        }
    }

    public void CreateUseItem()
    {
        m_ItemReuseableScroller.Clear();
        int i = 0;        
        
        // Only ExpMaterial items are listed, and their indices count up over the listed items
        // alone.
        foreach( KeyValuePair<int, ProtoItem> kp in EpicTales.s_Instance.itemInven )
        {
            if( kp.Value.itemElement.ItemType != eItemType.ExpMaterial )
                continue;

            InvenToryFoodItemCellInfo Info      = new InvenToryFoodItemCellInfo();
            Info.m_ProtoItem                    = kp.Value;
            Info.mi_Index                       = i;
            Info.mb_Select                      = false;
            Info.m_InventoryUseFoodHeroPopup    = this;

            m_ItemReuseableScroller.Add(Info);
            i++;
        }
    }
    
    /// <summary>
    /// Resets the max-level flag and the preview outcome, marks only the cell with this index and
    /// refreshes both scrollers, so every hero cell recomputes its preview state.
    /// </summary>
    public void setSelectHero( int CellIndex, BaseObj bo )
    {
        m_SelectHeroBaseObj     = bo;
        mi_SelectHeroIndex      = CellIndex;
        mb_SelectHeroMaxLevel   = false;
        m_NowExpType            = eExpType.None;
        
        for( int i = 0; i <  m_HeroReuseableScroller.Count; i++ )
        {
            InventoryHeroCellInfo Info  = (InventoryHeroCellInfo)m_HeroReuseableScroller[i];
            
            if( Info.mi_Index == CellIndex )
                Info.mb_Select  = true;
            else
                Info.mb_Select  = false;
        }
        
        m_HeroReuseableScroller.RefreshAll();
        m_ItemReuseableScroller.RefreshAll();
    }
    
    /// <summary>
    /// Maps the stored full-list index to a scroller position, returning -1 when no cell carries
    /// it.
    /// </summary>
    private int getSelectHeroScrollerPos()
    {
        for( int i = 0; i < m_HeroReuseableScroller.Count; i++ )
        {
            if( ((InventoryHeroCellInfo)m_HeroReuseableScroller[i]).mi_Index == mi_SelectHeroIndex )
                return i;
        }
        return -1;
    }

    public bool getSelectHeroNow()
    {
        if( m_SelectHeroBaseObj == null )
            return false;
        
        return true;
    }
    
    public void setHeroEatFood( ProtoItem pi, int EatCount )
    {
        // With no hero chosen, a notice shows string 252 and nothing is stored.
        if( mi_SelectHeroIndex < 0 )
        {
            UIManager.s_Instance.ShowPopup(POPUPNAME_E.NoticePopup);
            UIManager.s_Instance.m_NoticePopup.Setting( Translation.GetStr(252) );
            return;
        }
            
        m_SelectProtoItem   = pi;
        mi_EatCount         = EatCount;
        
        // A leftover equal to the item count means nothing is fed, and the cell keeps its previous
        // preview.
        if( mi_EatCount == m_SelectProtoItem.Count )
            return;

        
        // mi_SelectHeroIndex is the full-list index, so the scroller position of the selected
        // cell is looked up by its stored mi_Index.
        int HeroPos                     = getSelectHeroScrollerPos();
        InventoryHeroCellInfo Info      = (InventoryHeroCellInfo)m_HeroReuseableScroller[HeroPos];
        // For example, Count 10, leftover 7 and Exp 50 give 3 items fed and 150 pending
        // experience, and the cell shows 3 unless the max-level flag is set.
        int AddExp                      = (m_SelectProtoItem.Count - mi_EatCount) * m_SelectProtoItem.itemElement.Exp;
        Info.mi_AddExp                  = AddExp;

        if( !mb_SelectHeroMaxLevel )
            Info.mi_UseItemCount        = m_SelectProtoItem.Count - mi_EatCount;
        else
            Info.mi_UseItemCount        = 0;

        m_HeroReuseableScroller.RefreshIndex( HeroPos );
    }
    
    public void SendExpUp( int UseCount )
    {
        if( mi_SelectHeroIndex < 0 )
        {
            UIManager.s_Instance.ShowPopup(POPUPNAME_E.NoticePopup);
            UIManager.s_Instance.m_NoticePopup.Setting( Translation.GetStr(252) );
            return;
        }

        // UseCount is again the leftover, so the request carries the amount fed. For example,
        // Count 10 and UseCount 7 send 3.
        StartCoroutine( SendHeroExpUp( m_SelectProtoItem.Count - UseCount ) );
    }

    IEnumerator SendHeroExpUp( int UseCount )
    {
        // Sends the item Vnum, the amount fed and the hero Vnum, then waits behind the loading
        // bar. Result1 to Result3 are applied as the new level, the new experience and the
        // remaining item count.
        var res = NetworkMgr.GameServer.SendOPREncrypted<short, int, int>( "SendHeroExpUp", m_SelectProtoItem.Vnum, UseCount, m_SelectHeroBaseObj.m_iVnum );
        yield return res.WaitUntilDoneWithLoadingBar();
        if( res.IsSucceeded )
        {
            bool isLevelUp              = false;
            // A level-up is recorded whenever the returned level differs from the hero's stored
            // level.
            if( m_SelectHeroBaseObj.m_iHeroLevel != res.Result1 )
                isLevelUp               = true;

            m_SelectHeroBaseObj.m_iHeroLevel    = res.Result1;
            m_SelectHeroBaseObj.m_iHeroExp      = res.Result2;
            m_SelectProtoItem.Count             = res.Result3;

            // When the count runs out, the item's inventory entry is removed, so CreateUseItem
            // below drops its row.
            if( m_SelectProtoItem.Count <= 0 )
                EpicTales.s_Instance.itemInven.Remove( m_SelectProtoItem.Vnum );
            else
                EpicTales.s_Instance.itemInven[m_SelectProtoItem.Vnum].Count   = m_SelectProtoItem.Count;
            
            int HeroPos                         = getSelectHeroScrollerPos();
            InventoryHeroCellInfo CellInfo      = (InventoryHeroCellInfo)m_HeroReuseableScroller[HeroPos];
            // Clears the preview on the chosen cell and passes the level-up flag on before
            // refreshing it.
            CellInfo.mi_AddExp                  = 0;
            CellInfo.mi_UseItemCount            = 0;
            CellInfo.mb_LevelUp                 = isLevelUp;
            
            m_HeroReuseableScroller.RefreshIndex( HeroPos );
            
            // The outcome stored by the cell's last preview decides whether the max-level notice
            // (string 250) appears.
            if( m_NowExpType == eExpType.MaxLevel )
            {
                UIManager.s_Instance.ShowPopup(POPUPNAME_E.NoticePopup);
                UIManager.s_Instance.m_NoticePopup.Setting( Translation.GetStr(250) );
                mb_SelectHeroMaxLevel   = true;
            }
            //  Upgrade 알림
            EpicTales.s_Instance.m_InfoNotifyData.setNotify( m_SelectHeroBaseObj.m_iVnum );

            //  Create - 사용 아이템 존재 안하는 형태가 있음.
            CreateUseItem();

            //  인벤토리가 열려 있다면 알림을 없앰.
            UIManager.s_Instance.m_InventoryMenu.SettingMenu( false );
        }
        else if( res.ReturnCode == 44 )
        {
            // Return code 44 shows string 34 and code 19 shows string 251; any other failure goes
            // to the network error handler and is logged.
            UIManager.s_Instance.ShowPopup(POPUPNAME_E.NoticePopup);
            UIManager.s_Instance.m_NoticePopup.Setting( Translation.GetStr(34) );
        }
        else if( res.ReturnCode == 19 )
        {
            UIManager.s_Instance.ShowPopup(POPUPNAME_E.NoticePopup);
            UIManager.s_Instance.m_NoticePopup.Setting( Translation.GetStr(251) );
        }
        else
        {
            NetworkMgr.Instance.ProcessError(res);
            DBG.Log(res.ReturnCode);
        }
    }
}
