/*
 * Shows the two stage cells of the current hero story sub page and holds the sprites those cells
 * read through UIManager.s_Instance.m_HeroStoryMenu.secondStep. SettingPage makes sure the tooltip
 * exists, fills both cells, and on sub page 1 can start a step tutorial. The tooltip is created
 * once from a prefab kept on EpicTales and is re-initialised on each call. Two buttons open the
 * coin exchange menu and the give-up popup.
 */
using UnityEngine;
using UnityEngine.UI;

//=====================================================================
// HeroStorySecondStep
//=====================================================================
public class HeroStorySecondStep : MonoBehaviour {
    //=======================================================
    // 变数
    //=======================================================
    // get components

    public  HeroStoryStageCell[]  stageCellList;
    
    // 画像
    [HideInInspector]
    public Sprite  rewardDisableSprite;
    /// <summary>
    /// These sprites are filled in Awake, not in the Inspector, and are read by HeroStoryStageCell
    /// when it sets its buttons.
    /// </summary>
    [HideInInspector]
    public Sprite  rewardEnableSprite;
    
    [HideInInspector]
    public Sprite  battleEnableBtnSprite;
    [HideInInspector]
    public Sprite  battleDisableBtnSprite;

    // tooltip
    SubInfoTooltip toolTip;
	
    //=====================================================================
    // 函数 unity
    //=====================================================================
    void Awake() {
        // Loads the reward and battle button sprites once; they need to be present before any
        // stage cell runs SetRewardState.
        rewardEnableSprite      = BundleResources.Load<Sprite>("Texture/UI/BtnUI/NBrown_Btn");
        rewardDisableSprite     = BundleResources.Load<Sprite>("Texture/UI/BtnUI/NDisable_Light_Btn");
        battleEnableBtnSprite   = BundleResources.Load<Sprite>("Texture/UI/BtnUI/NRed_Big_Btn");
        battleDisableBtnSprite  = BundleResources.Load<Sprite>("Texture/UI/BtnUI/NRed_Big_Disable_Btn");
    }
    
    void OnEnable() {
    
    }
    
    //=====================================================================
    // 函数 public
    //=====================================================================
    public void SettingPage() {
        // The tooltip is created before the cells are filled, so it exists whenever
        // HeroStoryMenu.ShowTooltip reaches it.
        SetToolTip();
        SettingCell();

        // Only on sub page 1. iStep is the page divided by 5, and the tutorial starts only when
        // the page is a positive multiple of 5, that step's tutorial applies, and dialogue 700 +
        // iStep exists; for page 10, iStep is 2 and dialogue 702 is checked.
        if ( EpicTales.s_Instance.m_iHeroStorySubPage == 1 ) {
			int iPage = EpicTales.s_Instance.m_iHeroStoryPage;
			int iStep = iPage / 5;
			if ( iPage > 0 && iPage % 5 == 0 && EpicTales.IsStepTutorial(iStep, eStageType.HeroStory) && EpicTales.s_Instance.m_protoDialogueMgr.dialogueElementDic.ContainsKey( 700 + iStep ) ) {
				EpicTales.s_Instance.StartCoroutine(EpicTales.s_Instance.coStepTutorial(iStep, eStageType.HeroStory));
			}
		}
    }
    
    //=====================================================================
    // SetToolTip
    //=====================================================================
    public void SetToolTip() {
       // Created once from the ItemInfo prefab and parented here; InitTooltip then runs on every
       // call.
       if (toolTip == null) {
            GameObject prefab = EpicTales.s_Instance.ItemInfo;
            GameObject go     = GameObject.Instantiate( prefab, Vector3.zero, Quaternion.identity) as GameObject;
            toolTip           = go.GetComponent<SubInfoTooltip>();
            toolTip.transform.SetParent( this.transform );
            toolTip.transform.localScale = Vector3.one;
        }
        toolTip.InitTooltip();
    }
    
    //=====================================================================
    // 函数 private
    //=====================================================================
    void SettingCell() {
         // Sub page p covers stage indices (p-1)*2 to p*2-1, and i % 2 picks the cell; for p = 2,
         // indices 2 and 3 go to cells 0 and 1. HeroStoryMenu shows this view only when the sub
         // page is not 0.
         for ( int i = (EpicTales.s_Instance.m_iHeroStorySubPage - 1) * 2; i < (EpicTales.s_Instance.m_iHeroStorySubPage) * 2; i++ ) {
             // set info
            HeroStoryStageCellInfo info = new HeroStoryStageCellInfo();
            info.idx = i;
            stageCellList[i%2].SettingCell(info);
        }
    }
    
    //=====================================================================
    // ui callback 
    //=====================================================================
    //=====================================================================
    // ClickExchangeBtn
    //=====================================================================
    public void ClickExchangeBtn() {
        // currentBtnNum is set before SettingMenu so that the menu is built with it.
        UIManager.s_Instance.ShowMenu( MENUNAME_E.CoinExchangeMenu );
        UIManager.s_Instance.m_CoinExchangeMenu.currentBtnNum = 4;
        UIManager.s_Instance.m_CoinExchangeMenu.SettingMenu();
    }
	
    //=====================================================================
    // ClickGiveUpBtn
    //=====================================================================
	public void ClickGiveUpBtn() {
        // Opens the give-up popup and lets it set itself up; this view keeps no state about it.
        UIManager.s_Instance.ShowPopup( POPUPNAME_E.HeroStoryGiveUpPopup, false );
        UIManager.s_Instance.m_HeroStoryGiveUpPopup.SettingPopup();
    }
}
