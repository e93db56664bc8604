/*
 * Hides popups and menus and keeps a history of opened popups, so that closing the top popup can
 * bring back the one beneath it. m_isShowPopup holds the current popup kind and
 * mlst_BeforePopupInfo holds the stacked history. HidePopup removes a history entry only when it
 * is asked to close the kind m_isShowPopup names, so IsShowPopupHide first points m_isShowPopup at
 * the top entry and then calls HidePopup. BeforePopupGameObject maps a kind to its GameObject so
 * that callers can test whether a history entry is still active. The shared dim background
 * mg_PopupBackGround is switched off by most hides and switched back on when an earlier popup
 * becomes current again.
 */
using UnityEngine;
using UnityEngine.UI;

public partial class UIManager : MonoBehaviour
{
    #region 更新 - UIState  

    /// <summary>
    /// 取得目前有無打開新的 Popup 視窗
    /// </summary>
    public POPUPNAME_E getPopupState()
    {
        // HidePopup does not reset m_isShowPopup, so after it removes the last history entry the
        // field still holds the closed kind. The count check makes the answer NONE in that case.
        return (mlst_BeforePopupInfo.Count > 0) ? m_isShowPopup : POPUPNAME_E.NONE;
    }

    /// <summary>
    /// 팝업창을 모두닫는다
    /// </summary>
    public void AllPopupHide()
    {
        // Background, current kind and history are all reset here. Afterwards getPopupState
        // returns NONE and IsShowPopupHide takes its empty-history branch.
        mg_PopupBackGround.SetActive(false);
        m_isShowPopup = POPUPNAME_E.NONE;
        // Every popup in mlst_Popup is hidden through Hide(true) directly rather than through
        // HidePopup, so the per-kind switch and its background rule are skipped. A popup that is
        // not in mlst_Popup is left as it is.
        for (int i = 0; i < mlst_Popup.Count; i++)
            mlst_Popup[i].Hide(true);
        
        // Clearing the history last leaves no stale entry that IsShowPopupHide or GetActivePopup
        // could act on later.
        mlst_BeforePopupInfo.Clear();
    }

    /// <summary>
    /// 메뉴창을 모두 닫는다
    /// </summary>
    public void AllMenuHide()
    {
        // Always closes the most recent menu first. Each pass reads the count again, so the loop
        // ends only if HideMenu removes the entry it is given from mlst_BeforeMenu.
        while (mlst_BeforeMenu.Count > 0)
            HideMenu(mlst_BeforeMenu[mlst_BeforeMenu.Count - 1], true);
    }

    /// <summary>
    /// Closes the popup on top of the history (a tap on the dim background does this) and makes
    /// the one below it current again, showing it if it was hidden meanwhile.
    /// </summary>
    public void IsShowPopupHide()
    {
        // With nothing in the history there is no popup to close or return to, so only the dim
        // background is switched off.
        if (mlst_BeforePopupInfo.Count == 0)
        {
            mg_PopupBackGround.SetActive(false);
            return;
        }
        // m_isShowPopup must name the top entry before HidePopup runs, because HidePopup only
        // removes a history entry for the kind m_isShowPopup holds. HidePopup removes the first
        // matching entry, scanning from index 0. If the same kind appears twice in the history,
        // the lower copy is the one removed.
        m_isShowPopup = mlst_BeforePopupInfo[mlst_BeforePopupInfo.Count - 1].m_PopupName;
        HidePopup(m_isShowPopup);
        // The closed popup was the only one in the history. The background stays as HidePopup left
        // it, and m_isShowPopup keeps the closed kind, which getPopupState reports as NONE.
        if (mlst_BeforePopupInfo.Count == 0)
            return;

        // The new top entry is the popup to return to. For example, with history [OptionPopup,
        // HelpPopup], closing HelpPopup leaves OptionPopup here.
        POPUPNAME_E before = mlst_BeforePopupInfo[mlst_BeforePopupInfo.Count - 1].m_PopupName;
        GameObject beforeObj = BeforePopupGameObject(before);
        // A popup whose GameObject is still active only needs to become current again and get its
        // background back, since HidePopup switches the background off for most kinds. A null
        // GameObject (a kind BeforePopupGameObject has no case for) or an inactive one is reopened
        // through ShowPopup with true instead.
        if (beforeObj != null && beforeObj.activeSelf)
        {
            m_isShowPopup = before;
            mg_PopupBackGround.SetActive(true);
        }
        else
            ShowPopup(before, true);
    }

