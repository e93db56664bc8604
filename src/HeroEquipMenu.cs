/*
 * Drives the hero equipment panel: it shows the selected slot's grade, name, stats and upgrade
 * materials, and sends reinforce, grade-up and auto-compose requests to the game server.
 * SettingMenu is the entry point. It records the hero and slot, and EquipInfoSetting then fills
 * the labels while ReinforceMaterialSetting picks reinforce mode or grade-up mode, which
 * ClickReinforce later reads through mb_isReinforce and mb_MaterialFull. The reinforce, grade-up,
 * auto-compose and add-item requests each run as a coroutine behind a flag, so further clicks do
 * nothing until the reply arrives. On success a coroutine updates the local inventory, gold and
 * equipment and calls SettingMenu again so the panel matches the new state.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Locus.NetMessage;

/// <summary>
/// Unity UI menu component. The per-material arrays below are parallel and indexed by a material's
/// position in the current EquipUpgradeMaterialList, so every one needs at least as many entries as
/// the longest such list.
/// </summary>
public class HeroEquipMenu : UIMenu
{
	public GameObject mg_NormalEquip; // 32542
	public HeroEquipLegendEquip m_LegendEquip; // 32543
	public GameObject mg_AddItemBtn; // 32544
	/// <summary>
	/// Set while coAddItem waits for the server; ClickAdd100Item ignores clicks until coAddItem
	/// clears it.
	/// </summary>
	private bool mb_SendAddItem = false; // 32545
	public MaterialAutoComposeManager m_MaterialAutoComposeManager; // 32546
	public GameObject mg_EquipInfoTab; // 32547
	public MaterialInfo m_MaterialInfo; // 32548
	public HeroEquipMenuMaterialList m_HeroEquipMenuMaterialList; // 32549
	public Text mt_SelectEquipGrade; // 32550
	public Text mt_SelectEquipName; // 32551
	public Text[] mt_MainStat; // 32552
	public Text mt_SubStat; // 32553
	public GameObject mg_Materials; // 32554
	public Text mt_GradeUpMsg; // 32555
	/// <summary>
	/// Per material slot, shown when the owned count is short but the owned count plus
	/// getMakeMaterialCount reaches the required quantity.
	/// </summary>
	public GameObject[] mg_MtNotifyIcons; // 32556
	/// <summary>
	/// Per material slot, shown only when the same slot's mg_MtNotifyIcons entry is hidden and
	/// isGetStageMaterial returns true.
	/// </summary>
	public GameObject[] mg_MtGetNotifyIcons; // 32557
	public GameObject[] mg_MaterialObj; // 32558
	public Image[] mi_MaterialIcon; // 32559
	/// <summary>
	/// Entry 0 marks a material whose owned count covers the requirement; entry 1 marks one that
	/// falls short.
	/// </summary>
	public Sprite[] msp_MaterialSelects; // 32560
	public Image[] mi_MaterialSelects; // 32561
	public UIImageFont[] mt_HaveMaterialCount; // 32562
	public UIImageFont[] mt_NeedMaterialCount; // 32563
	public Text mt_ReinforceGoldCount; // 32564
	public ButtonSound m_ReinforceBtn; // 32565
	public Text mt_ReinforceBtnText; // 32566
	public GameObject mg_ReinforceEff; // 32567
	/// <summary>
	/// Only entry 0 is read, as the target every flying material icon moves to.
	/// </summary>
	public Transform[] mg_EffPositions; // 32568
	/// <summary>
	/// Flying material icons used by the reinforce animations; entry i starts at x = -160 + 160 * i
	/// before the centring shift is added.
	/// </summary>
	public RectPositionAnim[] mi_Eff; // 32569
	public MaterialAffterImage m_MaterialAffterImage; // 32570
	[HideInInspector]
	public bool mb_ShowEquipGradeUp = false; // 32572
	[HideInInspector]
	public bool mb_ShowHeroUpGrade = false; // 32573
	private BaseObj m_BaseObj; // 32575
	private HeroElement m_HeroElement; // 32576
	/// <summary>
	/// Index into BaseObj.equipSlot. Slots below 3 use the normal panel and higher slots the legend
	/// panel; SettingMenu keeps this value when it is called without a slot.
	/// </summary>
	private int mi_SelectEquipSlotIndex = 0; // 32577
	/// <summary>
	/// Equipment in the selected slot. Every reinforce, grade-up and material step reads it, so
	/// SettingMenu or SelectEquip must have set it first.
	/// </summary>
	private ProtoEquip m_SelectProtoEquip; // 32578
	/// <summary>
	/// True in reinforce mode and false in grade-up mode. ReinforceMaterialSetting sets it and
	/// ClickReinforce branches on it.
	/// </summary>
	private bool mb_isReinforce = false; // 32579
	[HideInInspector]
	public bool mb_SendNetWork = false; // 32580
	[HideInInspector]
	public bool mb_AutoComposeState = false; // 32581
	public GameObject mg_MinusTestBtn; // 32582
	public GameObject mg_AddTestBtn; // 32583
	/// <summary>
	/// Pause in seconds before each material effect in coAutoCompose.
	/// </summary>
	private float Delay1 = 0.25f; // 32584
	/// <summary>
	/// Pause in seconds after each material effect in coAutoCompose.
	/// </summary>
	private float Delay2 = 1; // 32585
	/// <summary>
	/// One entry per material slot, true when that material is covered or the slot is unused.
	/// ReinforceMaterialSetting resets all to true and ClickReinforce needs all three true.
	/// </summary>
	private bool[] mb_MaterialFull = new bool[3]; // 32586

	/// <summary>
	/// Clears the selected equipment button on the hero place info (index -1) before hiding this
	/// menu.
	/// </summary>
	public void HideMenu()
	{
		UIManager.s_Instance.m_HeroPlaceMenu.getHeroPlaceInfo().selectEquipBtn(-1);
		base.gameObject.SetActive(false);
	}

	public void MenuConceal( bool st )
	{
		base.gameObject.SetActive( st );
	}

	public int getSelectEquipSlotIndex()
	{
		return this.mi_SelectEquipSlotIndex;
	}

	/// <summary>
	/// Resets both panels and the add-item and minus/add buttons before choosing a panel. A null
	/// hero clears the button selection and stops, and a hero missing from heroElementDic stops
	/// after the panel choice. Otherwise the method stores the slot's equipment, saves the slot
	/// index to m_SaveMenuInfo and refreshes all labels.
	/// </summary>
	public void SettingMenu( BaseObj bo, int SelectSlot = -1 )
	{
		this.mg_NormalEquip.SetActive( false );
		this.m_LegendEquip.gameObject.SetActive( false );
		this.mg_AddItemBtn.SetActive( false );
		this.mg_MinusTestBtn.SetActive( false );
		this.mg_AddTestBtn.SetActive( false );

		// -1 means keep the current slot. The coroutines rely on this when they call
		// SettingMenu(m_BaseObj) to refresh the same slot after a reply.
		if ( SelectSlot != -1 )
		{
			this.mi_SelectEquipSlotIndex = SelectSlot;
		}
		
		// A slot below 3 uses the normal panel. A call without a slot keeps the previous index
		// and the panel that matches it.
		if ( bo == null || this.mi_SelectEquipSlotIndex < 3 )
		{
			this.mg_NormalEquip.SetActive( true );
		}
		else
		{
			this.m_LegendEquip.gameObject.SetActive( true );
			this.m_LegendEquip.Setting( bo.equipSlot[mi_SelectEquipSlotIndex] );
		}

		// The hero is stored even when null, so later calls made without a hero see the null
		// value.
		this.m_BaseObj = bo;
		UIManager.s_Instance.m_HeroPlaceMenu.getHeroPlaceInfo().selectEquipBtn(this.mi_SelectEquipSlotIndex);
		if ( this.m_BaseObj == null )
		{
			UIManager.s_Instance.m_HeroPlaceMenu.getHeroPlaceInfo().selectEquipBtn(-1);
			return;
		}

		if (!EpicTales.s_Instance.m_protoDataMgr.heroElementDic.ContainsKey(this.m_BaseObj.m_iVnum))
		{
			return;
		}


		this.m_HeroElement = EpicTales.s_Instance.m_protoDataMgr.heroElementDic[this.m_BaseObj.m_iVnum];

		if ( SelectSlot != -1 )
		{
			this.mi_SelectEquipSlotIndex = SelectSlot;
		}

		// equipSlot must hold an entry at the selected index, or this lookup fails before any
		// label is filled.
		this.m_SelectProtoEquip = bo.equipSlot[this.mi_SelectEquipSlotIndex];

		EpicTales.s_Instance.m_SaveMenuInfo.mi_SelectEquipSlot = this.mi_SelectEquipSlotIndex;
		UIManager.s_Instance.m_HeroPlaceMenu.getHeroPlaceInfo().selectEquipBtn(this.mi_SelectEquipSlotIndex);
		this.EquipInfoSetting();
		this.SetReinforceEff();
	}

	public void ClickRightArrow()
	{
		UIManager.s_Instance.m_HeroPlaceMenu.RightChange( false );
	}

	/// <summary>
	/// Shows the reinforce glow when the hero's EquipUpgrade notify state is set for this slot.
	/// Slot 3 returns early and leaves the glow as it was.
	/// </summary>
	private void SetReinforceEff()
	{
		if ( mi_SelectEquipSlotIndex == 3 )
		{
			return;
		}

		// getState returns one flag per slot, indexed by the selected slot index.
		bool bEquipNotify = EpicTales.s_Instance.m_InfoNotifyData.getProtoHeroNotify( m_BaseObj.m_iVnum ).getState( NotifyType_e.EquipUpgrade )[ mi_SelectEquipSlotIndex ];

		if ( bEquipNotify )
		{
			this.mg_ReinforceEff.SetActive( true );
		}
		else
		{
			this.mg_ReinforceEff.SetActive( false );
		}
	}

	/// <summary>
	/// Switches from the material detail view back to the equipment tab. It then runs the
	/// auto-compose check, the reinforce glow, grade and name labels, stats and materials, and
	/// finally hands the equipment to the material list.
	/// </summary>
	public void EquipInfoSetting()
	{
		this.m_MaterialInfo.gameObject.SetActive( false );
		this.mg_EquipInfoTab.SetActive( true );

		if ( m_SelectProtoEquip != null )
		{
			this.m_MaterialAutoComposeManager.CheckAutoCompose( m_SelectProtoEquip );
		}
		this.SetReinforceEff();

		mt_SelectEquipGrade.text = EpicTales.s_Instance.getGradeText( m_SelectProtoEquip.equipElement.EquipGrade );
		mt_SelectEquipGrade.color = EpicTales.s_Instance.getGradeColor( m_SelectProtoEquip.equipElement.EquipGrade );

		// For example, an equipment with totalUpgrade 3 shows its translated name followed by a
		// gold-coloured "+3"; at 0 only the name is shown.
		if ( m_SelectProtoEquip.totalUpgrade > 0 )
		{
			mt_SelectEquipName.text = string.Format( "{0} <color=#FFC600>+{1}</color>", Translation.GetStr( m_SelectProtoEquip.equipElement.EquipNameID ), m_SelectProtoEquip.totalUpgrade );
		}
		else
		{
			mt_SelectEquipName.text = Translation.GetStr( m_SelectProtoEquip.equipElement.EquipNameID );
		}

		this.EquipStatSetting();

		this.ReinforceMaterialSetting();

		this.m_HeroEquipMenuMaterialList.EquipSetting( m_SelectProtoEquip );
	}

	/// <summary>
	/// Unless mb_setSaveData is set, the saved material selection is cleared, so a restored menu
	/// keeps its picks and a fresh one starts empty.
	/// </summary>
	private void EquipStatSetting()
	{
		if ( !EpicTales.s_Instance.m_SaveMenuInfo.mb_setSaveData )
		{
			EpicTales.s_Instance.m_SaveMenuInfo.mlst_SelectMaterialIndex.Clear();
		}

		// All main stat labels are blanked first, so labels beyond the number of stats stay empty;
		// stats beyond the number of labels are dropped by the break below.
		for ( int i = 0; i < mt_MainStat.Length; ++i )
		{
			mt_MainStat[i].text = string.Empty;
		}
		
		Dictionary<eAbilityType, float> mainEquipStat = m_SelectProtoEquip.GetMainEquipStat();
		List<eAbilityType> equipKeyList = new List<eAbilityType>( mainEquipStat.Keys );

		for ( int i = 0; i < equipKeyList.Count; ++i )
		{
			if ( i >= mt_MainStat.Length )
			{
				break;
			}

			// Values are rounded with Mathf.RoundToInt, which rounds halves to even: 12.5 shows as
			// +12 and 13.5 as +14.
			mt_MainStat[i].text = string.Format( "{0} +{1}", EpicTales.s_Instance.getAbility( equipKeyList[i] ), Mathf.RoundToInt( mainEquipStat[equipKeyList[i]] ) );
		}
		
		mt_SubStat.text = string.Empty;
		// The sub-stat line appears only when the equipment's sub option has an ability type other
		// than None, and shows its initial value.
		if ( m_SelectProtoEquip.equipElement.equipSubOption.abilityType != eAbilityType.None )
		{
			mt_SubStat.text = string.Format( "{0} <color=#FFC600>+{1}</color>", EpicTales.s_Instance.getAbility( m_SelectProtoEquip.equipElement.equipSubOption.abilityType ), Mathf.RoundToInt( m_SelectProtoEquip.equipElement.equipSubOption.abilityInitValue ) );
		}
	}

	/// <summary>
	/// Picks one of two modes. When totalUpgrade has reached maxLevel the panel shows grade-up gold
	/// and a grade message and mb_isReinforce becomes false. Otherwise it shows reinforce gold and,
	/// for each required material, icon, owned and needed counts, notify icons and the selection
	/// frame, recording mb_MaterialFull. The reinforce button and gold label start hidden and are
	/// shown only on the reinforce path that has a material list for the current level.
	/// </summary>
	private void ReinforceMaterialSetting()
	{
		this.mg_Materials.SetActive( true );
		this.mb_isReinforce = true;
		this.m_ReinforceBtn.gameObject.SetActive( false );
		this.mt_ReinforceGoldCount.transform.parent.gameObject.SetActive( false );
		this.mt_GradeUpMsg.gameObject.SetActive( false );

		if ( m_SelectProtoEquip.maxLevel <= m_SelectProtoEquip.totalUpgrade ) // 승급 부분
		{
			// NextGrade is clamped to Count - 1, so this lookup assumes equipUpgradeElementDic
			// keys run from 0 to Count - 1.
			int NextGrade = m_SelectProtoEquip.equipElement.EquipGrade + 1;
			if ( NextGrade >= EpicTales.s_Instance.m_protoDataMgr.equipUpgradeElementDic.Count )
			{
				NextGrade = EpicTales.s_Instance.m_protoDataMgr.equipUpgradeElementDic.Count - 1;
			}
			EquipUpgradeElement equpGrade = EpicTales.s_Instance.m_protoDataMgr.equipUpgradeElementDic[NextGrade];
			// "n0" adds group separators and no decimals, so 12500 becomes "12,500" under an
			// English culture.
			this.mt_ReinforceGoldCount.text = equpGrade.Gold.ToString("n0");
			this.mb_isReinforce = false;
			this.mg_Materials.SetActive( false );
			this.mt_GradeUpMsg.gameObject.SetActive( true );
			this.mt_ReinforceBtnText.text = Translation.GetStr( 218 ); // 승급
			// At the top grade the button is disabled and only the fixed message is shown.
			if ( m_SelectProtoEquip.equipElement.EquipGrade >= EpicTales.s_Instance.m_protoDataMgr.equipUpgradeElementDic.Count - 1 )
			{
				this.mt_GradeUpMsg.text = Translation.GetStr( 29 ); // 더 이상 승급할수 없음
				this.m_ReinforceBtn.interactable = false;
			}
			else
			{
				this.m_ReinforceBtn.interactable = true;

				int nextGradeUpgrade = m_SelectProtoEquip.equipElement.EquipGrade + 1;
				int heroGradeUpgrade = m_BaseObj.m_iUpgrade + 1;

				// If the next equipment grade is within the hero's upgrade plus one, the message
				// names the equipment grade. Otherwise it names the hero rank the hero must reach
				// first. Example: equipment grade 2 and hero upgrade 1 give 3 > 2, so the hero
				// message for rank 2 is chosen.
				if ( nextGradeUpgrade <= heroGradeUpgrade ) // 장비 승급
				{
					// Only grades 2 to 6 have a message; any other value leaves the previous text
					// in place.
					if ( nextGradeUpgrade == 2 )
					{
						mt_GradeUpMsg.text = string.Format( Translation.GetStr( 514 ), EpicTales.s_Instance.getGradeText( nextGradeUpgrade ) );
					}
					else if ( nextGradeUpgrade == 3 )
					{
						mt_GradeUpMsg.text = string.Format( Translation.GetStr( 515 ), EpicTales.s_Instance.getGradeText( nextGradeUpgrade ) );
					}
					else if ( nextGradeUpgrade == 4 )
					{
						mt_GradeUpMsg.text = string.Format( Translation.GetStr( 516 ), EpicTales.s_Instance.getGradeText( nextGradeUpgrade ) );
					}
					else if ( nextGradeUpgrade == 5 )
					{
						mt_GradeUpMsg.text = string.Format( Translation.GetStr( 517 ), EpicTales.s_Instance.getGradeText( nextGradeUpgrade ) );
					}
					else if ( nextGradeUpgrade == 6 )
					{
						mt_GradeUpMsg.text = string.Format( Translation.GetStr( 518 ), EpicTales.s_Instance.getGradeText( nextGradeUpgrade ) );
					}
				}
				else // 단계 승급
				{
					// Same pattern keyed by the hero rank, 2 to 6; other values keep the old text.
					if ( heroGradeUpgrade == 2 )
					{
						mt_GradeUpMsg.text = string.Format( Translation.GetStr( 519 ), EpicTales.s_Instance.getGradeText( heroGradeUpgrade ) );
					}
					else if ( heroGradeUpgrade == 3 )
					{
						mt_GradeUpMsg.text = string.Format( Translation.GetStr( 520 ), EpicTales.s_Instance.getGradeText( heroGradeUpgrade ) );
					}
					else if ( heroGradeUpgrade == 4 )
					{
						mt_GradeUpMsg.text = string.Format( Translation.GetStr( 521 ), EpicTales.s_Instance.getGradeText( heroGradeUpgrade ) );
					}
					else if ( heroGradeUpgrade == 5 )
					{
						mt_GradeUpMsg.text = string.Format( Translation.GetStr( 522 ), EpicTales.s_Instance.getGradeText( heroGradeUpgrade ) );
					}
					else if ( heroGradeUpgrade == 6 )
					{
						mt_GradeUpMsg.text = string.Format( Translation.GetStr( 523 ), EpicTales.s_Instance.getGradeText( heroGradeUpgrade ) );
					}
				}
			}
		}
		else
		{
			this.m_ReinforceBtn.interactable = true;
			// reinforcementGold is indexed by the current upgrade level within the equipment
			// grade's gold table.
			int NeedGold = EpicTales.s_Instance.m_protoDataMgr.equipReinforcementGoldElementDic[m_SelectProtoEquip.equipElement.EquipGrade].reinforcementGold[m_SelectProtoEquip.totalUpgrade];
			this.mt_ReinforceGoldCount.text = NeedGold.ToString("n0");

			int NowUpgrade = m_SelectProtoEquip.totalUpgrade;
			// With no material list for this level the panel shows the grade-up label but keeps
			// the button and gold label hidden.
			if ( NowUpgrade >= m_SelectProtoEquip.equipElement.EquipUpgradeInfoList.Count )
			{
				for ( int i = 0; i < mg_MtGetNotifyIcons.Length; ++i )
				{
					mg_MtGetNotifyIcons[i].SetActive( false );
				}
				this.mt_ReinforceBtnText.text = Translation.GetStr( 218 ); // 승급
			}
			else
			{
				this.m_ReinforceBtn.gameObject.SetActive( true );
				this.mt_ReinforceGoldCount.transform.parent.gameObject.SetActive( true );
				this.mt_ReinforceBtnText.text = Translation.GetStr( 222 ); // 강화
			
				// Indexes mb_MaterialFull, which has three entries, so mg_MaterialObj must have no
				// more than three. Slots left unused keep true, so ClickReinforce's three-way
				// check passes for them.
				for ( int i = 0; i < mg_MaterialObj.Length; ++i )
				{
					mg_MtNotifyIcons[i].SetActive( false );
					mg_MaterialObj[i].SetActive( false );
					mb_MaterialFull[i] = true;
				}
				EquipUpgradeMaterial equUpMt = m_SelectProtoEquip.equipElement.EquipUpgradeInfoList[NowUpgrade];
			
				for ( int i = 0; i < equUpMt.EquipUpgradeMaterialList.Count; ++i )
				{
					bool bNoMat = true;
				
					// A material id not found in itemElementDic leaves its slot hidden and its
					// mb_MaterialFull entry true.
					if ( EpicTales.s_Instance.m_protoDataMgr.itemElementDic.ContainsKey( equUpMt.EquipUpgradeMaterialList[i].materialID ) )
					{
						mg_MaterialObj[i].SetActive( true );

						int NeedMatId = equUpMt.EquipUpgradeMaterialList[i].materialID;
						ItemElement NeedMatItemElement = EpicTales.s_Instance.m_protoDataMgr.itemElementDic[NeedMatId];
						mi_MaterialIcon[i].sprite = EpicTales.s_Instance.getItemIcon( NeedMatItemElement.ItemIcon );

						if ( EpicTales.s_Instance.itemInven.ContainsKey( NeedMatId ) )
						{
							mb_MaterialFull[i] = ( EpicTales.s_Instance.itemInven[NeedMatId].Count >= equUpMt.EquipUpgradeMaterialList[i].quantity );

							if ( !mb_MaterialFull[i] )
							{
								// When owned items alone fall short but owned plus
								// getMakeMaterialCount reaches the quantity, the notify icon is
								// shown. Example: own 3, can make 4, need 5 shows the icon; can
								// make 1 hides it.
								if ( EpicTales.s_Instance.itemInven[NeedMatId].Count + EpicTales.s_Instance.m_InfoNotifyData.getMakeMaterialCount( NeedMatId ) >= equUpMt.EquipUpgradeMaterialList[i].quantity )
								{
									if ( EpicTales.s_Instance.itemInven[NeedMatId].Count >= equUpMt.EquipUpgradeMaterialList[i].quantity )
									{
										mg_MtNotifyIcons[i].SetActive( false );
									}
									else
									{
										mg_MtNotifyIcons[i].SetActive( true );
									}
								}
								else
								{
									mg_MtNotifyIcons[i].SetActive( false );
								}
							}

							this.mt_HaveMaterialCount[i].SetText( EpicTales.s_Instance.itemInven[ NeedMatId ].Count.ToString() );
							this.mt_NeedMaterialCount[i].SetText( equUpMt.EquipUpgradeMaterialList[i].quantity.ToString() );

							if ( EpicTales.s_Instance.itemInven[NeedMatId].Count >= equUpMt.EquipUpgradeMaterialList[i].quantity )
							{
								bNoMat = false;
							}
							else
							{
								bNoMat = true;
							}
						}
						else
						{
							mb_MaterialFull[i] = false;

							// With none owned, only the makeable count is compared against the
							// quantity.
							if ( EpicTales.s_Instance.m_InfoNotifyData.getMakeMaterialCount(NeedMatId) >= equUpMt.EquipUpgradeMaterialList[i].quantity )
							{
								mg_MtNotifyIcons[i].SetActive( true );
							}
							else
							{
								mg_MtNotifyIcons[i].SetActive( false );
							}

							bNoMat = true;
							this.mt_HaveMaterialCount[i].SetText( "0" );
							this.mt_NeedMaterialCount[i].SetText( equUpMt.EquipUpgradeMaterialList[i].quantity.ToString() );
						}

						mg_MtGetNotifyIcons[i].SetActive( false );
						// The notify icon takes priority; the stage icon is checked only when the
						// notify icon is hidden.
						if ( !mg_MtNotifyIcons[i].activeSelf )
						{
							mg_MtGetNotifyIcons[i].SetActive( EpicTales.s_Instance.m_InfoNotifyData.isGetStageMaterial( NeedMatItemElement.ItemId, equUpMt.EquipUpgradeMaterialList[i].quantity ) );
						}

						if ( bNoMat )
						{
							mi_MaterialSelects[i].sprite = msp_MaterialSelects[1];
						}
						else
						{
							mi_MaterialSelects[i].sprite = msp_MaterialSelects[0];
						}
					}
				}
			}
		}
	}

	/// <summary>
	/// Returns the quantity the current upgrade step needs of the given material id, or 0 when that
	/// id is not in the list. totalUpgrade must be below the list's Count or the lookup fails.
	/// </summary>
	public int GetMaterialNumIdx( int Vnum )
	{
		EquipUpgradeMaterial equUpMt = m_SelectProtoEquip.equipElement.EquipUpgradeInfoList[m_SelectProtoEquip.totalUpgrade];
		for ( int i = 0; i < equUpMt.EquipUpgradeMaterialList.Count; ++i )
		{
			if ( equUpMt.EquipUpgradeMaterialList[i].materialID == Vnum )
			{
				return equUpMt.EquipUpgradeMaterialList[i].quantity;
			}
		}
		return 0;
	}

	/// <summary>
	/// Switches to another slot of the current hero without the panel, hero or null checks that
	/// SettingMenu makes; m_BaseObj must already be set.
	/// </summary>
	public void SelectEquip( int Slot )
	{
		this.mi_SelectEquipSlotIndex = Slot;
		this.m_SelectProtoEquip = this.m_BaseObj.equipSlot[Slot];
		this.SetReinforceEff();

		EpicTales.s_Instance.m_SaveMenuInfo.mi_SelectEquipSlot = Slot;
		this.EquipInfoSetting();
	}

	public void ClickLeft()
	{
		UIManager.s_Instance.m_HeroPlaceMenu.LeftChange();
	}

	public void ClickRight()
	{
		UIManager.s_Instance.m_HeroPlaceMenu.RightChange();
	}

	//-----------------------------------------------------------------------강화------------------------------------------------------------------
	public void ShowEquipGradeUpAskPopup()
	{
		for ( int i = 0; i < 3; ++i )
		{
			EquipElement slotEquip = m_BaseObj.equipSlot[i].equipElement;

			if ( m_BaseObj.equipSlot[i].totalUpgrade < slotEquip.EquipUpgradeInfoList.Count )
			{
				return;
			}
		}

		if ( m_BaseObj.m_iUpgrade >= 6 )
		{
			return;
		}

		int UpiGold = EpicTales.s_Instance.m_protoDataMgr.rankUpgradeGoldElementDic[(int)m_BaseObj.heroElement.heroRank].GoldList[m_BaseObj.m_iUpgrade + 1];

		UIManager.s_Instance.ShowPopup( POPUPNAME_E.HeroUpGradeAskPopup, false);
		UIManager.s_Instance.m_HeroUpGradeAskPopup.SettingPopup(this.m_BaseObj, UpiGold);
	}

	/// <summary>
	/// One-shot. coGradeUpEquip sets mb_ShowHeroUpGrade, and this clears it before opening the
	/// popup, so the popup opens at most once per grade-up.
	/// </summary>
	public void ShowHeroUpGradeAskPopup()
	{
		if ( !mb_ShowHeroUpGrade )
		{
			return;
		}

		mb_ShowHeroUpGrade = false;

		int UpiGold = EpicTales.s_Instance.m_protoDataMgr.rankUpgradeGoldElementDic[(int)m_BaseObj.heroElement.heroRank].GoldList[m_BaseObj.m_iUpgrade + 1];
		
		UIManager.s_Instance.ShowPopup( POPUPNAME_E.HeroUpGradeAskPopup, false);
		UIManager.s_Instance.m_HeroUpGradeAskPopup.SettingPopup(this.m_BaseObj, UpiGold);
	}

	/// <summary>
	/// The connection check comes first. Reinforce mode then checks that the grade's gold table has
	/// an entry for the current level, that there is enough gold and that every material is full.
	/// Grade-up mode checks gold for the next grade, that reinforcement is finished, that the
	/// equipment grade does not pass the hero rank, and the hero level. The first failed check
	/// shows its popup and returns.
	/// </summary>
	public void ClickReinforce()
	{
		if ( !NetworkMgr.IsConnected() )
		{
			UIManager.s_Instance.ShowPopup( POPUPNAME_E.NoticePopup, false);
			UIManager.s_Instance.m_NoticePopup.Setting( Translation.GetStr( 99 ) );
			return;
		}

		if ( mb_isReinforce ) // 강화 패킷
		{
			int NeedGold = 0;
			int ReinforceCount = EpicTales.s_Instance.m_protoDataMgr.equipReinforcementGoldElementDic[m_SelectProtoEquip.equipElement.EquipGrade].reinforcementGold.Count;
			if ( ReinforceCount > m_SelectProtoEquip.totalUpgrade )
			{
				NeedGold = EpicTales.s_Instance.m_protoDataMgr.equipReinforcementGoldElementDic[m_SelectProtoEquip.equipElement.EquipGrade].reinforcementGold[m_SelectProtoEquip.totalUpgrade];
			}
			else
			{
				UIManager.s_Instance.ShowPopup( POPUPNAME_E.NoticePopup, false);
				UIManager.s_Instance.m_NoticePopup.Setting( Translation.GetStr( 223 ) );
				return;
			}

			if ( NeedGold > EpicTales.s_Instance.m_iGold )
			{
				UIManager.s_Instance.ShowPopup( POPUPNAME_E.TermsNotSatisfyPopup, false);
				UIManager.s_Instance.m_TermsNotSatisfyPopup.SettingPopup( TermsNotSatisfyKind_E.Gold );
				return;
			}

			// mb_MaterialFull reflects inventory as of the last ReinforceMaterialSetting call, not
			// a fresh count.
			if ( mb_MaterialFull[0] && mb_MaterialFull[1] && mb_MaterialFull[2] )
			{
				if ( !mb_SendNetWork )
				{
					mb_SendNetWork = true;

					if ( GoodsCanvas.s_Instance != null )
					{
						// Set here and cleared at the end of the coroutine, so it stays set for
						// the whole request and animation.
						GoodsCanvas.s_Instance.bNotClickEscape = true;
					}
				
					StartCoroutine("coReinforceEquip");
				}
			}
			else
			{
				UIManager.s_Instance.ShowPopup( POPUPNAME_E.NoticePopup, false);
				UIManager.s_Instance.m_NoticePopup.Setting( Translation.GetStr( 224 ) ); // 강화 재료가 부족해 강화할 수 없습니다.
				return;
			}
		}
		else // 승급 패킷
		{
			// Grade-up needs an equipUpgradeElementDic entry for grade + 1; that element holds
			// both the gold and the hero level required.
			EquipUpgradeElement equUpEle = EpicTales.s_Instance.m_protoDataMgr.equipUpgradeElementDic[m_SelectProtoEquip.equipElement.EquipGrade + 1];

			if ( equUpEle.Gold > EpicTales.s_Instance.m_iGold )
			{
				UIManager.s_Instance.ShowPopup( POPUPNAME_E.TermsNotSatisfyPopup, false);
				UIManager.s_Instance.m_TermsNotSatisfyPopup.SettingPopup( TermsNotSatisfyKind_E.Gold );
				return;
			}

			// Grade-up is refused while totalUpgrade is still below the number of upgrade steps.
			if ( m_SelectProtoEquip.equipElement.EquipUpgradeInfoList.Count > m_SelectProtoEquip.totalUpgrade )
			{
				UIManager.s_Instance.ShowPopup( POPUPNAME_E.NoticePopup, false);
				UIManager.s_Instance.m_NoticePopup.Setting( Translation.GetStr( 225 ) );
				return;
			}

			// The same rank message table as ReinforceMaterialSetting, keyed by hero upgrade + 1,
			// with values 2 to 6 only; other values show an empty notice.
			if ( m_SelectProtoEquip.equipElement.EquipGrade + 1 > m_BaseObj.m_iUpgrade + 1 )
			{
				UIManager.s_Instance.ShowPopup( POPUPNAME_E.NoticePopup, false);
				int heroRank = m_BaseObj.m_iUpgrade + 1;
				string GradeStr = string.Empty;

				if ( heroRank == 2 )
				{
					GradeStr = string.Format( Translation.GetStr( 519 ), EpicTales.s_Instance.getGradeText( heroRank ) );
				}
				else if ( heroRank == 3 )
				{
					GradeStr = string.Format( Translation.GetStr( 520 ), EpicTales.s_Instance.getGradeText( heroRank ) );
				}
				else if ( heroRank == 4 )
				{
					GradeStr = string.Format( Translation.GetStr( 521 ), EpicTales.s_Instance.getGradeText( heroRank ) );
				}
				else if ( heroRank == 5 )
				{
					GradeStr = string.Format( Translation.GetStr( 522 ), EpicTales.s_Instance.getGradeText( heroRank ) );
				}
				else if ( heroRank == 6 )
				{
					GradeStr = string.Format( Translation.GetStr( 523 ), EpicTales.s_Instance.getGradeText( heroRank ) );
				}

				UIManager.s_Instance.m_NoticePopup.Setting( GradeStr );
				return;
			}

			if ( m_BaseObj.m_iHeroLevel < equUpEle.Level )
			{
				UIManager.s_Instance.ShowPopup( POPUPNAME_E.NoticePopup, false);
				UIManager.s_Instance.m_NoticePopup.Setting( string.Format( Translation.GetStr( 226 ), equUpEle.Level ) );
				return;
			}

			if ( !mb_SendNetWork )
			{
				mb_SendNetWork = true;

				if ( GoodsCanvas.s_Instance != null )
				{
					GoodsCanvas.s_Instance.bNotClickEscape = true;
				}
				StartCoroutine("coGradeUpEquip");
			}
		}
    }

	/// <summary>
	/// Sends the equipment id, slot (as a byte) and hero id. Result1 is the new upgrade level and
	/// Result2 the gold after the charge. On success it animates the materials, then updates
	/// inventory, gold, equipment, stats, notifications, menus, the achievement and the quest.
	/// Error codes map to popups. Afterwards the effect is hidden, mb_SendNetWork is cleared and
	/// escape is allowed again.
	/// </summary>
	private IEnumerator coReinforceEquip()
	{
		Response<short, int> reinforceResp = NetworkMgr.GameServer.SendOPREncrypted<short, int>("sendHeroEquipReinforce", m_SelectProtoEquip.Vnum, (byte)mi_SelectEquipSlotIndex, m_BaseObj.m_iVnum);

		yield return reinforceResp.WaitUntilDoneWithLoadingBar();
		
		if ( reinforceResp.IsSucceeded)
		{
		    EpicTales.s_Instance.SetTrackEvent("TRACK_EVENT_TOKEN");

			UIManager.s_Instance.ShowComposeAndEquipReinforceEff();

			// Eff

			EquipUpgradeMaterial EquUpMt = m_SelectProtoEquip.equipElement.EquipUpgradeInfoList[m_SelectProtoEquip.totalUpgrade];
			// Counts are read before DelInvenItem runs below, so AfterCount is the owned count
			// minus the quantity, floored at 0. Example: own 7, need 5 gives 2; own 4 gives 0.
			int[] AfterCount = new int[EquUpMt.EquipUpgradeMaterialList.Count];
			for ( int i = 0; i < EquUpMt.EquipUpgradeMaterialList.Count; ++i )
			{
				int MtId = EquUpMt.EquipUpgradeMaterialList[i].materialID;

				if ( !EpicTales.s_Instance.itemInven.ContainsKey( MtId ) )
				{
					AfterCount[i] = 0;
					mt_HaveMaterialCount[i].SetText( EquUpMt.EquipUpgradeMaterialList[i].quantity.ToString() );
					continue;
				}

				if ( EpicTales.s_Instance.itemInven[MtId].Count > EquUpMt.EquipUpgradeMaterialList[i].quantity )
				{
					mt_HaveMaterialCount[i].SetText( EpicTales.s_Instance.itemInven[MtId].Count.ToString() );
					AfterCount[i] = EpicTales.s_Instance.itemInven[MtId].Count - EquUpMt.EquipUpgradeMaterialList[i].quantity;
				}
				else // 필요한 만큼 없음
				{
					mt_HaveMaterialCount[i].SetText( EquUpMt.EquipUpgradeMaterialList[i].quantity.ToString() );
					AfterCount[i] = 0;
				}
			}

			// Counts the materials known to itemElementDic; this number centres the flying icons.
			int mi_ViewMtCount = 0;
			for ( int i = 0; i < EquUpMt.EquipUpgradeMaterialList.Count; ++i )
			{
				if ( EpicTales.s_Instance.m_protoDataMgr.itemElementDic.ContainsKey( EquUpMt.EquipUpgradeMaterialList[i].materialID ) )
				{
					mi_ViewMtCount++;
				}
			}
			
			for ( int i = 0; i < mi_Eff.Length; ++i )
			{
				mi_Eff[i].gameObject.SetActive( false );
				mi_Eff[i].mv3_FixInitPosition = new Vector3(-160 + (160 * i) , 0, 0 );
			}

			float delayTime = 0.2f;

			for ( int i = 0; i < EquUpMt.EquipUpgradeMaterialList.Count; ++i )
			{
				// Each icon is shifted by 80 * (3 - visible count). With two visible materials the
				// shift is 80, so starts at -160 and 0 become -80 and 80, centred on the panel.
				mi_Eff[i].mv3_FixInitPosition += new Vector3(80 * ( 3 - mi_ViewMtCount ), 0, 0 );
				mi_Eff[i].transform.localPosition = mi_Eff[i].mv3_FixInitPosition;
				mi_Eff[i].gameObject.SetActive( true );
				mi_Eff[i].mf_AniTime = .15f;
				mi_Eff[i].mv3_FromPosition = mi_Eff[i].mv3_FixInitPosition;
				mi_Eff[i].mv3_ToPosition = mg_EffPositions[0].localPosition;
				mi_Eff[i].Play();
				m_MaterialAffterImage.ShowAfterImage( mi_Eff[i].transform, EquUpMt.EquipUpgradeMaterialList[i].materialID, delayTime );
				// Halfway through each icon's 0.2 s step the owned count drops to its after value
				// and the UI sound plays.
				yield return new WaitForSeconds( delayTime * 0.5f );
				int MtId = EquUpMt.EquipUpgradeMaterialList[i].materialID;
				mt_HaveMaterialCount[i].SetText( AfterCount[i].ToString() );
				EpicTales.s_Instance.m_audioBoxMgr.PlayUISound( 27 );
				yield return new WaitForSeconds( delayTime * 0.5f );
				this.m_MaterialAffterImage.AllHide();

				UIManager.s_Instance.getEquipComposeEff().ShowEquipSlotEff( 0, i );
			}
			
			yield return new WaitForSeconds( 0.5f );

			// Only the first pending tutorial among 3, 6 and 7 is marked, in that order.
			bool bTutoEnd = EpicTales.IsTutorial(3) || EpicTales.IsTutorial(6) || EpicTales.IsTutorial(7);
			if (EpicTales.IsTutorial(3))
			{
				EpicTales.SetTutorial(3);
			}
			else if (EpicTales.IsTutorial(6))
			{
				EpicTales.SetTutorial(6);
			}
			else if (EpicTales.IsTutorial(7))
			{
				EpicTales.SetTutorial(7);
			}
			// A tutorial ended here: the guide goes on to the reinforce popup's close button.
			if (bTutoEnd)
				EpicTales.s_Instance.StartCoroutine(EpicTales.s_Instance.CoTutoEnd());

			for ( int i = 0; i < mi_Eff.Length; ++i )
			{
				mi_Eff[i].gameObject.SetActive( false );
			}

			// 강화 성공 팝업 호출
			UIManager.s_Instance.ShowPopup( POPUPNAME_E.HeroEquipReinforcePopup, false);
			// The popup is opened before the equipment changes so setNowEquip below sees the old
			// level.
			UIManager.s_Instance.m_HeroEquipReinforcePopup.SettingPopup(false);

			//-----------------------

			for ( int i = 0; i < EquUpMt.EquipUpgradeMaterialList.Count; ++i )
			{
				// The inventory is reduced only now, after the animation has shown the before and
				// after counts from the stored values.
				EpicTales.s_Instance.DelInvenItem( EquUpMt.EquipUpgradeMaterialList[i].materialID, EquUpMt.EquipUpgradeMaterialList[i].quantity );
			}

			EpicTales.s_Instance.m_iGold = reinforceResp.Result2;

			// setNowEquip is called before totalUpgrade takes the server value and setNextEquip
			// after it, giving the popup the old and new levels.
			UIManager.s_Instance.m_HeroEquipReinforcePopup.setNowEquip( m_BaseObj.equipSlot[mi_SelectEquipSlotIndex] );

			m_BaseObj.equipSlot[mi_SelectEquipSlotIndex].totalUpgrade = reinforceResp.Result1;

			UIManager.s_Instance.m_HeroEquipReinforcePopup.setNextEquip( m_BaseObj.equipSlot[mi_SelectEquipSlotIndex] );

			m_BaseObj.SetUpdateCharStat();

			EpicTales.s_Instance.m_InfoNotifyData.setNotify();

			// Called without a slot, so the same slot is refreshed with the new level, materials
			// and gold.
			this.SettingMenu( this.m_BaseObj );

			int NowUpgrade = m_SelectProtoEquip.totalUpgrade;

			if ( UIManager.s_Instance.m_HeroPlaceMenu != null )
			{
				UIManager.s_Instance.m_HeroPlaceMenu.SettingMenu(true);
			}

			// iTotalGrade is 0 + 1 + ... + (grade - 1) plus the current upgrade level. Example:
			// grade 3 with upgrade 2 gives 0 + 1 + 2 + 2 = 5. Achievement 16 is updated by 1 when
			// its iValue is below this sum.
			if ( EpicTales.s_Instance.m_protoDataMgr.achievementElementDic.ContainsKey( 16 ) )
			{
				int iTotalGrade = 0;

				for ( int i = 0; i < m_BaseObj.equipSlot[mi_SelectEquipSlotIndex].equipElement.EquipGrade; i++ )
				{
					iTotalGrade += i;
				}
				
				iTotalGrade += m_BaseObj.equipSlot[mi_SelectEquipSlotIndex].totalUpgrade;
				
				if ( EpicTales.s_Instance.m_protoDataMgr.achievementElementDic[16].iValue < iTotalGrade  ) // 강화
				{
					EpicTales.s_Instance.AchievementUpdate( 16 , 1);
				}
			}

			// 퀘스트
			if ( EpicTales.s_Instance.m_iQuestStep == 5 ) // 팜 장비 강화
			{
				EpicTales.s_Instance.QuestUpdate(6);
			}
			else if ( EpicTales.s_Instance.m_iQuestStep == 21 )
			{
				EpicTales.s_Instance.QuestUpdate(22);
			}
		}
		else if (reinforceResp.ReturnCode == 42) // INVALID PARAMETER
		{
			UIManager.s_Instance.ShowPopup( POPUPNAME_E.NoticePopup, false);
			UIManager.s_Instance.m_NoticePopup.Setting( Translation.GetStr( 20 ) );
		}
		else if (reinforceResp.ReturnCode == 28) // CONDITION NOT SATISFIED - 영웅에게 있는상태의 장비 인지 체크
		{
			UIManager.s_Instance.ShowPopup( POPUPNAME_E.NoticePopup, false);
			UIManager.s_Instance.m_NoticePopup.Setting( Translation.GetStr( 21 ) );
		}
		else if ( reinforceResp.ReturnCode == 8 ) // 돈부족
		{
			UIManager.s_Instance.ShowPopup( POPUPNAME_E.TermsNotSatisfyPopup, false);
			UIManager.s_Instance.m_TermsNotSatisfyPopup.SettingPopup( TermsNotSatisfyKind_E.Gold );
		}
		else if ( reinforceResp.ReturnCode == 44) // 재료 2 강화 불가능 상태 최대레벨등
		{
			UIManager.s_Instance.ShowPopup( POPUPNAME_E.NoticePopup, false);
			UIManager.s_Instance.m_NoticePopup.Setting( Translation.GetStr( 34 ) );
		}
		else
		{
			NetworkMgr.Instance.ProcessError(reinforceResp);
            DBG.Log(reinforceResp.ReturnCode);
        }

		UIManager.s_Instance.HideComposeAndEquipReinforceEff();
		this.mb_SendNetWork = false;
		if ( GoodsCanvas.s_Instance != null )
		{
			GoodsCanvas.s_Instance.bNotClickEscape = false;
		}
	}

	/// <summary>
	/// Sends the equipment id, slot and hero id. Result1 is the id of the new equipment and Result2
	/// the remaining gold. On success the slot takes the new equipment at upgrade 0 and the menus
	/// refresh. The method then sets mb_ShowHeroUpGrade when the hero can rank up and has the gold,
	/// for ShowHeroUpGradeAskPopup to use. Failure codes show popups.
	/// </summary>
	private IEnumerator coGradeUpEquip()
	{
		Response<int, int> Gradeup = NetworkMgr.GameServer.SendOPREncrypted<int, int>("sendHeroEquipGradeUp", m_SelectProtoEquip.Vnum, (byte)mi_SelectEquipSlotIndex, m_BaseObj.m_iVnum);

		yield return Gradeup.WaitUntilDoneWithLoadingBar();

		if (Gradeup.IsSucceeded)
		{
			UIManager.s_Instance.ShowPopup( POPUPNAME_E.HeroPlaceEquipGradeUpPopup, false);
			UIManager.s_Instance.m_HeroPlaceEquipGradeUpPopup.SettingPopup();

			// Called before the slot is replaced so the popup gets the old equipment; setNextEquip
			// below gets the new one.
			UIManager.s_Instance.m_HeroPlaceEquipGradeUpPopup.setNowEquip( m_BaseObj.equipSlot[mi_SelectEquipSlotIndex] );

			m_SelectProtoEquip.totalUpgrade = 0;
			
			// A missing id is only logged; the dictionary lookup on the next line still runs.
			if ( !EpicTales.s_Instance.m_protoDataMgr.equipElementDic.ContainsKey( Gradeup.Result1 ) )
			{
				DBG.Log( "noEquip   = " + Gradeup.Result1 );
			}

			EquipElement getEquip = EpicTales.s_Instance.m_protoDataMgr.equipElementDic[Gradeup.Result1];

			m_BaseObj.equipSlot[mi_SelectEquipSlotIndex].totalUpgrade = 0;
			m_BaseObj.equipSlot[mi_SelectEquipSlotIndex].equipElement = getEquip;
			m_BaseObj.equipSlot[mi_SelectEquipSlotIndex].Vnum = Gradeup.Result1;

			m_BaseObj.SetUpdateCharStat();

			EpicTales.s_Instance.m_InfoNotifyData.setNotify();

			UIManager.s_Instance.m_HeroPlaceEquipGradeUpPopup.setNextEquip( m_BaseObj.equipSlot[mi_SelectEquipSlotIndex] );

			EpicTales.s_Instance.m_iGold = Gradeup.Result2;

			// Refreshes with the same slot index, now holding the new equipment, so the panel
			// returns to reinforce mode at level 0.
			this.SettingMenu( this.m_BaseObj );

			if ( UIManager.s_Instance.m_HeroPlaceMenu != null )
			{
				UIManager.s_Instance.m_HeroPlaceMenu.SettingMenu(true);
			}
			

			// 영웅 승급 가능 여부
			bool HeroUpgradeState = true;
			// The hero can rank up only when every one of slots 0 to 2 has an equipment grade
			// above the hero's upgrade value. Example: upgrade 2 needs grades 3 or more in all
			// three slots.
			for ( int i = 0; i < 3; ++i )
			{
				if ( m_BaseObj.equipSlot[i].equipElement.EquipGrade <= m_BaseObj.m_iUpgrade )
				{
					HeroUpgradeState = false;
					break;
				}
			}

			if ( HeroUpgradeState )
			{
				int NeedGold = EpicTales.s_Instance.m_protoDataMgr.rankUpgradeGoldElementDic[(int)m_BaseObj.heroElement.heroRank].GoldList[m_BaseObj.m_iUpgrade + 1];
				if ( EpicTales.s_Instance.m_iGold >= NeedGold )
				{
					mb_ShowHeroUpGrade = true;
				}
			}
		}
		else if (Gradeup.ReturnCode == 29) // 최대강화수치 인지 체크
		{
			UIManager.s_Instance.ShowPopup( POPUPNAME_E.NoticePopup, false);
			UIManager.s_Instance.m_NoticePopup.Setting( Translation.GetStr( 23 ) );
		}
		else if (Gradeup.ReturnCode == 8) // 돈부족
		{
			UIManager.s_Instance.ShowPopup( POPUPNAME_E.TermsNotSatisfyPopup, false);
			UIManager.s_Instance.m_TermsNotSatisfyPopup.SettingPopup( TermsNotSatisfyKind_E.Gold );
		}
		else if (Gradeup.ReturnCode == 41) // 영웅 레벨 부족
		{
			UIManager.s_Instance.ShowPopup( POPUPNAME_E.NoticePopup, false);
			UIManager.s_Instance.m_NoticePopup.Setting( Translation.GetStr( 228 ) ); // 강화레벨이 부족하다
		}
		else
		{
			NetworkMgr.Instance.ProcessError(Gradeup);
            DBG.Log(Gradeup.ReturnCode);
        }

		this.mb_SendNetWork = false;
		if ( GoodsCanvas.s_Instance != null )
		{
			GoodsCanvas.s_Instance.bNotClickEscape = false;
		}
	}
	// 재료 자동 강화 체크
	public void ClickAutoCompose()
	{
		if ( this.mb_AutoComposeState )
		{
			return;
		}

		if ( m_MaterialAutoComposeManager.GetNeedGold() > EpicTales.s_Instance.m_iGold )
		{
			UIManager.s_Instance.ShowPopup( POPUPNAME_E.TermsNotSatisfyPopup, false);
			UIManager.s_Instance.m_TermsNotSatisfyPopup.SettingPopup( TermsNotSatisfyKind_E.Gold );
			return;
		}

		if ( !NetworkMgr.IsConnected() )
		{
			UIManager.s_Instance.ShowPopup( POPUPNAME_E.NoticePopup, false);
			UIManager.s_Instance.m_NoticePopup.Setting( Translation.GetStr( 99 ) );
			return;
		}

		this.mb_AutoComposeState = true;
		if ( GoodsCanvas.s_Instance != null )
		{
			GoodsCanvas.s_Instance.bNotClickEscape = true;
		}
		StartCoroutine("coAutoCompose");
	}

	/// <summary>
	/// Sends the compose list and the reinforce request in one call. Result1 and Result2 are
	/// parallel lists of item ids and counts to remove, Result3 the new upgrade level and Result4
	/// the remaining gold. On success it replays each compose step in the material detail view,
	/// then runs the same fly-in animation and state updates as coReinforceEquip.
	/// </summary>
	private IEnumerator coAutoCompose()
	{
		
		List<int> listVnum = new List<int>();
		List<int> listCount = new List<int>();
		// Walks GetComposeMaterialList from the end, so the sent lists are in reverse order;
		// listVnum[k] and listCount[k] describe the same entry.
		for ( int i=m_MaterialAutoComposeManager.GetComposeMaterialList().Count-1; i>=0; --i )
		{
			var cm = m_MaterialAutoComposeManager.GetComposeMaterialList()[i];
			listVnum.Add( cm.mi_Vnum );
			listCount.Add( cm.mi_ComposeCount );
		}

		Response<List<int>, List<int>, int, int> AutoCompose = NetworkMgr.GameServer.SendOPREncrypted<List<int>, List<int>, int, int>( "SendAutoComposeReinforce", listVnum, listCount, m_SelectProtoEquip.Vnum, ( byte )mi_SelectEquipSlotIndex, m_BaseObj.m_iVnum );
		
		yield return AutoCompose.WaitUntilDoneWithLoadingBar();

		if (AutoCompose.IsSucceeded)
		{
		    EpicTales.s_Instance.SetTrackEvent("TRACK_EVENT_TOKEN");

			m_MaterialInfo.mb_AutoCompose = true;
			
			var DataDic = m_MaterialAutoComposeManager.getAutoComposeDataDic();
			yield return null; // 3D 레이어 팝업 연출 
			
			List<int> datakeylist = new List<int>( DataDic.Keys );
			List<AutoComposeData> datalist = new List<AutoComposeData>( DataDic.Values );

			int ListCount = 0;
			// Sizing pass over every key's mlst_SubItemIndex, where values of 100 or more are one
			// kind and smaller values the other. It adds one group per value at index 0 or below
			// 100, one per later value of 100 or more, and one extra per key that holds any value
			// of 100 or more.
			for ( int i=0; i<datakeylist.Count; ++i )
			{
				bool CheckLimitMt = false;
				for ( int j=0; j<datalist[i].mlst_SubItemIndex.Count; ++j )
				{
					if ( datalist[i].mlst_SubItemIndex[j] >= 100 || datalist[i].mlst_SubItemIndex[j] >= 1000 ) // 특수강화석
					{
						CheckLimitMt = true;

						if ( j != 0 )
						{
							if ( datalist[i].mlst_SubItemIndex[j-1] >= 100 || datalist[i].mlst_SubItemIndex[j-1] >= 1000 )
							{
								ListCount++;
							}
							else
							{
								ListCount++;
							}
						}
					}
					else // 일반 강화석
					{
						ListCount++;
					}
				}

				if ( CheckLimitMt )
				{
					ListCount++;
				}
			}

			List<int>[] lst = new List<int>[ListCount];
			for ( int i=0; i<lst.Length; ++i )
			{
				lst[i] = new List<int>();
			}
			
			// Fill pass; CheckIndex counts values in the current group. A value below 100 opens a
			// new group when the current one is not empty. A later value of 100 or more joins the
			// current group, closes it, and seeds the next group with all of the closed group but
			// its last value.
			int ListIndex = 0;
			int CheckIndex = 0;
			for ( int i=0; i<datakeylist.Count; ++i )
			{
				for ( int j=0; j<datalist[i].mlst_SubItemIndex.Count; ++j )
				{
					if ( CheckIndex > 0 ) // 특수강화석 / 일반강화석 같이 들어가는 젤리있을때
					{
						if ( datalist[i].mlst_SubItemIndex[j] < 100 ) // 일반 강화석
						{
							CheckIndex = 0;
							ListIndex++;
						}
						else if ( j != 0 ) // 특수 강화석
						{
							if ( datalist[i].mlst_SubItemIndex[j-1] >= 100 ) // 이전젤리 특수강화석
							{
								lst[ListIndex].Add( datalist[i].mlst_SubItemIndex[j] );
								CheckIndex++;
								ListIndex++;

								for ( int k=0; k<lst[ListIndex-1].Count-1; ++k ) // 전에건 강화석만, 이전까지 전체 연출 가능하기때문에
								{
									lst[ListIndex].Add( lst[ListIndex-1][k] );
								}

								continue;
							}
							else // 이전젤리 일반강화석
							{
								lst[ListIndex].Add( datalist[i].mlst_SubItemIndex[j] );
								CheckIndex++;
								ListIndex++;
								for ( int k=0; k<lst[ListIndex-1].Count-1; ++k ) // 전에건 강화석만, 이전까지 전체
								{
									lst[ListIndex].Add( lst[ListIndex-1][k] );
								}
								continue;
							}
						}
					}
					
					lst[ListIndex].Add( datalist[i].mlst_SubItemIndex[j] );
					CheckIndex++;
				}
			}

			int lstIndex = 0;
			// DataDic keys are passed to ClickMaterial as material positions, so each key must be
			// a valid index into the current EquipUpgradeMaterialList.
			for ( int i=0; i<datakeylist.Count; ++i )
			{
				// Material Select Off
				if ( i != 0 )
				{
					m_HeroEquipMenuMaterialList.ClickMaterial( 0 );
				}

				ClickMaterial( datakeylist[i] );

				for ( int j=0; j<datalist[i].mlst_SubItemIndex.Count; ++j )
				{
					// When lstIndex runs past the groups, the value is skipped without animation.
					if ( lst.Length <= lstIndex ) // 예외
					{
						continue;
					}
					
					for ( int k=0; k<lst[lstIndex].Count; ++k )
					{
						// Takes the last decimal digit of the stored value as the detail-view
						// index. Example: 1203 becomes "1203", whose last character "3" parses to
						// 3.
						int _Index = int.Parse(lst[lstIndex][k].ToString()[lst[lstIndex][k].ToString().Length-1].ToString());
						m_MaterialInfo.ClickMaterial( _Index );
						// 강화 재료 이펙이 나오는 곳
						if ( k == lst[lstIndex].Count - 1 ) // 마지막 인덱스면
						{
							yield return new WaitForSeconds(Delay1);

							UIManager.s_Instance.ShowComposeAndEquipReinforceEff();

							m_MaterialInfo.mg_AutoComposeComplete.SetActive( false );
							m_MaterialInfo.StartEff( lst[lstIndex].Count );
							m_MaterialInfo.mg_AutoComposeComplete.SetActive( true );
							
							yield return new WaitForSeconds(Delay2);
						}
					}
					
					m_HeroEquipMenuMaterialList.ClickMaterial( 0 );
					ClickMaterial( datakeylist[i] );
					lstIndex++;
				}

				// For a key with sub items, the last group is played back from its size down to 1,
				// clicking list entry arr and passing arr - 1 to StartEff. A key with none gets a
				// single StartEff(0).
				if ( datalist[i].mlst_SubItemIndex.Count != 0 ) // 잼이 있다
				{
					for ( int arr = lst[lstIndex-1].Count; arr > 0; --arr )
					{
						m_HeroEquipMenuMaterialList.ClickMaterial( arr );

						yield return new WaitForSeconds(Delay1);
						
						UIManager.s_Instance.ShowComposeAndEquipReinforceEff();

						m_MaterialInfo.mg_AutoComposeComplete.SetActive( false );
						m_MaterialInfo.StartEff( arr-1 );
						m_MaterialInfo.mg_AutoComposeComplete.SetActive( true );
	
						yield return new WaitForSeconds(Delay2);
					}
				}
				else // 일반 강화석만 사용했다
				{
					yield return new WaitForSeconds(Delay1);

					UIManager.s_Instance.ShowComposeAndEquipReinforceEff();

					m_MaterialInfo.mg_AutoComposeComplete.SetActive( false );
					m_MaterialInfo.StartEff( 0 );
					m_MaterialInfo.mg_AutoComposeComplete.SetActive( true );

					yield return new WaitForSeconds(Delay2); 
				}
			}

			// Clears the list selection before the equipment animation, which reuses the
			// coReinforceEquip layout.
			m_HeroEquipMenuMaterialList.ClickMaterial( 0 );

			// Read before SettingMenu updates totalUpgrade, so the list is the one for the level
			// the request started from.
			EquipUpgradeMaterial EquUpMt = m_SelectProtoEquip.equipElement.EquipUpgradeInfoList[m_SelectProtoEquip.totalUpgrade];
			int[] AfterCount = new int[EquUpMt.EquipUpgradeMaterialList.Count];
			for ( int i = 0; i < EquUpMt.EquipUpgradeMaterialList.Count; ++i )
			{
				int MtId = EquUpMt.EquipUpgradeMaterialList[i].materialID;

				if ( !EpicTales.s_Instance.itemInven.ContainsKey( MtId ) )
				{
					AfterCount[i] = 0;
					mt_HaveMaterialCount[i].SetText( EquUpMt.EquipUpgradeMaterialList[i].quantity.ToString() );
					continue;
				}

				if ( EpicTales.s_Instance.itemInven[MtId].Count > EquUpMt.EquipUpgradeMaterialList[i].quantity )
				{
					mt_HaveMaterialCount[i].SetText( EpicTales.s_Instance.itemInven[MtId].Count.ToString() );
					AfterCount[i] = EpicTales.s_Instance.itemInven[MtId].Count - EquUpMt.EquipUpgradeMaterialList[i].quantity;
				}
				else // 필요한 만큼 없음
				{
					mt_HaveMaterialCount[i].SetText( EquUpMt.EquipUpgradeMaterialList[i].quantity.ToString() );
					AfterCount[i] = 0;
				}
			}

			int mi_ViewMtCount = 0;
			for ( int i = 0; i < EquUpMt.EquipUpgradeMaterialList.Count; ++i )
			{
				if ( EpicTales.s_Instance.m_protoDataMgr.itemElementDic.ContainsKey( EquUpMt.EquipUpgradeMaterialList[i].materialID ) )
				{
					mi_ViewMtCount++;
				}
			}

			float delayTime = 0.2f;

			for ( int i = 0; i < mi_Eff.Length; ++i )
			{
				mi_Eff[i].gameObject.SetActive( false );
				mi_Eff[i].mv3_FixInitPosition = new Vector3(-160 + (160 * i) , 0, 0 );
			}

			yield return new WaitForSeconds( 0.25f );

			for ( int i = 0; i < EquUpMt.EquipUpgradeMaterialList.Count; ++i )
			{
				mi_Eff[i].mv3_FixInitPosition += new Vector3(80 * ( 3 - mi_ViewMtCount ), 0, 0 );
				mi_Eff[i].transform.localPosition = mi_Eff[i].mv3_FixInitPosition;
				mi_Eff[i].gameObject.SetActive( true );
				mi_Eff[i].mf_AniTime = .15f;
				mi_Eff[i].mv3_FromPosition = mi_Eff[i].mv3_FixInitPosition;
				mi_Eff[i].mv3_ToPosition = mg_EffPositions[0].localPosition;
				mi_Eff[i].Play();
				m_MaterialAffterImage.ShowAfterImage( mi_Eff[i].transform, EquUpMt.EquipUpgradeMaterialList[i].materialID, delayTime );
				yield return new WaitForSeconds( delayTime * 0.5f );
				int MtId = EquUpMt.EquipUpgradeMaterialList[i].materialID;
				mt_HaveMaterialCount[i].SetText( AfterCount[i].ToString() );
				EpicTales.s_Instance.m_audioBoxMgr.PlayUISound( 27 );
				yield return new WaitForSeconds( delayTime * 0.5f );
				this.m_MaterialAffterImage.AllHide();

				UIManager.s_Instance.getEquipComposeEff().ShowEquipSlotEff( 0, i );
			}

			for ( int i = 0; i < mi_Eff.Length; ++i )
			{
				mi_Eff[i].gameObject.SetActive( false );
			}
			

			yield return new WaitForSeconds( 0.5f );

			
			// Removes the items the server reports as used by the compose steps, one DelInvenItem
			// per id and count pair.
			for ( int i = 0; i < AutoCompose.Result1.Count; ++i )
			{
				EpicTales.s_Instance.DelInvenItem( AutoCompose.Result1[i], AutoCompose.Result2[i] );
			}

			UIManager.s_Instance.ShowPopup( POPUPNAME_E.HeroEquipReinforcePopup, false);
			UIManager.s_Instance.m_HeroEquipReinforcePopup.SettingPopup(false);

			EquipUpgradeMaterial equupMt = m_SelectProtoEquip.equipElement.EquipUpgradeInfoList[m_SelectProtoEquip.totalUpgrade];
			for ( int i = 0; i < equupMt.EquipUpgradeMaterialList.Count; ++i )
			{
				// Then removes the current level's reinforce materials, as coReinforceEquip does.
				EpicTales.s_Instance.DelInvenItem( equupMt.EquipUpgradeMaterialList[i].materialID, equupMt.EquipUpgradeMaterialList[i].quantity );
			}

			EpicTales.s_Instance.m_iGold = AutoCompose.Result4;

			UIManager.s_Instance.m_HeroEquipReinforcePopup.setNowEquip( m_BaseObj.equipSlot[mi_SelectEquipSlotIndex] );

			m_BaseObj.equipSlot[mi_SelectEquipSlotIndex].totalUpgrade = AutoCompose.Result3;

			UIManager.s_Instance.m_HeroEquipReinforcePopup.setNextEquip( m_BaseObj.equipSlot[mi_SelectEquipSlotIndex] );

			m_BaseObj.SetUpdateCharStat();

			EpicTales.s_Instance.m_InfoNotifyData.setNotify();

			this.SettingMenu( this.m_BaseObj );

			int NowUpgrade = m_SelectProtoEquip.totalUpgrade;

			if ( UIManager.s_Instance.m_HeroPlaceMenu != null )
			{
				UIManager.s_Instance.m_HeroPlaceMenu.SettingMenu(true);
			}


			if ( EpicTales.s_Instance.m_protoDataMgr.achievementElementDic.ContainsKey( 16 ) )
			{
				int iTotalGrade = 0;

				for ( int i = 0; i < m_BaseObj.equipSlot[mi_SelectEquipSlotIndex].equipElement.EquipGrade; i++ )
				{
					iTotalGrade += i;
				}
				
				iTotalGrade += m_BaseObj.equipSlot[mi_SelectEquipSlotIndex].totalUpgrade;
				
				if ( EpicTales.s_Instance.m_protoDataMgr.achievementElementDic[16].iValue < iTotalGrade  ) // 강화
				{
					EpicTales.s_Instance.AchievementUpdate( 16 , 1);
				}
			}
			// 퀘스트
			if ( EpicTales.s_Instance.m_iQuestStep == 5 ) // 팜 장비 강화
			{
				EpicTales.s_Instance.QuestUpdate(6);
			}
			else if ( EpicTales.s_Instance.m_iQuestStep == 21 )
			{
				EpicTales.s_Instance.QuestUpdate(22);
			}
		}
		else if (AutoCompose.ReturnCode == 42) // INVALID PARAMETER
		{
			UIManager.s_Instance.ShowPopup( POPUPNAME_E.NoticePopup, false);
			UIManager.s_Instance.m_NoticePopup.Setting( Translation.GetStr( 20 ) );
		}
		else if (AutoCompose.ReturnCode == 28) // CONDITION NOT SATISFIED - 영웅에게 있는상태의 장비 인지 체크
		{
			UIManager.s_Instance.ShowPopup( POPUPNAME_E.NoticePopup, false);
			UIManager.s_Instance.m_NoticePopup.Setting( Translation.GetStr( 21 ) );
		}
		else if ( AutoCompose.ReturnCode == 8 ) // 돈부족
		{
			UIManager.s_Instance.ShowPopup( POPUPNAME_E.TermsNotSatisfyPopup, false);
			UIManager.s_Instance.m_TermsNotSatisfyPopup.SettingPopup( TermsNotSatisfyKind_E.Gold );
		}
		else if ( AutoCompose.ReturnCode == 44) // 재료 2 강화 불가능 상태 최대레벨등
		{
			UIManager.s_Instance.ShowPopup( POPUPNAME_E.NoticePopup, false);
			UIManager.s_Instance.m_NoticePopup.Setting( Translation.GetStr( 34 ) );
		}
		else
		{
			NetworkMgr.Instance.ProcessError(AutoCompose);
            DBG.Log(AutoCompose.ReturnCode);
        }

		UIManager.s_Instance.HideComposeAndEquipReinforceEff();
		m_MaterialInfo.mb_AutoCompose = false;
		this.mb_AutoComposeState = false;
		if ( GoodsCanvas.s_Instance != null )
		{
			GoodsCanvas.s_Instance.bNotClickEscape = false;
		}
	}
	//-----------------------------------------------------------------------강화------------------------------------------------------------------



	public void ClickMaterial(int SelectMaterialNum)
	{
		mg_EquipInfoTab.SetActive(false);

		m_MaterialAutoComposeManager.mg_AutoComposeBtn.SetActive( false );
		m_MaterialInfo.gameObject.SetActive( true );
		EpicTales.s_Instance.m_SaveMenuInfo.mi_BaseMaterialNum = SelectMaterialNum;

		EquipUpgradeMaterial equUpMt;
		if (m_SelectProtoEquip.equipElement.EquipUpgradeInfoList.Count <= m_SelectProtoEquip.totalUpgrade)
		{
			equUpMt = m_SelectProtoEquip.equipElement.EquipUpgradeInfoList[m_SelectProtoEquip.equipElement.EquipUpgradeInfoList.Count-1];
		}
		else
		{
			equUpMt = m_SelectProtoEquip.equipElement.EquipUpgradeInfoList[m_SelectProtoEquip.totalUpgrade];
		}
		ItemElement itemEle = EpicTales.s_Instance.m_protoDataMgr.itemElementDic[equUpMt.EquipUpgradeMaterialList[SelectMaterialNum].materialID];
		m_MaterialInfo.Setting(itemEle, equUpMt.EquipUpgradeMaterialList[SelectMaterialNum].quantity);

		m_HeroEquipMenuMaterialList.Setting(itemEle);
	}

	/// <summary>
	/// Replays saved selections into the material info in list order, so duplicate indexes are
	/// clicked more than once.
	/// </summary>
	public void SetSaveClickMaterial(List<int> IndexList)
	{
		for ( int i = 0; i < IndexList.Count; ++i )
		{
			m_MaterialInfo.ClickMaterial( IndexList[i] );
		}
	}
	
	/// <summary>
	/// Sends the material request behind mb_SendAddItem. This path does not touch bNotClickEscape.
	/// </summary>
	public void ClickAdd100Item() // 자동 재료 획득(100개씩)
	{
		if ( !NetworkMgr.IsConnected() )
		{
			UIManager.s_Instance.ShowPopup( POPUPNAME_E.NoticePopup, false);
			UIManager.s_Instance.m_NoticePopup.Setting( Translation.GetStr( 99 ) );
			return;
		}

		if ( mb_SendAddItem )
		{
			return;
		}
		mb_SendAddItem = true;
		StartCoroutine("coAddItem");
	}

	private IEnumerator coAddItem()
	{
		// Result is the amount added per item. Every item of type EquipUpgradeMaterial or
		// ExpMaterial gets that amount, and a new inventory entry is created when none exists.
		Response<int> addResp = NetworkMgr.GameServer.SendOPREncrypted<int>("SendTestAllAddMaterialItem");

		yield return addResp.WaitUntilDoneWithLoadingBar();
		
		if ( addResp.IsSucceeded)
		{
			foreach ( KeyValuePair<int, ItemElement> dic in EpicTales.s_Instance.m_protoDataMgr.itemElementDic )
			{
				if ( dic.Value.ItemType != eItemType.EquipUpgradeMaterial && dic.Value.ItemType != eItemType.ExpMaterial )
				{
					continue;
				}
		
				if ( EpicTales.s_Instance.itemInven.ContainsKey( dic.Key ) ) // 예외처리
				{
					EpicTales.s_Instance.itemInven[dic.Key].Count += addResp.Result;
				}
				else
				{
					ProtoItem protoItem = new ProtoItem( dic.Key );
					protoItem.Count = addResp.Result;
					EpicTales.s_Instance.itemInven.Add( dic.Key, protoItem );
				}
			}

			EpicTales.s_Instance.m_InfoNotifyData.setNotify();

			// Refreshes the same slot so the owned counts and notify icons show the new inventory.
			this.SettingMenu(this.m_BaseObj);
		}
		else
		{
			NetworkMgr.Instance.ProcessError(addResp);
            DBG.Log(addResp.ReturnCode);
        }

		this.mb_SendAddItem = false;
	}

	/// <summary>
	/// Has no busy flag, so each click starts another request coroutine.
	/// </summary>
	public void ClickMinusReinforce() // 테스트용 강화 수치 1 감소
	{
		StartCoroutine("coMinuseReinforceEquip");
	}

	/// <summary>
	/// Result1 becomes the slot's upgrade level and Result2 its equipment id, which must exist in
	/// equipElementDic. The stats, notifications and both menus are then refreshed as after a
	/// reinforce.
	/// </summary>
	private IEnumerator coMinuseReinforceEquip()
	{
		Response<int, int> MinusResp = NetworkMgr.GameServer.SendOPREncrypted<int, int>("sendMinusReinforceTest", m_SelectProtoEquip.Vnum, (byte)mi_SelectEquipSlotIndex, m_BaseObj.m_iVnum);

		yield return MinusResp.WaitUntilDoneWithLoadingBar();
		
		if ( MinusResp.IsSucceeded)
		{
			m_BaseObj.equipSlot[mi_SelectEquipSlotIndex].totalUpgrade = MinusResp.Result1;
			m_BaseObj.equipSlot[mi_SelectEquipSlotIndex].Vnum = MinusResp.Result2;
			m_BaseObj.equipSlot[mi_SelectEquipSlotIndex].equipElement = EpicTales.s_Instance.m_protoDataMgr.equipElementDic[MinusResp.Result2];

			m_BaseObj.SetUpdateCharStat();

			EpicTales.s_Instance.m_InfoNotifyData.setNotify();

			this.SettingMenu( this.m_BaseObj );

			if ( UIManager.s_Instance.m_HeroPlaceMenu != null )
			{
				UIManager.s_Instance.m_HeroPlaceMenu.SettingMenu(true);
			}
		}
		else if (MinusResp.ReturnCode == 42) // INVALID PARAMETER
		{
			UIManager.s_Instance.ShowPopup( POPUPNAME_E.NoticePopup, false);
			UIManager.s_Instance.m_NoticePopup.Setting( "강화수치가 0 입니다" );
		}
		else
		{
			NetworkMgr.Instance.ProcessError(MinusResp);
            DBG.Log(MinusResp.ReturnCode);
        }
	}

	//-------------------------------------------------------------------------------------------------------------------------------------------
}
