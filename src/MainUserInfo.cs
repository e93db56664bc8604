/*
 * Shows the player's header on the main menu: name, lord level, experience percent and bar,
 * portrait, and badges for gem bags, shoe bags and the seed pack. Awake publishes sInstance and
 * draws the badges, and in non-Live builds it also builds a dialogue test popup. Start fills the
 * lord fields, and Update re-evaluates the seed badge every frame. All values are read from
 * EpicTales.s_Instance, and the public Set and Refresh methods redraw one part after that state
 * changes. ChangeLordIcon commits iSelectLordIcon through a server call when connected, or locally
 * when offline.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using Locus.NetMessage;

public class MainUserInfo : MonoBehaviour
{
	public static MainUserInfo sInstance;    

    public  Text mt_UserName;
    public Text mt_Level;
    public  Text mt_Exp;
    public Image lordLeaderChar;

    public Image expProgressBar;

    public GameObject seedMachine;
    public Text seedMachineText;
    public GameObject seedMachineNoti;
    public GameObject gemBag;
    public Text gemBagText;
    public GameObject shoesBag;
    public Text shoesBagText;

    public DialogueTestPopup dialogueTestPopup;
    public GameObject dialogueTestBtn;
    
    /// <summary>
    /// Portrait hero vnum waiting to be committed; SetUserInfo fills it from m_iLordIcon, and
    /// ChangeLordIcon compares the two.
    /// </summary>
    public int iSelectLordIcon = 0;

    void Awake()
    {
        sInstance = this;
        SetGemBag();
        SetShoesBag();
        SetSeedMachine();

        // Build types ordered before Live in the enum get the test button and popup; Live hides
        // the button.
        if (NetworkMgr.GetBuildType() < eBuildType.Live)
        {
            if (dialogueTestPopup == null)
            {
                // Loaded only when none was assigned. SetParent keeps the world position, so scale
                // and local position are reset afterwards to sit at the parent's origin, and the
                // popup starts hidden.
                GameObject obj = BundleResources.Load("Prefabs/UI/Popup/DialogueTestPopup") as GameObject;
                GameObject go = (GameObject)Instantiate(obj);
                dialogueTestPopup = go.GetComponent<DialogueTestPopup>();
                dialogueTestPopup.transform.SetParent(MainMenuBtnManager.sInstance.gameObject.transform);
                dialogueTestPopup.transform.localScale = Vector3.one;
                dialogueTestPopup.transform.localPosition = Vector3.zero;
                dialogueTestPopup.gameObject.SetActive(false);
            }

            dialogueTestBtn.gameObject.SetActive(true);
        }
        else
        {
            dialogueTestBtn.gameObject.SetActive(false);
        }
    }
    
    void Start ()
    {
        // ChangeExpText(false) only redraws the percent; SetUserInfo repeats that along with name,
        // level and portrait.
        ChangeExpText(false);
        SetUserInfo();
	}

    void Update()
    {
        SetSeedNoti();
    }

    void SetSeedNoti()
    {
        // The badge shows only while a seed pack is running (SeedPackDay > 0) and fewer than 3
        // have been bought.
        if (EpicTales.s_Instance != null && EpicTales.s_Instance.m_PackageShop.SeedPackDay > 0)
        {
            if (EpicTales.s_Instance.m_PackageShop.SeedPackBuyCount < 3)
            {
                seedMachineNoti.SetActive(true);
            }
            else
            {
				seedMachineNoti.SetActive(false);
            }
        }
        else
        {
            seedMachineNoti.SetActive(false);
        }
    }

    public void SetGemBag()
    {
        if (EpicTales.s_Instance.m_iGemBagCount > 0)
        {
            gemBag.SetActive(true);
            gemBagText.text = string.Format(Translation.GetStr(6080), EpicTales.s_Instance.m_iGemBagCount);
        }
        else
        {
            gemBag.SetActive(false);
        }
    }

    public void SetShoesBag()
    {
        if (EpicTales.s_Instance.m_iTrophyShoesBagCount > 0)
        {
            shoesBag.SetActive(true);
            shoesBagText.text = string.Format(Translation.GetStr(6080), EpicTales.s_Instance.m_iTrophyShoesBagCount);
        }
        else
        {
            shoesBag.SetActive(false);
        }
    }

    public void SetSeedMachine()
    {
        if (EpicTales.s_Instance.m_PackageShop.SeedPackDay > 0)
        {
            seedMachine.SetActive(true);
            // Days left, counting the current day: 8 - SeedPackDay, so day 1 gives 7 and day 7
            // gives 1.
            int numDays = 7 - EpicTales.s_Instance.m_PackageShop.SeedPackDay + 1;
            seedMachineText.text = string.Format(Translation.GetStr(6080), numDays);
        }
        else
        {
            seedMachine.SetActive(false);
        }
    }

    public void SetUserInfo()
    {
        iSelectLordIcon = EpicTales.s_Instance.m_iLordIcon;
        RefreshUserName();
        RefreshLordLevel();
        RefreshLordExp();
        SetProgressBar();
        // An icon of 0 or less falls back to 11001 for display; only this field changes, and
        // m_iLordIcon keeps its value.
        if(iSelectLordIcon <= 0)
        {
            iSelectLordIcon = 11001;
        }

        int heroVnum = iSelectLordIcon;
        lordLeaderChar.sprite = EpicTales.s_Instance.getHeroIcon(EpicTales.s_Instance.m_protoDataMgr.heroElementDic[heroVnum].heroIcon);
    }

    void SetProgressBar()
    {
        // Percent divided by 100, e.g. 37 fills 0.37 of the bar.
        expProgressBar.fillAmount = GetLordExpPercent() / 100f;
    }

    void ChangeExpText(bool bClick)
    {
        if (bClick)
        {
            mt_Exp.text = GetLordExpPercent() + "% (" + EpicTales.s_Instance.m_iLordExp + "/" + EpicTales.s_Instance.m_protoDataMgr.levelElementDic[0].level[EpicTales.s_Instance.m_iLordLevel + 1] + ")";
        }
        else
        {            
            RefreshLordExp();
        }
    }

    int GetLordExpPercent()
    {
        // At the max level there is no next requirement to divide by, so 0 is returned.
        if (EpicTales.s_Instance.m_iLordLevel == Const.c_iMaxLordLevel)
            return 0;

        // Experience divided by the requirement stored for the next level in
        // levelElementDic[0].level.
        float f = EpicTales.s_Instance.m_iLordExp / (float)EpicTales.s_Instance.m_protoDataMgr.levelElementDic[0].level[EpicTales.s_Instance.m_iLordLevel + 1];
        int x = Mathf.RoundToInt(f * 100);

        // 3/1000 rounds to 0 but shows 1, and 996/1000 rounds to 100 but shows 99, so 0 appears
        // only with no experience and 100 only when f reaches 1.
        if(x == 0 && EpicTales.s_Instance.m_iLordExp > 0)
        {
            x = 1;
        }
        else if(x == 100 && f < 1f)
        {
            x = 99;
        }

        return x;
    }

    public void RefreshUserName()
    {
        mt_UserName.text = EpicTales.s_Instance.m_playerName;
    }

    public void RefreshLordLevel()
    {
        // Max level shows 0%, matching what GetLordExpPercent returns there.
        if (EpicTales.s_Instance.m_iLordLevel == Const.c_iMaxLordLevel)
        {
            mt_Exp.text = "0%";
        }

        mt_Level.text = EpicTales.s_Instance.m_iLordLevel.ToString();
    }

    public void RefreshLordExp()
    {
        mt_Exp.text = string.Format("{0}%", GetLordExpPercent());
        SetProgressBar();
    }

    public void ClickUserInfo()
    {
        UIManager.s_Instance.ShowPopup(POPUPNAME_E.UserInfoPopup);
        UIManager.s_Instance.m_UserInfoPopup.SettingPopup();
    }

    public void ChangeLordIcon()
    {
        // An unchanged selection just closes the popup without sending a request.
        if (EpicTales.s_Instance.m_iLordIcon == iSelectLordIcon)
        {
            UIManager.s_Instance.HidePopup(POPUPNAME_E.UserInfoPopup);
            return;
        }
        if (NetworkMgr.IsConnected())
        {
            // When connected, CoChangeLordIcon applies the change after the server replies;
            // offline, the selection is applied locally at once.
            StartCoroutine(CoChangeLordIcon());      
        }
        else
        {
            EpicTales.s_Instance.m_iLordIcon = iSelectLordIcon;
            int heroVnum = EpicTales.s_Instance.m_iLordIcon;
            lordLeaderChar.sprite = EpicTales.s_Instance.getHeroIcon(EpicTales.s_Instance.m_protoDataMgr.heroElementDic[heroVnum].heroIcon);

            UIManager.s_Instance.HidePopup(POPUPNAME_E.UserInfoPopup);
        }
    }

    IEnumerator CoChangeLordIcon()
    {
        var request = NetworkMgr.GameServer.SendOPREncrypted<int>("sendLordIconVNum", iSelectLordIcon);
        
        // Waits for the request to finish behind a loading bar before its result is read.
        yield return request.WaitUntilDoneWithLoadingBar();

        if (request.IsSucceeded)
        {
            // Both fields take the value the server returned, not the one that was sent.
            EpicTales.s_Instance.m_iLordIcon = request.Result;
            iSelectLordIcon = request.Result;

            int heroVnum = EpicTales.s_Instance.m_iLordIcon;
            lordLeaderChar.sprite = EpicTales.s_Instance.getHeroIcon(EpicTales.s_Instance.m_protoDataMgr.heroElementDic[heroVnum].heroIcon);

            UIManager.s_Instance.HidePopup(POPUPNAME_E.UserInfoPopup);
            DBG.Log("sendLordIconVNum Success!");
        }
        else if (request.ReturnCode == 14)
        {
            UIManager.s_Instance.ShowPopup(POPUPNAME_E.NoticePopup);
            UIManager.s_Instance.m_NoticePopup.Setting(Translation.GetStr(392));
        }
        else
        {
            NetworkMgr.Instance.ProcessError(request);
            DBG.Log(request.ReturnCode);
        }
    }


    public void ClickDialogueBtn()
    {
        if (dialogueTestPopup != null)
        {
            dialogueTestPopup.gameObject.SetActive(true);
            dialogueTestPopup.SettingPopup();
        }
    }

    public void ClickPackageNotiBtn()
    {
        UIManager.s_Instance.ShowMenu(MENUNAME_E.ShopMenu);
        // Set after ShowMenu but before SettingMenu, so SettingMenu runs with Package selected.
        UIManager.s_Instance.m_ShopMenu.shopType = ShopType.Package;
        UIManager.s_Instance.m_ShopMenu.SettingMenu();
    }
}
