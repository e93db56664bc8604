/*
 * Runs the options screen: it toggles sound, vibration, display, local push, camera shake and
 * damage effect settings, changes the language and server push state, and opens account, coupon,
 * purchase-info and GM sub-popups. Each toggle flips a flag on EpicTales.s_Instance, saves it to
 * PlayerPrefs as 1 or 0, then redraws its switch from that flag. SettingPopup redraws every switch
 * from current state, so it should run whenever the popup is shown. Sub-popups are loaded from
 * bundles on first use, parented under this popup and shown over a shared modal backdrop button.
 * HidePopup closes them one at a time before closing the options popup itself.
 */
using System.Collections;
using System.Diagnostics;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

using math = System.Math;
using Debug = UnityEngine.Debug;
using SimpleJSON;
using Locus.NetMessage;

/// <summary>
/// Options popup; all switch state lives in EpicTales.s_Instance, and this class only mirrors it in
/// the UI and in PlayerPrefs.
/// </summary>
public class OptionPopup : UIPopup
{
    /// <summary>
    /// Shows the name of the current language; filled by RefreshLanguageText.
    /// </summary>
    public LocalizedText languageText;

    /// <summary>
    /// Track images of the on/off switches; their sprite becomes onBGSprite or offBGSprite.
    /// </summary>
    public Image bgmBg;
    public Image esBg;
    public Image pushBg;
    public Image battleEndBg;
    public Image displayBg;
    public Image localPushBg;
    public Image cameraShakeBg;
    public Image damageEffBg;

    /// <summary>
    /// Switch knobs; their local x becomes OnXPos when on and OffXPos when off.
    /// </summary>
    public GameObject bgmBtn;
    public GameObject esBtn;
    public GameObject pushBtn;
    public GameObject battleEndBtn;
    public GameObject displayBtn;
    public GameObject localPushBtn;
    public GameObject cameraShakeBtn;
    public GameObject damageEffBtn;
    public GameObject logoutBtn;

    public LocalizedText versionText;

    public GameObject couponObj;
    public GameObject displayObj;
    public GameObject languageObj;

    public CouponPopup couponPopup;
    public OptionChoosePopup optionChoosePopup;
    public WithdrawalPopup withdrawalPopup;
    public ChangeDevicePopup changeDevicePopup;
    public BuyInfoPopup buyInfoPopup;
    public GMMenu gmMenuPopup;

    /// <summary>
    /// GM menu button, shown only in the editor or when the build type is negative (see Awake).
    /// </summary>
    public ButtonSound gmMenuButtom;
    /// <summary>
    /// Backdrop behind the sub-popups; while it is interactable, a tap on it reaches ClickModalBtn.
    /// </summary>
    public Button optionModalButton;

    public GameObject introBtn;
    public GameObject guideBtn;

    public Sprite onBGSprite;
    public Sprite offBGSprite;

    /// <summary>
    /// Knob x positions in local units: +50 places the knob at the on end, -50 at the off end.
    /// </summary>
    float OnXPos = 50;
    float OffXPos = -50;

    /// <summary>
    /// Chooses which rows are visible by build: the editor and negative build types show the GM
    /// button, while other device builds also hide the display and language rows. The intro and
    /// guide buttons are hidden in every branch.
    /// </summary>
    void Awake()
    {
        // 에디터에서는 치트버튼 활성화
        if (Application.isEditor)
        {
            gmMenuButtom.gameObject.SetActive(true);
            introBtn.SetActive(false);
            guideBtn.SetActive(false);
        }
        else
        {
            gmMenuButtom.gameObject.SetActive(false);
            if (NetworkMgr.GetBuildType() < 0)
            {
                gmMenuButtom.gameObject.SetActive(true);
                introBtn.SetActive(false);
                guideBtn.SetActive(false);
            }
            else
            {
                introBtn.SetActive(false);
                guideBtn.SetActive(false);
                displayObj.SetActive(false);
                languageObj.SetActive(false);
            }
        }

        // The coupon row is hidden in every build.
        couponObj.SetActive(false);

        // Hides the whole local push row by deactivating the parent of its track image.
        localPushBg.transform.parent.gameObject.SetActive(false);
    }