    /// <summary>
    /// The device back key closes the top popup as a tap on the dim background does.
    /// </summary>
    public void IsShowPopupHideForEscape()
    {
        // The back key and a background tap share one path, so any change to IsShowPopupHide
        // affects both.
        IsShowPopupHide();
    }

    /// <summary>
    /// True when the popup on top of the history is on screen; the history can still name a
    /// popup that closed itself.
    /// </summary>
    public bool GetActivePopup()
    {
        // An empty history means no popup is on top, so there is nothing to test.
        if (mlst_BeforePopupInfo.Count == 0)
            return false;
        // Only the top entry is checked. A kind with no case in BeforePopupGameObject yields null
        // and counts as not on screen.
        GameObject popupObj = BeforePopupGameObject(mlst_BeforePopupInfo[mlst_BeforePopupInfo.Count - 1].m_PopupName);
        return popupObj != null && popupObj.activeSelf;
    }

    /// <summary>
    /// poup창을 Destroy하지않고 숨긴다
    /// </summary>
    public void HidePopup(POPUPNAME_E PopupKind)
    {
        // The history entry is removed only when the kind being closed is the current one. Closing
        // any other kind hides its view but leaves its entry in the history, where GetActivePopup
        // and IsShowPopupHide can still find it. m_isShowPopup itself is never changed here.
        if (PopupKind == m_isShowPopup &&
            mlst_BeforePopupInfo.Count > 0)
        {
            int idx = -1;
            // The scan runs from index 0 and stops at the first match, so the oldest entry of this
            // kind is removed, not necessarily the top one.
            for (int pi = 0; pi < mlst_BeforePopupInfo.Count; pi++)
                if (mlst_BeforePopupInfo[pi].m_PopupName == PopupKind)
                {
                    idx = pi;
                    break;
                }
            // idx stays -1 when the kind is current but absent from the history, and then the list
            // is left unchanged.
            if (idx != -1)
            {
                mlst_BeforePopupInfo.RemoveAt(idx);
            }
        }
        // Each kind hides its own field with Hide(true). A kind without a case, such as NONE,
        // changes no view here but still reaches the background rule below. The cases here and in
        // BeforePopupGameObject pair each kind with the same field, so a new popup has to be added
        // to both for the hide and the active checks to cover it.
        switch (PopupKind)
        {
            case POPUPNAME_E.UserInfoPopup:
                m_UserInfoPopup.Hide(true);
                break;
            case POPUPNAME_E.EquipUpgradePopup:
                m_EquipUpgradePopup.Hide(true);
                break;
            case POPUPNAME_E.DayRewardPopup:
                m_DayRewardPopup.Hide(true);
                break;
            case POPUPNAME_E.OptionPopup:
                m_OptionPopup.Hide(true);
                break;
            case POPUPNAME_E.HeroSummonPopup:
                m_HeroSummonPopup.Hide(true);
                break;
            case POPUPNAME_E.HeroBoardPopup:
                m_HeroBoardPopup.Hide(true);
                break;
            case POPUPNAME_E.UseFoodHeroPopup:
                m_UseFoodHeroPopup.Hide(true);
                break;
            case POPUPNAME_E.RankingListPopup:
                // The field is named m_RankingListPoup, and BeforePopupGameObject returns the same
                // field for this kind.
                m_RankingListPoup.Hide(true);
                break;
            case POPUPNAME_E.NineUnitSelectPopup:
                m_NineUnitSelectPopup.Hide(true);
                break;
            case POPUPNAME_E.HeroEquipReinforcePopup:
                m_HeroEquipReinforcePopup.Hide(true);
                break;
            case POPUPNAME_E.HeroUpgradePopup:
                m_HeroUpgradePopup.Hide(true);
                break;
            case POPUPNAME_E.HeroGradeUpPopup:
                m_HeroGradeUpPopup.Hide(true);
                break;
            case POPUPNAME_E.LordLevelUpPopup:
                m_LordLevelUpPopup.Hide(true);
                break;
            case POPUPNAME_E.ShopBuyResultPopup:
                m_ShopBuyResultPopup.Hide(true);
                break;
            case POPUPNAME_E.TermsNotSatisfyPopup:
                m_TermsNotSatisfyPopup.Hide(true);
                break;
            case POPUPNAME_E.AutoBattleRewardPopup:
                m_AutoBattleRewardPopup.Hide(true);
                break;
            case POPUPNAME_E.MailDetailPopup:
                m_MailDetailPopup.Hide(true);
                break;
            case POPUPNAME_E.AchievementRewardPopup:
                m_AchievementRewardPopup.Hide(true);
                break;
            case POPUPNAME_E.ChangePortraitPopup:
                m_ChangePortraitPopup.Hide(true);
                break;
            case POPUPNAME_E.SkillGemBuyPopup:
                m_SkillGemBuyPopup.Hide(true);
                break;
            case POPUPNAME_E.HeroPlaceFoodPopup:
                m_HeroPlaceFoodPopup.Hide(true);
                break;
            case POPUPNAME_E.HeroPlaceEquipGradeUpPopup:
                // This kind and LegendEquipItemGetPopup destroy their GameObject with
                // DestroyObject instead of hiding it. BeforePopupGameObject has no case for
                // either, so their history entries resolve to null, and IsShowPopupHide reopens
                // them through ShowPopup instead of reusing an object.
                DestroyObject(m_HeroPlaceEquipGradeUpPopup.gameObject);
                break;
            case POPUPNAME_E.LegendEquipItemGetPopup:
                DestroyObject(m_LegendEquipItemGetPopup.gameObject);
                break;
            case POPUPNAME_E.CharacterGetStagePopup:
                m_CharacterGetStagePopup.Hide(true);
                break;
            case POPUPNAME_E.HeroViewPopup:
                m_HeroViewPopup.Hide(true);
                break;
            case POPUPNAME_E.ChoosePopup:
                m_ChoosePopup.Hide(true);
                break;
			case POPUPNAME_E.ArenaLogListPopup:
				m_ArenaLogListPopup.Hide(true);
				break;
			case POPUPNAME_E.CoinExchangeResultPopup:
				m_CoinExchangeResultPopup.Hide(true);
				break;
			case POPUPNAME_E.SelectGuildMarkPopup:
				m_SelectGuildMarkPopup.Hide(true);
				break;
			case POPUPNAME_E.GuildDinnerPopup:
				m_GuildDinnerPopup.Hide(true);
				break;
			case POPUPNAME_E.GiveGuildReaderPopup:
				m_GiveGuildReaderPopup.Hide(true);
				break;
			case POPUPNAME_E.GuildBreakPopup:
				m_GuildBreakPopup.Hide(true);
				break;
			case POPUPNAME_E.SoulStoneEquipOutPopup :
				m_SoulStoneEquipOutPopup.Hide(true);
				break;
			case POPUPNAME_E.SoulStoneReinforcePopup:
				m_SoulStoneReinforcePopup.Hide(true);
				break;
			case POPUPNAME_E.SoulStoneChangePopup:
				m_SoulStoneChangePopup.Hide(true);
				break;
			case POPUPNAME_E.GuildWithdrawalPopup:
				m_GuildWithdrawalPopup.Hide(true);
				break;
			case POPUPNAME_E.MagicsocietyPopup:
				m_MagicsocietyPopup.Hide(true);
				break;
			case POPUPNAME_E.MinePopup:
				m_MinePopup.Hide(true);
				break;
			case POPUPNAME_E.PortPopup:
				m_PortPopup.Hide(true);
				break;
			case POPUPNAME_E.TownPopup:
				m_TownPopup.Hide(true);
				break;
			case POPUPNAME_E.InventoryAutoSellPopup:
                m_InventoryAutoSellPopup.Hide(true);
                break;
			case POPUPNAME_E.AbyssRewardListPopup:
				m_AbyssRewardListPopup.Hide(true);
				break;
			case POPUPNAME_E.ItemSellPopup:
				m_ItemSellPopup.Hide(true);
				break;
			case POPUPNAME_E.HelpPopup:
				m_HelpPopup.Hide(true);
				break;
			case POPUPNAME_E.HeroStoryLastRewardPopup:
				m_HeroStoryLastRewardPopup.Hide(true);
				break;
			case POPUPNAME_E.HeroStoryGiveUpPopup:
				m_HeroStoryGiveUpPopup.Hide(true);
				break;
			case POPUPNAME_E.HeroUpGradeAskPopup:
				m_HeroUpGradeAskPopup.Hide(true);
				break;
			case POPUPNAME_E.HeroEquipGardeUpAskPopup:
				m_HeroEquipGradeUpAskPopup.Hide(true);
				break;
			case POPUPNAME_E.AskWakeUpReincarnationPopup:
				m_AskWakeUpReincarnationPopup.Hide(true);
				break;
			case POPUPNAME_E.TrainingSchoolPopup:
                m_TrainingShcoolPopup.Hide(true);
                break;
            case POPUPNAME_E.TrainingAskPopup:
                m_TrainingAskPopup.Hide(true);
                break;
			case POPUPNAME_E.ArenaResetPopup:
                m_ArenaResetPopup.Hide(true);
                break;
			case POPUPNAME_E.CustomerCenterPopup:
				m_CustomerCenterPopup.Hide(true);
				break;
			case POPUPNAME_E.GameTermsPopup:
				m_GameTermsPopup.Hide(true);
				break;
			case POPUPNAME_E.FusionExchangePopup:
				m_FusionExchangePopup.Hide(true);
				break;
			case POPUPNAME_E.FusionExtractionPopup:
				m_FusionExtractionPopup.Hide(true);
				break;
			case POPUPNAME_E.FusionExtractionCompletePopup:
				m_FusionExtractionCompletePopup.Hide(true);
				break;
			case POPUPNAME_E.FusionSoulStoneInvenPopup:
				m_FusionSoulStoneInvenPopup.Hide(true);
				break;
			case POPUPNAME_E.GuildJoinStateChangePopup:
				m_GuildJoinStateChangePopup.Hide(true);
				break;
			case POPUPNAME_E.GuildChangeLevelPopup:
				m_GuildChangeLevelPopup.Hide(true);
				break;
			case POPUPNAME_E.ChangeUserNamePopup:
				m_ChangeUserNamePopup.Hide(true);
				break;
			case POPUPNAME_E.NotificationPopup:
				m_NotificationPopup.Hide(true);
				break;
			case POPUPNAME_E.LordMemoryPopup:
				m_LordMemoryPopup.Hide(true);
				break;
			case POPUPNAME_E.EventPopup:
				m_EventPopup.Hide(true);
				break;
			case POPUPNAME_E.GuildKickPopup:
				m_GuildKickPopup.Hide(true);
				break;
			case POPUPNAME_E.GoldenIslandReadyPopup:
				m_GoldenIslandReadyPopup.Hide(true);
				break;
			case POPUPNAME_E.GoldenIslandBeforeRankingPopup:
				m_GoldenIslandBeforeRankingPopup.Hide(true);
				break;
			case POPUPNAME_E.LegendEquipCashMakeAskPopup:
				m_LegendEquipCashMakeAskPopup.Hide(true);
				break;
			case POPUPNAME_E.LegendEquipInvenPopup:
				m_LegendEquipInvenPopup.Hide(true);
				break;
			case POPUPNAME_E.LegendEquipChangePopup:
				m_LegendEquipChangePopup.Hide(true);
				break;
			case POPUPNAME_E.GoldenIslandLeagueRewardInfoPopup:
				m_GoldenIslandLeagueRewardInfoPopup.Hide(true);
				break;
			case POPUPNAME_E.LegendEquipReinforcePopup:
				m_LegendEquipReinforcePopup.Hide(true);
				break;
			case POPUPNAME_E.SoulStoneSellPopup:
				m_SoulStoneSellPopup.Hide(true);
				break;
			case POPUPNAME_E.TutorialEndPopup:
				m_TutorialEndPopup.Hide(true);
				break;
			case POPUPNAME_E.SelectHeroSummonPopup:
				m_SelectHeroSummonPopup.Hide(true);
				break;
			case POPUPNAME_E.AdventureCrownRewardPopup:
				m_AdventureCrownRewardPopup.Hide(true);
				break;
			case POPUPNAME_E.ActCrownRewardPopup:
				m_ActCrownRewardPopup.Hide(true);
				break;
			case POPUPNAME_E.TutorialRewardPopup:
				m_TutorialRewardPopup.Hide(true);
				break;
			case POPUPNAME_E.IslandTicketBuyPopup:
				m_IslandTicketBuyPopup.Hide(true);
				break;
            case POPUPNAME_E.HeroComposePopup:
                m_HeroComposePopup.Hide(true);
                break;
			case POPUPNAME_E.RedIslandRewardInfoPopup:
				// Kind and field names differ here and in a few other cases, such as
				// EventBossMissionRewardPopup with m_EventBossMissionPopup. The same pairing is
				// used in BeforePopupGameObject.
				m_RedIslandRewardPopup.Hide(true);
				break;
            case POPUPNAME_E.BossRaidClaimPopup:
                m_BossRaidClaimPopup.Hide(true);
                break;
            case POPUPNAME_E.EvolutionPopup:
              m_EvolutionPopup.Hide(true);
              break;
            case POPUPNAME_E.EvolStoneExchangePopup:
              m_EvolStoneExchangePopup.Hide(true);
              break;
			case POPUPNAME_E.GuildSkillAskPopup:
				m_GuildSkillAskPopup.Hide(true);
				break;
			case POPUPNAME_E.WebPopup:
				m_WebPopup.Hide(true);
				break;
			case POPUPNAME_E.VolcanoIslandRankPopup:
				m_VolcanoIslandRankPopup.Hide(true);
				break;
			case POPUPNAME_E.TreasureEventRewardPopup:
				m_TreasureEventRewardPopup.Hide(true);
				break;
			case POPUPNAME_E.BeginnerLoginRewardPopup:
				m_BeginnerLoginRewardPopup.Hide(true);
				break;
			case POPUPNAME_E.EventBossMissionRewardPopup:
				m_EventBossMissionPopup.Hide(true);
				break;
			case POPUPNAME_E.EventBossRankingPopup:
				m_EventBossRankingPopup.Hide(true);
				break;
			case POPUPNAME_E.EventBossGotoMailPopup:
				m_EventBossGotoMailPopup.Hide(true);
				break;
			case POPUPNAME_E.EventBossHelpReqPopup:
				m_EventBossHelpReqPopup.Hide(true);
				break;
			case POPUPNAME_E.SetUpBuyAgePopup:
				m_SetUpBuyAgePopup.Hide(true);
				break;

        }

		// These seven kinds leave mg_PopupBackGround as it was when they close. Every other kind,
		// including kinds the switch does not handle, switches it off. IsShowPopupHide switches it
		// back on when the popup it returns to is still active.
		if (PopupKind != POPUPNAME_E.TermsNotSatisfyPopup &&
			PopupKind != POPUPNAME_E.LordLevelUpPopup &&
			PopupKind != POPUPNAME_E.HeroViewPopup &&
			PopupKind != POPUPNAME_E.HeroPlaceEquipGradeUpPopup &&
			PopupKind != POPUPNAME_E.HeroUpgradePopup &&
			PopupKind != POPUPNAME_E.LegendEquipItemGetPopup &&
			PopupKind != POPUPNAME_E.TutorialRewardPopup)
			mg_PopupBackGround.SetActive(false);
    }

