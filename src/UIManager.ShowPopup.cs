/*
 * Shows one popup, chosen by a POPUPNAME_E value. Each popup is created from a prefab the first
 * time it is asked for, and the cached component is reused after that. Before the switch runs,
 * most kinds are added to mlst_BeforePopupInfo along with the menu that was showing, and they turn
 * on mg_PopupBackGround and become m_isShowPopup. Nine overlay kinds skip both of those steps.
 * Most kinds are parented under mt_PopupGrid. A few are first looked up by name under a named
 * child of the EpicTales instance, and a few are given no parent at all. A newly created instance
 * gets Init once, and every matched kind then gets Show. Any kind except NONE finishes by pointing
 * currentShowingCanvas at the grid.
 */
using UnityEngine;
using UnityEngine.UI;
using Locus.NetMessage;
using SimpleJson;

public partial class UIManager : MonoBehaviour {


    /// <summary>
    /// Shows the popup of kind PopupKind. With BeforeMode left false, the kind is also recorded in
    /// the history list. Passing true skips only that recording: the background step, the switch
    /// and the final canvas assignment still run. Nothing is returned. All effects land on
    /// UIManager fields and on the scene hierarchy.
    /// </summary>
    public void  ShowPopup ( POPUPNAME_E PopupKind ,bool BeforeMode= false )
    {
        // NONE returns before any state changes. It adds no history entry, leaves the background
        // as it is, and keeps the old value of currentShowingCanvas.
        if( PopupKind== POPUPNAME_E.NONE)
            return;

        // The kinds excluded here are the same nine excluded from the background step below. Keep
        // the two lists in step: a kind listed in one but not the other would be recorded in
        // history without dimming the screen, or the reverse.
        if( BeforeMode==false && 
            PopupKind!= POPUPNAME_E.NoticePopup && 
            PopupKind!= POPUPNAME_E.NoticePopup_ios && 
            PopupKind!= POPUPNAME_E.TermsNotSatisfyPopup && 
            PopupKind!= POPUPNAME_E.LordLevelUpPopup && 
            PopupKind!= POPUPNAME_E.HeroViewPopup &&
            PopupKind!= POPUPNAME_E.HeroPlaceEquipGradeUpPopup &&
            PopupKind!= POPUPNAME_E.HeroUpgradePopup&&
            PopupKind!= POPUPNAME_E.LegendEquipItemGetPopup&&
            PopupKind!= POPUPNAME_E.TutorialRewardPopup)

        {
            // Each call builds a new entry. It pairs the kind now being shown with the menu value
            // read just below.
            PopupInfo info = new PopupInfo();
            
            info.m_PopupName = PopupKind;
            
            // m_isShowMenu is read before anything is shown. The entry therefore keeps the menu
            // that was current when this popup was requested.
            info.m_TargetMenu = m_isShowMenu;
            
            // At this point m_isShowPopup still holds the previous popup, because the background
            // block below has not yet overwritten it. Both branches append the same entry. Showing
            // OptionPopup twice in a row with BeforeMode false therefore leaves two OptionPopup
            // entries in the list.
            if( PopupKind != m_isShowPopup )
            {
                mlst_BeforePopupInfo.Add( info );
            }
            else
            {
                mlst_BeforePopupInfo.Add( info );
            }
        }
        
        // This block has to stay after the history block, because it overwrites m_isShowPopup,
        // which the history block compares against. Swapping the two would make that comparison
        // always see the kind being shown now.
        if( PopupKind != POPUPNAME_E.NoticePopup && 
            PopupKind != POPUPNAME_E.NoticePopup_ios && 
            PopupKind != POPUPNAME_E.TermsNotSatisfyPopup &&
            PopupKind != POPUPNAME_E.LordLevelUpPopup && 
            PopupKind != POPUPNAME_E.HeroViewPopup &&
            PopupKind != POPUPNAME_E.HeroPlaceEquipGradeUpPopup &&
            PopupKind != POPUPNAME_E.HeroUpgradePopup &&
            PopupKind != POPUPNAME_E.LegendEquipItemGetPopup&&
            PopupKind != POPUPNAME_E.TutorialRewardPopup)
        {
            // This method only turns the shared background on. Nothing here turns it off, so
            // showing one grid popup over another leaves it active.
            mg_PopupBackGround.SetActive(true);

            // Only kinds that dim the background become the current popup. Showing an overlay kind
            // such as LordLevelUpPopup leaves m_isShowPopup at whatever popup sat beneath it.
            m_isShowPopup = PopupKind;
        }
        
        // Most cases share one pattern. If the cached component field is null, load the prefab
        // named ms_PopupRoot plus the enum name, instantiate it at mv3_UICreatePos with identity
        // rotation, parent it, fetch its component and call Init. Then call Show. The null test
        // uses Unity's overloaded equality, so a field whose object has been destroyed reads as
        // null and the popup is rebuilt. A kind with no case still goes through the history and
        // background steps, but nothing is shown.
        switch( PopupKind )
        {
        // When its field is null, NoticePopup first searches the scene for an existing copy. A
        // copy already under Canvas is adopted instead of a second one being created.
        case POPUPNAME_E.NoticePopup:
            
            // The scene search and any creation happen only while m_NoticePopup is null. Once it
            // is set, later calls go straight to Show.
            if( m_NoticePopup==null )
            {
                // The chain assumes the EpicTales instance has a child named Canvas. Only the
                // result of the second lookup is checked for null before use.
                Transform t_NoticePopupInScene = EpicTales.s_Instance.transform.FindChild("Canvas").FindChild("NoticePopup");

                // A null result means no copy named NoticePopup sits under Canvas, so one is made
                // from the prefab.
                if(t_NoticePopupInScene==null)
                {
                    // The asset key is ms_PopupRoot followed by "NoticePopup", because ToString on
                    // an enum value returns its member name. The same rule names the asset for
                    // every kind loaded this way.
                    GameObject am_NoticePopup = BundleResources.Load( ms_PopupRoot+ PopupKind.ToString() ) as GameObject;
                    // Instantiate is given no parent here, so the copy starts at the scene root
                    // until SetParent runs two statements later.
                    GameObject g_NoticePopup = ( Instantiate(am_NoticePopup,mv3_UICreatePos,Quaternion.identity) as GameObject );
                    // Instantiate names a copy after its prefab with a (Clone) suffix. Renaming it
                    // to exactly NoticePopup lets the lookup above find it on a later call if
                    // m_NoticePopup is ever null again.
                    g_NoticePopup.name = "NoticePopup";
                    // Canvas is looked up a second time here rather than reused from the search
                    // above. SetParent with one argument keeps the world position, rotation and
                    // scale the copy was spawned with.
                    g_NoticePopup.transform.SetParent( EpicTales.s_Instance.transform.FindChild("Canvas") );
                    // GetComponent returns null if the prefab root lacks a NoticePopup component,
                    // and the Init call on the next line would then fail.
                    m_NoticePopup = g_NoticePopup.GetComponent<NoticePopup>();
                    // Init runs only on a copy created in this branch, and only once, because the
                    // field is non-null on every later call.
                    m_NoticePopup.Init();
                }
                else
                {
                    // A copy found in the scene is adopted without calling Init here.
                    m_NoticePopup = t_NoticePopupInScene.GetComponent<NoticePopup>();
                }
            }
            
            // Show runs on every request, whether the popup was just built, just adopted or cached
            // from an earlier call.
            m_NoticePopup.Show();
            
            break;

        case POPUPNAME_E.NoticePopup_ios:
            // Built like NoticePopup, under the persistent Canvas, from its own prefab.
            if( m_NoticePopup_ios==null )
            {
                // Unlike the NoticePopup case, this one does not search the scene, and the copy
                // keeps its (Clone) name. A null field therefore always produces a new instance.
                GameObject am_NoticePopup_ios = BundleResources.Load( ms_PopupRoot+ PopupKind.ToString() ) as GameObject;
                GameObject g_NoticePopup_ios = ( Instantiate(am_NoticePopup_ios,mv3_UICreatePos,Quaternion.identity) as GameObject );
                g_NoticePopup_ios.transform.SetParent( EpicTales.s_Instance.transform.FindChild("Canvas") );
                // The component fetched is NoticePopup, the same type as in the previous case. The
                // two kinds differ only in their prefab asset and in the field that caches them.
                m_NoticePopup_ios = g_NoticePopup_ios.GetComponent<NoticePopup>();
                m_NoticePopup_ios.Init();
            }

            // m_NoticePopup_ios and m_NoticePopup are separate caches, so a copy of each can exist
            // at once.
            m_NoticePopup_ios.Show();

            break;
            
            
        // This is the first of the plain grid cases. Its instance is parented under mt_PopupGrid,
        // the same object that currentShowingCanvas is set to at the end.
        case POPUPNAME_E.UserInfoPopup:
            
            if( m_UserInfoPopup == null )
            {
                // The key becomes ms_PopupRoot plus "UserInfoPopup". The as cast yields null
                // rather than throwing if the loaded asset is not a GameObject.
                GameObject am_UserInfoPopup = BundleResources.Load( ms_PopupRoot+ PopupKind.ToString() ) as GameObject;
                GameObject g_UserInfoPopup  = ( Instantiate(am_UserInfoPopup,mv3_UICreatePos,Quaternion.identity) as GameObject );
                // Parenting under the grid happens before Init, so Init already runs with the
                // instance inside the grid's hierarchy.
                g_UserInfoPopup.transform.SetParent( mt_PopupGrid );
                // The prefab root must carry a UserInfoPopup component. If it does not, the field
                // stays null and Init fails. The next call would then try to create the popup
                // again.
                m_UserInfoPopup = g_UserInfoPopup.GetComponent<UserInfoPopup>();
                m_UserInfoPopup.Init();
            }
            
            // On a second request the field is already set, so this call to Show is the only work
            // done.
            m_UserInfoPopup.Show();
            
            break;
            
            
        // This kind goes through the history and background steps, since it is not one of the nine
        // excluded kinds.
        case POPUPNAME_E.EquipUpgradePopup:
            
            if( m_EquipUpgradePopup == null )
            {
                GameObject am_EquipUpgradePopup = BundleResources.Load( ms_PopupRoot+ PopupKind.ToString() ) as GameObject;
                // This case uses a direct cast rather than as. A result that is not a GameObject
                // throws InvalidCastException here instead of becoming null.
                GameObject g_EquipUpgradePopup  = (GameObject) Instantiate(am_EquipUpgradePopup,mv3_UICreatePos,Quaternion.identity) ;
                g_EquipUpgradePopup.transform.SetParent( mt_PopupGrid );
                m_EquipUpgradePopup = g_EquipUpgradePopup.GetComponent<EquipUpgradePopup>();
                m_EquipUpgradePopup.Init();
            }
            
            // Show comes after Init only on the first call. Later calls reach Show with the state
            // left by the earlier display.
            m_EquipUpgradePopup.Show();
            
            
            break;
            
        // Cached in m_DayRewardPopup. The asset key traced from the enum is ms_PopupRoot plus
        // "DayRewardPopup".
        case POPUPNAME_E.DayRewardPopup:
            
            
            if( m_DayRewardPopup==null )
            {
                GameObject am_DayRewardPopup = BundleResources.Load( ms_PopupRoot+ PopupKind.ToString() ) as GameObject;
                GameObject g_DayRewardPopup = ( Instantiate(am_DayRewardPopup,mv3_UICreatePos,Quaternion.identity) as GameObject );
                // Like the other grid kinds, the copy is not given an explicit layout reset after
                // parenting, so it keeps the world transform it was spawned with.
                g_DayRewardPopup.transform.SetParent( mt_PopupGrid );
                m_DayRewardPopup = g_DayRewardPopup.GetComponent<DayRewardPopup>();
                m_DayRewardPopup.Init();
            }
            // Show runs whether or not the popup was just built.
            m_DayRewardPopup.Show();
            
            
            break;
            
            
        // Trace: on the first OptionPopup request the field is null, so the prefab is loaded,
        // instantiated, parented and given Init, then Show runs. On the second request the field
        // is set and only Show runs.
        case POPUPNAME_E.OptionPopup:
            
            if( m_OptionPopup == null )
            {
                GameObject am_OptionPopup = BundleResources.Load( ms_PopupRoot+ PopupKind.ToString() ) as GameObject;
                GameObject g_OptionPopup = ( Instantiate(am_OptionPopup,mv3_UICreatePos,Quaternion.identity) as GameObject );
                g_OptionPopup.transform.SetParent( mt_PopupGrid );
                m_OptionPopup = g_OptionPopup.GetComponent<OptionPopup>();
                m_OptionPopup.Init();
            }
            
            // By this point m_isShowPopup already equals OptionPopup, because the background step
            // ran before the switch.
            m_OptionPopup.Show();
            
            break;
            
            
            
        // Cached in m_HeroSummonPopup and parented under the grid. It also dims the background,
        // since it is absent from both exclusion lists.
        case POPUPNAME_E.HeroSummonPopup:
            
            if( m_HeroSummonPopup==null )
            {
                // The asset key is ms_PopupRoot plus "HeroSummonPopup".
                GameObject am_HeroSummonPopup = BundleResources.Load( ms_PopupRoot+ PopupKind.ToString() ) as GameObject;
                GameObject g_HeroSummonPopup  = ( Instantiate(am_HeroSummonPopup,mv3_UICreatePos,Quaternion.identity) as GameObject );
                g_HeroSummonPopup.transform.SetParent( mt_PopupGrid );
                m_HeroSummonPopup = g_HeroSummonPopup.GetComponent<HeroSummonPopup>();
                m_HeroSummonPopup.Init();
            }
            
            // Repeat requests reuse the single cached instance, so at most one HeroSummonPopup
            // exists through this path.
            m_HeroSummonPopup.Show();
            
            break;
        // A plain grid case cached in m_HeroBoardPopup. Its asset key comes from the enum name
        // "HeroBoardPopup".
        case POPUPNAME_E.HeroBoardPopup:
            if(m_HeroBoardPopup==null)
            {
                GameObject am_HeroBoardPopup = BundleResources.Load( ms_PopupRoot+ PopupKind.ToString() ) as GameObject;
                GameObject g_HeroBoardPopup = ( Instantiate(am_HeroBoardPopup,mv3_UICreatePos,Quaternion.identity) as GameObject );
                g_HeroBoardPopup.transform.SetParent( mt_PopupGrid );
                m_HeroBoardPopup = g_HeroBoardPopup.GetComponent<HeroBoardPopup>();
                m_HeroBoardPopup.Init();
            }
            // Show is reached on both the first request and later cached requests.
            m_HeroBoardPopup.Show();
            
            break;
        // The component type here, InventoryUseFoodHeroPopup, differs from the enum name. Only the
        // asset key follows the enum: ms_PopupRoot plus "UseFoodHeroPopup".
        case POPUPNAME_E.UseFoodHeroPopup:
            if(m_UseFoodHeroPopup==null)
            {
                GameObject am_UseFoodHeroPopup = BundleResources.Load( ms_PopupRoot+ PopupKind.ToString() ) as GameObject;
                GameObject g_UseFoodHeroPopup = ( Instantiate(am_UseFoodHeroPopup,mv3_UICreatePos,Quaternion.identity) as GameObject );
                g_UseFoodHeroPopup.transform.SetParent( mt_PopupGrid );
                // SetParent kept the spawn-time world transform. The RectTransform is reset so the
                // popup sits on its anchor inside the grid.
                RectTransform t_RT = g_UseFoodHeroPopup.GetComponent<RectTransform>();
                // A zero anchoredPosition places the pivot exactly at the anchor reference point
                // set in the prefab.
                t_RT.anchoredPosition = Vector2.zero;
                // A unit local scale shows the popup at prefab size, whatever scale the grid
                // carries. Under a grid scaled by 0.5, for example, the kept world scale would
                // otherwise leave a local scale of 2.
                t_RT.transform.localScale = new Vector3( 1.0f, 1.0f, 1.0f );
                // The field's type is InventoryUseFoodHeroPopup, so the prefab root must carry
                // that component.
                m_UseFoodHeroPopup = g_UseFoodHeroPopup.GetComponent<InventoryUseFoodHeroPopup>();
                m_UseFoodHeroPopup.Init();
            }
            m_UseFoodHeroPopup.Show();
            break;
            
        // Cached in the field m_RankingListPoup, spelled as it stands. Like the previous case, its
        // layout is reset after parenting.
        case POPUPNAME_E.RankingListPopup:
            if(m_RankingListPoup==null)
            {
                GameObject am_RankingListPopup = BundleResources.Load( ms_PopupRoot+ PopupKind.ToString() ) as GameObject;
                GameObject g_RankingListPopup = ( Instantiate(am_RankingListPopup,mv3_UICreatePos,Quaternion.identity) as GameObject );
                
                g_RankingListPopup.transform.SetParent( mt_PopupGrid );
                
                // The reset happens only on creation. A cached instance keeps any position change
                // made after it was first shown.
                RectTransform t_RT = g_RankingListPopup.GetComponent<RectTransform>();
                t_RT.anchoredPosition = Vector2.zero;
                t_RT.transform.localScale = new Vector3( 1.0f, 1.0f, 1.0f );
                
                m_RankingListPoup = g_RankingListPopup.GetComponent<RankingListPopup>();
                m_RankingListPoup.Init();
            }
            // Show runs through the same oddly spelled field on every call.
            m_RankingListPoup.Show();
            break;
            
        // This kind is not loaded through BundleResources. Its prefab comes from the
        // nineUnitSelectPopup field on the EpicTales instance.
        case POPUPNAME_E.NineUnitSelectPopup:
            if(m_NineUnitSelectPopup==null)
            {
                // That field must reference a prefab before the first request. The instantiated
                // copy is then laid out the same way as the ranking list.
                GameObject am_NineUnitSelectPopup = EpicTales.s_Instance.nineUnitSelectPopup;
                GameObject g_NineUnitSelectPopup = ( Instantiate(am_NineUnitSelectPopup,mv3_UICreatePos,Quaternion.identity) as GameObject );
                
                g_NineUnitSelectPopup.transform.SetParent( mt_PopupGrid );

                RectTransform t_RT = g_NineUnitSelectPopup.GetComponent<RectTransform>();
                t_RT.anchoredPosition = Vector2.zero;
                t_RT.transform.localScale = new Vector3( 1.0f, 1.0f, 1.0f );

                m_NineUnitSelectPopup = g_NineUnitSelectPopup.GetComponent<NineUnitSelectPopup>();
                m_NineUnitSelectPopup.Init();
            }
            // Later requests skip the EpicTales field entirely and use the cached component.
            m_NineUnitSelectPopup.Show();
            break;
            
        // This grid case gets the anchor and scale reset on creation, like the ranking and
        // nine-unit kinds.
        case POPUPNAME_E.HeroEquipReinforcePopup:
            if(m_HeroEquipReinforcePopup==null)
            {
                GameObject am_HeroEquipReinforcePopup = BundleResources.Load( ms_PopupRoot+ PopupKind.ToString() ) as GameObject;
                GameObject g_HeroEquipReinforcePopup = ( Instantiate(am_HeroEquipReinforcePopup,mv3_UICreatePos,Quaternion.identity) as GameObject );
                
                g_HeroEquipReinforcePopup.transform.SetParent( mt_PopupGrid );
                
                RectTransform t_RT = g_HeroEquipReinforcePopup.GetComponent<RectTransform>();
                t_RT.anchoredPosition = Vector2.zero;
                t_RT.transform.localScale = new Vector3( 1.0f, 1.0f, 1.0f );
                
                m_HeroEquipReinforcePopup = g_HeroEquipReinforcePopup.GetComponent<HeroEquipReinforcePopup>();
                m_HeroEquipReinforcePopup.Init();
            }
            // Show runs on every call.
            m_HeroEquipReinforcePopup.Show();
            break;
            
        // HeroUpgradePopup is one of the nine excluded kinds, so it adds no history entry and
        // leaves the background and m_isShowPopup untouched.
        case POPUPNAME_E.HeroUpgradePopup:
            if(m_HeroUpgradePopup==null)
            {
                GameObject am_HeroUpgradePopup = BundleResources.Load( ms_PopupRoot+ PopupKind.ToString() ) as GameObject;
                // No SetParent follows. Instantiate without a parent places the copy at the scene
                // root, and it stays there.
                GameObject g_HeroUpgradePopup = ( Instantiate(am_HeroUpgradePopup,mv3_UICreatePos,Quaternion.identity) as GameObject );
                m_HeroUpgradePopup = g_HeroUpgradePopup.GetComponent<HeroUpgradePopup>();
                m_HeroUpgradePopup.Init();
            }
            // currentShowingCanvas is still set to the grid at the end, even though this popup is
            // not inside it.
            m_HeroUpgradePopup.Show();
            break;
            
            
        // Unlike HeroUpgradePopup, this kind goes into the grid, gets its RectTransform reset, and
        // takes part in history and background.
        case POPUPNAME_E.HeroGradeUpPopup:
            if(m_HeroGradeUpPopup==null)
            {
                GameObject am_HeroGradeUpPopup = BundleResources.Load( ms_PopupRoot+ PopupKind.ToString() ) as GameObject;
                GameObject g_HeroGradeUpPopup = ( Instantiate(am_HeroGradeUpPopup,mv3_UICreatePos,Quaternion.identity) as GameObject );
                
                g_HeroGradeUpPopup.transform.SetParent( mt_PopupGrid );
                
                // The reset is the same as the one in the ranking case, applied once at creation.
                RectTransform t_RT = g_HeroGradeUpPopup.GetComponent<RectTransform>();
                t_RT.anchoredPosition = Vector2.zero;
                t_RT.transform.localScale = new Vector3( 1.0f, 1.0f, 1.0f );
                
                m_HeroGradeUpPopup = g_HeroGradeUpPopup.GetComponent<HeroGradeUpPopup>();
                m_HeroGradeUpPopup.Init();
            }
            // Show runs on every call.
            m_HeroGradeUpPopup.Show();
            break;
            
                        
        // LordLevelUpPopup is an excluded kind. Its instance lives under ForwardCanvas rather than
        // the grid, found by name first, as in the NoticePopup case.
        case POPUPNAME_E.LordLevelUpPopup:
            
            if( m_LordLevelUpPopup==null )
            {
                // The chain assumes a ForwardCanvas child exists. Only the result of looking up
                // LordLevelUpPopup under it is checked.
                Transform t_LordLevelUpPopupInScene = EpicTales.s_Instance.transform.FindChild("ForwardCanvas").FindChild("LordLevelUpPopup");
                
                if(t_LordLevelUpPopupInScene==null)
                {
                    GameObject am_LordLevelUpPopup = BundleResources.Load( ms_PopupRoot+ PopupKind.ToString() ) as GameObject;
                    GameObject g_LordLevelUpPopup = ( Instantiate(am_LordLevelUpPopup,mv3_UICreatePos,Quaternion.identity) as GameObject );
                    // The rename drops the (Clone) suffix, so the by-name search above matches
                    // this copy on a later call.
                    g_LordLevelUpPopup.name = "LordLevelUpPopup";
                    // ForwardCanvas is looked up again to become the parent. The transform is not
                    // reset afterwards.
                    g_LordLevelUpPopup.transform.SetParent( EpicTales.s_Instance.transform.FindChild("ForwardCanvas") );
                    m_LordLevelUpPopup = g_LordLevelUpPopup.GetComponent<LordLevelUpPopup>();
                    m_LordLevelUpPopup.Init();
                }
                else
                {
                    // The adopted scene copy does not get Init here.
                    m_LordLevelUpPopup = t_LordLevelUpPopupInScene.GetComponent<LordLevelUpPopup>();
                }
                
                
            }
            
            // Show runs even though currentShowingCanvas will point at the grid, not at
            // ForwardCanvas.
            m_LordLevelUpPopup.Show();
            
            break;
        // A plain grid case. The key is ms_PopupRoot plus "ShopBuyResultPopup", and the component
        // is cached in m_ShopBuyResultPopup.
        case POPUPNAME_E.ShopBuyResultPopup:
            
            if( m_ShopBuyResultPopup==null )
            {
                GameObject am_ShopBuyResultPopup = BundleResources.Load( ms_PopupRoot+ PopupKind.ToString() ) as GameObject;
                GameObject g_ShopBuyResultPopup = ( Instantiate(am_ShopBuyResultPopup,mv3_UICreatePos,Quaternion.identity) as GameObject );
                g_ShopBuyResultPopup.transform.SetParent( mt_PopupGrid );
                m_ShopBuyResultPopup = g_ShopBuyResultPopup.GetComponent<ShopBuyResultPopup>();
                m_ShopBuyResultPopup.Init();
            }
            
            // Later requests skip the load and go straight to Show.
            m_ShopBuyResultPopup.Show();
            break;
            
            
        // This is an excluded kind handled like NoticePopup: the search, the rename and the parent
        // all use Canvas.
        case POPUPNAME_E.TermsNotSatisfyPopup:
            
            if( m_TermsNotSatisfyPopup==null )
            {
                // The chain assumes Canvas exists. Only a missing TermsNotSatisfyPopup child leads
                // to creation.
                Transform t_TermsNotSatisfyPopupInScene = EpicTales.s_Instance.transform.FindChild("Canvas").FindChild("TermsNotSatisfyPopup");
                
                if(t_TermsNotSatisfyPopupInScene==null)
                {
                    GameObject am_TermsNotSatisfyPopup = BundleResources.Load( ms_PopupRoot+ PopupKind.ToString() ) as GameObject;
                    GameObject g_TermsNotSatisfyPopup = ( Instantiate(am_TermsNotSatisfyPopup,mv3_UICreatePos,Quaternion.identity) as GameObject );
                    // The name is fixed so the lookup above can find this copy again.
                    g_TermsNotSatisfyPopup.name = "TermsNotSatisfyPopup";
                    g_TermsNotSatisfyPopup.transform.SetParent( EpicTales.s_Instance.transform.FindChild("Canvas") );
                    m_TermsNotSatisfyPopup = g_TermsNotSatisfyPopup.GetComponent<TermsNotSatisfyPopup>();
                    m_TermsNotSatisfyPopup.Init();
                }
                else
                {
                    // The scene copy is adopted without Init.
                    m_TermsNotSatisfyPopup = t_TermsNotSatisfyPopupInScene.GetComponent<TermsNotSatisfyPopup>();
                }
            }
            
            // Show runs whether the popup was adopted, created or cached.
            m_TermsNotSatisfyPopup.Show();
            
            break;
            
        // A grid case for AutoBattleRewardPopup. It records history unless BeforeMode is true, and
        // it dims the background.
        case POPUPNAME_E.AutoBattleRewardPopup:
            if(m_AutoBattleRewardPopup==null)
            {
                GameObject am_AutoBattleRewardPopup = BundleResources.Load( ms_PopupRoot+ PopupKind.ToString() ) as GameObject;
                GameObject g_AutoBattleRewardPopup = ( Instantiate(am_AutoBattleRewardPopup,mv3_UICreatePos,Quaternion.identity) as GameObject );
                g_AutoBattleRewardPopup.transform.SetParent( mt_PopupGrid );
                m_AutoBattleRewardPopup = g_AutoBattleRewardPopup.GetComponent<AutoBattleRewardPopup>();
                m_AutoBattleRewardPopup.Init();
            }
            // Show runs on every call.
            m_AutoBattleRewardPopup.Show();
            break;
            
        // A grid case. The key traced from the enum is ms_PopupRoot plus "MailDetailPopup".
        case POPUPNAME_E.MailDetailPopup:
            if(m_MailDetailPopup==null)
            {
                GameObject am_MailDetailPopup = BundleResources.Load( ms_PopupRoot+ PopupKind.ToString() ) as GameObject;
                GameObject g_MailDetailPopup = ( Instantiate(am_MailDetailPopup,mv3_UICreatePos,Quaternion.identity) as GameObject );
                g_MailDetailPopup.transform.SetParent( mt_PopupGrid );
                m_MailDetailPopup = g_MailDetailPopup.GetComponent<MailDetailPopup>();
                m_MailDetailPopup.Init();
            }
            // A second request with the field set only calls Show.
            m_MailDetailPopup.Show();
            break;
            
        // A grid case cached in m_AchievementRewardPopup, with its asset named after the enum.
        case POPUPNAME_E.AchievementRewardPopup:
            if(m_AchievementRewardPopup==null)
            {
                GameObject am_AchievementRewardPopup = BundleResources.Load( ms_PopupRoot+ PopupKind.ToString() ) as GameObject;
                GameObject g_AchievementRewardPopup = ( Instantiate(am_AchievementRewardPopup,mv3_UICreatePos,Quaternion.identity) as GameObject );
                g_AchievementRewardPopup.transform.SetParent( mt_PopupGrid );
                m_AchievementRewardPopup = g_AchievementRewardPopup.GetComponent<AchievementRewardPopup>();
                m_AchievementRewardPopup.Init();
            }
            // Show runs on every call.
            m_AchievementRewardPopup.Show();
            break;
            
        // A grid case. Init runs once, on the call that creates the instance.
        case POPUPNAME_E.ChangePortraitPopup:
            if(m_ChangePortraitPopup==null)
            {
                GameObject am_ChangePortraitPopup = BundleResources.Load( ms_PopupRoot+ PopupKind.ToString() ) as GameObject;
                GameObject g_ChangePortraitPopup = ( Instantiate(am_ChangePortraitPopup,mv3_UICreatePos,Quaternion.identity) as GameObject );
                g_ChangePortraitPopup.transform.SetParent( mt_PopupGrid );
                m_ChangePortraitPopup = g_ChangePortraitPopup.GetComponent<ChangePortraitPopup>();
                m_ChangePortraitPopup.Init();
            }
            // Later calls reuse m_ChangePortraitPopup.
            m_ChangePortraitPopup.Show();
            break;
            
            
        // A grid case. The prefab key is ms_PopupRoot plus "SkillGemBuyPopup".
        case POPUPNAME_E.SkillGemBuyPopup:
            if(m_SkillGemBuyPopup==null)
            {
                GameObject am_SkillGemBuyPopup = BundleResources.Load( ms_PopupRoot+ PopupKind.ToString() ) as GameObject;
                GameObject g_SkillGemBuyPopup = ( Instantiate(am_SkillGemBuyPopup,mv3_UICreatePos,Quaternion.identity) as GameObject );
                g_SkillGemBuyPopup.transform.SetParent( mt_PopupGrid );
                m_SkillGemBuyPopup = g_SkillGemBuyPopup.GetComponent<SkillGemBuyPopup>();
                m_SkillGemBuyPopup.Init();
            }
            // Show runs on every call.
            m_SkillGemBuyPopup.Show();
            break;
            
        // A grid case cached in m_HeroPlaceFoodPopup.
        case POPUPNAME_E.HeroPlaceFoodPopup:
            if(m_HeroPlaceFoodPopup==null)
            {
                GameObject am_HeroPlaceFoodPopup = BundleResources.Load( ms_PopupRoot+ PopupKind.ToString() ) as GameObject;
                GameObject g_HeroPlaceFoodPopup = ( Instantiate(am_HeroPlaceFoodPopup,mv3_UICreatePos,Quaternion.identity) as GameObject );
                g_HeroPlaceFoodPopup.transform.SetParent( mt_PopupGrid );
                m_HeroPlaceFoodPopup = g_HeroPlaceFoodPopup.GetComponent<HeroPlaceFoodPopup>();
                m_HeroPlaceFoodPopup.Init();
            }
            // Show runs on every call.
            m_HeroPlaceFoodPopup.Show();
            break;
            
        // HeroViewPopup is excluded from history and background and is given no parent here, so it
        // stays at the scene root, like HeroUpgradePopup.
        case POPUPNAME_E.HeroViewPopup:
            
            if( m_HeroViewPopup==null )
            {
                GameObject am_HeroViewPopup = BundleResources.Load( ms_PopupRoot+ PopupKind.ToString() ) as GameObject;
                
                GameObject g_HeroViewPopup = ( Instantiate(am_HeroViewPopup,mv3_UICreatePos,Quaternion.identity) as GameObject );
                
                m_HeroViewPopup = g_HeroViewPopup.GetComponent<HeroViewPopup>();
                m_HeroViewPopup.Init();
            }
            
            // Show runs on every call. m_isShowPopup still names whichever grid popup was current
            // before.
            m_HeroViewPopup.Show();
            
            break;
            
            
            
        // This is another excluded, unparented kind. The key is ms_PopupRoot plus
        // "HeroPlaceEquipGradeUpPopup".
        case POPUPNAME_E.HeroPlaceEquipGradeUpPopup:
            
            if( m_HeroPlaceEquipGradeUpPopup==null )
            {
                GameObject am_HeroPlaceEquipGradeUpPopup = BundleResources.Load( ms_PopupRoot+ PopupKind.ToString() ) as GameObject;
                
                GameObject g_HeroPlaceEquipGradeUpPopup = ( Instantiate(am_HeroPlaceEquipGradeUpPopup,mv3_UICreatePos,Quaternion.identity) as GameObject );
                
                m_HeroPlaceEquipGradeUpPopup = g_HeroPlaceEquipGradeUpPopup.GetComponent<HeroPlaceEquipGradeUpPopup>();
                m_HeroPlaceEquipGradeUpPopup.Init();
            }
            
            // Show runs on every call.
            m_HeroPlaceEquipGradeUpPopup.Show();
            break;
            
            
        // LegendEquipItemGetPopup is the last of the excluded kinds that are left without a
        // parent. It neither dims the screen nor adds history.
        case POPUPNAME_E.LegendEquipItemGetPopup:
            if( m_LegendEquipItemGetPopup==null )
            {
                GameObject am_LegendEquipItemGetPopup = BundleResources.Load( ms_PopupRoot+ PopupKind.ToString() ) as GameObject;
                
                GameObject g_LegendEquipItemGetPopup = ( Instantiate(am_LegendEquipItemGetPopup,mv3_UICreatePos,Quaternion.identity) as GameObject );
                
                m_LegendEquipItemGetPopup = g_LegendEquipItemGetPopup.GetComponent<LegendEquipItemGetPopup>();
                m_LegendEquipItemGetPopup.Init();
            }
            
            // Show runs on every call.
            m_LegendEquipItemGetPopup.Show();
            
            break;
            
        // A grid case. Its asset key is built from "CharacterGetStagePopup".
        case POPUPNAME_E.CharacterGetStagePopup:
            
            if( m_CharacterGetStagePopup==null )
            {
                GameObject am_CharacterGetStagePopup = BundleResources.Load( ms_PopupRoot+ PopupKind.ToString() ) as GameObject;
                GameObject g_CharacterGetStagePopup = ( Instantiate(am_CharacterGetStagePopup,mv3_UICreatePos,Quaternion.identity) as GameObject );
                g_CharacterGetStagePopup.transform.SetParent( mt_PopupGrid );
                m_CharacterGetStagePopup = g_CharacterGetStagePopup.GetComponent<CharacterGetStagePopup>();
                m_CharacterGetStagePopup.Init();
            }
            
            // Show runs on every call.
            m_CharacterGetStagePopup.Show();
            break;
            
        // A grid case cached in m_ChoosePopup. It becomes m_isShowPopup before it is shown.
        case POPUPNAME_E.ChoosePopup:
            
            if( m_ChoosePopup==null )
            {
                GameObject am_ChoosePopup = BundleResources.Load( ms_PopupRoot+ PopupKind.ToString() ) as GameObject;
                GameObject g_ChoosePopup = ( Instantiate(am_ChoosePopup,mv3_UICreatePos,Quaternion.identity) as GameObject );
                g_ChoosePopup.transform.SetParent( mt_PopupGrid );
                m_ChoosePopup = g_ChoosePopup.GetComponent<ChoosePopup>();
                m_ChoosePopup.Init();
            }
            
            // Show runs on every call.
            m_ChoosePopup.Show();
            break;
            
        // A grid case with no layout reset after parenting.
        case POPUPNAME_E.ArenaLogListPopup:
            if(m_ArenaLogListPopup==null)
            {
                GameObject am_ArenaLogListPopup = BundleResources.Load( ms_PopupRoot+ PopupKind.ToString() ) as GameObject;
                
                GameObject g_ArenaLogListPopup = ( Instantiate(am_ArenaLogListPopup,mv3_UICreatePos,Quaternion.identity) as GameObject );
                
                g_ArenaLogListPopup.transform.SetParent( mt_PopupGrid );
                m_ArenaLogListPopup = g_ArenaLogListPopup.GetComponent<ArenaLogListPopup>();
                m_ArenaLogListPopup.Init();
            }
            
            // Show runs on every call.
            m_ArenaLogListPopup.Show();
            
            break;
            
        // A grid case. The key is ms_PopupRoot plus "CoinExchangeResultPopup".
        case POPUPNAME_E.CoinExchangeResultPopup:
            
            if( m_CoinExchangeResultPopup== null )
            {
                GameObject am_CoinExchangeResultPopup = BundleResources.Load( ms_PopupRoot+ PopupKind.ToString() ) as GameObject;
                GameObject g_CoinExchangeResultPopup = ( Instantiate(am_CoinExchangeResultPopup,mv3_UICreatePos,Quaternion.identity) as GameObject );
                g_CoinExchangeResultPopup.transform.SetParent( mt_PopupGrid );
                m_CoinExchangeResultPopup = g_CoinExchangeResultPopup.GetComponent<CoinExchangeResultPopup>();
                m_CoinExchangeResultPopup.Init();
            }
            
            // Show runs on every call.
            m_CoinExchangeResultPopup.Show();
            break;
        // A grid case cached in m_SelectGuildMarkPopup.
        case POPUPNAME_E.SelectGuildMarkPopup:
            if( m_SelectGuildMarkPopup == null)
            {
                GameObject am_SelectGuildMarkPopup = BundleResources.Load( ms_PopupRoot+ PopupKind.ToString() ) as GameObject;
                GameObject g_SelectGuildMarkPopup = ( Instantiate(am_SelectGuildMarkPopup,mv3_UICreatePos,Quaternion.identity) as GameObject );
                g_SelectGuildMarkPopup.transform.SetParent( mt_PopupGrid );
                m_SelectGuildMarkPopup = g_SelectGuildMarkPopup.GetComponent<SelectGuildMarkPopup>();
                m_SelectGuildMarkPopup.Init();
            }
            
            // Show runs on every call.
            m_SelectGuildMarkPopup.Show();
            break;
            
        // A grid case. The key is ms_PopupRoot plus "GuildDinnerPopup".
        case POPUPNAME_E.GuildDinnerPopup:
            if( m_GuildDinnerPopup == null)
            {
                GameObject am_GuildDinnerPopup = BundleResources.Load( ms_PopupRoot+ PopupKind.ToString() ) as GameObject;
                GameObject g_GuildDinnerPopup = ( Instantiate(am_GuildDinnerPopup,mv3_UICreatePos,Quaternion.identity) as GameObject );
                g_GuildDinnerPopup.transform.SetParent( mt_PopupGrid );
                m_GuildDinnerPopup = g_GuildDinnerPopup.GetComponent<GuildDinnerPopup>();
                m_GuildDinnerPopup.Init();
            }
            
            // Show runs on every call.
            m_GuildDinnerPopup.Show();
            break;
        // A grid case. The asset, the field and the component type all use the spelling
        // GiveGuildReaderPopup, so the prefab must carry that name.
        case POPUPNAME_E.GiveGuildReaderPopup:
            if( m_GiveGuildReaderPopup == null)
            {
                GameObject am_GiveGuildReaderPopup = BundleResources.Load( ms_PopupRoot+ PopupKind.ToString() ) as GameObject;
                GameObject g_GiveGuildReaderPopup = ( Instantiate(am_GiveGuildReaderPopup,mv3_UICreatePos,Quaternion.identity) as GameObject );
                g_GiveGuildReaderPopup.transform.SetParent( mt_PopupGrid );
                m_GiveGuildReaderPopup = g_GiveGuildReaderPopup.GetComponent<GiveGuildReaderPopup>();
                m_GiveGuildReaderPopup.Init();
            }
            
            // Show runs on every call.
            m_GiveGuildReaderPopup.Show();
            break;
            
        // A grid case cached in m_GuildBreakPopup.
        case POPUPNAME_E.GuildBreakPopup:
            if( m_GuildBreakPopup == null)
            {
                GameObject am_GuildBreakPopup = BundleResources.Load( ms_PopupRoot+ PopupKind.ToString() ) as GameObject;
                GameObject g_GuildBreakPopup = ( Instantiate(am_GuildBreakPopup,mv3_UICreatePos,Quaternion.identity) as GameObject );
                g_GuildBreakPopup.transform.SetParent( mt_PopupGrid );
                m_GuildBreakPopup = g_GuildBreakPopup.GetComponent<GuildBreakPopup>();
                m_GuildBreakPopup.Init();
            }
            
            // Show runs on every call.
            m_GuildBreakPopup.Show();
            break;
            
        // A grid case. The key is ms_PopupRoot plus "SoulStoneEquipOutPopup".
        case POPUPNAME_E.SoulStoneEquipOutPopup:
            if( m_SoulStoneEquipOutPopup == null)
            {
                GameObject am_SoulStoneEquipOutPopup = BundleResources.Load( ms_PopupRoot+ PopupKind.ToString() ) as GameObject;
                GameObject g_SoulStoneEquipOutPopup = ( Instantiate(am_SoulStoneEquipOutPopup,mv3_UICreatePos,Quaternion.identity) as GameObject );
                g_SoulStoneEquipOutPopup.transform.SetParent( mt_PopupGrid );
                m_SoulStoneEquipOutPopup = g_SoulStoneEquipOutPopup.GetComponent<SoulStoneEquipOutPopup>();
                m_SoulStoneEquipOutPopup.Init();
            }
            
            // Show runs on every call.
            m_SoulStoneEquipOutPopup.Show();
            break;
            
        // A grid case cached in m_SoulStoneReinforcePopup.
        case POPUPNAME_E.SoulStoneReinforcePopup:
            if( m_SoulStoneReinforcePopup == null)
            {
                GameObject am_SoulStoneReinforcePopup = BundleResources.Load( ms_PopupRoot+ PopupKind.ToString() ) as GameObject;
                GameObject g_SoulStoneReinforcePopup = ( Instantiate(am_SoulStoneReinforcePopup,mv3_UICreatePos,Quaternion.identity) as GameObject );
                g_SoulStoneReinforcePopup.transform.SetParent( mt_PopupGrid );
                m_SoulStoneReinforcePopup = g_SoulStoneReinforcePopup.GetComponent<SoulStoneReinforcePopup>();
                m_SoulStoneReinforcePopup.Init();
            }
            
            // Show runs on every call.
            m_SoulStoneReinforcePopup.Show();
            break;
            
        // A grid case. The key is ms_PopupRoot plus "SoulStoneChangePopup".
        case POPUPNAME_E.SoulStoneChangePopup:
            if( m_SoulStoneChangePopup == null)
            {
                GameObject am_SoulStoneChangePopup = BundleResources.Load( ms_PopupRoot+ PopupKind.ToString() ) as GameObject;
                GameObject g_SoulStoneChangePopup = ( Instantiate(am_SoulStoneChangePopup,mv3_UICreatePos,Quaternion.identity) as GameObject );
                g_SoulStoneChangePopup.transform.SetParent( mt_PopupGrid );
                m_SoulStoneChangePopup = g_SoulStoneChangePopup.GetComponent<SoulStoneChangePopup>();
                m_SoulStoneChangePopup.Init();
            }
            
            // Show runs on every call.
            m_SoulStoneChangePopup.Show();
            break;
            
        // A grid case cached in m_GuildWithdrawalPopup.
        case POPUPNAME_E.GuildWithdrawalPopup:
            if( m_GuildWithdrawalPopup == null)
            {
                GameObject am_GuildWithdrawalPopup = BundleResources.Load( ms_PopupRoot+ PopupKind.ToString() ) as GameObject;
                GameObject g_GuildWithdrawalPopup = ( Instantiate(am_GuildWithdrawalPopup,mv3_UICreatePos,Quaternion.identity) as GameObject );
                g_GuildWithdrawalPopup.transform.SetParent( mt_PopupGrid );
                m_GuildWithdrawalPopup = g_GuildWithdrawalPopup.GetComponent<GuildWithdrawalPopup>();
                m_GuildWithdrawalPopup.Init();
            }
            
            // Show runs on every call.
            m_GuildWithdrawalPopup.Show();
            break;
            
        // A grid case. The key follows the enum's casing exactly: ms_PopupRoot plus
        // "MagicsocietyPopup".
        case POPUPNAME_E.MagicsocietyPopup:
            if( m_MagicsocietyPopup == null)
            {
                GameObject am_MagicsocietyPopup = BundleResources.Load( ms_PopupRoot+ PopupKind.ToString() ) as GameObject;
                GameObject g_MagicsocietyPopup = ( Instantiate(am_MagicsocietyPopup,mv3_UICreatePos,Quaternion.identity) as GameObject );
                g_MagicsocietyPopup.transform.SetParent( mt_PopupGrid );
                m_MagicsocietyPopup = g_MagicsocietyPopup.GetComponent<MagicsocietyPopup>();
                m_MagicsocietyPopup.Init();
            }
            
            // Show runs on every call.
            m_MagicsocietyPopup.Show();
            break;
            
        // A grid case cached in m_MinePopup.
        case POPUPNAME_E.MinePopup:
            if( m_MinePopup == null)
            {
                GameObject am_MinePopup = BundleResources.Load( ms_PopupRoot+ PopupKind.ToString() ) as GameObject;
                GameObject g_MinePopup = ( Instantiate(am_MinePopup,mv3_UICreatePos,Quaternion.identity) as GameObject );
                g_MinePopup.transform.SetParent( mt_PopupGrid );
                m_MinePopup = g_MinePopup.GetComponent<MinePopup>();
                m_MinePopup.Init();
            }
            
            // Show runs on every call.
            m_MinePopup.Show();
            break;
            
        // A grid case. The key is ms_PopupRoot plus "PortPopup".
        case POPUPNAME_E.PortPopup:
            if( m_PortPopup == null)
            {
                GameObject am_PortPopup = BundleResources.Load( ms_PopupRoot+ PopupKind.ToString() ) as GameObject;
                GameObject g_PortPopup = ( Instantiate(am_PortPopup,mv3_UICreatePos,Quaternion.identity) as GameObject );
                g_PortPopup.transform.SetParent( mt_PopupGrid );
                m_PortPopup = g_PortPopup.GetComponent<PortPopup>();
                m_PortPopup.Init();
            }
            
            // Show runs on every call.
            m_PortPopup.Show();
            break;
            
        // A grid case cached in m_TownPopup.
        case POPUPNAME_E.TownPopup:
            if( m_TownPopup == null)
            {
                GameObject am_TownPopup = BundleResources.Load( ms_PopupRoot+ PopupKind.ToString() ) as GameObject;
                GameObject g_TownPopup = ( Instantiate(am_TownPopup,mv3_UICreatePos,Quaternion.identity) as GameObject );
                g_TownPopup.transform.SetParent( mt_PopupGrid );
                m_TownPopup = g_TownPopup.GetComponent<TownPopup>();
                m_TownPopup.Init();
            }
            
            // Show runs on every call.
            m_TownPopup.Show();
            break;
            
        // A grid case. The key is ms_PopupRoot plus "InventoryAutoSellPopup".
        case POPUPNAME_E.InventoryAutoSellPopup:
            if( m_InventoryAutoSellPopup == null)
            {
                GameObject am_InventoryAutoSellPopup = BundleResources.Load( ms_PopupRoot+ PopupKind.ToString() ) as GameObject;
                GameObject g_InventoryAutoSellPopup = ( Instantiate(am_InventoryAutoSellPopup,mv3_UICreatePos,Quaternion.identity) as GameObject );
                g_InventoryAutoSellPopup.transform.SetParent( mt_PopupGrid );
                m_InventoryAutoSellPopup = g_InventoryAutoSellPopup.GetComponent<InventoryAutoSellPopup>();
                m_InventoryAutoSellPopup.Init();
            }
            
            // Show runs on every call.
            m_InventoryAutoSellPopup.Show();
            break;
            
        // A grid case cached in m_AbyssRewardListPopup.
        case POPUPNAME_E.AbyssRewardListPopup:
            if( m_AbyssRewardListPopup == null)
            {
                GameObject am_AbyssRewardListPopup = BundleResources.Load( ms_PopupRoot+ PopupKind.ToString() ) as GameObject;
                GameObject g_AbyssRewardListPopup = ( Instantiate(am_AbyssRewardListPopup,mv3_UICreatePos,Quaternion.identity) as GameObject );
                g_AbyssRewardListPopup.transform.SetParent( mt_PopupGrid );
                m_AbyssRewardListPopup = g_AbyssRewardListPopup.GetComponent<AbyssRewardListPopup>();
                m_AbyssRewardListPopup.Init();
            }
            
            // Show runs on every call.
            m_AbyssRewardListPopup.Show();
            break;
            
        // A grid case. The key is ms_PopupRoot plus "ItemSellPopup".
        case POPUPNAME_E.ItemSellPopup:
            if( m_ItemSellPopup == null)
            {
                GameObject am_ItemSellPopup = BundleResources.Load( ms_PopupRoot+ PopupKind.ToString() ) as GameObject;
                GameObject g_ItemSellPopup = ( Instantiate(am_ItemSellPopup,mv3_UICreatePos,Quaternion.identity) as GameObject );
                g_ItemSellPopup.transform.SetParent( mt_PopupGrid );
                m_ItemSellPopup = g_ItemSellPopup.GetComponent<ItemSellPopup>();
                m_ItemSellPopup.Init();
            }
            
            // Show runs on every call.
            m_ItemSellPopup.Show();
            break;
            
        // A grid case cached in m_HelpPopup.
        case POPUPNAME_E.HelpPopup:
            if( m_HelpPopup == null)
            {
                GameObject am_HelpPopup = BundleResources.Load( ms_PopupRoot+ PopupKind.ToString() ) as GameObject;
                GameObject g_HelpPopup = ( Instantiate(am_HelpPopup,mv3_UICreatePos,Quaternion.identity) as GameObject );
                g_HelpPopup.transform.SetParent( mt_PopupGrid );
                m_HelpPopup = g_HelpPopup.GetComponent<HelpPopup>();
                m_HelpPopup.Init();
            }
            
            // Show runs on every call.
            m_HelpPopup.Show();
            break;
            
        // A grid case. The key is ms_PopupRoot plus "HeroStoryLastRewardPopup".
        case POPUPNAME_E.HeroStoryLastRewardPopup:
            if( m_HeroStoryLastRewardPopup == null)
            {
                GameObject am_HeroStoryLastRewardPopup = BundleResources.Load( ms_PopupRoot+ PopupKind.ToString() ) as GameObject;
                GameObject g_HeroStoryLastRewardPopup = ( Instantiate(am_HeroStoryLastRewardPopup,mv3_UICreatePos,Quaternion.identity) as GameObject );
                g_HeroStoryLastRewardPopup.transform.SetParent( mt_PopupGrid );
                m_HeroStoryLastRewardPopup = g_HeroStoryLastRewardPopup.GetComponent<HeroStoryLastRewardPopup>();
                m_HeroStoryLastRewardPopup.Init();
            }
            
            // Show runs on every call.
            m_HeroStoryLastRewardPopup.Show();
            break;
            
        // A grid case cached in m_HeroStoryGiveUpPopup.
        case POPUPNAME_E.HeroStoryGiveUpPopup:
            if( m_HeroStoryGiveUpPopup == null)
            {
                GameObject am_HeroStoryGiveUpPopup = BundleResources.Load( ms_PopupRoot+ PopupKind.ToString() ) as GameObject;
                GameObject g_HeroStoryGiveUpPopup = ( Instantiate(am_HeroStoryGiveUpPopup,mv3_UICreatePos,Quaternion.identity) as GameObject );
                g_HeroStoryGiveUpPopup.transform.SetParent( mt_PopupGrid );
                m_HeroStoryGiveUpPopup = g_HeroStoryGiveUpPopup.GetComponent<HeroStoryGiveUpPopup>();
                m_HeroStoryGiveUpPopup.Init();
            }
            
            // Show runs on every call.
            m_HeroStoryGiveUpPopup.Show();
            break;
            
        // A grid case. The enum, field and component all spell UpGrade with a capital G.
        case POPUPNAME_E.HeroUpGradeAskPopup:
            if( m_HeroUpGradeAskPopup == null)
            {
                GameObject am_HeroUpGradeAskPopup = BundleResources.Load( ms_PopupRoot+ PopupKind.ToString() ) as GameObject;
                GameObject g_HeroUpGradeAskPopup = ( Instantiate(am_HeroUpGradeAskPopup,mv3_UICreatePos,Quaternion.identity) as GameObject );
                g_HeroUpGradeAskPopup.transform.SetParent( mt_PopupGrid );
                m_HeroUpGradeAskPopup = g_HeroUpGradeAskPopup.GetComponent<HeroUpGradeAskPopup>();
                m_HeroUpGradeAskPopup.Init();
            }
            
            // Show runs on every call.
            m_HeroUpGradeAskPopup.Show();
            break;
            
        // The enum spells this kind HeroEquipGardeUpAskPopup, so the asset must be named that way.
        // The field and the component type use the spelling HeroEquipGradeUpAskPopup.
        case POPUPNAME_E.HeroEquipGardeUpAskPopup:
            if( m_HeroEquipGradeUpAskPopup == null)
            {
                // Trace: PopupKind.ToString() gives "HeroEquipGardeUpAskPopup", so the load uses
                // ms_PopupRoot plus that exact string.
                GameObject am_HeroEquipGradeUpAskPopup = BundleResources.Load( ms_PopupRoot+ PopupKind.ToString() ) as GameObject;
                GameObject g_HeroEquipGradeUpAskPopup = ( Instantiate(am_HeroEquipGradeUpAskPopup,mv3_UICreatePos,Quaternion.identity) as GameObject );
                g_HeroEquipGradeUpAskPopup.transform.SetParent( mt_PopupGrid );
                m_HeroEquipGradeUpAskPopup = g_HeroEquipGradeUpAskPopup.GetComponent<HeroEquipGradeUpAskPopup>();
                m_HeroEquipGradeUpAskPopup.Init();
            }
            
            // Show runs on every call.
            m_HeroEquipGradeUpAskPopup.Show();
            break;
            
        // A grid case cached in m_AskWakeUpReincarnationPopup.
        case POPUPNAME_E.AskWakeUpReincarnationPopup:
            if( m_AskWakeUpReincarnationPopup == null)
            {
                GameObject am_AskWakeUpReincarnationPopup = BundleResources.Load( ms_PopupRoot+ PopupKind.ToString() ) as GameObject;
                GameObject g_AskWakeUpReincarnationPopup = ( Instantiate(am_AskWakeUpReincarnationPopup,mv3_UICreatePos,Quaternion.identity) as GameObject );
                g_AskWakeUpReincarnationPopup.transform.SetParent( mt_PopupGrid );
                m_AskWakeUpReincarnationPopup = g_AskWakeUpReincarnationPopup.GetComponent<AskWakeUpReincarnationPopup>();
                m_AskWakeUpReincarnationPopup.Init();
            }
            
            // Show runs on every call.
            m_AskWakeUpReincarnationPopup.Show();
            break;
            
            
        // The asset key uses the enum spelling "TrainingSchoolPopup". The cache field is spelled
        // m_TrainingShcoolPopup, as it stands.
        case POPUPNAME_E.TrainingSchoolPopup:
            if( m_TrainingShcoolPopup == null)
            {
                GameObject am_TrainingSchoolPopup = BundleResources.Load( ms_PopupRoot+ PopupKind.ToString() ) as GameObject;
                GameObject g_TrainingSchoolPopup = ( Instantiate(am_TrainingSchoolPopup,mv3_UICreatePos,Quaternion.identity) as GameObject );
                g_TrainingSchoolPopup.transform.SetParent( mt_PopupGrid );
                m_TrainingShcoolPopup = g_TrainingSchoolPopup.GetComponent<TrainingSchoolPopup>();
                m_TrainingShcoolPopup.Init();
            }
            
            // Show runs on every call.
            m_TrainingShcoolPopup.Show();
            break;
        // A grid case. The key is ms_PopupRoot plus "TrainingAskPopup".
        case POPUPNAME_E.TrainingAskPopup:
            if( m_TrainingAskPopup == null)
            {
                GameObject am_TrainingAskPopup = BundleResources.Load( ms_PopupRoot+ PopupKind.ToString() ) as GameObject;
                GameObject g_TrainingAskPopup = ( Instantiate(am_TrainingAskPopup,mv3_UICreatePos,Quaternion.identity) as GameObject );
                g_TrainingAskPopup.transform.SetParent( mt_PopupGrid );
                m_TrainingAskPopup = g_TrainingAskPopup.GetComponent<TrainingAskPopup>();
                m_TrainingAskPopup.Init();
            }
            
            // Show runs on every call.
            m_TrainingAskPopup.Show();
            break;
            
        // A grid case cached in m_ArenaResetPopup.
        case POPUPNAME_E.ArenaResetPopup:
            if( m_ArenaResetPopup == null)
            {
                GameObject am_ArenaResetPopup = BundleResources.Load( ms_PopupRoot+ PopupKind.ToString() ) as GameObject;
                GameObject g_ArenaResetPopup = ( Instantiate(am_ArenaResetPopup,mv3_UICreatePos,Quaternion.identity) as GameObject );
                g_ArenaResetPopup.transform.SetParent( mt_PopupGrid );
                m_ArenaResetPopup = g_ArenaResetPopup.GetComponent<ArenaResetPopup>();
                m_ArenaResetPopup.Init();
            }
            
            // Show runs on every call.
            m_ArenaResetPopup.Show();
            break;
            
        // A grid case. The key is ms_PopupRoot plus "CustomerCenterPopup".
        case POPUPNAME_E.CustomerCenterPopup:
            if( m_CustomerCenterPopup == null)
            {
                GameObject am_CustomerCenterPopup = BundleResources.Load( ms_PopupRoot+ PopupKind.ToString() ) as GameObject;
                GameObject g_CustomerCenterPopup = ( Instantiate(am_CustomerCenterPopup,mv3_UICreatePos,Quaternion.identity) as GameObject );
                g_CustomerCenterPopup.transform.SetParent( mt_PopupGrid );
                m_CustomerCenterPopup = g_CustomerCenterPopup.GetComponent<CustomerCenterPopup>();
                m_CustomerCenterPopup.Init();
            }
            
            // Show runs on every call.
            m_CustomerCenterPopup.Show();
            break;
            
        // A grid case cached in m_GameTermsPopup.
        case POPUPNAME_E.GameTermsPopup:
            if( m_GameTermsPopup == null)
            {
                GameObject am_GameTermsPopup = BundleResources.Load( ms_PopupRoot+ PopupKind.ToString() ) as GameObject;
                GameObject g_GameTermsPopup = ( Instantiate(am_GameTermsPopup,mv3_UICreatePos,Quaternion.identity) as GameObject );
                g_GameTermsPopup.transform.SetParent( mt_PopupGrid );
                m_GameTermsPopup = g_GameTermsPopup.GetComponent<GameTermsPopup>();
                m_GameTermsPopup.Init();
            }
            
            // Show runs on every call.
            m_GameTermsPopup.Show();
            break;
            
            
        // A grid case. The key is ms_PopupRoot plus "FusionExchangePopup".
        case POPUPNAME_E.FusionExchangePopup:
            if( m_FusionExchangePopup == null)
            {
                GameObject am_FusionExchangePopup = BundleResources.Load( ms_PopupRoot+ PopupKind.ToString() ) as GameObject;
                GameObject g_FusionExchangePopup = ( Instantiate(am_FusionExchangePopup,mv3_UICreatePos,Quaternion.identity) as GameObject );
                g_FusionExchangePopup.transform.SetParent( mt_PopupGrid );
                m_FusionExchangePopup = g_FusionExchangePopup.GetComponent<FusionExchangePopup>();
                m_FusionExchangePopup.Init();
            }
            
            // Show runs on every call.
            m_FusionExchangePopup.Show();
            break;
            
            
        // A grid case cached in m_FusionExtractionPopup.
        case POPUPNAME_E.FusionExtractionPopup:
            if( m_FusionExtractionPopup == null)
            {
                GameObject am_FusionExtractionPopup = BundleResources.Load( ms_PopupRoot+ PopupKind.ToString() ) as GameObject;
                GameObject g_FusionExtractionPopup = ( Instantiate(am_FusionExtractionPopup,mv3_UICreatePos,Quaternion.identity) as GameObject );
                g_FusionExtractionPopup.transform.SetParent( mt_PopupGrid );
                m_FusionExtractionPopup = g_FusionExtractionPopup.GetComponent<FusionExtractionPopup>();
                m_FusionExtractionPopup.Init();
            }
            
            // Show runs on every call.
            m_FusionExtractionPopup.Show();
            break;
            
        // A grid case with its own cache, separate from the extraction popup above. Both can exist
        // at once.
        case POPUPNAME_E.FusionExtractionCompletePopup:
            if( m_FusionExtractionCompletePopup == null)
            {
                GameObject am_FusionExtractionCompletePopup = BundleResources.Load( ms_PopupRoot+ PopupKind.ToString() ) as GameObject;
                GameObject g_FusionExtractionCompletePopup = ( Instantiate(am_FusionExtractionCompletePopup,mv3_UICreatePos,Quaternion.identity) as GameObject );
                g_FusionExtractionCompletePopup.transform.SetParent( mt_PopupGrid );
                m_FusionExtractionCompletePopup = g_FusionExtractionCompletePopup.GetComponent<FusionExtractionCompletePopup>();
                m_FusionExtractionCompletePopup.Init();
            }
            
            // Show runs on every call.
            m_FusionExtractionCompletePopup.Show();
            break;
            
            
        // A grid case. The key is ms_PopupRoot plus "FusionSoulStoneInvenPopup".
        case POPUPNAME_E.FusionSoulStoneInvenPopup:
            if( m_FusionSoulStoneInvenPopup == null)
            {
                GameObject am_FusionSoulStoneInvenPopup = BundleResources.Load( ms_PopupRoot+ PopupKind.ToString() ) as GameObject;
                GameObject g_FusionSoulStoneInvenPopup = ( Instantiate(am_FusionSoulStoneInvenPopup,mv3_UICreatePos,Quaternion.identity) as GameObject );
                g_FusionSoulStoneInvenPopup.transform.SetParent( mt_PopupGrid );
                m_FusionSoulStoneInvenPopup = g_FusionSoulStoneInvenPopup.GetComponent<FusionSoulStoneInvenPopup>();
                m_FusionSoulStoneInvenPopup.Init();
            }
            
            // Show runs on every call.
            m_FusionSoulStoneInvenPopup.Show();
            break;
            
        // A grid case cached in m_GuildJoinStateChangePopup.
        case POPUPNAME_E.GuildJoinStateChangePopup:
            if( m_GuildJoinStateChangePopup == null)
            {
                GameObject am_GuildJoinStateChangePopup = BundleResources.Load( ms_PopupRoot+ PopupKind.ToString() ) as GameObject;
                GameObject g_GuildJoinStateChangePopup = ( Instantiate(am_GuildJoinStateChangePopup,mv3_UICreatePos,Quaternion.identity) as GameObject );
                g_GuildJoinStateChangePopup.transform.SetParent( mt_PopupGrid );
                m_GuildJoinStateChangePopup = g_GuildJoinStateChangePopup.GetComponent<GuildJoinStateChangePopup>();
                m_GuildJoinStateChangePopup.Init();
            }
            
            // Show runs on every call.
            m_GuildJoinStateChangePopup.Show();
            break;
            
        // A grid case. The key is ms_PopupRoot plus "GuildChangeLevelPopup".
        case POPUPNAME_E.GuildChangeLevelPopup:
            if( m_GuildChangeLevelPopup == null)
            {
                GameObject am_GuildChangeLevelPopup = BundleResources.Load( ms_PopupRoot+ PopupKind.ToString() ) as GameObject;
                GameObject g_GuildChangeLevelPopup = ( Instantiate(am_GuildChangeLevelPopup,mv3_UICreatePos,Quaternion.identity) as GameObject );
                g_GuildChangeLevelPopup.transform.SetParent( mt_PopupGrid );
                m_GuildChangeLevelPopup = g_GuildChangeLevelPopup.GetComponent<GuildChangeLevelPopup>();
                m_GuildChangeLevelPopup.Init();
            }
            
            // Show runs on every call.
            m_GuildChangeLevelPopup.Show();
            break;
        // A grid case cached in m_ChangeUserNamePopup.
        case POPUPNAME_E.ChangeUserNamePopup:
            if( m_ChangeUserNamePopup == null)
            {
                GameObject am_ChangeUserNamePopup = BundleResources.Load( ms_PopupRoot+ PopupKind.ToString() ) as GameObject;
                GameObject g_ChangeUserNamePopup = ( Instantiate(am_ChangeUserNamePopup,mv3_UICreatePos,Quaternion.identity) as GameObject );
                g_ChangeUserNamePopup.transform.SetParent( mt_PopupGrid );
                m_ChangeUserNamePopup = g_ChangeUserNamePopup.GetComponent<ChangeUserNamePopup>();
                m_ChangeUserNamePopup.Init();
            }
            
            // Show runs on every call.
            m_ChangeUserNamePopup.Show();
            break;
            
        // A grid case. NotificationPopup has its own prefab and cache, separate from the two
        // notice kinds near the top.
        case POPUPNAME_E.NotificationPopup:
            if(m_NotificationPopup==null)
            {
                GameObject am_NotificationPopup = BundleResources.Load( ms_PopupRoot+ PopupKind.ToString() ) as GameObject;
                GameObject g_NotificationPopup = ( Instantiate(am_NotificationPopup,mv3_UICreatePos,Quaternion.identity) as GameObject );
                g_NotificationPopup.transform.SetParent( mt_PopupGrid );
                m_NotificationPopup = g_NotificationPopup.GetComponent<NotificationPopup>();
                m_NotificationPopup.Init();
            }
            
            // Show runs on every call.
            m_NotificationPopup.Show();
            break;
            
        // A grid case cached in m_LordMemoryPopup. It dims the background, unlike
        // LordLevelUpPopup.
        case POPUPNAME_E.LordMemoryPopup:
            if( m_LordMemoryPopup == null)
            {
                GameObject am_LordMemoryPopup = BundleResources.Load( ms_PopupRoot+ PopupKind.ToString() ) as GameObject;
                GameObject g_LordMemoryPopup = ( Instantiate(am_LordMemoryPopup,mv3_UICreatePos,Quaternion.identity) as GameObject );
                g_LordMemoryPopup.transform.SetParent( mt_PopupGrid );
                m_LordMemoryPopup = g_LordMemoryPopup.GetComponent<LordMemoryPopup>();
                m_LordMemoryPopup.Init();
            }
            
            // Show runs on every call.
            m_LordMemoryPopup.Show();
            break;
            
        // A grid case. The key is ms_PopupRoot plus "EventPopup".
        case POPUPNAME_E.EventPopup:
            if( m_EventPopup == null)
            {
                GameObject am_EventPopup = BundleResources.Load( ms_PopupRoot+ PopupKind.ToString() ) as GameObject;
                GameObject g_EventPopup = ( Instantiate(am_EventPopup,mv3_UICreatePos,Quaternion.identity) as GameObject );
                g_EventPopup.transform.SetParent( mt_PopupGrid );
                m_EventPopup = g_EventPopup.GetComponent<EventPopup>();
                m_EventPopup.Init();
            }
            
            // Show runs on every call.
            m_EventPopup.Show();
            break;
            
        // A grid case cached in m_GuildKickPopup.
        case POPUPNAME_E.GuildKickPopup:
            if(m_GuildKickPopup==null)
            {
                GameObject am_GuildKickPopup = BundleResources.Load( ms_PopupRoot+ PopupKind.ToString() ) as GameObject;
                GameObject g_GuildKickPopup = ( Instantiate(am_GuildKickPopup,mv3_UICreatePos,Quaternion.identity) as GameObject );
                
                g_GuildKickPopup.transform.SetParent( mt_PopupGrid );
                
                m_GuildKickPopup = g_GuildKickPopup.GetComponent<GuildKickPopup>();
                m_GuildKickPopup.Init();
            }
            // Show runs on every call.
            m_GuildKickPopup.Show();
            break;
            
        // A grid case. The key is ms_PopupRoot plus "GoldenIslandReadyPopup".
        case POPUPNAME_E.GoldenIslandReadyPopup:
            if( m_GoldenIslandReadyPopup == null)
            {
                GameObject am_GoldenIslandReadyPopup = BundleResources.Load( ms_PopupRoot+ PopupKind.ToString() ) as GameObject;
                GameObject g_GoldenIslandReadyPopup = ( Instantiate(am_GoldenIslandReadyPopup,mv3_UICreatePos,Quaternion.identity) as GameObject );
                g_GoldenIslandReadyPopup.transform.SetParent( mt_PopupGrid );
                m_GoldenIslandReadyPopup = g_GoldenIslandReadyPopup.GetComponent<GoldenIslandReadyPopup>();
                m_GoldenIslandReadyPopup.Init();
            }
            
            // Show runs on every call.
            m_GoldenIslandReadyPopup.Show();
            break;
            
        // A grid case cached in m_LegendEquipCashMakeAskPopup.
        case POPUPNAME_E.LegendEquipCashMakeAskPopup:
            if( m_LegendEquipCashMakeAskPopup == null)
            {
                GameObject am_LegendEquipCashMakeAskPopup = BundleResources.Load( ms_PopupRoot+ PopupKind.ToString() ) as GameObject;
                GameObject g_LegendEquipCashMakeAskPopup = ( Instantiate(am_LegendEquipCashMakeAskPopup,mv3_UICreatePos,Quaternion.identity) as GameObject );
                g_LegendEquipCashMakeAskPopup.transform.SetParent( mt_PopupGrid );
                m_LegendEquipCashMakeAskPopup = g_LegendEquipCashMakeAskPopup.GetComponent<LegendEquipCashMakeAskPopup>();
                m_LegendEquipCashMakeAskPopup.Init();
            }
            
            // Show runs on every call.
            m_LegendEquipCashMakeAskPopup.Show();
            break;
            
        // A grid case. The key is ms_PopupRoot plus "LegendEquipInvenPopup".
        case POPUPNAME_E.LegendEquipInvenPopup:
            if( m_LegendEquipInvenPopup == null)
            {
                GameObject am_LegendEquipInvenPopup = BundleResources.Load( ms_PopupRoot+ PopupKind.ToString() ) as GameObject;
                GameObject g_LegendEquipInvenPopup = ( Instantiate(am_LegendEquipInvenPopup,mv3_UICreatePos,Quaternion.identity) as GameObject );
                g_LegendEquipInvenPopup.transform.SetParent( mt_PopupGrid );
                m_LegendEquipInvenPopup = g_LegendEquipInvenPopup.GetComponent<LegendEquipInvenPopup>();
                m_LegendEquipInvenPopup.Init();
            }
            
            // Show runs on every call.
            m_LegendEquipInvenPopup.Show();
            break;
            
        // A grid case cached in m_LegendEquipChangePopup.
        case POPUPNAME_E.LegendEquipChangePopup:
            if( m_LegendEquipChangePopup == null)
            {
                GameObject am_LegendEquipChangePopup = BundleResources.Load( ms_PopupRoot+ PopupKind.ToString() ) as GameObject;
                GameObject g_LegendEquipChangePopup = ( Instantiate(am_LegendEquipChangePopup,mv3_UICreatePos,Quaternion.identity) as GameObject );
                g_LegendEquipChangePopup.transform.SetParent( mt_PopupGrid );
                m_LegendEquipChangePopup = g_LegendEquipChangePopup.GetComponent<LegendEquipChangePopup>();
                m_LegendEquipChangePopup.Init();
            }
            
            // Show runs on every call.
            m_LegendEquipChangePopup.Show();
            break;
        // A grid case. The key is ms_PopupRoot plus "GoldenIslandBeforeRankingPopup".
        case POPUPNAME_E.GoldenIslandBeforeRankingPopup:
            if( m_GoldenIslandBeforeRankingPopup == null)
            {
                GameObject am_GoldenIslandBeforeRankingPopup = BundleResources.Load( ms_PopupRoot+ PopupKind.ToString() ) as GameObject;
                GameObject g_GoldenIslandBeforeRankingPopup = ( Instantiate(am_GoldenIslandBeforeRankingPopup,mv3_UICreatePos,Quaternion.identity) as GameObject );
                g_GoldenIslandBeforeRankingPopup.transform.SetParent( mt_PopupGrid );
                m_GoldenIslandBeforeRankingPopup = g_GoldenIslandBeforeRankingPopup.GetComponent<GoldenIslandBeforeRankingPopup>();
                m_GoldenIslandBeforeRankingPopup.Init();
            }
            
            // Show runs on every call.
            m_GoldenIslandBeforeRankingPopup.Show();
            break;
            
            
        // A grid case cached in m_GoldenIslandLeagueRewardInfoPopup.
        case POPUPNAME_E.GoldenIslandLeagueRewardInfoPopup:
            if( m_GoldenIslandLeagueRewardInfoPopup == null)
            {
                GameObject am_GoldenIslandLeagueRewardInfoPopup= BundleResources.Load( ms_PopupRoot+ PopupKind.ToString() ) as GameObject;
                GameObject g_GoldenIslandLeagueRewardInfoPopup = ( Instantiate(am_GoldenIslandLeagueRewardInfoPopup,mv3_UICreatePos,Quaternion.identity) as GameObject );
                g_GoldenIslandLeagueRewardInfoPopup.transform.SetParent( mt_PopupGrid );
                m_GoldenIslandLeagueRewardInfoPopup = g_GoldenIslandLeagueRewardInfoPopup.GetComponent<GoldenIslandLeagueRewardInfoPopup>();
                m_GoldenIslandLeagueRewardInfoPopup.Init();
            }
            
            // Show runs on every call.
            m_GoldenIslandLeagueRewardInfoPopup.Show();
            break;
            
        // A grid case. Unlike LegendEquipItemGetPopup, it records history and dims the background.
        case POPUPNAME_E.LegendEquipReinforcePopup:
            if( m_LegendEquipReinforcePopup == null)
            {
                GameObject am_LegendEquipReinforcePopup = BundleResources.Load( ms_PopupRoot+ PopupKind.ToString() ) as GameObject;
                GameObject g_LegendEquipReinforcePopup = ( Instantiate(am_LegendEquipReinforcePopup,mv3_UICreatePos,Quaternion.identity) as GameObject );
                g_LegendEquipReinforcePopup.transform.SetParent( mt_PopupGrid );
                m_LegendEquipReinforcePopup = g_LegendEquipReinforcePopup.GetComponent<LegendEquipReinforcePopup>();
                m_LegendEquipReinforcePopup.Init();
            }
            
            // Show runs on every call.
            m_LegendEquipReinforcePopup.Show();
            break;
            
        // A grid case cached in m_SoulStoneSellPopup.
        case POPUPNAME_E.SoulStoneSellPopup:
            if( m_SoulStoneSellPopup == null)
            {
                GameObject am_SoulStoneSellPopup = BundleResources.Load( ms_PopupRoot+ PopupKind.ToString() ) as GameObject;
                GameObject g_SoulStoneSellPopup = ( Instantiate(am_SoulStoneSellPopup,mv3_UICreatePos,Quaternion.identity) as GameObject );
                g_SoulStoneSellPopup.transform.SetParent( mt_PopupGrid );
                m_SoulStoneSellPopup = g_SoulStoneSellPopup.GetComponent<SoulStoneSellPopup>();
                m_SoulStoneSellPopup.Init();
            }
            
            // Show runs on every call.
            m_SoulStoneSellPopup.Show();
            break;
            
            
        // A grid case. TutorialEndPopup is not excluded, unlike TutorialRewardPopup, so it records
        // history and becomes m_isShowPopup.
        case POPUPNAME_E.TutorialEndPopup:
            if( m_TutorialEndPopup == null)
            {
                GameObject am_TutorialEndPopup = BundleResources.Load( ms_PopupRoot+ PopupKind.ToString() ) as GameObject;
                GameObject g_TutorialEndPopup = ( Instantiate(am_TutorialEndPopup,mv3_UICreatePos,Quaternion.identity) as GameObject );
                g_TutorialEndPopup.transform.SetParent( mt_PopupGrid );
                m_TutorialEndPopup = g_TutorialEndPopup.GetComponent<TutorialEndPopup>();
                m_TutorialEndPopup.Init();
            }
            
            // Show runs on every call.
            m_TutorialEndPopup.Show();
            break;

		// A grid case. The key is ms_PopupRoot plus "SelectHeroSummonPopup", with its own cache
		// separate from HeroSummonPopup.
		case POPUPNAME_E.SelectHeroSummonPopup:
			if( m_SelectHeroSummonPopup == null)
			{
				GameObject am_SelectHeroSummonPopup = BundleResources.Load( ms_PopupRoot+ PopupKind.ToString() ) as GameObject;
				GameObject g_SelectHeroSummonPopup = ( Instantiate(am_SelectHeroSummonPopup,mv3_UICreatePos,Quaternion.identity) as GameObject );
				g_SelectHeroSummonPopup.transform.SetParent( mt_PopupGrid );
				m_SelectHeroSummonPopup = g_SelectHeroSummonPopup.GetComponent<SelectHeroSummonPopup>();
				m_SelectHeroSummonPopup.Init();
			}
			
			// Show runs on every call.
			m_SelectHeroSummonPopup.Show();
			break;
		// A grid case cached in m_AdventureCrownRewardPopup.
		case POPUPNAME_E.AdventureCrownRewardPopup:
			if( m_AdventureCrownRewardPopup == null)
			{
				GameObject am_AdventureCrownRewardPopup = BundleResources.Load( ms_PopupRoot+ PopupKind.ToString() ) as GameObject;
				GameObject g_AdventureCrownRewardPopup = ( Instantiate(am_AdventureCrownRewardPopup,mv3_UICreatePos,Quaternion.identity) as GameObject );
				g_AdventureCrownRewardPopup.transform.SetParent( mt_PopupGrid );
				m_AdventureCrownRewardPopup = g_AdventureCrownRewardPopup.GetComponent<AdventureCrownRewardPopup>();
				m_AdventureCrownRewardPopup.Init();
			}
			
			// Show runs on every call.
			m_AdventureCrownRewardPopup.Show();
			break;
		// A grid case with a cache separate from the adventure crown popup. The key is
		// ms_PopupRoot plus "ActCrownRewardPopup".
		case POPUPNAME_E.ActCrownRewardPopup:
			if( m_ActCrownRewardPopup == null)
			{
				GameObject am_ActCrownRewardPopup = BundleResources.Load( ms_PopupRoot+ PopupKind.ToString() ) as GameObject;
				GameObject g_ActCrownRewardPopup = ( Instantiate(am_ActCrownRewardPopup,mv3_UICreatePos,Quaternion.identity) as GameObject );
				g_ActCrownRewardPopup.transform.SetParent( mt_PopupGrid );
				m_ActCrownRewardPopup = g_ActCrownRewardPopup.GetComponent<ActCrownRewardPopup>();
				m_ActCrownRewardPopup.Init();
			}
			
			// Show runs on every call.
			m_ActCrownRewardPopup.Show();
			break;

        // TutorialRewardPopup is an excluded kind placed under TutorialTouchCanvas. It is looked
        // up by name before being created, like NoticePopup.
        case POPUPNAME_E.TutorialRewardPopup:
            
            if( m_TutorialRewardPopup==null )
            {
                // The chain assumes the TutorialTouchCanvas child exists. Only the popup lookup
                // under it is checked for null.
                Transform t_TutorialRewardPopupInScene = EpicTales.s_Instance.transform.FindChild("TutorialTouchCanvas").FindChild("TutorialRewardPopup");
                
                if(t_TutorialRewardPopupInScene==null)
                {
                    GameObject am_TutorialRewardPopup = BundleResources.Load( ms_PopupRoot+ PopupKind.ToString() ) as GameObject;
                    GameObject g_TutorialRewardPopup = ( Instantiate(am_TutorialRewardPopup,mv3_UICreatePos,Quaternion.identity) as GameObject );
                    // The rename lets the search above match this copy on a later call.
                    g_TutorialRewardPopup.name = "TutorialRewardPopup";
                    g_TutorialRewardPopup.transform.SetParent( EpicTales.s_Instance.transform.FindChild("TutorialTouchCanvas") );
                    // Sibling index 0 makes it the first child of TutorialTouchCanvas. UI draws
                    // children in order, so the other children draw over this popup.
                    g_TutorialRewardPopup.transform.SetSiblingIndex(0);
                    m_TutorialRewardPopup = g_TutorialRewardPopup.GetComponent<TutorialRewardPopup>();
                    m_TutorialRewardPopup.Init();
                }
                else
                {
                    // The adopted scene copy keeps whatever sibling position it already has, and
                    // Init is not called on it.
                    m_TutorialRewardPopup = t_TutorialRewardPopupInScene.GetComponent<TutorialRewardPopup>();
                }
            }
            
            // Show runs on every call.
            m_TutorialRewardPopup.Show();
            
            break;
            
            // Island Ticket 결제
        case POPUPNAME_E.IslandTicketBuyPopup:
            // A grid case. The key is ms_PopupRoot plus "IslandTicketBuyPopup".
            if(m_IslandTicketBuyPopup==null)
            {
                GameObject am_IslandTicketBuyPopup = BundleResources.Load( ms_PopupRoot+ PopupKind.ToString() ) as GameObject;
                
                GameObject g_IslandTicketBuyPopup = ( Instantiate(am_IslandTicketBuyPopup,mv3_UICreatePos,Quaternion.identity) as GameObject );
                
                g_IslandTicketBuyPopup.transform.SetParent( mt_PopupGrid );
                m_IslandTicketBuyPopup = g_IslandTicketBuyPopup.GetComponent<IslandTicketBuyPopup>();
                m_IslandTicketBuyPopup.Init();
            }
            // Show runs on every call.
            m_IslandTicketBuyPopup.Show();
            
            break;
            
            // 영웅 조각 소환하기
        case POPUPNAME_E.HeroComposePopup:
            // A grid case cached in m_HeroComposePopup.
            if(m_HeroComposePopup==null)
            {
                GameObject am_HeroComposePopup = BundleResources.Load( ms_PopupRoot+ PopupKind.ToString() ) as GameObject;
                GameObject g_HeroComposePopup = ( Instantiate(am_HeroComposePopup,mv3_UICreatePos,Quaternion.identity) as GameObject );
                g_HeroComposePopup.transform.SetParent( mt_PopupGrid );
                m_HeroComposePopup = g_HeroComposePopup.GetComponent<HeroComposePopup>();
                m_HeroComposePopup.Init();
            }
            
            // Show runs on every call.
            m_HeroComposePopup.Show();
            break;
            
            // Island Ticket 보상 보기
        case POPUPNAME_E.RedIslandRewardInfoPopup:
            // The cache field is named m_RedIslandRewardPopup. The asset key still follows the
            // enum: ms_PopupRoot plus "RedIslandRewardInfoPopup".
            if(m_RedIslandRewardPopup==null)
            {
                GameObject am_RedIslandRewardInfoPopup= BundleResources.Load( ms_PopupRoot+ PopupKind.ToString() ) as GameObject;
                GameObject g_RedIslandRewardInfoPopup = ( Instantiate(am_RedIslandRewardInfoPopup,mv3_UICreatePos,Quaternion.identity) as GameObject );
                g_RedIslandRewardInfoPopup.transform.SetParent( mt_PopupGrid );
                m_RedIslandRewardPopup = g_RedIslandRewardInfoPopup.GetComponent<RedIslandRewardInfoPopup>();
                m_RedIslandRewardPopup.Init();
            }
            
            // Show runs on every call.
            m_RedIslandRewardPopup.Show();
            break;
            
            //Boss Raid Claim
        case POPUPNAME_E.BossRaidClaimPopup:
            // A grid case cached in m_BossRaidClaimPopup.
            if(m_BossRaidClaimPopup==null)
            {
                GameObject am_BossRaidClaimPopup= BundleResources.Load( ms_PopupRoot+ PopupKind.ToString() ) as GameObject;
                GameObject g_BossRaidClaimPopup = ( Instantiate(am_BossRaidClaimPopup,mv3_UICreatePos,Quaternion.identity) as GameObject );
                g_BossRaidClaimPopup.transform.SetParent( mt_PopupGrid );
                m_BossRaidClaimPopup = g_BossRaidClaimPopup.GetComponent<BossRaidClaimPopup>();
                m_BossRaidClaimPopup.Init();
            }
            
            // Show runs on every call.
            m_BossRaidClaimPopup.Show();
            break;
            
            
        // A grid case. The key is ms_PopupRoot plus "EvolutionPopup".
        case POPUPNAME_E.EvolutionPopup:
            if(m_EvolutionPopup==null)
            {
                GameObject am_EvolutionPopup= BundleResources.Load( ms_PopupRoot+ PopupKind.ToString() ) as GameObject;
                GameObject g_EvolutionPopup = ( Instantiate(am_EvolutionPopup,mv3_UICreatePos,Quaternion.identity) as GameObject );
                g_EvolutionPopup.transform.SetParent( mt_PopupGrid );
                m_EvolutionPopup = g_EvolutionPopup.GetComponent<EvolutionPopup>();
                m_EvolutionPopup.Init();
            }
            
            // Show runs on every call.
            m_EvolutionPopup.Show();
            break;
            
            
            // 진화석 교환창
        case POPUPNAME_E.EvolStoneExchangePopup:
            // A grid case cached in m_EvolStoneExchangePopup.
            if(m_EvolStoneExchangePopup==null)
            {
                GameObject am_EvolStoneExchangePopup= BundleResources.Load( ms_PopupRoot+ PopupKind.ToString() ) as GameObject;
                GameObject g_EvolStoneExchangePopup = ( Instantiate(am_EvolStoneExchangePopup,mv3_UICreatePos,Quaternion.identity) as GameObject );
                g_EvolStoneExchangePopup.transform.SetParent( mt_PopupGrid );
                m_EvolStoneExchangePopup = g_EvolStoneExchangePopup.GetComponent<EvolStoneExchangePopup>();
                m_EvolStoneExchangePopup.Init();
            }
            
            // Show runs on every call.
            m_EvolStoneExchangePopup.Show();
            break;
            
            
        // A grid case. The key is ms_PopupRoot plus "GuildSkillAskPopup".
        case POPUPNAME_E.GuildSkillAskPopup:
            if(m_GuildSkillAskPopup==null)
            {
                GameObject am_GuildSkillAskPopup= BundleResources.Load( ms_PopupRoot+ PopupKind.ToString() ) as GameObject;
                GameObject g_GuildSkillAskPopup = ( Instantiate(am_GuildSkillAskPopup,mv3_UICreatePos,Quaternion.identity) as GameObject );
                g_GuildSkillAskPopup.transform.SetParent( mt_PopupGrid );
                m_GuildSkillAskPopup = g_GuildSkillAskPopup.GetComponent<GuildSkillAskPopup>();
                m_GuildSkillAskPopup.Init();
            }

            // Show runs on every call.
            m_GuildSkillAskPopup.Show();
            break;
            
        // A grid case cached in m_WebPopup.
        case POPUPNAME_E.WebPopup:
            if(m_WebPopup==null)
            {
                GameObject am_WebPopup = BundleResources.Load( ms_PopupRoot+ PopupKind.ToString() ) as GameObject;
                GameObject g_WebPopup = ( Instantiate(am_WebPopup,mv3_UICreatePos,Quaternion.identity) as GameObject );
                g_WebPopup.transform.SetParent( mt_PopupGrid );
                m_WebPopup = g_WebPopup.GetComponent<WebPopup>();
                m_WebPopup.Init();
            }
            
            // Show runs on every call.
            m_WebPopup.Show();
            break;
            
        // A grid case. The key is ms_PopupRoot plus "VolcanoIslandRankPopup".
        case POPUPNAME_E.VolcanoIslandRankPopup:
            if(m_VolcanoIslandRankPopup==null)
            {
                GameObject am_VolcanoIslandRankPopup = BundleResources.Load( ms_PopupRoot+ PopupKind.ToString() ) as GameObject;
                GameObject g_VolcanoIslandRankPopup = ( Instantiate(am_VolcanoIslandRankPopup,mv3_UICreatePos,Quaternion.identity) as GameObject );
                g_VolcanoIslandRankPopup.transform.SetParent( mt_PopupGrid );
                m_VolcanoIslandRankPopup = g_VolcanoIslandRankPopup.GetComponent<VolcanoIslandRankPopup>();
                m_VolcanoIslandRankPopup.Init();
            }
            
            // Show runs on every call.
            m_VolcanoIslandRankPopup.Show();
            break;
            
            
        // A grid case cached in m_TreasureEventRewardPopup.
        case POPUPNAME_E.TreasureEventRewardPopup:
            if(m_TreasureEventRewardPopup==null)
            {
                GameObject am_TreasureEventRewardPopup = BundleResources.Load( ms_PopupRoot+ PopupKind.ToString() ) as GameObject;
                GameObject g_TreasureEventRewardPopup = ( Instantiate(am_TreasureEventRewardPopup,mv3_UICreatePos,Quaternion.identity) as GameObject );
                g_TreasureEventRewardPopup.transform.SetParent( mt_PopupGrid );
                m_TreasureEventRewardPopup = g_TreasureEventRewardPopup.GetComponent<TreasureEventRewardPopup>();
                m_TreasureEventRewardPopup.Init();
            }
            // Show runs on every call.
            m_TreasureEventRewardPopup.Show();
            break;
        // A grid case. The key is ms_PopupRoot plus "BeginnerLoginRewardPopup".
        case POPUPNAME_E.BeginnerLoginRewardPopup:
            if(m_BeginnerLoginRewardPopup==null)
            {
                GameObject am_BeginnerLoginRewardPopup = BundleResources.Load( ms_PopupRoot+ PopupKind.ToString() ) as GameObject;
                GameObject g_BeginnerLoginRewardPopup = ( Instantiate(am_BeginnerLoginRewardPopup,mv3_UICreatePos,Quaternion.identity) as GameObject );
                g_BeginnerLoginRewardPopup.transform.SetParent( mt_PopupGrid );
                m_BeginnerLoginRewardPopup = g_BeginnerLoginRewardPopup.GetComponent<BeginnerLoginRewardPopup>();
                m_BeginnerLoginRewardPopup.Init();
            }
            // Show runs on every call.
            m_BeginnerLoginRewardPopup.Show();
            break;
            
        // The asset key follows the enum, ms_PopupRoot plus "EventBossMissionRewardPopup". The
        // field and the component type are both EventBossMissionPopup.
        case POPUPNAME_E.EventBossMissionRewardPopup:
            if(m_EventBossMissionPopup==null)
            {
                GameObject am_EventBossMissionPopup = BundleResources.Load( ms_PopupRoot+ PopupKind.ToString() ) as GameObject;
                GameObject g_EventBossMissionPopup = ( Instantiate(am_EventBossMissionPopup,mv3_UICreatePos,Quaternion.identity) as GameObject );
                g_EventBossMissionPopup.transform.SetParent( mt_PopupGrid );
                m_EventBossMissionPopup = g_EventBossMissionPopup.GetComponent<EventBossMissionPopup>();
                m_EventBossMissionPopup.Init();
            }
            // Show runs on every call.
            m_EventBossMissionPopup.Show();
            break;
            
        // A grid case cached in m_EventBossRankingPopup.
        case POPUPNAME_E.EventBossRankingPopup:
            if(m_EventBossRankingPopup==null)
            {
                GameObject am_EventBossRankingPopup = BundleResources.Load( ms_PopupRoot+ PopupKind.ToString() ) as GameObject;
                GameObject g_EventBossRankingPopup = ( Instantiate(am_EventBossRankingPopup,mv3_UICreatePos,Quaternion.identity) as GameObject );
                g_EventBossRankingPopup.transform.SetParent( mt_PopupGrid );
                m_EventBossRankingPopup = g_EventBossRankingPopup.GetComponent<EventBossRankingPopup>();
                m_EventBossRankingPopup.Init();
            }
            // Show runs on every call.
            m_EventBossRankingPopup.Show();
            break;
            
        // A grid case. The key is ms_PopupRoot plus "EventBossGotoMailPopup".
        case POPUPNAME_E.EventBossGotoMailPopup:
            if(m_EventBossGotoMailPopup==null)
            {
                GameObject am_EventBossGotoMailPopup = BundleResources.Load( ms_PopupRoot+ PopupKind.ToString() ) as GameObject;
                GameObject g_EventBossGotoMailPopup = ( Instantiate(am_EventBossGotoMailPopup,mv3_UICreatePos,Quaternion.identity) as GameObject );
                g_EventBossGotoMailPopup.transform.SetParent( mt_PopupGrid );
                m_EventBossGotoMailPopup = g_EventBossGotoMailPopup.GetComponent<EventBossGotoMailPopup>();
                m_EventBossGotoMailPopup.Init();
            }
            // Show runs on every call.
            m_EventBossGotoMailPopup.Show();
            break;
            
            
        // A grid case cached in m_EventBossHelpReqPopup.
        case POPUPNAME_E.EventBossHelpReqPopup:
            if(m_EventBossHelpReqPopup==null)
            {
                GameObject am_EventBossHelpReqPopup = BundleResources.Load( ms_PopupRoot+ PopupKind.ToString() ) as GameObject;
                GameObject g_EventBossHelpReqPopup = ( Instantiate(am_EventBossHelpReqPopup,mv3_UICreatePos,Quaternion.identity) as GameObject );
                g_EventBossHelpReqPopup.transform.SetParent( mt_PopupGrid );
                m_EventBossHelpReqPopup = g_EventBossHelpReqPopup.GetComponent<EventBossHelpReqPopup>();
                m_EventBossHelpReqPopup.Init();
            }
            // Show runs on every call.
            m_EventBossHelpReqPopup.Show();
            break;
            
        // A grid case. The key is ms_PopupRoot plus "SetUpBuyAgePopup".
        case POPUPNAME_E.SetUpBuyAgePopup:
            if(m_SetUpBuyAgePopup==null)
            {
                GameObject am_SetUpBuyAgePopup = BundleResources.Load( ms_PopupRoot+ PopupKind.ToString() ) as GameObject;
                GameObject g_SetUpBuyAgePopup = ( Instantiate(am_SetUpBuyAgePopup,mv3_UICreatePos,Quaternion.identity) as GameObject );
                g_SetUpBuyAgePopup.transform.SetParent( mt_PopupGrid );
                m_SetUpBuyAgePopup = g_SetUpBuyAgePopup.GetComponent<SetUpBuyAgePopup>();
                m_SetUpBuyAgePopup.Init();
            }
            // Show runs on every call.
            m_SetUpBuyAgePopup.Show();
            break;
        }
        
        // This runs for every kind other than NONE. That includes kinds with no case, kinds placed
        // under Canvas, ForwardCanvas or TutorialTouchCanvas, and kinds left at the scene root.
        // The grid is what gets recorded in each of those cases.
        currentShowingCanvas = mt_PopupGrid.gameObject;
    }
}