    /// <summary>
    /// Works like a back action: it closes only the first open sub-popup found, in a fixed order,
    /// and hides the backdrop with it. The options popup closes only when none of the six is
    /// active. With both the coupon and GM popups open, the first call closes the coupon popup and
    /// the second closes the GM menu.
    /// </summary>
    public void HidePopup()
    {
        if (optionChoosePopup != null && optionChoosePopup.gameObject.activeSelf)
        {
            optionModalButton.gameObject.SetActive(false);
            optionChoosePopup.gameObject.SetActive(false);
            return;
        }
        if (couponPopup != null && couponPopup.gameObject.activeSelf)
        {
            optionModalButton.gameObject.SetActive(false);
            couponPopup.gameObject.SetActive(false);
            return;
        }
        if (withdrawalPopup != null && withdrawalPopup.gameObject.activeSelf)
        {
            optionModalButton.gameObject.SetActive(false);
            withdrawalPopup.gameObject.SetActive(false);
            return;
        }
        if (changeDevicePopup != null && changeDevicePopup.gameObject.activeSelf)
        {
            optionModalButton.gameObject.SetActive(false);
            changeDevicePopup.gameObject.SetActive(false);
            return;
        }
        if (buyInfoPopup != null && buyInfoPopup.gameObject.activeSelf)
        {
            optionModalButton.gameObject.SetActive(false);
            buyInfoPopup.gameObject.SetActive(false);
            return;
        }
        if (gmMenuPopup != null && gmMenuPopup.gameObject.activeSelf)
        {
            optionModalButton.gameObject.SetActive(false);
            gmMenuPopup.gameObject.SetActive(false);
            return;
        }

        // No sub-popup is open, so the options popup itself is closed through the UI manager.
        UIManager.s_Instance.HidePopup(POPUPNAME_E.OptionPopup);
    }

    /// <summary>
    /// Redraws every switch and label from the current flags. RefreshBGMhBtn also starts or stops
    /// the music, so calling this can change what is playing.
    /// </summary>
    public void SettingPopup()
    {
        RefreshLanguageText();

        RefreshSSBtn();
        RefreshBGMhBtn();

        RefreshPushBtn();

        RefreshVersionText();

        RefreshVibrateBtn();
        RefreshDisplayBtn();
        RefreshLocalPushBtn();

        RefreshCameraShakeBtn();        
        RefreshDamageEffBtn();
    }

    /// <summary>
    /// Steps the language by btnNum, where -1 moves back one and +1 moves forward one, and wraps at
    /// both ends. This only happens when the build type is zero or below. Push topics are tied to
    /// the language, so the old ones are dropped before the change and the new ones are registered
    /// after it.
    /// </summary>
    public void RefreshLaguage(int btnNum)
    {
        // On builds with a positive type the method does nothing, which matches Awake hiding the
        // language row there.
        if (NetworkMgr.GetBuildType() <= 0)
        {
            if (RootSingleTone.s_Instance != null)
            {
                // 지금까지 등록해놓았던 토픽 지우기
                string gcmLangValue = string.Format("L{0}_{1}", (int)Translation.s_Instance.m_LocalizationType, NetworkMgr.buildType);
                GCMManager.sInstance.GCMUnregistGlobalTopic(gcmLangValue);

                string serverLangvalue = string.Format("{0}_{1}", gcmLangValue, RootSingleTone.s_Instance.m_NowConnectServer.AreaCode);
                GCMManager.sInstance.GCMUnregistServerTopic(serverLangvalue);
            }
            // Wraps at both ends: stepping back from the first value goes below zero and becomes
            // JAPANESE_JP_2, and stepping forward past JAPANESE_JP_2 becomes KOREAN_0.
            Translation.s_Instance.m_LocalizationType = (eLocalizationType)((int)Translation.s_Instance.m_LocalizationType + btnNum);
            if (Translation.s_Instance.m_LocalizationType < 0)
                Translation.s_Instance.m_LocalizationType = eLocalizationType.JAPANESE_JP_2;
            else if (Translation.s_Instance.m_LocalizationType > eLocalizationType.JAPANESE_JP_2)
                Translation.s_Instance.m_LocalizationType = eLocalizationType.KOREAN_0;

            // Saves the choice so it is kept after a restart, and sets the language used for
            // LocalizedText lookups.
            PlayerPrefs.SetInt("LanguageType", (int)Translation.s_Instance.m_LocalizationType);
            LocalizedText.Language = Translation.s_Instance.m_LocalizationType.GetName();

            // 새로 바뀐 언어 등록
            if (RootSingleTone.s_Instance != null)
            {
                string gcmLangValue = string.Format("L{0}_{1}", (int)Translation.s_Instance.m_LocalizationType, NetworkMgr.buildType);
                GCMManager.sInstance.GCMRegistGlobalTopic(gcmLangValue);

                string serverLangvalue = string.Format("{0}_{1}", gcmLangValue, RootSingleTone.s_Instance.m_NowConnectServer.AreaCode);
                GCMManager.sInstance.GCMRegistServerTopic(serverLangvalue);

                // 서버에 언어 등록
                GCMManager.sInstance.SendLanguage(gcmLangValue);
            }

            // Texts shown outside this popup were formatted in the old language, so each one is
            // rebuilt here.
            RefreshLanguageText();
            RefreshVersionText();
            RefreshGemBagText();
            RefreshShoesBagText();
            RefreshSeedMachineText();
            // 퀘스트 부분 갱신
            RefreshQuestText();
			// 이벤트 부스트 팝업 갱신
			RefreshBoostText();
        }
    }