	/// <summary>
    /// 取得對應 Popup 的 GameObject
    /// </summary>
    public GameObject BeforePopupGameObject(POPUPNAME_E PopupKind)
    {
        // Returns the GameObject of the field that HidePopup pairs with the same kind.
        // IsShowPopupHide and GetActivePopup use it to test activeSelf on history entries, and
        // only kinds listed here resolve to an object.
        switch (PopupKind)
        {
            case POPUPNAME_E.UserInfoPopup:
                return m_UserInfoPopup.gameObject;
            case POPUPNAME_E.EquipUpgradePopup:
                return m_EquipUpgradePopup.gameObject;
            case POPUPNAME_E.DayRewardPopup:
                return m_DayRewardPopup.gameObject;
            case POPUPNAME_E.OptionPopup:
                return m_OptionPopup.gameObject;
            case POPUPNAME_E.HeroSummonPopup:
                return m_HeroSummonPopup.gameObject;
            case POPUPNAME_E.HeroBoardPopup:
                return m_HeroBoardPopup.gameObject;
            case POPUPNAME_E.UseFoodHeroPopup:
                return m_UseFoodHeroPopup.gameObject;
            case POPUPNAME_E.RankingListPopup:
                return m_RankingListPoup.gameObject;
            case POPUPNAME_E.NineUnitSelectPopup:
                return m_NineUnitSelectPopup.gameObject;
            case POPUPNAME_E.HeroEquipReinforcePopup:
                return m_HeroEquipReinforcePopup.gameObject;
            case POPUPNAME_E.HeroUpgradePopup:
                return m_HeroUpgradePopup.gameObject;
            case POPUPNAME_E.HeroGradeUpPopup:
                return m_HeroGradeUpPopup.gameObject;
            case POPUPNAME_E.LordLevelUpPopup:
                return m_LordLevelUpPopup.gameObject;
            case POPUPNAME_E.ShopBuyResultPopup:
                return m_ShopBuyResultPopup.gameObject;
            case POPUPNAME_E.TermsNotSatisfyPopup:
                return m_TermsNotSatisfyPopup.gameObject;
            case POPUPNAME_E.AutoBattleRewardPopup:
                return m_AutoBattleRewardPopup.gameObject;
            case POPUPNAME_E.MailDetailPopup:
                return m_MailDetailPopup.gameObject;
            case POPUPNAME_E.AchievementRewardPopup:
                return m_AchievementRewardPopup.gameObject;
            case POPUPNAME_E.ChangePortraitPopup:
                return m_ChangePortraitPopup.gameObject;
            case POPUPNAME_E.SkillGemBuyPopup:
                return m_SkillGemBuyPopup.gameObject;
            case POPUPNAME_E.HeroPlaceFoodPopup:
                return m_HeroPlaceFoodPopup.gameObject;
            case POPUPNAME_E.CharacterGetStagePopup:
                return m_CharacterGetStagePopup.gameObject;
            case POPUPNAME_E.HeroViewPopup:
                return m_HeroViewPopup.gameObject;
			case POPUPNAME_E.ArenaLogListPopup:
				return m_ArenaLogListPopup.gameObject;
			case POPUPNAME_E.CoinExchangeResultPopup:
				return m_CoinExchangeResultPopup.gameObject;
			case POPUPNAME_E.ChoosePopup:
				return m_ChoosePopup.gameObject;
			case POPUPNAME_E.SelectGuildMarkPopup:
				return m_SelectGuildMarkPopup.gameObject;
			case POPUPNAME_E.GuildDinnerPopup:
				return m_GuildDinnerPopup.gameObject;
			case POPUPNAME_E.GiveGuildReaderPopup:
				return m_GiveGuildReaderPopup.gameObject;
			case POPUPNAME_E.GuildBreakPopup:
				return m_GuildBreakPopup.gameObject;
			case POPUPNAME_E.SoulStoneEquipOutPopup:
				return m_SoulStoneEquipOutPopup.gameObject;
			case POPUPNAME_E.SoulStoneReinforcePopup:
				return m_SoulStoneReinforcePopup.gameObject;
			case POPUPNAME_E.SoulStoneChangePopup:
				return m_SoulStoneChangePopup.gameObject;
			case POPUPNAME_E.GuildWithdrawalPopup:
				return m_GuildWithdrawalPopup.gameObject;
			case POPUPNAME_E.MagicsocietyPopup:
				return m_MagicsocietyPopup.gameObject;
			case POPUPNAME_E.MinePopup:
				return m_MinePopup.gameObject;
			case POPUPNAME_E.PortPopup:
				return m_PortPopup.gameObject;
			case POPUPNAME_E.TownPopup:
				return m_TownPopup.gameObject;
			case POPUPNAME_E.InventoryAutoSellPopup:
                return m_InventoryAutoSellPopup.gameObject;
            case POPUPNAME_E.AbyssRewardListPopup:
                return m_AbyssRewardListPopup.gameObject;
			case POPUPNAME_E.ItemSellPopup:
				return m_ItemSellPopup.gameObject;
			case POPUPNAME_E.HelpPopup:
				return m_HelpPopup.gameObject;
			case POPUPNAME_E.HeroStoryLastRewardPopup:
				return m_HeroStoryLastRewardPopup.gameObject;
			case POPUPNAME_E.HeroStoryGiveUpPopup:
				return m_HeroStoryGiveUpPopup.gameObject;
			case POPUPNAME_E.HeroUpGradeAskPopup:
				return m_HeroUpGradeAskPopup.gameObject;
			case POPUPNAME_E.HeroEquipGardeUpAskPopup:
				return m_HeroEquipGradeUpAskPopup.gameObject;
			case POPUPNAME_E.AskWakeUpReincarnationPopup:
				return m_AskWakeUpReincarnationPopup.gameObject;
			case POPUPNAME_E.TrainingSchoolPopup:
                return m_TrainingShcoolPopup.gameObject;
            case POPUPNAME_E.TrainingAskPopup:
                return m_TrainingAskPopup.gameObject;
            case POPUPNAME_E.ArenaResetPopup:
                return m_ArenaResetPopup.gameObject;
			case POPUPNAME_E.CustomerCenterPopup:
				return m_CustomerCenterPopup.gameObject;
			case POPUPNAME_E.GameTermsPopup:
				return m_GameTermsPopup.gameObject;
			case POPUPNAME_E.FusionExchangePopup:
				return m_FusionExchangePopup.gameObject;
			case POPUPNAME_E.FusionExtractionPopup:
				return m_FusionExtractionPopup.gameObject;
			case POPUPNAME_E.FusionExtractionCompletePopup:
				return m_FusionExtractionCompletePopup.gameObject;
			case POPUPNAME_E.FusionSoulStoneInvenPopup:
				return m_FusionSoulStoneInvenPopup.gameObject;
			case POPUPNAME_E.GuildJoinStateChangePopup:
				return m_GuildJoinStateChangePopup.gameObject;
			case POPUPNAME_E.GuildChangeLevelPopup:
				return m_GuildChangeLevelPopup.gameObject;
			case POPUPNAME_E.ChangeUserNamePopup:
				return m_ChangeUserNamePopup.gameObject;
			case POPUPNAME_E.NotificationPopup:
				return m_NotificationPopup.gameObject;
			case POPUPNAME_E.LordMemoryPopup:
				return m_LordMemoryPopup.gameObject;
			case POPUPNAME_E.EventPopup:
				return m_EventPopup.gameObject;
			case POPUPNAME_E.GuildKickPopup:
				return m_GuildKickPopup.gameObject;
			case POPUPNAME_E.GoldenIslandReadyPopup:
				return m_GoldenIslandReadyPopup.gameObject;
			case POPUPNAME_E.LegendEquipCashMakeAskPopup:
				return m_LegendEquipCashMakeAskPopup.gameObject;
			case POPUPNAME_E.LegendEquipInvenPopup:
				return m_LegendEquipInvenPopup.gameObject;
			case POPUPNAME_E.LegendEquipChangePopup:
				return m_LegendEquipChangePopup.gameObject;
			case POPUPNAME_E.LegendEquipReinforcePopup:
				return m_LegendEquipReinforcePopup.gameObject;
			case POPUPNAME_E.SoulStoneSellPopup:
				return m_SoulStoneSellPopup.gameObject;
			case POPUPNAME_E.TutorialEndPopup:
				return m_TutorialEndPopup.gameObject;
			case POPUPNAME_E.GoldenIslandBeforeRankingPopup:
				return m_GoldenIslandBeforeRankingPopup.gameObject;
			case POPUPNAME_E.SelectHeroSummonPopup:
				return m_SelectHeroSummonPopup.gameObject;
			case POPUPNAME_E.AdventureCrownRewardPopup:
				return m_AdventureCrownRewardPopup.gameObject;
			case POPUPNAME_E.ActCrownRewardPopup:
				return m_ActCrownRewardPopup.gameObject;
			case POPUPNAME_E.TutorialRewardPopup:
				return m_TutorialRewardPopup.gameObject;
			case POPUPNAME_E.IslandTicketBuyPopup:
				return m_IslandTicketBuyPopup.gameObject;
            case POPUPNAME_E.HeroComposePopup:
                return m_HeroComposePopup.gameObject;
			case POPUPNAME_E.RedIslandRewardInfoPopup:
				return m_RedIslandRewardPopup.gameObject;
            case POPUPNAME_E.BossRaidClaimPopup:
                return m_BossRaidClaimPopup.gameObject;
			case POPUPNAME_E.EvolutionPopup:
              return m_EvolutionPopup.gameObject;
            case POPUPNAME_E.EvolStoneExchangePopup:
              return m_EvolStoneExchangePopup.gameObject;
			case POPUPNAME_E.GuildSkillAskPopup:
				return m_GuildSkillAskPopup.gameObject;
			case POPUPNAME_E.WebPopup:
				return m_WebPopup.gameObject;
			case POPUPNAME_E.VolcanoIslandRankPopup:
				return m_VolcanoIslandRankPopup.gameObject;
			case POPUPNAME_E.TreasureEventRewardPopup:
				return m_TreasureEventRewardPopup.gameObject;
			case POPUPNAME_E.BeginnerLoginRewardPopup:
				return m_BeginnerLoginRewardPopup.gameObject;
			case POPUPNAME_E.EventBossMissionRewardPopup:
				return m_EventBossMissionPopup.gameObject;
			case POPUPNAME_E.EventBossRankingPopup:
				return m_EventBossRankingPopup.gameObject;
			case POPUPNAME_E.EventBossGotoMailPopup:
				return m_EventBossGotoMailPopup.gameObject;
			case POPUPNAME_E.EventBossHelpReqPopup:
				return m_EventBossHelpReqPopup.gameObject;
			case POPUPNAME_E.SetUpBuyAgePopup:
				return m_SetUpBuyAgePopup.gameObject;
			// NONE, the two kinds HidePopup destroys, GoldenIslandLeagueRewardInfoPopup and any
			// other unlisted kind end here. GetActivePopup reads null as not on screen, and
			// IsShowPopupHide reopens such a kind through ShowPopup.
			default:
                return null;
        }
    }
    #endregion
}
