/*
 * Drives a panel of game-master commands, each of which asks the game server to change the
 * player's account and then copies the same change into the client's cached state on
 * EpicTales.s_Instance. Every command is a pair. A public button handler checks the connection
 * and, where there is input, parses and checks the UI text before starting a coroutine. The
 * IEnumerator then sends one encrypted request through NetworkMgr.GameServer.SendOPREncrypted and
 * waits on its loading bar. On success the coroutine updates local dictionaries or counters and
 * shows the notice popup in Japanese or Korean, chosen by Translation.s_Instance. Selected return
 * codes get their own notice, and any other failure goes to NetworkMgr.Instance.ProcessError and
 * is logged.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Locus.NetMessage;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Needs to sit on an active GameObject, because every command runs as a coroutine started with
/// StartCoroutine. The Text references below are read directly, so each one must be wired in the
/// inspector before its button is used.
/// </summary>
public class GMMenu : MonoBehaviour
{
    /// <summary>
    /// Shows the lord level as "Lv N". It is rewritten in OnEnable and after each successful level
    /// change.
    /// </summary>
    public Text lordLevelText;
    /// <summary>
    /// These input fields are read through .text and parsed with Convert.ToInt32 when a button is
    /// pressed. Text that is not a whole number throws FormatException before any check or request
    /// runs.
    /// </summary>
    public Text inputItemVNumText;
    public Text inputHeroVNumText;
    public Text inputSummonVNumText;
    public Text inputSoulStoneVNumText;
    /// <summary>
    /// Must hold 1 to 6. GMAddSoulStone refuses any other grade before contacting the server.
    /// </summary>
    public Text inputSoulStoneGradeText;
    /// <summary>
    /// Act and stage are typed one-based. They are turned into zero-based indexes into the sorted
    /// act keys and into that act's stage list.
    /// </summary>
    public Text inputActNum;
    public Text inputStageNum;
    /// <summary>
    /// An empty field counts as 1 star. Otherwise it is parsed with Convert.ToByte and must land in
    /// 1 to 3.
    /// </summary>
    public Text inputHeroStarNum;
    public Text inputAutoTicketText;
    public Text inputAddFriendShipText;
    /// <summary>
    /// The accepted range is 0 up to m_contentOpenMgr.iOpenAbyss, with both ends included.
    /// </summary>
    public Text inputAbyssStep;
    /// <summary>
    /// The value must be below the current quest step and also a valid index into questElementDic.
    /// </summary>
    public Text inputQuestStep;

    void OnEnable()
    {
        // Refreshed on every enable, so the label matches m_iLordLevel each time the panel is
        // shown, not only after a level button in this panel changes it.
        lordLevelText.text = string.Format("Lv {0}", EpicTales.s_Instance.m_iLordLevel.ToString());
    }

    public void GMResetItemInvenData()
    {
        // As in every handler here, a missing connection skips the request with no popup or log.
        if (NetworkMgr.IsConnected())
            StartCoroutine(StartResetItemInvenData());
    }

    IEnumerator StartResetItemInvenData()
    {
        // SendOPREncrypted takes the server operation name followed by its arguments. The type
        // parameter is the result type, read from diff.Result once the request completes.
        var diff = NetworkMgr.GameServer.SendOPREncrypted<bool>("sendGMResetItemInvenDataOPR");
        // Yielding the wait object suspends the coroutine while a loading bar is shown.
        // IsSucceeded, Result and ReturnCode are only read after this point.
        yield return diff.WaitUntilDoneWithLoadingBar();

        if (diff.IsSucceeded)
        {
            // The server wiped the inventory, so the cached itemInven is emptied to match. Nothing
            // is fetched again.
            EpicTales.s_Instance.itemInven.Clear();

            // ShowPopup opens the notice and Setting then fills its text, in the language picked
            // by m_LocalizationType. Every language other than JAPANESE_JP_2 falls to the Korean
            // default.
            UIManager.s_Instance.ShowPopup(POPUPNAME_E.NoticePopup, false);

            switch (Translation.s_Instance.m_LocalizationType)
            {
                case eLocalizationType.JAPANESE_JP_2:
                    UIManager.s_Instance.m_NoticePopup.Setting("上記は適用完了");
                    break;
                default:
                    UIManager.s_Instance.m_NoticePopup.Setting("적용 완료");
                    break;
            }

            DBG.Log("ResetItemInven " + diff.Result);
        }
        else
        {
            // Any failure goes to the shared error handler and its return code is logged. This
            // tail is repeated in every coroutine below.
            NetworkMgr.Instance.ProcessError(diff);
            DBG.Log(diff.ReturnCode);
        }
    }

    public void GMUpLordLevelButton()
    {
        // At or above Const.c_iMaxLordLevel the button does nothing, so this panel never asks to
        // push the level past the cap.
        if (EpicTales.s_Instance.m_iLordLevel >= Const.c_iMaxLordLevel)
            return;

        if (NetworkMgr.IsConnected())
            StartCoroutine(StartChangeLordLevel(1));
    }

    public void GMDownLordLevelButton()
    {
        // Level 1 is the floor, so pressing down at level 1 sends nothing.
        if (EpicTales.s_Instance.m_iLordLevel <= 1)
            return;

        if (NetworkMgr.IsConnected())
            StartCoroutine(StartChangeLordLevel(-1));
    }

    /// <summary>
    /// num is the signed step, +1 or -1 from the two buttons. The server replies with the resulting
    /// level; for example, level 10 with num -1 returns 9.
    /// </summary>
    IEnumerator StartChangeLordLevel(int num)
    {
        var diff = NetworkMgr.GameServer.SendOPREncrypted<int>("sendGMChangeLordLevelOPR", num);
        yield return diff.WaitUntilDoneWithLoadingBar();

        if (diff.IsSucceeded)
        {
            // The returned level replaces the cached one rather than num being added locally.
            // Experience is zeroed to match a freshly reached level.
            EpicTales.s_Instance.m_iLordLevel = diff.Result;
            EpicTales.s_Instance.m_iLordExp = 0;

            lordLevelText.text = string.Format("Lv {0}", EpicTales.s_Instance.m_iLordLevel.ToString());
            // MainUserInfo redraws its own level and experience displays from the values just
            // written.
            MainUserInfo.sInstance.RefreshLordLevel();
            MainUserInfo.sInstance.RefreshLordExp();

            DBG.Log("Lord Level = " + diff.Result);
        }
        else
        {
            NetworkMgr.Instance.ProcessError(diff);
            DBG.Log(diff.ReturnCode);
        }
    }

    public void GMResetAllHeroLevel()
    {
        if (NetworkMgr.IsConnected())
            StartCoroutine(StartResetAllHeroLevel());
    }

    IEnumerator StartResetAllHeroLevel()
    {
        var diff = NetworkMgr.GameServer.SendOPREncrypted<bool>("sendGMResetAllHeroLevelOPR");
        yield return diff.WaitUntilDoneWithLoadingBar();

        if (diff.IsSucceeded)
        {
            BaseElementDic baseObjDic = EpicTales.s_Instance.baseObjDic;
            // The keys are copied into a list so the loop can index them by position.
            List<int> vNumList = new List<int>(baseObjDic.Keys);

            for (int i = 0; i < vNumList.Count; ++i)
            {
                BaseObj baseObj = baseObjDic[vNumList[i]];
                // Entries with m_iGrade below 1 fall into the empty branch and are left unchanged.
                // Only heroes of grade 1 or more are reset.
                if (baseObj.m_iGrade < 1)
                {
                }
                else
                {
                    // Each reset hero returns to level 1 with no experience. Every skill slot,
                    // however many skillSlot holds, drops to level 1.
                    baseObj.m_iHeroExp = 0;
                    baseObj.m_iHeroLevel = 1;

                    for (int j = 0; j < baseObj.skillSlot.Length; ++j)
                    {
                        baseObj.skillSlot[j].m_iLevel = 1;
                    }
                }
            }

            UIManager.s_Instance.ShowPopup(POPUPNAME_E.NoticePopup, false);
            switch (Translation.s_Instance.m_LocalizationType)
            {
                case eLocalizationType.JAPANESE_JP_2:
                {
                    UIManager.s_Instance.m_NoticePopup.Setting("上記は適用完了");
                    break;
                }
                default:
                    UIManager.s_Instance.m_NoticePopup.Setting("적용 완료");
                    break;
            }
            DBG.Log("Reset AllHeroLevel");
        }
        else
        {
            NetworkMgr.Instance.ProcessError(diff);
            DBG.Log(diff.ReturnCode);
        }
    }

    public void GMResetHeroGrade()
    {
        if (NetworkMgr.IsConnected())
            StartCoroutine(StartResetHeroGrade());
    }

    IEnumerator StartResetHeroGrade()
    {
        var diff = NetworkMgr.GameServer.SendOPREncrypted<bool>("sendGMResetHeroGradeOPR");
        yield return diff.WaitUntilDoneWithLoadingBar();

        if (diff.IsSucceeded)
        {
            BaseElementDic heroDic = EpicTales.s_Instance.baseObjDic;
            List<int> keys = new List<int>(heroDic.Keys);

            for (int i = 0; i < keys.Count; ++i)
            {
                // Heroes with a grade above 0 return to grade 1, and their transcendence value is
                // cleared.
                if (heroDic[keys[i]].m_iGrade > 0)
                {
                    heroDic[keys[i]].m_iGrade = 1;
                    heroDic[keys[i]].m_iTranscendenceValue = 0;

                    // Levels above 80 are clamped to 80 and lower levels are kept: level 95
                    // becomes 80, while level 40 stays 40.
                    if (heroDic[keys[i]].m_iHeroLevel > 80)
                    {
                        heroDic[keys[i]].m_iHeroLevel = 80;
                    }
                }
            }

            // Rebuilds the main menu characters so they show the changed grades.
            MainMenuCharManager.sInstance.CreateChar();

            UIManager.s_Instance.ShowPopup(POPUPNAME_E.NoticePopup, false);
            switch (Translation.s_Instance.m_LocalizationType)
            {
                case eLocalizationType.JAPANESE_JP_2:
                {
                    UIManager.s_Instance.m_NoticePopup.Setting("上記は適用完了");
                    break;
                }
                default:
                    UIManager.s_Instance.m_NoticePopup.Setting("적용 완료");
                    break;
            }
            DBG.Log("ResetHeroGrade Complate");
        }
        else
        {
            NetworkMgr.Instance.ProcessError(diff);
            DBG.Log(diff.ReturnCode);
        }
    }

    public void GMResetHeroUpgrade()
    {
        if (NetworkMgr.IsConnected())
            StartCoroutine(StartResetHeroUpgrade());
    }

    IEnumerator StartResetHeroUpgrade()
    {
        var diff = NetworkMgr.GameServer.SendOPREncrypted<bool>("sendGMResetHeroUpgradeOPR");
        yield return diff.WaitUntilDoneWithLoadingBar();

        if (diff.IsSucceeded)
        {
            BaseElementDic heroDic = EpicTales.s_Instance.baseObjDic;
            List<int> keys = new List<int>(heroDic.Keys);

            for (int i = 0; i < keys.Count; ++i)
            {
                int heroId = keys[i];
                // Only entries with a grade above 0 are reset. Their upgrade goes back to 1 and
                // all three equipment slots return to the hero's default equipment.
                if (heroDic[keys[i]].m_iGrade > 0)
                {
                    heroDic[heroId].m_iUpgrade = 1;

                    // The hero's prototype supplies the default item numbers equipSlot1 to
                    // equipSlot3. The hero key must exist in heroElementDic, and each of those
                    // numbers in equipElementDic, for these lookups to succeed.
                    HeroElement heroElement = EpicTales.s_Instance.m_protoDataMgr.heroElementDic[heroId];
                    // Each slot gets the default Vnum, zero experience, zero total upgrade and the
                    // matching equipElement. SetUpdateEquipStat then recomputes its stats from
                    // that element. The same steps repeat for slots 1 and 2.
                    heroDic[heroId].equipSlot[0].Vnum = heroElement.equipSlot1;
                    heroDic[heroId].equipSlot[0].equipExp = 0;
                    heroDic[heroId].equipSlot[0].totalUpgrade = 0;
                    heroDic[heroId].equipSlot[0].equipElement = EpicTales.s_Instance.m_protoDataMgr.equipElementDic[heroElement.equipSlot1];
                    heroDic[heroId].equipSlot[0].SetUpdateEquipStat();

                    heroDic[heroId].equipSlot[1].Vnum = heroElement.equipSlot2;
                    heroDic[heroId].equipSlot[1].equipExp = 0;
                    heroDic[heroId].equipSlot[1].totalUpgrade = 0;
                    heroDic[heroId].equipSlot[1].equipElement = EpicTales.s_Instance.m_protoDataMgr.equipElementDic[heroElement.equipSlot2];
                    heroDic[heroId].equipSlot[1].SetUpdateEquipStat();

                    heroDic[heroId].equipSlot[2].Vnum = heroElement.equipSlot3;
                    heroDic[heroId].equipSlot[2].equipExp = 0;
                    heroDic[heroId].equipSlot[2].totalUpgrade = 0;
                    heroDic[heroId].equipSlot[2].equipElement = EpicTales.s_Instance.m_protoDataMgr.equipElementDic[heroElement.equipSlot3];
                    heroDic[heroId].equipSlot[2].SetUpdateEquipStat();
                }
            }

            UIManager.s_Instance.ShowPopup(POPUPNAME_E.NoticePopup, false);
            switch (Translation.s_Instance.m_LocalizationType)
            {
                case eLocalizationType.JAPANESE_JP_2:
                {
                    UIManager.s_Instance.m_NoticePopup.Setting("上記は適用完了");
                    break;
                }
                default:
                    UIManager.s_Instance.m_NoticePopup.Setting("적용 완료");
                    break;
            }
            DBG.Log("ResetHeroUpgrade Complate");
        }
        else
        {
            NetworkMgr.Instance.ProcessError(diff);
            DBG.Log(diff.ReturnCode);
        }
    }

    public void GMAddInvenItem()
    {
        // The number is checked against the item table first, so an unknown number shows a notice
        // without a round trip.
        int inputVNum = Convert.ToInt32(inputItemVNumText.text);

        if (EpicTales.s_Instance.m_protoDataMgr.itemElementDic.ContainsKey(inputVNum))
        {
            if (NetworkMgr.IsConnected())
                StartCoroutine(StartAddInvenItem());
        }
        else
        {
            UIManager.s_Instance.ShowPopup(POPUPNAME_E.NoticePopup, false);
            switch (Translation.s_Instance.m_LocalizationType)
            {
                case eLocalizationType.JAPANESE_JP_2:
                    UIManager.s_Instance.m_NoticePopup.Setting("アイテムが存在しません");
                    break;
                default:
                    UIManager.s_Instance.m_NoticePopup.Setting("아이템이 존재하지 않습니다.");
                    break;
            }
        }
    }

    IEnumerator StartAddInvenItem()
    {
        // StartCoroutine runs this body up to its first yield at once, so the text read again here
        // is the same value GMAddInvenItem just checked.
        int inputVNum = Convert.ToInt32(inputItemVNumText.text);
        var diff = NetworkMgr.GameServer.SendOPREncrypted<int>("sendGMAddInvenItemOPR", inputVNum);
        yield return diff.WaitUntilDoneWithLoadingBar();

        if (diff.IsSucceeded)
        {
            // The int returned by the server is passed, together with the item number, to
            // SetInvenItem to update the cached inventory entry.
            EpicTales.s_Instance.SetInvenItem(inputVNum, diff.Result);

            UIManager.s_Instance.ShowPopup(POPUPNAME_E.NoticePopup, false);
            switch (Translation.s_Instance.m_LocalizationType)
            {
                case eLocalizationType.JAPANESE_JP_2:
                    UIManager.s_Instance.m_NoticePopup.Setting("アイテムが追加されました");
                    break;
                default:
                    UIManager.s_Instance.m_NoticePopup.Setting("아이템이 추가되었습니다.");
                    break;
            }
            DBG.Log("AddInvenItem Complate");
        }
        else if (diff.ReturnCode == 40)
        {
            // Return code 40 gets the same notice as the local unknown-item check instead of going
            // to ProcessError.
            UIManager.s_Instance.ShowPopup(POPUPNAME_E.NoticePopup, false);
            switch (Translation.s_Instance.m_LocalizationType)
            {
                case eLocalizationType.JAPANESE_JP_2:
                    UIManager.s_Instance.m_NoticePopup.Setting("アイテムが存在しません");
                    break;
                default:
                    UIManager.s_Instance.m_NoticePopup.Setting("아이템이 존재하지 않습니다.");
                    break;
            }
        }
        else
        {
            NetworkMgr.Instance.ProcessError(diff);
            DBG.Log(diff.ReturnCode);
        }
    }

    public void GMAddHero()
    {
        int inputVNum = Convert.ToInt32(inputHeroVNumText.text);

        // The hero must already have an entry in baseObjDic. Its m_iGrade then separates owned
        // (above 0) from not owned (0), and only the not-owned case sends a request.
        if (EpicTales.s_Instance.baseObjDic.ContainsKey(inputVNum))
        {
            if (EpicTales.s_Instance.baseObjDic[inputVNum].m_iGrade == 0)
            {
                if (NetworkMgr.IsConnected())
                    StartCoroutine(StartAddHero());
            }
            else
            {
                UIManager.s_Instance.ShowPopup(POPUPNAME_E.NoticePopup, false);
                switch (Translation.s_Instance.m_LocalizationType)
                {
                    case eLocalizationType.JAPANESE_JP_2:
                        UIManager.s_Instance.m_NoticePopup.Setting("既に英雄を所持しています");
                        break;
                    default:
                        UIManager.s_Instance.m_NoticePopup.Setting("이미 있는 영웅입니다.");
                        break;
                }
            }
        }
        else
        {
            UIManager.s_Instance.ShowPopup(POPUPNAME_E.NoticePopup, false);
            switch (Translation.s_Instance.m_LocalizationType)
            {
                case eLocalizationType.JAPANESE_JP_2:
                    UIManager.s_Instance.m_NoticePopup.Setting("英雄が存在しません");
                    break;
                default:
                    UIManager.s_Instance.m_NoticePopup.Setting("영웅이 존재하지 않습니다.");
                    break;
            }
        }
    }

    IEnumerator StartAddHero()
    {
        int inputVNum = Convert.ToInt32(inputHeroVNumText.text);
        var diff = NetworkMgr.GameServer.SendOPREncrypted<int>("sendGMAddHeroOPR", inputVNum);
        yield return diff.WaitUntilDoneWithLoadingBar();

        if (diff.IsSucceeded)
        {
            // The grade comes from the prototype's startGrade, looked up by the typed number. The
            // baseObjDic entry that changes is the one named by diff.Result. Upgrade and level
            // start at 1.
            EpicTales.s_Instance.baseObjDic[diff.Result].m_iGrade = EpicTales.s_Instance.m_protoDataMgr.heroElementDic[inputVNum].startGrade;
            EpicTales.s_Instance.baseObjDic[diff.Result].m_iUpgrade = 1;
            EpicTales.s_Instance.baseObjDic[diff.Result].m_iHeroLevel = 1;

            UIManager.s_Instance.ShowPopup(POPUPNAME_E.NoticePopup, false);
            switch (Translation.s_Instance.m_LocalizationType)
            {
                case eLocalizationType.JAPANESE_JP_2:
                    UIManager.s_Instance.m_NoticePopup.Setting("英雄が追加されました.");
                    break;
                default:
                    UIManager.s_Instance.m_NoticePopup.Setting("영웅이 추가되었습니다.");
                    break;
            }
            DBG.Log("AddHero Complate");
        }
        else if (diff.ReturnCode == 14)
        {
            // Codes 14 and 16 mirror the two local checks and get those notices instead of
            // ProcessError.
            UIManager.s_Instance.ShowPopup(POPUPNAME_E.NoticePopup, false);
            switch (Translation.s_Instance.m_LocalizationType)
            {
                case eLocalizationType.JAPANESE_JP_2:
                    UIManager.s_Instance.m_NoticePopup.Setting("英雄が存在しません");
                    break;
                default:
                    UIManager.s_Instance.m_NoticePopup.Setting("영웅이 존재하지 않습니다.");
                    break;
            }
        }
        else if (diff.ReturnCode == 16)
        {
            UIManager.s_Instance.ShowPopup(POPUPNAME_E.NoticePopup, false);
            switch (Translation.s_Instance.m_LocalizationType)
            {
                case eLocalizationType.JAPANESE_JP_2:
                    UIManager.s_Instance.m_NoticePopup.Setting("既に英雄を所持しています");
                    break;
                default:
                    UIManager.s_Instance.m_NoticePopup.Setting("이미 있는 영웅입니다.");
                    break;
            }
        }
        else
        {
            NetworkMgr.Instance.ProcessError(diff);
            DBG.Log(diff.ReturnCode);
        }
    }

    public void GMAddAvatar()
    {
        int inputVNum = Convert.ToInt32(inputSummonVNumText.text);

        // Only requires the number to exist in baseObjDic. Unlike GMAddHero, owned heroes are
        // accepted too.
        if (EpicTales.s_Instance.baseObjDic.ContainsKey(inputVNum))
        {
            if (NetworkMgr.IsConnected())
                StartCoroutine(StartAddAvatar());
        }
        else
        {
            UIManager.s_Instance.ShowPopup(POPUPNAME_E.NoticePopup, false);
            switch (Translation.s_Instance.m_LocalizationType)
            {
                case eLocalizationType.JAPANESE_JP_2:
                    UIManager.s_Instance.m_NoticePopup.Setting("英雄が存在しません");
                    break;
                default:
                    UIManager.s_Instance.m_NoticePopup.Setting("영웅이 존재하지 않습니다.");
                    break;
            }
        }
    }

    IEnumerator StartAddAvatar()
    {
        int inputVNum = Convert.ToInt32(inputSummonVNumText.text);
        var diff = NetworkMgr.GameServer.SendOPREncrypted<int>("sendGMAddAvatarOPR", inputVNum);
        yield return diff.WaitUntilDoneWithLoadingBar();

        if (diff.IsSucceeded)
        {
            // An owned hero, or one that already has soul stones, just gains one m_iSoulStone. For
            // example, grade 3 with 0 stones ends at grade 3 with 1 stone.
            if (EpicTales.s_Instance.baseObjDic[diff.Result].m_iGrade > 0 || EpicTales.s_Instance.baseObjDic[diff.Result].m_iSoulStone > 0)
                ++EpicTales.s_Instance.baseObjDic[diff.Result].m_iSoulStone;
            else
            {
                // Otherwise the entry is set to grade, upgrade and level 0 before its first stone
                // is counted. It stays not owned, with m_iSoulStone at 1.
                EpicTales.s_Instance.baseObjDic[diff.Result].m_iGrade = 0;
                EpicTales.s_Instance.baseObjDic[diff.Result].m_iUpgrade = 0;
                EpicTales.s_Instance.baseObjDic[diff.Result].m_iHeroLevel = 0;
                ++EpicTales.s_Instance.baseObjDic[diff.Result].m_iSoulStone;
            }

            UIManager.s_Instance.ShowPopup(POPUPNAME_E.NoticePopup, false);
            switch (Translation.s_Instance.m_LocalizationType)
            {
                case eLocalizationType.JAPANESE_JP_2:
                    UIManager.s_Instance.m_NoticePopup.Setting("アバターが追加されました");
                    break;
                default:
                    UIManager.s_Instance.m_NoticePopup.Setting("아바타가 추가되었습니다.");
                    break;
            }
            DBG.Log("AddHero Complate");
        }
        else if (diff.ReturnCode == 14)
        {
            // Return code 14 gets its own notice. Every other failure goes to ProcessError.
            UIManager.s_Instance.ShowPopup(POPUPNAME_E.NoticePopup, false);
            switch (Translation.s_Instance.m_LocalizationType)
            {
                case eLocalizationType.JAPANESE_JP_2:
                    UIManager.s_Instance.m_NoticePopup.Setting("アバターが存在しません");
                    break;
                default:
                    UIManager.s_Instance.m_NoticePopup.Setting("아바타가 존재하지 않습니다.");
                    break;
            }
        }
        else
        {
            NetworkMgr.Instance.ProcessError(diff);
            DBG.Log(diff.ReturnCode);
        }
    }

    public void GMAddSoulStone()
    {
        int inputVNum = Convert.ToInt32(inputSoulStoneVNumText.text);
        int inputGrade = Convert.ToInt32(inputSoulStoneGradeText.text);

        // The grade is checked before the number, and anything outside 1 to 6 returns here.
        if (inputGrade < 1 || inputGrade > 6)
        {
            UIManager.s_Instance.ShowPopup(POPUPNAME_E.NoticePopup, false);
            switch (Translation.s_Instance.m_LocalizationType)
            {
                case eLocalizationType.JAPANESE_JP_2:
                    UIManager.s_Instance.m_NoticePopup.Setting("等級は 1~6");
                    break;
                default:
                    UIManager.s_Instance.m_NoticePopup.Setting("등급은 1~6");
                    break;
            }
            return;
        }

        // The number must lie strictly between 70000 and 80000, so 70000 and 80000 themselves are
        // refused. It must then also be a key of soulStoneElementDic.
        if (inputVNum > 70000 && inputVNum < 80000)
        {
            if (EpicTales.s_Instance.m_protoDataMgr.soulStoneElementDic.ContainsKey(inputVNum))
            {
                if (NetworkMgr.IsConnected())
                    StartCoroutine(StartAddSoulStone());
            }
            else
            {
                UIManager.s_Instance.ShowPopup(POPUPNAME_E.NoticePopup, false);
                switch (Translation.s_Instance.m_LocalizationType)
                {
                    case eLocalizationType.JAPANESE_JP_2:
                        UIManager.s_Instance.m_NoticePopup.Setting("ソウルストーンが存在しません");
                        break;
                    default:
                        UIManager.s_Instance.m_NoticePopup.Setting("영혼석이 존재하지 않습니다.");
                        break;
                }
            }
        }
        else
        {
            UIManager.s_Instance.ShowPopup(POPUPNAME_E.NoticePopup, false);
            switch (Translation.s_Instance.m_LocalizationType)
            {
                case eLocalizationType.JAPANESE_JP_2:
                    UIManager.s_Instance.m_NoticePopup.Setting("存在しません");
                    break;
                default:
                    UIManager.s_Instance.m_NoticePopup.Setting("존재하지 않습니다.");
                    break;
            }
        }
    }

    IEnumerator StartAddSoulStone()
    {
        int inputVNum = Convert.ToInt32(inputSoulStoneVNumText.text);
        int inputGrade = Convert.ToInt32(inputSoulStoneGradeText.text);
        // Both number and grade are sent. The reply is a SvrSoulStone describing the stone the
        // server created.
        var diff = NetworkMgr.GameServer.SendOPREncrypted<SvrSoulStone>("sendGMAddSoulStoneOPR", inputVNum, inputGrade);
        yield return diff.WaitUntilDoneWithLoadingBar();

        if (diff.IsSucceeded)
        {
            // The cached copy is built from the reply: Vnum and main option create the
            // ProtoSoulStone, then serial number, grade and reinforcement are copied over.
            ProtoSoulStone protoSoulStone = new ProtoSoulStone(diff.Result.Vnum, (int)diff.Result.MainOptionID);
            protoSoulStone.slotKey = diff.Result.SerNum;
            protoSoulStone.grade = diff.Result.Grade;
            protoSoulStone.totalReinforce = diff.Result.Reinforce;

            // Sub-options are matched by position: entry i of SubOptionID pairs with SubValue[i]
            // and fills subOption[i]. subOption therefore needs at least as many slots as the
            // reply has IDs.
            for (int i = 0; i < diff.Result.SubOptionID.Count; i++)
            {
                // An ID found in the sub-option table brings its AbilityType and the sent value.
                // An unknown ID leaves the slot as None with value 0.
                if (EpicTales.s_Instance.m_protoDataMgr.soulStoneSubOptionDataElementDic.ContainsKey(diff.Result.SubOptionID[i]))
                {
                    protoSoulStone.subOption[i].abilityType = EpicTales.s_Instance.m_protoDataMgr.soulStoneSubOptionDataElementDic[diff.Result.SubOptionID[i]].AbilityType;
                    protoSoulStone.subOption[i].Value = diff.Result.SubValue[i];
                }
                else
                {
                    protoSoulStone.subOption[i].abilityType = eAbilityType.None;
                    protoSoulStone.subOption[i].Value = 0;
                }
            }

            // The stone is cached under its serial number, the same value given to slotKey.
            EpicTales.s_Instance.soulStoneInven.Add(diff.Result.SerNum, protoSoulStone);

            UIManager.s_Instance.ShowPopup(POPUPNAME_E.NoticePopup, false);
            switch (Translation.s_Instance.m_LocalizationType)
            {
                case eLocalizationType.JAPANESE_JP_2:
                    UIManager.s_Instance.m_NoticePopup.Setting("アバターが追加されました");
                    break;
                default:
                    UIManager.s_Instance.m_NoticePopup.Setting("영혼석이 추가되었습니다.");
                    break;
            }
            DBG.Log("AddSoulStone Complate");
        }
        else if (diff.ReturnCode == 14)
        {
            UIManager.s_Instance.ShowPopup(POPUPNAME_E.NoticePopup, false);
            switch (Translation.s_Instance.m_LocalizationType)
            {
                case eLocalizationType.JAPANESE_JP_2:
                    UIManager.s_Instance.m_NoticePopup.Setting("ソウルストーンが存在しません");
                    break;
                default:
                    UIManager.s_Instance.m_NoticePopup.Setting("영혼석이 존재하지 않습니다.");
                    break;
            }
        }
        else
        {
            NetworkMgr.Instance.ProcessError(diff);
            DBG.Log(diff.ReturnCode);
        }
    }

    public void GMResetAdventure()
    {
        if (NetworkMgr.IsConnected())
            StartCoroutine(StartResetAdventrue());
    }

    IEnumerator StartResetAdventrue()
    {
        // The int reply is the adventure hero step, stored once the stages are cleared.
        var diff = NetworkMgr.GameServer.SendOPREncrypted<int>("sendGMResetAdventrueOPR");
        yield return diff.WaitUntilDoneWithLoadingBar();

        if (diff.IsSucceeded)
        {
            // Stage progress lives on the StageElement objects of the prototype table. Resetting
            // therefore means zeroing the counters on every stage of every act.
            IntAdventureElementDic adventureDic = EpicTales.s_Instance.m_protoDataMgr.adventureElementDic;
            var keyList = new List<int>(adventureDic.Keys);
            keyList.Sort();

            for (int i = 0; i < adventureDic.Count; i++)
            {
                List<StageElement> stageList = adventureDic[keyList[i]].stageElement;

                for (int j = 0; j < stageList.Count; j++)
                {
                    // Total, clear, challenge and charge counts and the star count all go to 0.
                    stageList[j].TotalCnt = 0;
                    stageList[j].ClearCount = 0;
                    stageList[j].ClearStar = 0;
                    stageList[j].ChallengeCount = 0;
                    stageList[j].ChargeCnt = 0;
                }
            }

            // The server's value replaces the cached adventure hero step.
            EpicTales.s_Instance.m_iAdventureHeroStep = diff.Result;

            UIManager.s_Instance.ShowPopup(POPUPNAME_E.NoticePopup, false);
            switch (Translation.s_Instance.m_LocalizationType)
            {
                case eLocalizationType.JAPANESE_JP_2:
                    UIManager.s_Instance.m_NoticePopup.Setting("冒険初期化!");
                    break;
                default:
                    UIManager.s_Instance.m_NoticePopup.Setting("모험 초기화!");
                    break;
            }
            DBG.Log("Succese Reset Adventrue Data");
        }
        else
        {
            NetworkMgr.Instance.ProcessError(diff);
            DBG.Log(diff.ReturnCode);
        }
    }

    public void GMOpenAdventureStage()
    {
        // The one-based inputs become zero-based: act "2" and stage "3" give actNum 1 and stageNum
        // 2.
        int actNum = Convert.ToInt32(inputActNum.text)-1;
        int stageNum = Convert.ToInt32(inputStageNum.text) - 1;
        // An empty star field means 1. Convert.ToByte throws OverflowException above 255 and
        // FormatException on non-numbers, so both happen before the range check below.
        byte starNum = inputHeroStarNum.text == string.Empty ? (byte)1 : Convert.ToByte(inputHeroStarNum.text);

        IntAdventureElementDic adventureDic = EpicTales.s_Instance.m_protoDataMgr.adventureElementDic;
        // Acts are addressed by position in the ascending key list: act 1 is the smallest key, act
        // 2 the next, and so on.
        var adventureKeyList = new List<int>(adventureDic.Keys);
        adventureKeyList.Sort();

        // actNum must index the sorted key list. Any key at such an index is then present in the
        // dictionary, because the list was built from its keys.
        if (actNum < 0 || actNum >= adventureKeyList.Count || !adventureDic.ContainsKey(adventureKeyList[actNum]))
        {
            UIManager.s_Instance.ShowPopup(POPUPNAME_E.NoticePopup, false);
            switch (Translation.s_Instance.m_LocalizationType)
            {
                case eLocalizationType.JAPANESE_JP_2:
                    UIManager.s_Instance.m_NoticePopup.Setting("Act.が存在しません");
                    break;
                default:
                    UIManager.s_Instance.m_NoticePopup.Setting("액트가 존재하지 않습니다.");
                    break;
            }
            return;
        }

        // stageNum must index the chosen act's stageElement list.
        if (stageNum < 0 || stageNum >= adventureDic[adventureKeyList[actNum]].stageElement.Count)
        {
            UIManager.s_Instance.ShowPopup(POPUPNAME_E.NoticePopup, false);
            switch (Translation.s_Instance.m_LocalizationType)
            {
                case eLocalizationType.JAPANESE_JP_2:
                    UIManager.s_Instance.m_NoticePopup.Setting("ステージが存在しません");
                    break;
                default:
                    UIManager.s_Instance.m_NoticePopup.Setting("스테이지가 존재하지 않습니다.");
                    break;
            }
            return;
        }

        // Stars must be 1 to 3. An input of 0 parses but is refused here.
        if (starNum > 3 || starNum < 1)
        {
            UIManager.s_Instance.ShowPopup(POPUPNAME_E.NoticePopup, false);
            switch (Translation.s_Instance.m_LocalizationType)
            {
                case eLocalizationType.JAPANESE_JP_2:
                    UIManager.s_Instance.m_NoticePopup.Setting("1～3間の値を入力してください");
                    break;
                default:
                    UIManager.s_Instance.m_NoticePopup.Setting("1~3 사이의 값을 입력하세요.");
                    break;
            }
            return;
        }

        if (NetworkMgr.IsConnected())
            StartCoroutine(CoGMOpenAdventureStage());
    }

    IEnumerator CoGMOpenAdventureStage()
    {
        // The inputs are parsed again the same way. They were already checked in
        // GMOpenAdventureStage, and StartCoroutine runs this part before returning, so the same
        // text is seen.
        int actNum = Convert.ToInt32(inputActNum.text) - 1;
        int stageNum = Convert.ToInt32(inputStageNum.text) - 1;
        byte starNum = inputHeroStarNum.text == string.Empty ? (byte)1 : Convert.ToByte(inputHeroStarNum.text);

        IntAdventureElementDic adventureDic = EpicTales.s_Instance.m_protoDataMgr.adventureElementDic;
        var adventureKeyList = new List<int>(adventureDic.Keys);
        adventureKeyList.Sort();

        // Sends the act key, the target stage's StageNum and the star count.
        var diff = NetworkMgr.GameServer.SendOPREncrypted<int>("sendGMOpenAdventrueStageOPR", adventureKeyList[actNum], 
            adventureDic[adventureKeyList[actNum]].stageElement[stageNum].StageNum, starNum);
        yield return diff.WaitUntilDoneWithLoadingBar();

        if (diff.IsSucceeded)
        {
            // First every stage of every act is zeroed, as in the reset command, so only the
            // stages marked below count as cleared.
            for (int i = 0; i < adventureDic.Count; i++)
            {
                List<StageElement> stageList = adventureDic[adventureKeyList[i]].stageElement;

                for (int j = 0; j < stageList.Count; j++)
                {
                    stageList[j].TotalCnt = 0;
                    stageList[j].ClearCount = 0;
                    stageList[j].ClearStar = 0;
                    stageList[j].ChallengeCount = 0;
                    stageList[j].ChargeCnt = 0;
                }
            }

            EpicTales.s_Instance.m_iAdventureHeroStep = 0;

            // Set once the target stage is reached, and used to leave both loops.
            bool bCheck = false;

            // Acts are walked in ascending key order, and their stages are marked cleared up to
            // the target stage.
            for (int i = 0; i < adventureDic.Count; i++)
            {
                // For act keys of 1201 and up, an act at a position i where i % 15 == 14
                // (positions 14, 29, 44 and so on) is skipped and keeps its zeroed stages.
                if (adventureKeyList[i] >= 1201)
                {
                    if (i % 15 == 14)
                        continue;
                }

                List<StageElement> stageList = adventureDic[adventureKeyList[i]].stageElement;

                for (int j = 0; j < stageList.Count; j++)
                {
                    // Each stage passed gets one total, one clear and one challenge. Acts keyed
                    // 1201 or higher get the requested stars, and lower acts always get 3.
                    stageList[j].TotalCnt = 1;
                    stageList[j].ClearCount = 1;
                    stageList[j].ClearStar = (adventureKeyList[i] >= 1201) ? starNum : (byte)3;
                    stageList[j].ChallengeCount = 1;

                    // The walk stops after the first stage whose StageNum equals the target's.
                    // That stage is itself marked, and all later stages stay at 0.
                    if (stageList[j].StageNum == adventureDic[adventureKeyList[actNum]].stageElement[stageNum].StageNum)
                    {
                        bCheck = true;
                        break;
                    }
                }

                if (bCheck)
                    break;
            }

            // Written after the marking, so the server's reply is the final adventure hero step.
            EpicTales.s_Instance.m_iAdventureHeroStep = diff.Result;

            UIManager.s_Instance.ShowPopup(POPUPNAME_E.NoticePopup, false);
            switch (Translation.s_Instance.m_LocalizationType)
            {
                case eLocalizationType.JAPANESE_JP_2:
                    UIManager.s_Instance.m_NoticePopup.Setting("冒険オープン");
                    break;
                default:
                    UIManager.s_Instance.m_NoticePopup.Setting("모험 오픈!");
                    break;
            }
            DBG.Log("Succese Open Adventrue Stage Data");
        }
        else
        {
            NetworkMgr.Instance.ProcessError(diff);
            DBG.Log(diff.ReturnCode);
        }
    }

    public void GMAddAutoBattleTicket()
    {
        int inputNum = Convert.ToInt32(inputAutoTicketText.text);

        // Zero or negative counts are refused, and any positive count is sent.
        if (inputNum <= 0)
        {
            UIManager.s_Instance.ShowPopup(POPUPNAME_E.NoticePopup, false);
            switch (Translation.s_Instance.m_LocalizationType)
            {
                case eLocalizationType.JAPANESE_JP_2:
                    UIManager.s_Instance.m_NoticePopup.Setting("1以上の数字を入力してください");
                    break;
                default:
                    UIManager.s_Instance.m_NoticePopup.Setting("1이상의 숫자를 입력하세요");
                    break;
            }
            return;
        }

        if (NetworkMgr.IsConnected())
            StartCoroutine(CoAddAutoTicket());
    }

    IEnumerator CoAddAutoTicket()
    {
        int inputNum = Convert.ToInt32(inputAutoTicketText.text);
        var diff = NetworkMgr.GameServer.SendOPREncrypted<bool>("sendGMAddAutoBattleTicketOPR", inputNum);
        yield return diff.WaitUntilDoneWithLoadingBar();

        if (diff.IsSucceeded)
        {
            // The entered count is passed to SetInvenItem for item number 60700.
            EpicTales.s_Instance.SetInvenItem(60700, inputNum);

            UIManager.s_Instance.ShowPopup(POPUPNAME_E.NoticePopup, false);
            switch (Translation.s_Instance.m_LocalizationType)
            {
                case eLocalizationType.JAPANESE_JP_2:
                    UIManager.s_Instance.m_NoticePopup.Setting("追加完了!");
                    break;
                default:
                    UIManager.s_Instance.m_NoticePopup.Setting("추가완료!");
                    break;
            }
            DBG.Log("Add AutoTicket Complate!");
        }
        else
        {
            NetworkMgr.Instance.ProcessError(diff);
            DBG.Log(diff.ReturnCode);
        }
    }

    public void GMAddCoins()
    {
        if (NetworkMgr.IsConnected())
            StartCoroutine(CoAddCoins());
    }

    IEnumerator CoAddCoins()
    {
        // The request carries no amount.
        var diff = NetworkMgr.GameServer.SendOPREncrypted<bool>("sendGMAddCoinExchangeCoins");
        yield return diff.WaitUntilDoneWithLoadingBar();

        if (diff.IsSucceeded)
        {
            var coinExchangeDic = EpicTales.s_Instance.coinExchangeDic;
            var keys = new List<int>(coinExchangeDic.Keys);
            for (int i = 0; i < keys.Count; ++i)
            {
                // Every coin exchange entry gains a fixed 10000 ExchangeCoin in the cache; for
                // example, 2500 becomes 12500.
                coinExchangeDic[keys[i]].ExchangeCoin += 10000;
            }

            UIManager.s_Instance.ShowPopup(POPUPNAME_E.NoticePopup, false);
            switch (Translation.s_Instance.m_LocalizationType)
            {
                case eLocalizationType.JAPANESE_JP_2:
                    UIManager.s_Instance.m_NoticePopup.Setting("上記は適用完了");
                    break;
                default:
                    UIManager.s_Instance.m_NoticePopup.Setting("적용 완료");
                    break;
            }
        }
        else
        {
            NetworkMgr.Instance.ProcessError(diff);
            DBG.Log(diff.ReturnCode);
        }
    }

    public void GMHSTicketAsOne()
    {
        if (NetworkMgr.IsConnected())
            StartCoroutine(CoHSTicketAsOne());
    }

    IEnumerator CoHSTicketAsOne()
    {
        var diff = NetworkMgr.GameServer.SendOPREncrypted<int>("sendGMHeroStoryTicketAsOne");
        yield return diff.WaitUntilDoneWithLoadingBar();

        if (diff.IsSucceeded)
        {
            // The cached hero story ticket count is set to 1 directly.
            EpicTales.s_Instance.m_iHeroStoryTicket = 1;

            UIManager.s_Instance.ShowPopup(POPUPNAME_E.NoticePopup, false);
            switch (Translation.s_Instance.m_LocalizationType)
            {
                case eLocalizationType.JAPANESE_JP_2:
                    UIManager.s_Instance.m_NoticePopup.Setting("上記は適用完了");
                    break;
                default:
                    UIManager.s_Instance.m_NoticePopup.Setting("적용 완료");
                    break;
            }
        }
        else
        {
            NetworkMgr.Instance.ProcessError(diff);
            DBG.Log(diff.ReturnCode);
        }
    }

    public void GMAddFriendShip()
    {
        int inputNum = Convert.ToInt32(inputAddFriendShipText.text);

        // Current friendship plus the input may not exceed 500: 480 + 20 passes, while 480 + 30 is
        // refused.
        if (EpicTales.s_Instance.m_iFriendShip + inputNum > 500)
        {
            UIManager.s_Instance.ShowPopup(POPUPNAME_E.NoticePopup, false);
            switch (Translation.s_Instance.m_LocalizationType)
            {
                case eLocalizationType.JAPANESE_JP_2:
                    UIManager.s_Instance.m_NoticePopup.Setting("これ以上追加できません");
                    break;
                default:
                    UIManager.s_Instance.m_NoticePopup.Setting("더 이상 추가 할 수 없습니다.");
                    break;
            }

            return;
        }

        if (NetworkMgr.IsConnected())
            StartCoroutine(CoAddFriendShip());
    }

    IEnumerator CoAddFriendShip()
    {
        int inputNum = Convert.ToInt32(inputAddFriendShipText.text);
        var diff = NetworkMgr.GameServer.SendOPREncrypted<int>("sendGMAddFriendShip", inputNum);
        yield return diff.WaitUntilDoneWithLoadingBar();

        if (diff.IsSucceeded)
        {
            // The server returns the new friendship total, which replaces the cached value.
            EpicTales.s_Instance.m_iFriendShip = diff.Result;

            UIManager.s_Instance.ShowPopup(POPUPNAME_E.NoticePopup, false);
            switch (Translation.s_Instance.m_LocalizationType)
            {
                case eLocalizationType.JAPANESE_JP_2:
                    UIManager.s_Instance.m_NoticePopup.Setting("上記は適用完了");
                    break;
                default:
                    UIManager.s_Instance.m_NoticePopup.Setting("적용 완료");
                    break;
            }
        }
        else if (diff.ReturnCode == 15)
        {
            // Return code 15 shows the same limit notice as the local check.
            UIManager.s_Instance.ShowPopup(POPUPNAME_E.NoticePopup, false);
            switch (Translation.s_Instance.m_LocalizationType)
            {
                case eLocalizationType.JAPANESE_JP_2:
                    UIManager.s_Instance.m_NoticePopup.Setting("これ以上追加できません");
                    break;
                default:
                    UIManager.s_Instance.m_NoticePopup.Setting("더 이상 추가 할 수 없습니다.");
                    break;
            }
        }
        else
        {
            NetworkMgr.Instance.ProcessError(diff);
            DBG.Log(diff.ReturnCode);
        }
    }

    public void GMResetAbyssTicket()
    {
        // The request is only sent while m_iAbyssTicket is above 0. At 0 or below, a notice is
        // shown and nothing is sent.
        if (EpicTales.s_Instance.m_iAbyssTicket <= 0)
        {
            UIManager.s_Instance.ShowPopup(POPUPNAME_E.NoticePopup, false);
            switch (Translation.s_Instance.m_LocalizationType)
            {
                case eLocalizationType.JAPANESE_JP_2:
                    UIManager.s_Instance.m_NoticePopup.Setting("チケットがいっぱいです");
                    break;
                default:
                    UIManager.s_Instance.m_NoticePopup.Setting("티켓이 가득합니다.");
                    break;
            }
            return;
        }

        if (NetworkMgr.IsConnected())
            StartCoroutine(CoGMResetAbyssTicket());
    }

    IEnumerator CoGMResetAbyssTicket()
    {
        var diff = NetworkMgr.GameServer.SendOPREncrypted<int>("sendGMResetAbyssTicket");
        yield return diff.WaitUntilDoneWithLoadingBar();

        if (diff.IsSucceeded)
        {
            // The returned ticket count replaces the cached one.
            EpicTales.s_Instance.m_iAbyssTicket = diff.Result;

            UIManager.s_Instance.ShowPopup(POPUPNAME_E.NoticePopup, false);
            switch (Translation.s_Instance.m_LocalizationType)
            {
                case eLocalizationType.JAPANESE_JP_2:
                    UIManager.s_Instance.m_NoticePopup.Setting("上記は適用完了");
                    break;
                default:
                    UIManager.s_Instance.m_NoticePopup.Setting("적용 완료");
                    break;
            }
        }
        else
        {
            NetworkMgr.Instance.ProcessError(diff);
            DBG.Log(diff.ReturnCode);
        }
    }

    public void GMChangeAbyssClearStep()
    {
        int inputNum = Convert.ToInt32(inputAbyssStep.text);

        // Both 0 and iOpenAbyss are allowed. With iOpenAbyss at 20, inputs 0 through 20 pass, and
        // 21 is refused with a notice naming that bound.
        if (inputNum < 0 || inputNum > EpicTales.s_Instance.m_contentOpenMgr.iOpenAbyss)
        {
            UIManager.s_Instance.ShowPopup(POPUPNAME_E.NoticePopup, false);
            switch (Translation.s_Instance.m_LocalizationType)
            {
                case eLocalizationType.JAPANESE_JP_2:
                    UIManager.s_Instance.m_NoticePopup.Setting(string.Format("Clear Step 0 ~ {0}数字を入れてください", EpicTales.s_Instance.m_contentOpenMgr.iOpenAbyss));
                    break;
                default:
                    UIManager.s_Instance.m_NoticePopup.Setting(string.Format("Clear Step 0 ~ {0}숫자를 입력해 주세요.", EpicTales.s_Instance.m_contentOpenMgr.iOpenAbyss));
                    break;
            }
            return;
        }

        // The checked value is cast to short, because the coroutine and the request both take the
        // step as a short.
        if (NetworkMgr.IsConnected())
            StartCoroutine(CoGMChangeAbyssClearStep((short)inputNum));
    }

    IEnumerator CoGMChangeAbyssClearStep(short clearStep)
    {
        // The open abyss count is sent along with the step, and the reply is the resulting step as
        // a short.
        var diff = NetworkMgr.GameServer.SendOPREncrypted<short>("sendGMChangeAbyssClearStep", clearStep, EpicTales.s_Instance.m_contentOpenMgr.iOpenAbyss);
        yield return diff.WaitUntilDoneWithLoadingBar();

        if (diff.IsSucceeded)
        {
            // Only the abyss entry keyed by AbyssMenu.c_iAbyssMap receives the new ClearStep.
            EpicTales.s_Instance.m_protoDataMgr.abyssElementDic[AbyssMenu.c_iAbyssMap].ClearStep = diff.Result;

            UIManager.s_Instance.ShowPopup(POPUPNAME_E.NoticePopup, false);
            switch (Translation.s_Instance.m_LocalizationType)
            {
                case eLocalizationType.JAPANESE_JP_2:
                    UIManager.s_Instance.m_NoticePopup.Setting("上記は適用完了");
                    break;
                default:
                    UIManager.s_Instance.m_NoticePopup.Setting("적용 완료");
                    break;
            }
        }
        else if (diff.ReturnCode == 102)
        {
            // Return code 102 shows a fixed text that is not translated.
            UIManager.s_Instance.ShowPopup(POPUPNAME_E.NoticePopup, false);
            UIManager.s_Instance.m_NoticePopup.Setting("DBError.");
        } 
        else
        {
            NetworkMgr.Instance.ProcessError(diff);
            DBG.Log(diff.ReturnCode);
        }
    }

    public void GMResetArenaChallCntReset()
    {
        if (NetworkMgr.IsConnected())
            StartCoroutine(CoGMResetArenaChallCntReset());
    }

    IEnumerator CoGMResetArenaChallCntReset()
    {
        var diff = NetworkMgr.GameServer.SendOPREncrypted<int>("sendGMResetArenaChallCntReset");
        yield return diff.WaitUntilDoneWithLoadingBar();

        if (diff.IsSucceeded)
        {
            // The server's count replaces m_ArenaResetCnt.
            EpicTales.s_Instance.m_ArenaResetCnt = diff.Result;

            UIManager.s_Instance.ShowPopup(POPUPNAME_E.NoticePopup, false);
            switch (Translation.s_Instance.m_LocalizationType)
            {
                case eLocalizationType.JAPANESE_JP_2:
                    UIManager.s_Instance.m_NoticePopup.Setting("上記は適用完了");
                    break;
                default:
                    UIManager.s_Instance.m_NoticePopup.Setting("적용 완료");
                    break;
            }
        }
        else
        {
            NetworkMgr.Instance.ProcessError(diff);
            DBG.Log(diff.ReturnCode);
        }
    }

    public void GMPackageCntReset()
    {
        if (NetworkMgr.IsConnected())
            StartCoroutine(CoGMPackageCntReset());
    }

    IEnumerator CoGMPackageCntReset()
    {
        var diff = NetworkMgr.GameServer.SendOPREncrypted<SvrPackageShop>("sendGMPackageCntReset");
        yield return diff.WaitUntilDoneWithLoadingBar();

        if (diff.IsSucceeded)
        {
            // The whole package shop state from the reply is handed to SetPackageShop.
            EpicTales.s_Instance.SetPackageShop(diff.Result);

            UIManager.s_Instance.ShowPopup(POPUPNAME_E.NoticePopup, false);
            switch (Translation.s_Instance.m_LocalizationType)
            {
                case eLocalizationType.JAPANESE_JP_2:
                    UIManager.s_Instance.m_NoticePopup.Setting("上記は適用完了");
                    break;
                default:
                    UIManager.s_Instance.m_NoticePopup.Setting("적용 완료");
                    break;
            }
        }
        else
        {
            NetworkMgr.Instance.ProcessError(diff);
            DBG.Log(diff.ReturnCode);
        }
    }

    public void GMEventShopReset()
    {
        if (NetworkMgr.IsConnected())
            StartCoroutine(CoGMEventShopReset());
    }

    IEnumerator CoGMEventShopReset()
    {
        var diff = NetworkMgr.GameServer.SendOPREncrypted<SvrEventShop>("sendGMEventShopReset");
        yield return diff.WaitUntilDoneWithLoadingBar();

        if (diff.IsSucceeded)
        {
            // The event shop state from the reply is handed to SetEventShop in the same way.
            EpicTales.s_Instance.SetEventShop(diff.Result);

            UIManager.s_Instance.ShowPopup(POPUPNAME_E.NoticePopup, false);
            switch (Translation.s_Instance.m_LocalizationType)
            {
                case eLocalizationType.JAPANESE_JP_2:
                    UIManager.s_Instance.m_NoticePopup.Setting("上記は適用完了");
                    break;
                default:
                    UIManager.s_Instance.m_NoticePopup.Setting("적용 완료");
                    break;
            }
        }
        else
        {
            NetworkMgr.Instance.ProcessError(diff);
            DBG.Log(diff.ReturnCode);
        }
    }

    public void GMResetAdventureCrownReward()
    {
        if (NetworkMgr.IsConnected())
            StartCoroutine(CoGMResetAdventureCrownReward());
    }

    IEnumerator CoGMResetAdventureCrownReward()
    {
        var diff = NetworkMgr.GameServer.SendOPREncrypted<bool>("sendGMAdventureCrownRewardReset");
        yield return diff.WaitUntilDoneWithLoadingBar();

        if (diff.IsSucceeded)
        {
            // All three crown reward flags are cleared locally after the server reset.
            EpicTales.s_Instance.m_iAdventureCrownRewardRecv1 = 0;
            EpicTales.s_Instance.m_iAdventureCrownRewardRecv2 = 0;
            EpicTales.s_Instance.m_iAdventureCrownRewardRecv3 = 0;

            UIManager.s_Instance.ShowPopup(POPUPNAME_E.NoticePopup, false);
            switch (Translation.s_Instance.m_LocalizationType)
            {
                case eLocalizationType.JAPANESE_JP_2:
                    UIManager.s_Instance.m_NoticePopup.Setting("上記は適用完了");
                    break;
                default:
                    UIManager.s_Instance.m_NoticePopup.Setting("적용 완료");
                    break;
            }
        }
        else
        {
            NetworkMgr.Instance.ProcessError(diff);
            DBG.Log(diff.ReturnCode);
        }
    }

    public void GMResetAdventureActCrownReward()
    {
        if (NetworkMgr.IsConnected())
            StartCoroutine(CoGMResetAdventureActCrownReward());
    }

    IEnumerator CoGMResetAdventureActCrownReward()
    {
        var diff = NetworkMgr.GameServer.SendOPREncrypted<bool>("sendGMAdventureActCrownRewardReset");
        yield return diff.WaitUntilDoneWithLoadingBar();

        if (diff.IsSucceeded)
        {
            // The three act crown reward flags are cleared in the same way.
            EpicTales.s_Instance.m_iAdventureActCrownRewardRecv1 = 0;
            EpicTales.s_Instance.m_iAdventureActCrownRewardRecv2 = 0;
            EpicTales.s_Instance.m_iAdventureActCrownRewardRecv3 = 0;

            UIManager.s_Instance.ShowPopup(POPUPNAME_E.NoticePopup, false);
            switch (Translation.s_Instance.m_LocalizationType)
            {
                case eLocalizationType.JAPANESE_JP_2:
                    UIManager.s_Instance.m_NoticePopup.Setting("上記は適用完了");
                    break;
                default:
                    UIManager.s_Instance.m_NoticePopup.Setting("적용 완료");
                    break;
            }
        }
        else
        {
            NetworkMgr.Instance.ProcessError(diff);
            DBG.Log(diff.ReturnCode);
        }
    }

    public void GMChangeQuestStep()
    {
        int inputNum = Convert.ToInt32(inputQuestStep.text);

        // Only lower steps are allowed: with a current step of 12, inputs of 12 or 13 are refused
        // here.
        if (inputNum >= EpicTales.s_Instance.m_iQuestStep)
        {
            UIManager.s_Instance.ShowPopup(POPUPNAME_E.NoticePopup, false);
            switch (Translation.s_Instance.m_LocalizationType)
            {
                case eLocalizationType.JAPANESE_JP_2:
                    UIManager.s_Instance.m_NoticePopup.Setting("現在Stepより高く、もしくは同じものを入力できません");
                    break;
                default:
                    UIManager.s_Instance.m_NoticePopup.Setting("현재 Step보다 높거나 같게 입력 할 수 없습니다.");
                    break;
            }
            return;
        }

        // The step must also index the quest table, from 0 to Count - 1. A negative input passes
        // the first check and is caught here; for example, -1 with a current step of 12.
        if (inputNum < 0 || inputNum >= EpicTales.s_Instance.m_protoDataMgr.questElementDic.Count)
        {
            UIManager.s_Instance.ShowPopup(POPUPNAME_E.NoticePopup, false);
            switch (Translation.s_Instance.m_LocalizationType)
            {
                case eLocalizationType.JAPANESE_JP_2:
                    UIManager.s_Instance.m_NoticePopup.Setting(string.Format("Step 0 ~ {0}数字を入れてください", EpicTales.s_Instance.m_protoDataMgr.questElementDic.Count-1));
                    break;
                default:
                    UIManager.s_Instance.m_NoticePopup.Setting(string.Format("Step 0 ~ {0}숫자를 입력해 주세요.", EpicTales.s_Instance.m_protoDataMgr.questElementDic.Count - 1));
                    break;
            }
            return;
        }

        if (NetworkMgr.IsConnected())
            StartCoroutine(CoGMChangeQuestStep(inputNum));
    }

    IEnumerator CoGMChangeQuestStep(int step)
    {
        var diff = NetworkMgr.GameServer.SendOPREncrypted<int>("sendGMChangeQuestStep", step);
        yield return diff.WaitUntilDoneWithLoadingBar();

        if (diff.IsSucceeded)
        {
            // The returned step replaces m_iQuestStep.
            EpicTales.s_Instance.m_iQuestStep = diff.Result;
            // The progress values of all quests are zeroed by reading keys 1 through Count. This
            // relies on questElementDic being keyed exactly that way.
            for (int i = 0; i < EpicTales.s_Instance.m_protoDataMgr.questElementDic.Count; ++i)
            {
                EpicTales.s_Instance.m_protoDataMgr.questElementDic[i+1].iValue = 0;
            }
            // The quest popup is redrawn from the changed data.
            MainMenuBtnManager.sInstance.m_questPopup.RefreshPopup();

            UIManager.s_Instance.ShowPopup(POPUPNAME_E.NoticePopup, false);
            switch (Translation.s_Instance.m_LocalizationType)
            {
                case eLocalizationType.JAPANESE_JP_2:
                    UIManager.s_Instance.m_NoticePopup.Setting("上記は適用完了");
                    break;
                default:
                    UIManager.s_Instance.m_NoticePopup.Setting("적용 완료");
                    break;
            }
        }
        else if(diff.ReturnCode == 101)
        {
            // Codes 101 and 69 repeat the two local range notices instead of going to
            // ProcessError.
            UIManager.s_Instance.ShowPopup(POPUPNAME_E.NoticePopup, false);
            switch (Translation.s_Instance.m_LocalizationType)
            {
                case eLocalizationType.JAPANESE_JP_2:
                    UIManager.s_Instance.m_NoticePopup.Setting(string.Format("Step 0 ~ {0}数字を入れてください", EpicTales.s_Instance.m_protoDataMgr.questElementDic.Count - 1));
                    break;
                default:
                    UIManager.s_Instance.m_NoticePopup.Setting(string.Format("Step 0 ~ {0}숫자를 입력해 주세요.", EpicTales.s_Instance.m_protoDataMgr.questElementDic.Count - 1));
                    break;
            }
        }
        else if (diff.ReturnCode == 69)
        {
            UIManager.s_Instance.ShowPopup(POPUPNAME_E.NoticePopup, false);
            switch (Translation.s_Instance.m_LocalizationType)
            {
                case eLocalizationType.JAPANESE_JP_2:
                    UIManager.s_Instance.m_NoticePopup.Setting("現在Stepより高く、もしくは同じものを入力できません");
                    break;
                default:
                    UIManager.s_Instance.m_NoticePopup.Setting("현재 Step보다 높거나 같게 입력 할 수 없습니다.");
                    break;
            }
        }
        else
        {
            NetworkMgr.Instance.ProcessError(diff);
            DBG.Log(diff.ReturnCode);
        }
    }
}