    /// <summary>
    /// Uses rich text: a gold label from string 4019, followed by the build and minor version in a
    /// pale colour.
    /// </summary>
    void RefreshVersionText()
    {
        versionText.text = string.Format("<Color=#FFCC00>{0} :</Color> <Color=#FFF1BA>{1} {2}</Color>",
            Translation.GetStr(4019), NetworkMgr.buildVer, NetworkMgr.minorVer);
    }

    /// <summary>
    /// Only the three known language types have a label. Any other value leaves the text unchanged.
    /// </summary>
    void RefreshLanguageText()
    {
        switch (Translation.s_Instance.m_LocalizationType)
        {
            case eLocalizationType.KOREAN_0:
                languageText.text = Translation.GetStr(4023);
                break;

            case eLocalizationType.ENGLISH_1:
                languageText.text = Translation.GetStr(4024);
                break;

            case eLocalizationType.JAPANESE_JP_2:
                languageText.text = Translation.GetStr(4025);
                break;
        }
    }

    /// <summary>
    /// Updates the main screen badge only when the count is positive. At zero the old text stays in
    /// place.
    /// </summary>
    void RefreshGemBagText()
    {
        if (EpicTales.s_Instance.m_iGemBagCount > 0)
        {
            MainUserInfo.sInstance.gemBagText.text = string.Format(Translation.GetStr(6080), EpicTales.s_Instance.m_iGemBagCount);
        }
    }

    void RefreshShoesBagText()
    {
        if (EpicTales.s_Instance.m_iTrophyShoesBagCount > 0)
        {
            MainUserInfo.sInstance.shoesBagText.text = string.Format(Translation.GetStr(6080), EpicTales.s_Instance.m_iTrophyShoesBagCount);
        }
    }

    /// <summary>
    /// Turns the pack day into the days left in a 7-day cycle: day 1 shows 7, day 3 shows 5 and day
    /// 7 shows 1. A day of zero or less leaves the text unchanged.
    /// </summary>
    void RefreshSeedMachineText()
    {
        if (EpicTales.s_Instance.m_PackageShop.SeedPackDay > 0)
        {
            int min = 7 - EpicTales.s_Instance.m_PackageShop.SeedPackDay + 1;
            MainUserInfo.sInstance.seedMachineText.text = string.Format(Translation.GetStr(6080), min);
        }
    }

    /// <summary>
    /// The quest title is rebuilt only while the quest popup is open.
    /// </summary>
    void RefreshQuestText()
    {
        if (MainMenuBtnManager.sInstance != null && MainMenuBtnManager.sInstance.m_questPopup != null && MainMenuBtnManager.sInstance.m_questPopup.gameObject.activeSelf)
        {
            MainMenuBtnManager.sInstance.m_questPopup.SetTitle();
        }
    }

	void RefreshBoostText ()
	{
		if (MainMenuLowBtnManager.sInstance != null) {
			MainMenuLowBtnManager.sInstance.SetEventBubble (); //이벤트 부스트 팝업 갱신
        }
    }

    /// <summary>
    /// Saves the BGM flag as 1 or 0. The other Set...Flag methods do the same for their own keys.
    /// </summary>
    void SetBGMFlag()
    {
        int val = 0;
        if (EpicTales.s_Instance.m_bBgmSoundPaly)
        {
            val = 1;
        }

        PlayerPrefs.SetInt("BgmSound", val);
    }

    void SetSSFlag()
    {
        int val = 0;
        if (EpicTales.s_Instance.m_bEnvSoundPaly)
        {
            val = 1;
        }

        PlayerPrefs.SetInt("EnvSound", val);
    }

