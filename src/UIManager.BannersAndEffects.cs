/*
 * Sequences the startup reward popups and the purchase-banner queue for this UI manager, and
 * spawns short-lived screen effects. A coroutine waits for any open banner to close, then shows
 * the beginner login reward, waits while it is flagged open, and then shows the daily attendance
 * reward, which leads on to the notice or quest-dialogue step. OpenBannerPopup walks the banner
 * sources in a fixed priority: start pack, level pack, catalogue packages, lose, then growth. It
 * hands a list to a BannerPopupMgr that is created on first need. Much of the shared state is
 * flags on EpicTales.s_Instance that these methods read and clear. Two network callbacks raise
 * notification flags and icons, and Update turns level-up or system-open flags into one popup.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;

using Locus.NetMessage;

public partial class UIManager : MonoBehaviour
{
    /// <summary>
    /// Polls once per frame with yield return null. It runs the beginner popup before the day popup
    /// because both require m_FirstStart, and only OpenDayRewardPopup clears it.
    /// </summary>
    public IEnumerator CoOpenDayRewardPopup()
    {
        while (EpicTales.s_Instance.isBannerOpen)
        {
            yield return null;
        }

        // Without a connection the sequence ends here and neither reward popup is shown.
        if (NetworkMgr.IsConnected() == false)
            yield break;

        OpenBeginnerLoginRewardPopup();

        // If OpenBeginnerLoginRewardPopup declined to open, the flag is still false and this loop
        // exits at once.
        while (EpicTales.s_Instance.isBeginnerLoginReward)
        {
            yield return null;
        }

        OpenDayRewardPopup();
    }

    public void OpenDayRewardPopup()
    {
        // The attendance popup needs the first-start flag, an unclaimed reward and fewer than 28
        // attendances. For example, a count of 27 opens it, while 28 falls through to the notice
        // branch.
        if (EpicTales.s_Instance.m_FirstStart && !EpicTales.s_Instance.m_AttendReward && EpicTales.s_Instance.m_AttendCount < 28)
        {
            // Both branches clear m_FirstStart, so one flag setting yields at most one attendance
            // popup or one notice step.
            EpicTales.s_Instance.m_FirstStart = false;
            s_Instance.ShowPopup(POPUPNAME_E.DayRewardPopup, false);
            s_Instance.m_DayRewardPopup.SettingPopup(true);
            StartCoroutine(CoNotiPopup());
        }
        else if (EpicTales.s_Instance.m_FirstStart == true)
        {
            EpicTales.s_Instance.m_FirstStart = false;
            OpenNotiPopup();
        }
    }

    public void OpenBeginnerLoginRewardPopup()
    {
        // Opens only on first start, when not already showing, when the reward is unclaimed and
        // when the count is below 7. Setting isBeginnerLoginReward is what holds
        // CoOpenDayRewardPopup in its wait loop.
        if (EpicTales.s_Instance.m_FirstStart && !EpicTales.s_Instance.isBeginnerLoginReward && !EpicTales.s_Instance.m_BeginnerLoginReward && EpicTales.s_Instance.m_BeginnerLoginCount < 7)
        {
            EpicTales.s_Instance.isBeginnerLoginReward = true;
            s_Instance.ShowPopup(POPUPNAME_E.BeginnerLoginRewardPopup, false);
            s_Instance.m_BeginnerLoginRewardPopup.SettingPopup();
        }
    }

    public void OpenNotiPopup()
    {
        // A pending quest dialogue takes precedence over CheckFuncOpen. Clearing the flag means
        // the next call goes to CheckFuncOpen instead.
        if (EpicTales.s_Instance.isQuestDialogue)
        {
            EpicTales.s_Instance.isQuestDialogue = false;
            EpicTales.s_Instance.tutorialMgr.SetDialogueData(133, false);
            return;
        }
        else
        {
            CheckFuncOpen();
        }
    }

    public void OpenBannerPopup()
    {
        // The first call after m_BannerFirstStart is set only opens the event popup through
        // GoodsCanvas, if present, and queues no banner. Later calls go through the priority chain
        // below.
        if (EpicTales.s_Instance.m_BannerFirstStart)
        {
            EpicTales.s_Instance.m_BannerFirstStart = false;

            if (GoodsCanvas.s_Instance != null)
            {
                GoodsCanvas.s_Instance.ClickEventPopup();
            }

            return;
        }

        //start
        List<ProtoADSList> StartPack = new List<ProtoADSList>();
        // A null result means the start pack is bought or its banner was already dismissed.
        ProtoADSList StartProduct = OpenStartBannerPopup();
        if (StartProduct != null) StartPack.Add(StartProduct);
        if(StartPack.Count > 0)
        {
            // The banner manager is loaded from the bundle and instantiated once, then reused from
            // EpicTales on later calls. The same pattern repeats in each branch.
            if (EpicTales.s_Instance.m_BannerPopupMgr == null)
            {
                GameObject BannerPopupGo = BundleResources.Load("Prefabs/UI/Popup/BannerPopup") as GameObject;
                GameObject BannerPopup = (GameObject)Instantiate(BannerPopupGo, Vector3.zero, Quaternion.identity);
                EpicTales.s_Instance.m_BannerPopupMgr = BannerPopup.GetComponent<BannerPopupMgr>();
            }
            EpicTales.s_Instance.m_BannerPopupMgr.SetAdsList(StartPack);
            // Returning stops lower-priority banners from being considered during this call.
            return;
        }

        //LevelUp
        OpenLevelUpBannerPopup();

        //package
        List<ProtoADSList> PackageProduct = OpenPackageBannerPopup();
        // This is reached only when no start pack was queued. OpenLevelUpBannerPopup, called just
        // before, gives the manager its own list and does not stop the chain.
        if (PackageProduct.Count > 0)
        {
            if (EpicTales.s_Instance.m_BannerPopupMgr == null)
            {
                GameObject BannerPopupGo = BundleResources.Load("Prefabs/UI/Popup/BannerPopup") as GameObject;
                GameObject BannerPopup = (GameObject)Instantiate(BannerPopupGo, Vector3.zero, Quaternion.identity);
                EpicTales.s_Instance.m_BannerPopupMgr = BannerPopup.GetComponent<BannerPopupMgr>();
            }
            EpicTales.s_Instance.m_BannerPopupMgr.SetAdsList(PackageProduct);
            return;
        }

        //Lose
        OpenLoseBannerPopup();

        //Growth
        List<ProtoADSList> GrowthPack = new List<ProtoADSList>();
        // The growth banners are reached only when the start and package steps queued nothing.
        ProtoADSList GrowthProduct = OpenGrowthBannerPopup();
        if (GrowthProduct != null) GrowthPack.Add(GrowthProduct);
        if (GrowthPack.Count > 0)
        {
            if (EpicTales.s_Instance.m_BannerPopupMgr == null)
            {
                GameObject BannerPopupGo = BundleResources.Load("Prefabs/UI/Popup/BannerPopup") as GameObject;
                GameObject BannerPopup = (GameObject)Instantiate(BannerPopupGo, Vector3.zero, Quaternion.identity);
                EpicTales.s_Instance.m_BannerPopupMgr = BannerPopup.GetComponent<BannerPopupMgr>();
            }
            EpicTales.s_Instance.m_BannerPopupMgr.SetAdsList(GrowthPack);
            return;
        }
    }

    public ProtoADSList OpenStartBannerPopup()
    {
        // A bought start pack is never offered again.
        if (EpicTales.s_Instance.m_PackageShop.StartPackBuy)
            return null;

        // Once the key BannerStartPack exists in PlayerPrefs, the banner is not offered. Special
        // products like this one carry a fixed product string rather than a catalogue index.
        if (!PlayerPrefsMgr.HasKey("BannerStartPack"))
        {
            ProtoADSList Pack = new ProtoADSList();
            Pack.ADSNo = 0;
            Pack.ADSUrl = "StartPack";
            Pack.paramList = new ParamData();
            Pack.paramList.special = true;
            Pack.paramList.product = "0";
            return Pack;
        }

        return null;
    }

    public void OpenLevelUpBannerPopup()
    {
        // At step 8 or above there are no further level packs to offer.
        if (EpicTales.s_Instance.m_PackageShop.LevelPackBuyStep >= 8)
            return;

        // Integer division sets how many packs the level allows. For example, level 35 gives 35 /
        // 10 = 3, so step 2 shows the banner and step 3 does not. Below level 20 nothing is
        // offered.
        if (EpicTales.s_Instance.m_iLordLevel >= 20 && EpicTales.s_Instance.m_PackageShop.LevelPackBuyStep < EpicTales.s_Instance.m_iLordLevel / 10)
        {
            ProtoADSList Pack = new ProtoADSList();
            Pack.ADSNo = 0;
            Pack.ADSUrl = "LevelPack";
            Pack.paramList = new ParamData();
            Pack.paramList.special = true;
            Pack.paramList.product = "1";
            List<ProtoADSList> LevelPack = new List<ProtoADSList>();
            LevelPack.Add(Pack);

            if (EpicTales.s_Instance.m_BannerPopupMgr == null)
            {
                GameObject BannerPopupGo = BundleResources.Load("Prefabs/UI/Popup/BannerPopup") as GameObject;
                GameObject BannerPopup = (GameObject)Instantiate(BannerPopupGo, Vector3.zero, Quaternion.identity);
                EpicTales.s_Instance.m_BannerPopupMgr = BannerPopup.GetComponent<BannerPopupMgr>();
            }
            // Unlike the other branches, this passes false as the second argument and returns
            // nothing to its caller.
            EpicTales.s_Instance.m_BannerPopupMgr.SetAdsList(LevelPack, false);
        }
    }

    //package
    public List<ProtoADSList> OpenPackageBannerPopup()
    {
        List<ProtoADSList> Packages = new List<ProtoADSList>();
        // Iterates a copied list, so the loop is not affected if RootSingleTone's list changes
        // meanwhile.
        List<ProtoPackageList> ProtoPackages_temp = new List<ProtoPackageList>(RootSingleTone.s_Instance.packageList);
        for (int i = 0; i < ProtoPackages_temp.Count; ++i)
        {
            // The dismissal key uses the package's position in the list, not Pack.No.
            if (!PlayerPrefsMgr.HasKey("BannerPackage" + i))
            {
                ProtoPackageList Pack = ProtoPackages_temp[i];
                //구매가능기간이 지났는지, 구매횟수를넘었는지
                // 구매제한 기간
                if (s_Instance.IsPackageBuyPeriod(Pack) <= 0) continue;
                // A BuyCount of 0 means no limit. PackBuyCountList is indexed by No - 1, so No is
                // 1-based. For example, No 3 with BuyCount 2 and PackBuyCountList[2] equal to 2 is
                // skipped.
                if (Pack.BuyCount > 0 && EpicTales.s_Instance.m_PackageShop.PackBuyCountList[Pack.No - 1] >= Pack.BuyCount) continue;

                ProtoADSList product = new ProtoADSList();
                product.ADSNo = Pack.No;
                product.ADSUrl = Pack.Url;
                product.ImgName = Pack.ImgName;
                product.Desc = Pack.Desc;
                product.paramList = new ParamData();
                product.paramList.special = false;
                // Catalogue packages set special to false and send the zero-based index No - 1 as
                // the product string.
                product.paramList.product = (Pack.No - 1).ToString();
                Packages.Add(product);
            }
        }

        return Packages;
    }

    public void OpenLoseBannerPopup()
    {
        // After a battle loss the flag is consumed and this step is skipped for this call.
        if (EpicTales.s_Instance.m_BattleLose)
        {
            EpicTales.s_Instance.m_BattleLose = false;
            return;
        }

        List<ProtoADSList> LoseProduct = new List<ProtoADSList>();
        if (LoseProduct.Count > 0)
        {
            if (EpicTales.s_Instance.m_BannerPopupMgr == null)
            {
                GameObject BannerPopupGo = BundleResources.Load("Prefabs/UI/Popup/BannerPopup") as GameObject;
                GameObject BannerPopup = (GameObject)Instantiate(BannerPopupGo, Vector3.zero, Quaternion.identity);
                EpicTales.s_Instance.m_BannerPopupMgr = BannerPopup.GetComponent<BannerPopupMgr>();
            }
            EpicTales.s_Instance.m_BannerPopupMgr.SetAdsList(LoseProduct);
        }
    }

    public ProtoADSList OpenGrowthBannerPopup()
    {
        // Lord level picks the tier: 50 or below offers the first growth pack, and 51 to 80 offers
        // the second. For example, level 60 skips the first tier and gets the second if it is
        // unbought and its key is absent. Above 80, neither is offered.
        if (!EpicTales.s_Instance.m_PackageShop.Growth1thPackBuy && EpicTales.s_Instance.m_iLordLevel <= 50 && !PlayerPrefsMgr.HasKey("BannerGrowth1thPack"))
        {
            ProtoADSList Pack = new ProtoADSList();
            Pack.ADSNo = 0;
            Pack.ADSUrl = "Growth1thPack";
            Pack.paramList = new ParamData();
            Pack.paramList.special = true;
            Pack.paramList.product = "4";
            return Pack;
        }
        if (!EpicTales.s_Instance.m_PackageShop.Growth2thPackBuy && EpicTales.s_Instance.m_iLordLevel > 50 && EpicTales.s_Instance.m_iLordLevel <= 80 && !PlayerPrefsMgr.HasKey("BannerGrowth2thPack"))
        {
            ProtoADSList Pack = new ProtoADSList();
            Pack.ADSNo = 0;
            Pack.ADSUrl = "Growth2thPack";
            Pack.paramList = new ParamData();
            Pack.paramList.special = true;
            Pack.paramList.product = "5";
            return Pack;
        }

        return null;
    }

    /// <summary>
    /// Logs the friend sync result and raises a flag only for each category reported as Added. It
    /// never clears flags, so a failed returnCode still updates them.
    /// </summary>
    public void getSyncInfoOPRDelegate(sbyte returnCode, eSyncFlagGlobal myFriendSync, eSyncFlagGlobal reqFriendSync, eSyncFlagGlobal friendGiftSync)
    {
        if (returnCode == 0)
        {
            DBG.Log("[getSyncInfoOPR] Success ");
        }
        else
        {
            DBG.Log("[getSyncInfoOPR] response FAIL. returnCode : " + returnCode.ToString());
        }

        DBG.Log("[getSyncInfoOPR] myFriendSync : " + myFriendSync.ToString());
        DBG.Log("[getSyncInfoOPR] reqFriendSync : " + reqFriendSync.ToString());
        DBG.Log("[getSyncInfoOPR] friendGiftSync : " + friendGiftSync.ToString());

        if (myFriendSync == eSyncFlagGlobal.Added)
        {
            EpicTales.s_Instance.bMyFriend = true;
        }

        if (reqFriendSync == eSyncFlagGlobal.Added)
        {
            EpicTales.s_Instance.bReqFriend = true;
        }

        if (friendGiftSync == eSyncFlagGlobal.Added)
        {
            EpicTales.s_Instance.bFriendGift = true;
        }
        // The flags accumulate across calls, so the cooperative icon stays driven by any earlier
        // Added result until the flags are cleared elsewhere.
        if (EpicTales.s_Instance.bFriendGift || EpicTales.s_Instance.bReqFriend || EpicTales.s_Instance.bMyFriend)
        {
            MainMenuLowBtnManager.sInstance.mg_CooperativeNotifyIcon.SetActive(true);
        }
    }

    /// <summary>
    /// On failure, returnCode is passed to PostErrorCheck and logged as a PostErrorCode name, and
    /// the count is still processed afterwards.
    /// </summary>
    public void getSyncInfoPostOPRDelegate(sbyte returnCode, eSyncFlagGlobal postSync, int postCnt)
    {
        if (returnCode == 0)
        {
            DBG.Log("[getSyncInfoPostOPR] Success ");
        }
        else
        {
            EpicTales.s_Instance.PostErrorCheck(returnCode);
            DBG.Log("[getSyncInfoPostOPR] response FAIL. returnCode : " + ((PostSystem.PostErrorCode)returnCode).ToString());
        }

        DBG.Log("[getSyncInfoPostOPR] postSync : " + postSync.ToString() + " postCnt : " + postCnt);

        // A count of zero leaves bPost and the mail icon unchanged. The icon is only set when
        // GoodsCanvas exists.
        if (postCnt > 0)
        {
            EpicTales.s_Instance.bPost = true;
			if (GoodsCanvas.s_Instance != null)
			    GoodsCanvas.s_Instance.mg_MailNotifyIcon.SetActive(true);
        }
    }

    /// <summary>
    /// Polled every frame. While bAchievementNotice is false, the level-up and system-open flags
    /// persist, so the popup is deferred rather than lost.
    /// </summary>
    void Update()
    {
        if (EpicTales.s_Instance != null && (EpicTales.s_Instance.m_bLordLevelUp == true || EpicTales.s_Instance.m_eSystemOpen != eSystemOpenType.None))
        {
            if (EpicTales.s_Instance.bAchievementNotice)
            {
                s_Instance.ShowPopup(POPUPNAME_E.LordLevelUpPopup, false);

                // The kind is chosen as follows: both flags give All, a level-up alone gives
                // LevelUp, and a system open alone gives Func with the opened system.
                if (EpicTales.s_Instance.m_bLordLevelUp == true && EpicTales.s_Instance.m_eSystemOpen != eSystemOpenType.None)
                {
                    s_Instance.m_LordLevelUpPopup.SettingPopup(LordLevelUpKind_E.All, EpicTales.s_Instance.m_eSystemOpen);
                }
                else if (EpicTales.s_Instance.m_bLordLevelUp == true)
                {
                    s_Instance.m_LordLevelUpPopup.SettingPopup(LordLevelUpKind_E.LevelUp, eSystemOpenType.None);
                }
                else if (EpicTales.s_Instance.m_eSystemOpen != eSystemOpenType.None)
                {
                    s_Instance.m_LordLevelUpPopup.SettingPopup(LordLevelUpKind_E.Func, EpicTales.s_Instance.m_eSystemOpen);
                }
                // Resetting both flags after showing keeps the next frame from reopening the
                // popup.
                EpicTales.s_Instance.m_bLordLevelUp = false;
                EpicTales.s_Instance.m_eSystemOpen = eSystemOpenType.None;
            }
        }
    }

    private void AllHeroBaseObjSetting()
    {
    }

    /// <summary>
    /// Creates the compose effect once from mg_EquipComposeEffPrefab and returns the cached
    /// component afterwards.
    /// </summary>
    public EquipComposeEff getEquipComposeEff()
    {
        if (m_EquipComposeEff == null)
        {
            GameObject updatePopupPrefab = (GameObject)GameObject.Instantiate(mg_EquipComposeEffPrefab, Vector3.zero, Quaternion.identity);
            m_EquipComposeEff = updatePopupPrefab.GetComponent<EquipComposeEff>();
        }
        return m_EquipComposeEff;
    }

    public void ShowComposeAndEquipReinforceEff()
    {
        // Instantiated once at mv3_UICreatePos and then only toggled with SetActive, so repeated
        // shows reuse one object.
        if (mg_ComposeAndEquipReinforceEff == null)
        {
            GameObject popup = (GameObject)GameObject.Instantiate(mg_ComposeAndEquipReinforceEffPrefab, mv3_UICreatePos, Quaternion.identity);
            mg_ComposeAndEquipReinforceEff = popup;
        }
        mg_ComposeAndEquipReinforceEff.SetActive(true);
    }

    public void HideComposeAndEquipReinforceEff()
    {
        if (mg_ComposeAndEquipReinforceEff != null)
        {
            mg_ComposeAndEquipReinforceEff.SetActive(false);
        }
    }

    /// <summary>
    /// The prefab is loaded on first use and cached in the field. Each call spawns a new instance
    /// that is destroyed after 2 seconds.
    /// </summary>
    public void ShowLevelUp01Eff(Vector3 Position)
    {
        if (LevelUp01EffPrefab == null)
        {
            LevelUp01EffPrefab = BundleResources.Load("Prefabs/UI/UIEff/Fx_LevelUp_01") as GameObject;
        }
        CreateShowEff(LevelUp01EffPrefab, EffNewRePosition(Position), 2.0f);
    }

    public void ShowLevelUp02Eff(Vector3 Position)
    {
        if (LevelUp02EffPrefab == null)
        {
            LevelUp02EffPrefab = BundleResources.Load("Prefabs/UI/UIEff/Fx_LevelUp_02") as GameObject;
        }
        CreateShowEff(LevelUp02EffPrefab, EffNewRePosition(Position), 2.0f);
    }

    /// <summary>
    /// The click effect lives 1 second. The returned object is destroyed on schedule, so callers
    /// should not keep it.
    /// </summary>
    public GameObject ShowMineClickEff(Vector3 Position)
    {
        if (mg_EffPrefab == null)
        {
            mg_EffPrefab = BundleResources.Load("Prefabs/UI/UIEff/Fx_Mine_Push_B_01") as GameObject;
        }
        return CreateShowEff(mg_EffPrefab, EffNewRePosition(Position), 1.0f);
    }

    public GameObject ShowMineGetItemEff(Vector3 Position)
    {
        if (mg_ItemGetEffPrefab == null)
        {
            mg_ItemGetEffPrefab = BundleResources.Load("Prefabs/UI/UIEff/MineItemGetEff") as GameObject;
        }
        return CreateShowEff(mg_ItemGetEffPrefab, EffNewRePosition(Position), 2.0f);
    }

    public GameObject ShowMineGetHeroEff(Vector3 Position)
    {
        if (mg_HeroGetEffPrefab == null)
        {
            mg_HeroGetEffPrefab = BundleResources.Load("Prefabs/UI/UIEff/MineHeroGetEff") as GameObject;
        }
        return CreateShowEff(mg_HeroGetEffPrefab, EffNewRePosition(Position), 2.0f);
    }

    /// <summary>
    /// Spawns at the origin and then moves to Pos. Destroy is scheduled for DelTime seconds later,
    /// so the caller receives an instance that expires on its own.
    /// </summary>
    private GameObject CreateShowEff(GameObject Prefab, Vector3 Pos, float DelTime)
    {
        GameObject Eff = (GameObject)GameObject.Instantiate(Prefab, Vector3.zero, Quaternion.identity);
        Eff.transform.position = Pos;
        Destroy(Eff, DelTime);
        return Eff;
    }

    /// <summary>
    /// Scales a position by the ratio of the effect camera's current orthographic size to the
    /// original size from its OrthoRatioScaler. For example, an original size of 5 and a current
    /// size of 7.5 give a ratio of 1.5, so (2, -1, 0) becomes (3, -1.5, 0).
    /// </summary>
    public Vector3 EffNewRePosition(Vector3 Pos)
    {
        float OriginalSize = m_UIPopupEff.GetComponent<OrthoRatioScaler>().originalSize;
        float SizeRatio = m_UIPopupEff.orthographicSize / OriginalSize;

        Vector3 NewVec = new Vector3(Pos.x * SizeRatio, Pos.y * SizeRatio, Pos.z * SizeRatio);

        return NewVec;
    }
}
