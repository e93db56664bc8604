/*
 * Shows the hero story screen as one of two child views, chosen by the shared
 * EpicTales.s_Instance.m_iHeroStorySubPage: sub page 0 shows the first step and any other value
 * shows the second step. Each view is instantiated the first time it is needed, then kept and
 * toggled active, and its SettingPage runs on every call so it reflects current global state. The
 * Next button asks for confirmation and then runs CoRefreshHeroStoryData. That coroutine sends the
 * player's top battle power and the next sub page to the server, writes the returned heroes,
 * partners, ticket count, sub page and reset time into EpicTales, and calls SettingMenu again to
 * redraw.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

//=====================================================================
// HeroStoryMenu
//=====================================================================
public class HeroStoryMenu : UIMenu {
    //=======================================================
    // 변수
    //=======================================================
    
    // get components
    public  HeroStoryFirstStep  firstStep;
    /// <summary>
    /// Both step views may be null until SettingMenu first instantiates them; after that the same
    /// instances are reused and only activated or deactivated.
    /// </summary>
    public  HeroStorySecondStep secondStep;
    
    /// <summary>
    /// Arrow shown by CheckArrow; SettingMenu moves it to the last sibling so it draws above a
    /// freshly added step view.
    /// </summary>
    public GameObject arrowObj;
    	
    public GameObject boostIcon;
    
    //=====================================================================
    // 함수 public
    //=====================================================================
    
    public void SettingMenu() {
        // Sub page 0 selects the first step view; every other value selects the second step view
        // and hides the first.
        if ( EpicTales.s_Instance.m_iHeroStorySubPage == 0 ) {
            if ( secondStep != null ) {
                secondStep.gameObject.SetActive( false );
            }
            
            if ( firstStep == null ) {
                // The first step prefab comes from the bundle by path, while the second step
                // prefab is taken from a field on EpicTales.
                GameObject prefab = BundleResources.Load("Prefabs/UI/Menu/HeroStoryFirstStepMenu") as GameObject;
                GameObject go     = GameObject.Instantiate( prefab );
                firstStep         = go.GetComponent<HeroStoryFirstStep>();
                // SetParent with one argument keeps the world position, so scale and local
                // position are reset to fit under this menu.
                firstStep.transform.SetParent( this.transform );
                firstStep.transform.localScale    = Vector3.one;
                firstStep.transform.localPosition = Vector3.zero;
            }
            else {
                firstStep.gameObject.SetActive( true );
            }
            // Called both after creation and after reactivation, so the page is rebuilt on every
            // SettingMenu call.
            firstStep.SettingPage();
            
            // A newly instantiated view becomes the last child, so the boost icon and then the
            // arrow are raised again; the arrow, moved last, ends up on top.
            boostIcon.transform.SetAsLastSibling();
            arrowObj.transform.SetAsLastSibling();
        }
        else {
            if ( firstStep != null ) {
                firstStep.gameObject.SetActive( false );
            }
            
            if ( secondStep == null ) {
                // Unlike the first step, this prefab comes from EpicTales rather than from a
                // bundle path.
                GameObject prefab = EpicTales.s_Instance.HeroStorySecondStepMenu;
                GameObject go     = GameObject.Instantiate( prefab );
                secondStep         = go.GetComponent<HeroStorySecondStep>();
                secondStep.transform.SetParent( this.transform );
                secondStep.transform.localScale    = Vector3.one;
                secondStep.transform.localPosition = Vector3.zero;
            }
            else {
                secondStep.gameObject.SetActive( true );
            }
            secondStep.SettingPage();
            
            boostIcon.transform.SetAsLastSibling();
            arrowObj.transform.SetAsLastSibling();
        }
        
        // Runs after the step view is set up, so the arrow matches the sub page that was just
        // shown.
        CheckArrow();
        
        // Closes tutorial 44 when it is active; the coroutine runs on EpicTales, so it does not
        // depend on this menu staying active.
        if ( EpicTales.IsTutorial(44) ) {
			EpicTales.s_Instance.StartCoroutine(EpicTales.s_Instance.coEndTutorial(44));
        }
    }

    public void HideMenu() {
        UIManager.s_Instance.HideMenu( MENUNAME_E.HeroStoryMenu, false );
    }
    
    /// <summary>
    /// Only the second step view has a tooltip to refresh; on the first step this does nothing
    /// unless the second step was created earlier.
    /// </summary>
    public override void ShowTooltip()
    {
        if ( secondStep != null ) {
            secondStep.SetToolTip();
        }
    }
    //=====================================================================
    // 함수 private
    //=====================================================================
    private void CheckArrow() {
        // Sub page 0 always shows the arrow. Sub page p checks stage indices (p-1)*2 and (p-1)*2+1
        // of table 4001; for p = 3 that is indices 4 and 5. The arrow shows only when both stages
        // have ClearCount above 0 and NeedGetReward set, which the reward request sets after a
        // successful claim.
        if ( EpicTales.s_Instance.m_iHeroStorySubPage == 0 ) {
            arrowObj.gameObject.SetActive( true );
        }
        else {
            bool bActive = true;
            for ( int i = (EpicTales.s_Instance.m_iHeroStorySubPage - 1) * 2; i < (EpicTales.s_Instance.m_iHeroStorySubPage) * 2; i++ ) {
                if ( EpicTales.s_Instance.m_protoDataMgr.heroStoryElementDic[4001].stageElement[i].ClearCount <= 0 || EpicTales.s_Instance.m_protoDataMgr.heroStoryElementDic[4001].stageElement[i].NeedGetReward == false ) {
                    bActive = false;
                }
            }
            arrowObj.gameObject.SetActive( bActive );
        }
    }
    
    //=====================================================================
    // ClickNextBtn
    //=====================================================================
    public void ClickNextBtn() {
        // The ticket check applies only on the first step; from the second step the confirmation
        // is always offered.
        if ( EpicTales.s_Instance.m_iHeroStoryTicket <= 0 && EpicTales.s_Instance.m_iHeroStorySubPage == 0 ) {
            UIManager.s_Instance.ShowPopup( POPUPNAME_E.NoticePopup, false );
            UIManager.s_Instance.m_NoticePopup.Setting(Translation.GetStr(10171));
        }
        else {
            UIManager.s_Instance.ShowPopup( POPUPNAME_E.ChoosePopup, false );
            // The callback runs with the player's choice; on cancel nothing else happens here.
            UIManager.s_Instance.m_ChoosePopup.SettingPopup( true, Translation.GetStr(4136), Translation.GetStr(4137), Translation.GetStr(10125), (bOk) => {
                if ( bOk ) {
                    UIManager.s_Instance.HidePopup( POPUPNAME_E.ChoosePopup );
    
                    // If there is no connection, the popup is already hidden and no request is
                    // sent.
                    if ( NetworkMgr.IsConnected() ) {
                        StartCoroutine(CoRefreshHeroStoryData());
                    }
                }
            });
        
        }
    }
    
    //=====================================================================
    // CoRefreshHeroStoryData
    //=====================================================================
    public IEnumerator CoRefreshHeroStoryData() {

        // Sends the combined battle power of the top 6 heroes and the current sub page plus one;
        // the five response types map in order to Result1 through Result5.
        var response = NetworkMgr.GameServer.SendOPREncrypted<List<SvrHeroStory>, List<ArenaSystem.ArenaStoryDTO>, int, byte, float>("sendHeroStoryRefresh", EpicTales.s_Instance.GetTopBattlePower(6), (byte)EpicTales.s_Instance.m_iHeroStorySubPage + 1);

        // Waits for the server while a loading bar is shown; the results are read only after this
        // returns.
        yield return response.WaitUntilDoneWithLoadingBar();
        
        if ( response.IsSucceeded ) {

            // Refreshing from the first step resets every hero's hero story HP to 100 and MP to 0,
            // then re-sorts the adventure hero list. The keys are copied into a list so each entry
            // can be reached by position.
            if ( EpicTales.s_Instance.m_iHeroStorySubPage == 0 ) {
                BaseElementDic dic = EpicTales.s_Instance.baseObjDic;
                List<int> dicKeys = new List<int>(dic.Keys);
                for ( int i = 0; i < dic.Count; ++i ) {
                    dic[dicKeys[i]].m_HeroStoryHp = 100;
                    dic[dicKeys[i]].m_HeroStoryMp = 0;
                }
                EpicTales.s_Instance.SetSortAdventureHeroBaseObjList();
            }
            
            // Each hero story record returned by the server is applied through SetHeroStoryInfo.
            for ( int i = 0; i < response.Result1.Count; ++i ) {
                // set info
                EpicTales.s_Instance.SetHeroStoryInfo(response.Result1[i]);
            }
            
            // The partner list is replaced as a whole; stage cells look up partners here by
            // matching Id to a stage's GroupNo.
            EpicTales.s_Instance.m_ArenaStoryPartner = response.Result2;
			
            //티켓 갯수
            EpicTales.s_Instance.m_iHeroStoryTicket = response.Result3;
            //0 : 1 ~ 10, 1 : 11 ~ 20, .. etc
            EpicTales.s_Instance.m_iHeroStorySubPage = response.Result4;
            //refesh 될 시간
            EpicTales.s_Instance.m_fDailyInitTime = response.Result5 + TimeManager.realtimeSinceStartup;
            
            // Runs after the new sub page is stored, so the step view that matches the server's
            // answer is shown.
            SettingMenu();
            
            // Tutorial 45 is closed only after a successful refresh.
            if ( EpicTales.IsTutorial(45) ) {
				EpicTales.s_Instance.StartCoroutine(EpicTales.s_Instance.coEndTutorial(45));
            }

			DBG.Log("Refresh HeroStory Succese");
        }
        else {
            // Return codes 17, 13 and 101 each show their own notice text; any other failure goes
            // to ProcessError and is logged.
            if ( response.ReturnCode == 17) {
                UIManager.s_Instance.ShowPopup( POPUPNAME_E.NoticePopup, false );
				UIManager.s_Instance.m_NoticePopup.Setting(Translation.GetStr(10172));
            }
            else if ( response.ReturnCode == 13 ) {
                UIManager.s_Instance.ShowPopup( POPUPNAME_E.NoticePopup, false );
				UIManager.s_Instance.m_NoticePopup.Setting(Translation.GetStr(4138));
            }
            else if ( response.ReturnCode == 101 ) {
                UIManager.s_Instance.ShowPopup( POPUPNAME_E.NoticePopup, false );
				UIManager.s_Instance.m_NoticePopup.Setting(Translation.GetStr(314));
            }
            else {
                NetworkMgr.Instance.ProcessError( response );
				DBG.Log(response.ReturnCode);
            }
        }

        // Runs on success and on failure, hiding the confirmation popup again if the manager still
        // holds it.
        if (UIManager.s_Instance.m_ChoosePopup) {
            UIManager.s_Instance.HidePopup( POPUPNAME_E.ChoosePopup );
        }
    }
}