    void SetVibrateFlag()
    {
        int val = 0;
        if (EpicTales.s_Instance.m_bVibrate)
        {
            val = 1;
        }

        PlayerPrefs.SetInt("Vibrate", val);
    }

    void SetDisplayFlag()
    {
        int val = 0;
        if (EpicTales.s_Instance.m_bDisplay)
        {
            val = 1;
        }

        PlayerPrefs.SetInt("Display", val);
    }

    void SetLocalPushFlag()
    {
        int val = EpicTales.s_Instance.m_bLocalPush ? 1 : 0;

        PlayerPrefs.SetInt("LocalPush", val);
    }

    void SetCameraShakeFlag()
    {
        int val = EpicTales.s_Instance.m_bCameraShake ? 1 : 0;

        PlayerPrefs.SetInt("CameraShake", val);
    }

    void SetDamageEffFlag()
    {
        int val = EpicTales.s_Instance.m_bDamageEff ? 1 : 0;

        PlayerPrefs.SetInt("DamageEff", val);
    }

    /// <summary>
    /// Besides moving the knob, this keeps playback in line with the flag: it starts BGM track 1
    /// only if it is not already playing, and stops it when the flag is off.
    /// </summary>
    void RefreshBGMhBtn()
    {
        if (EpicTales.s_Instance.m_bBgmSoundPaly)
        {
            bgmBtn.transform.localPosition = new Vector3(OnXPos, 0.0f, 0.0f);
            bgmBg.sprite = onBGSprite;
            if (!EpicTales.s_Instance.m_audioBoxMgr.m_BGM.isPlaying)
                EpicTales.s_Instance.m_audioBoxMgr.PlayBgm(1, true);                
        }
        else
        {
            bgmBtn.transform.localPosition = new Vector3(OffXPos, 0.0f, 0.0f);
            bgmBg.sprite = offBGSprite;
            EpicTales.s_Instance.m_audioBoxMgr.StopBgmSound(false);
        }
    }

    void RefreshSSBtn()
    {        
        if (EpicTales.s_Instance.m_bEnvSoundPaly)
        {
            esBtn.transform.localPosition = new Vector3(OnXPos, 0.0f, 0.0f);
            esBg.sprite = onBGSprite;
        }
        else
        {
            esBtn.transform.localPosition = new Vector3(OffXPos, 0.0f, 0.0f);
            esBg.sprite = offBGSprite;
        }
    }

    /// <summary>
    /// The vibrate setting is drawn on the controls named battleEnd.
    /// </summary>
    void RefreshVibrateBtn()
    {
        if (EpicTales.s_Instance.m_bVibrate)
        {
            battleEndBtn.transform.localPosition = new Vector3(OnXPos, 0.0f, 0.0f);
            battleEndBg.sprite = onBGSprite;
        }
        else
        {
            battleEndBtn.transform.localPosition = new Vector3(OffXPos, 0.0f, 0.0f);
            battleEndBg.sprite = offBGSprite;
        }
    }

    void RefreshDisplayBtn()
    {
        if (EpicTales.s_Instance.m_bDisplay)
        {
            displayBtn.transform.localPosition = new Vector3(OnXPos, 0.0f, 0.0f);            
            displayBg.sprite = onBGSprite;
        }
        else
        {
            displayBtn.transform.localPosition = new Vector3(OffXPos, 0.0f, 0.0f);
            displayBg.sprite = offBGSprite;
        }
    }

    void RefreshLocalPushBtn()
    {
        if (EpicTales.s_Instance.m_bLocalPush)
        {
            localPushBtn.transform.localPosition = new Vector3(OnXPos, 0.0f, 0.0f);
            localPushBg.sprite = onBGSprite;
        }
        else
        {
            localPushBtn.transform.localPosition = new Vector3(OffXPos, 0.0f, 0.0f);
            localPushBg.sprite = offBGSprite;
        }
    }

    void RefreshCameraShakeBtn()
    {
        if (EpicTales.s_Instance.m_bCameraShake)
        {
            cameraShakeBtn.transform.localPosition = new Vector3(OnXPos, 0.0f, 0.0f);
            cameraShakeBg.sprite = onBGSprite;
        }
        else
        {
            cameraShakeBtn.transform.localPosition = new Vector3(OffXPos, 0.0f, 0.0f);
            cameraShakeBg.sprite = offBGSprite;
        }
    }

    void RefreshDamageEffBtn()
    {
        if (EpicTales.s_Instance.m_bDamageEff)
        {
            damageEffBtn.transform.localPosition = new Vector3(OnXPos, 0.0f, 0.0f);
            damageEffBg.sprite = onBGSprite;
        }
        else
        {
            damageEffBtn.transform.localPosition = new Vector3(OffXPos, 0.0f, 0.0f);
            damageEffBg.sprite = offBGSprite;
        }
    }

    /// <summary>
    /// The push state comes from the server-side user info. Only the value 1 counts as on, and any
    /// other value draws the switch off.
    /// </summary>
    void RefreshPushBtn()
    {
        if (EpicTales.s_Instance.m_UserInfo.Push == 1)
        {
            pushBtn.transform.localPosition = new Vector3(OnXPos, 0.0f, 0.0f);
            pushBg.sprite = onBGSprite;
        }
        else
        {
            pushBtn.transform.localPosition = new Vector3(OffXPos, 0.0f, 0.0f);
            pushBg.sprite = offBGSprite;
        }
    }

    /// <summary>
    /// Flips the flag, saves it, then redraws. Because of the redraw, the music starts or stops
    /// right away.
    /// </summary>
    public void ClickBgmBtn()
    {
        if (EpicTales.s_Instance.m_bBgmSoundPaly)
        {
            EpicTales.s_Instance.m_bBgmSoundPaly = false;
        }
        else
        {
            EpicTales.s_Instance.m_bBgmSoundPaly = true;
        }

        SetBGMFlag();

        RefreshBGMhBtn();
    }

    public void ClickSSBtn()
    {
        if (EpicTales.s_Instance.m_bEnvSoundPaly)
        {
            EpicTales.s_Instance.m_bEnvSoundPaly = false;
        }
        else
        {
            EpicTales.s_Instance.m_bEnvSoundPaly = true;
        }

        SetSSFlag();

        RefreshSSBtn();
    }

    public void ClickVibrateBtn()
    {
        if (EpicTales.s_Instance.m_bVibrate)
        {
            EpicTales.s_Instance.m_bVibrate = false;
        }
        else
        {
            EpicTales.s_Instance.m_bVibrate = true;
        }

        SetVibrateFlag();

        RefreshVibrateBtn();
    }

    public void ClickDisplayBtn()
    {
        if (EpicTales.s_Instance.m_bDisplay)
        {
            EpicTales.s_Instance.m_bDisplay = false;
        }
        else
        {
            EpicTales.s_Instance.m_bDisplay = true;
        }

        SetDisplayFlag();

        RefreshDisplayBtn();
    }

    /// <summary>
    /// Turning local push off clears every scheduled notification. Turning it on opens the choose
    /// popup for the LocalPush kind. The flag is saved and redrawn in both cases, without waiting
    /// on that popup.
    /// </summary>
    public void ClickLocalPushBtn()
    {
        if (EpicTales.s_Instance.m_bLocalPush)
        {
            EpicTales.s_Instance.m_bLocalPush = false;
            // 예약되어 있던 노티피케이션 모두제거
            LanberexService.SendAllClearNotification();
        }
        else
        {
            EpicTales.s_Instance.m_bLocalPush = true;
            ShowOptionChoosePopup();
            optionChoosePopup.SettingPopup(OptionChooseKind_E.LocalPush, false);

        }
       
        SetLocalPushFlag();

        RefreshLocalPushBtn();
    }

    public void ClickCameraShakeBtn()
    {
        if (EpicTales.s_Instance.m_bCameraShake)
        {
            EpicTales.s_Instance.m_bCameraShake = false;
        }
        else
        {
            EpicTales.s_Instance.m_bCameraShake = true;
        }

        SetCameraShakeFlag();

        RefreshCameraShakeBtn();
    }

    public void ClickDamageEffBtn()
    {
        if (EpicTales.s_Instance.m_bDamageEff)
        {
            EpicTales.s_Instance.m_bDamageEff = false;
        }
        else
        {
            EpicTales.s_Instance.m_bDamageEff = true;
        }

        SetDamageEffFlag();

        RefreshDamageEffBtn();
    }

    /// <summary>
    /// Push is changed on the server first. The local value, the switch and the push registration
    /// change only in the success callback, so a failed request leaves the switch as it was.
    /// </summary>
    public void ClickPushBtn()
    {
        if (EpicTales.s_Instance.m_UserInfo.Push == 1)
        {
            StartCoroutine(NetworkMgr.Instance.UpdatePush(0, delegate(bool success)
            {
                if (success)
                {
                    EpicTales.s_Instance.m_UserInfo.Push = 0;
                    RefreshPushBtn();

                    // Turning push off also drops the device's push registration.
                    GCMManager.sInstance.GCMUnRegist();
                }
            }));
        }
        else
        {
            StartCoroutine(NetworkMgr.Instance.UpdatePush(1, delegate(bool success)
            {
                if (success)
                {
                    EpicTales.s_Instance.m_UserInfo.Push = 1;
                    RefreshPushBtn();
                    // Turning push on registers again and waits for a token before topics can be
                    // joined.
                    StartCoroutine(CoRegistToken());
                }
            }));
        }
    }

    /// <summary>
    /// Starts registration and then checks once per frame until a token is present. It then joins
    /// the same language topics that RefreshLaguage registers. If no token ever arrives, it keeps
    /// waiting as long as this object stays active.
    /// </summary>
    IEnumerator CoRegistToken()
    {
        GCMManager.sInstance.GCMRegist();
        while (string.IsNullOrEmpty(GCMManager.token))
            yield return null;

        // 새로 바뀐 언어 등록
        string gcmLangValue = string.Format("L{0}_{1}", (int)Translation.s_Instance.m_LocalizationType, NetworkMgr.buildType);
        GCMManager.sInstance.GCMRegistGlobalTopic(gcmLangValue);

        string serverLangvalue = string.Format("{0}_{1}", gcmLangValue, RootSingleTone.s_Instance.m_NowConnectServer.AreaCode);
        GCMManager.sInstance.GCMRegistServerTopic(serverLangvalue);
    }

    #region 계정 관련 클릭

    /// <summary>
    /// Both account actions share the choose popup. The second argument passed to SettingPopup is
    /// true here and false for local push.
    /// </summary>
    public void ClickChangeServerButton()
    {        
        ShowOptionChoosePopup();
        optionChoosePopup.SettingPopup(OptionChooseKind_E.ServerChange, true);
    }

    public void ClickLogOutBtn()
    {
        ShowOptionChoosePopup();
        optionChoosePopup.SettingPopup(OptionChooseKind_E.LogOut, true);        
    }

    /// <summary>
    /// Shows the backdrop as non-interactable, so only the popup's own buttons close it. The popup
    /// is loaded and placed under this one on first use, and reused after that.
    /// </summary>
    private void ShowOptionChoosePopup()
    {
        optionModalButton.gameObject.SetActive(true);
        optionModalButton.interactable = false;
        if (optionChoosePopup == null)
        {
            var optionChoosePopupPrefab = BundleResources.Load("Prefabs/UI/Popup/OptionChoosePopup") as GameObject;
            GameObject obj = Instantiate(optionChoosePopupPrefab);
            optionChoosePopup = obj.GetComponent<OptionChoosePopup>();

            optionChoosePopup.transform.SetParent(this.transform);
            optionChoosePopup.transform.localScale = Vector3.one;
            optionChoosePopup.transform.localPosition = Vector3.zero;
            // The new instance was enabled before it was parented and placed. Deactivating and
            // then activating it runs its OnDisable and OnEnable again after placement.
            optionChoosePopup.gameObject.SetActive(false);
            optionChoosePopup.gameObject.SetActive(true);
        }
        else
        {
            optionChoosePopup.gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// Opens the withdrawal popup with the same load-once-and-reuse pattern, then fills it in.
    /// </summary>
    public void DeleteUser()
    {
        optionModalButton.gameObject.SetActive(true);
        optionModalButton.interactable = false;
        if (withdrawalPopup == null)
        {
            var withdrawalPopupPrefab = BundleResources.Load("Prefabs/UI/Popup/WithdrawalPopup") as GameObject;
            GameObject obj = Instantiate(withdrawalPopupPrefab);
            withdrawalPopup = obj.GetComponent<WithdrawalPopup>();

            withdrawalPopup.transform.SetParent(this.transform);
            withdrawalPopup.transform.localScale = Vector3.one;
            withdrawalPopup.transform.localPosition = Vector3.zero;
            withdrawalPopup.gameObject.SetActive(false);
            withdrawalPopup.gameObject.SetActive(true);
        }
        else
        {
            withdrawalPopup.gameObject.SetActive(true);
        }

        withdrawalPopup.SettingPopup();
    }

    /// <summary>
    /// The OTP request is sent only while connected. Otherwise the tap does nothing.
    /// </summary>
    public void ClickChangeDevice()
    {
        if (NetworkMgr.IsConnected())
        {
            StartCoroutine(CoOtpCodeInfo());
        }
    }

    /// <summary>
    /// Requests an OTP code for moving the account to another device. On success it opens the
    /// change device popup with the two results. Return codes 1 and 5 each show a specific notice,
    /// and any other failure goes to the shared error handler and is logged.
    /// </summary>
    IEnumerator CoOtpCodeInfo()
    {
        var otpResponse =
            NetworkMgr.GameServer.SendOPREncrypted<string, bool>("sendReqUserOtpCodeOPR", RootSingleTone.BoardURL);

        // 작업이 완료될 때까지 터치 막기
        yield return otpResponse.WaitUntilDoneWithLoadingBar();
        if (otpResponse.IsSucceeded)
        {
            optionModalButton.gameObject.SetActive(true);
            // Unlike the other sub-popups, the backdrop is interactable here, so tapping outside
            // closes this popup through ClickModalBtn.
            optionModalButton.interactable = true;
            if (changeDevicePopup == null)
            {
                GameObject PopupPrefab = BundleResources.Load("Prefabs/UI/Popup/ChangeDevicePopup") as GameObject;
                GameObject obj = Instantiate(PopupPrefab) as GameObject;
                changeDevicePopup = obj.GetComponent<ChangeDevicePopup>();

                changeDevicePopup.transform.SetParent(this.transform);
                changeDevicePopup.transform.localScale = Vector3.one;
                changeDevicePopup.transform.localPosition = Vector3.zero;
                changeDevicePopup.gameObject.SetActive(false);
                changeDevicePopup.gameObject.SetActive(true);
            }
            else
            {
                changeDevicePopup.gameObject.SetActive(true);
            }
            changeDevicePopup.SettingPopup(otpResponse.Result1, otpResponse.Result2);
        }
        else if (otpResponse.ReturnCode == 1)
        {
            UIManager.s_Instance.ShowPopup(POPUPNAME_E.NoticePopup, false);
            UIManager.s_Instance.m_NoticePopup.Setting(Translation.GetStr(4361));
        }
        else if (otpResponse.ReturnCode == 5)
        {
            UIManager.s_Instance.ShowPopup(POPUPNAME_E.NoticePopup, false);
            UIManager.s_Instance.m_NoticePopup.Setting(Translation.GetStr(4365));
        }
        else
        {
            NetworkMgr.Instance.ProcessError(otpResponse);
            DBG.Log(otpResponse.ReturnCode);
        }
    }

    #endregion

    /// <summary>
    /// Opens the purchase info popup with the load-once-and-reuse pattern and a non-interactable
    /// backdrop.
    /// </summary>
    public void ClickBuyInfoBtn()
    {
        optionModalButton.gameObject.SetActive(true);
        optionModalButton.interactable = false;
        if (buyInfoPopup == null)
        {
            var buyInfoPopupPrefab = BundleResources.Load("Prefabs/UI/Popup/BuyInfoPopup") as GameObject;
            GameObject obj = Instantiate(buyInfoPopupPrefab);

            buyInfoPopup = obj.GetComponent<BuyInfoPopup>();

            buyInfoPopup.transform.SetParent(this.transform);
            buyInfoPopup.transform.localScale = Vector3.one;
            buyInfoPopup.transform.localPosition = Vector3.zero;
            buyInfoPopup.gameObject.SetActive(false);
            buyInfoPopup.gameObject.SetActive(true);
        }
        else
        {
            buyInfoPopup.gameObject.SetActive(true);
        }

        buyInfoPopup.SettingPopup();
    }

    /// <summary>
    /// Opens the coupon popup the same way. Awake hides the coupon row, so this is only reachable
    /// if that row is shown again.
    /// </summary>
    public void ClickCouponPopup()
    {
        optionModalButton.gameObject.SetActive(true);
        optionModalButton.interactable = false;
        if (couponPopup == null)
        {
            var couponPopupPrefab = BundleResources.Load("Prefabs/UI/Popup/CouponPopup") as GameObject;
            GameObject obj = Instantiate(couponPopupPrefab);

            couponPopup = obj.GetComponent<CouponPopup>();

            couponPopup.transform.SetParent(this.transform);
            couponPopup.transform.localScale = Vector3.one;
            couponPopup.transform.localPosition = Vector3.zero;
            couponPopup.gameObject.SetActive(false);
            couponPopup.gameObject.SetActive(true);
        }
        else
        {
            couponPopup.gameObject.SetActive(true);
        }

        couponPopup.SettingPopup();
    }

    public void ClickCustomerBtn()
    {
		if (EpicTales.s_Instance != null) {
			EpicTales.s_Instance.OpenMail(true);
		}
    }

    #region 게임 약관

    /// <summary>
    /// HidePopup closes the options popup only when no sub-popup is open. After that, the terms
    /// popup is shown through the UI manager.
    /// </summary>
    public void ClickGameTermsBtn()
    {
        HidePopup();
        UIManager.s_Instance.ShowPopup(POPUPNAME_E.GameTermsPopup, false);
        UIManager.s_Instance.m_GameTermsPopup.SettingPopup(true);
    }

    public void ClickSupportBtn()
    {
        HidePopup();
        UIManager.s_Instance.ShowPopup(POPUPNAME_E.WebPopup, false);
        UIManager.s_Instance.m_WebPopup.SettingPopup(false);
    }

    #endregion



    /// <summary>
    /// Handles taps on the backdrop. It hides the backdrop and closes either the GM menu or the
    /// change device popup, checking the GM menu first. Only these two enable the backdrop, so the
    /// other sub-popups cannot be closed this way.
    /// </summary>
    public void ClickModalBtn()
    {
        optionModalButton.gameObject.SetActive(false);
        if (gmMenuPopup != null && gmMenuPopup.gameObject.activeSelf)
        {
            gmMenuPopup.gameObject.SetActive(false);
        }
        else if (changeDevicePopup != null && changeDevicePopup.gameObject.activeSelf)
        {
            changeDevicePopup.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// A new GM menu instance is left in the active state it had at instantiation. A reused one is
    /// activated again. In both cases the backdrop is made interactable so a tap outside closes the
    /// menu.
    /// </summary>
    public void ShowGMMenu()
    {
        if (gmMenuPopup == null)
        {
            var gmMenuPopupPrefab = BundleResources.Load("Prefabs/UI/Popup/GMMenuPopup") as GameObject;
            GameObject obj = Instantiate(gmMenuPopupPrefab);

            gmMenuPopup = obj.GetComponent<GMMenu>();

            gmMenuPopup.transform.SetParent(this.transform);
            gmMenuPopup.transform.localScale = Vector3.one;
            gmMenuPopup.transform.localPosition = Vector3.zero;
        }
        else
        {
            gmMenuPopup.gameObject.SetActive(true);
        }
        optionModalButton.gameObject.SetActive(true);
        optionModalButton.interactable = true;
    }

    public void ClickAllSkip()
    {
        // Started by name, so StopCoroutine("LoadMovie") can stop it.
        StartCoroutine("LoadMovie");
    }

    /// <summary>
    /// Waits 0.3 seconds, then plays the movie.
    /// </summary>
    IEnumerator LoadMovie()
    {
        DBG.Log("something1");
        yield return new WaitForSeconds(0.3f);
        ShowMovie();

        yield return new WaitForEndOfFrame();
    }

    void ShowMovie()
    {
        // Plays full.mp4 from the persistent data path on a black background. Any touch cancels
        // it.
        Handheld.PlayFullScreenMovie("file:///" + RootSingleTone.s_Instance.persistantPath + "/full.mp4", Color.black, FullScreenMovieControlMode.CancelOnInput);
    }

    /// <summary>
    /// On iPhone the game restarts in place. On other platforms it quits.
    /// </summary>
    public void ClickGuideInit()
    {
        if (Application.platform == RuntimePlatform.IPhonePlayer)
        {
            RootSingleTone.s_Instance.Restart();
        }
        else
        {
            Application.Quit();
        }
    }

    /// <summary>
    /// Shows the warning popup with code 111, sets the patch retry flag, and waits until that flag
    /// is cleared or the root singleton is gone.
    /// </summary>
    IEnumerator CoGuideInit()
    {
        EpicTales.s_Instance.warningPopup.gameObject.SetActive(true);
        EpicTales.s_Instance.warningPopup.Setting(ConnectWarningState_E.PatchNotEnoughSpace, "(CODE : 111)");

        RootSingleTone.s_Instance.bPatchTry = true;
        while (RootSingleTone.s_Instance != null && RootSingleTone.s_Instance.bPatchTry)
            yield return null;
    }
}
