/*
 * Shows one material item: its name with the owned count, its description, and either the stages
 * it drops from or its recipe; it also composes the item on the server. Setting is the entry
 * point. It keeps the item in m_ItemElement so OnEnable and RefreshInfo can rebuild the view, and
 * it fills either the stage scroller or the recipe slots. ClickMaterial drills into a recipe
 * ingredient, records the path in the shared save-menu info and sets the counts that the next
 * Setting uses. ClickCompose checks cost and state; coComposeItem then calls the server, plays
 * coStartEff, updates inventory and gold locally and rebuilds the view, while mb_ComPose blocks a
 * second compose.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Locus.NetMessage;

public class MaterialInfo : MonoBehaviour
{
	public MENUNAME_E m_RootMenu;
	public InventoryMaterialItem m_InventoryMaterialItem;

	public GameObject mg_StageList;
	public GameObject mg_MaterialList;

	public Text mt_MaterialName;
	public Text mt_MaterialMsg;

	public HeroEquipMenuMaterialList m_HeroEquipMenuMaterialList;
	public GameObject mg_NoStage;

	public ReuseableScroller m_ReuseableScroller;

	ItemElement m_ItemElement;

	public GameObject[] mg_MtNotifyIcon;
	public GameObject[] mg_MtGetNorifyIcon;
	public GameObject[] mg_Materials;	//0은 선행재료 , 1은 선행재료의 재료 , 2는 선행재료의 재료의 재료(옛날에)
	public Image[] mi_MaterialIcon; //0은 선행재료 , 1은 선행재료의 재료 , 2는 선행재료의 재료의 재료(옛날에)
	public UIImageFont[] mt_MaterialText;
	public UIImageFont[] mt_MaterialNeedText;
	public Image[] mi_MaterialFrame; //0은 선행재료 , 1은 선행재료의 재료 , 2는 선행재료의 재료의 재료(옛날에)
	public Image[] mi_MaterialSelectBG;
	public Sprite[] msp_MaterialSelect; //0은 선행재료 , 1은 선행재료의 재료 , 2는 선행재료의 재료의 재료(옛날에)

	public Text mt_ComposeGold;

	int mi_NowViewCount;
	/// <summary>
	/// True from a passed ClickCompose check until coComposeItem ends or OnDisable runs.
	/// ClickCompose returns at once while it is set.
	/// </summary>
	[HideInInspector]
	public bool mb_ComPose = false;
	/// <summary>
	/// Starts true in MaterialsSetting and is cleared when any recipe slot is short, whether owned
	/// or not. ClickCompose refuses while it is false.
	/// </summary>
	private bool mb_CanCompose;

	public Transform[] mg_EffPositions;
	public RectPositionAnim[] mi_Eff;

	public MaterialAffterImage m_MaterialAffterImage;
	/// <summary>
	/// Number of recipe entries with a nonzero material, counted by MaterialsSetting. coStartEff
	/// uses it to centre the flying icons.
	/// </summary>
	int mi_ViewMtCount = 0;

	public GameObject mg_AutoComposeComplete;

	/// <summary>
	/// When set, recipe counts are scaled by mi_ParentNeedCount and the success notice after
	/// composing is skipped.
	/// </summary>
	[HideInInspector]
	public bool mb_AutoCompose;

	/// <summary>
	/// How many of this item the parent recipe needs. Setting keeps the old value when passed -1,
	/// and ClickMaterial sets it to the parent's shortfall.
	/// </summary>
	int mi_ParentNeedCount = 0;
	/// <summary>
	/// Needed quantity of the selected ingredient, set by ClickMaterial. CreateStageCell shows the
	/// gap between it and the owned count.
	/// </summary>
	int mi_NeedCount = 0;

	public GameObject mg_AutoComposeGold;

	/// <summary>
	/// Per-slot counts that coStartEff subtracts to show what remains. There are three entries, one
	/// per recipe slot, so a recipe must have at most three entries.
	/// </summary>
	int[] mi_MtUICount = new int[3];
	int[] mi_MtUINeedCount = new int[3];

	void OnEnable()
	{
		// Rebuilds from the last item shown so the counts follow the current inventory.
		RefreshInfo();
	}

	void OnDisable()
	{
		if (mg_AutoComposeComplete != null)
		{
			mg_AutoComposeComplete.SetActive(false);
		}

		// Clears the compose effect and the escape block that coComposeItem clears at its end, so
		// a panel closed during a compose does not leave them set.
		if (mb_ComPose)
		{
			UIManager.s_Instance.HideComposeAndEquipReinforceEff();

			mb_ComPose = false;

			if (GoodsCanvas.s_Instance != null)
			{
				GoodsCanvas.s_Instance.bNotClickEscape = false;
			}
		}
	}

	public void RefreshInfo()
	{
		if (m_ItemElement != null)
		{
			Setting(m_ItemElement);
		}
	}

	public void Setting(ItemElement ie, int ParentNeedCount = -1)
	{
		// -1 is the default and means keep the current mi_ParentNeedCount.
		if (ParentNeedCount != -1)
		{
			mi_ParentNeedCount = ParentNeedCount;
		}

		if (mg_AutoComposeGold != null)
		{
			mg_AutoComposeGold.SetActive(false);
		}	

		m_ItemElement = ie;

		if (mg_AutoComposeComplete != null)
		{
			mg_AutoComposeComplete.SetActive(false);
		}

		// The compose cost comes from a table indexed by item grade; "n0" formats it with group
		// separators and no decimals.
		mt_ComposeGold.text = EpicTales.s_Instance.m_protoDataMgr.itemComposeGold[
			m_ItemElement.ItemGrade].ToString("n0");

		//이름 설정
		if (mt_MaterialName != null)
		{
			if (EpicTales.s_Instance.itemInven.ContainsKey(m_ItemElement.ItemId))
			{
				mt_MaterialName.text = string.Format("{0} x{1}", Translation.GetStr(m_ItemElement.ItemNameID)
					, EpicTales.s_Instance.itemInven[m_ItemElement.ItemId].Count);
			}
			else
			{
				// An item that is not owned shows a red x0.
				mt_MaterialName.text = string.Format("{0} <color=red>x0</color>", Translation.GetStr(m_ItemElement.ItemNameID));
			}
		}

		//설명 설정
		if (mt_MaterialMsg != null)
		{
			mt_MaterialMsg.text = Translation.GetStr(m_ItemElement.ItemDescID);
		}

		//인벤 설정
		if (m_InventoryMaterialItem != null)
		{
			if (EpicTales.s_Instance.itemInven.ContainsKey(m_ItemElement.ItemId))
			{
				m_InventoryMaterialItem.InfoSetting(EpicTales.s_Instance.itemInven[m_ItemElement.ItemId]);
			}
			else
			{
				// A fresh ProtoItem built from the id lets the slot be drawn for an item that is
				// not owned.
				ProtoItem temp = new ProtoItem(m_ItemElement.ItemId);
				m_InventoryMaterialItem.InfoSetting(temp);
			}
		}

		// All three views are hidden first; the branches below turn on the one that applies.
		mg_StageList.SetActive(false);
		mg_MaterialList.SetActive(false);		
		mg_NoStage.SetActive(false);

		// With neither drop nor recipe data, the scroller is cleared and StageSetting runs over an
		// empty list. The scroller is then hidden behind mg_NoStage.
		if (m_ItemElement.itemGetInfoList.Count <= 0
			&& m_ItemElement.itemMakeInfoList.Count <= 0)
		{
			m_ReuseableScroller.Clear();
			m_HeroEquipMenuMaterialList.gameObject.SetActive(true);
			StageSetting(); //스테이지 재료 설정
			m_ReuseableScroller.gameObject.SetActive(false);
			mg_NoStage.SetActive(true);
			return;
		}

		m_HeroEquipMenuMaterialList.gameObject.SetActive(true);

		//획득정보 , 몬스터정보
		//획득 정보부터 넣어준다.
		for (int i = 0; i < m_ItemElement.itemGetInfoList.Count; i++)
		{
			// Any entry with a real stage makes the drop list win over the recipe, even when the
			// item also has a recipe.
			if (m_ItemElement.itemGetInfoList[i].TargetStage != 0)
			{
				m_ReuseableScroller.gameObject.SetActive(true);
				StageSetting(); //스테이지 재료 설정
				return;
			}
		}

		//제조정보
		for (int i = 0; i < m_ItemElement.itemMakeInfoList.Count; i++)
		{
			// Counts are reset only up to the first nonzero material; MaterialsSetting then fills
			// every slot it shows.
			mi_MtUICount[i] = 0;
			mi_MtUINeedCount[i] = 0;		

			if (m_ItemElement.itemMakeInfoList[i].materialID != 0)
			{
				MaterialsSetting(); //재료 설정
				return;
			}
		}
	}

	void StageSetting()
	{
		mg_StageList.SetActive(true);
		CreateStageCell();		
	}

	void CreateStageCell()
	{
		// Records this item in the shared save-menu info before the list is built.
		EpicTales.s_Instance.m_SaveMenuInfo.mi_LastMaterialItemVnum = m_ItemElement.ItemId;

		int haveCount = 0;
		if (EpicTales.s_Instance.itemInven.ContainsKey(m_ItemElement.ItemId))
		{
			haveCount = EpicTales.s_Instance.itemInven[m_ItemElement.ItemId].Count;
		}

		int scrollerCount = 0;
		//아이프를 던전 보스 획득정보만 더해진다
		for (int i = 0; i < m_ItemElement.itemGetInfoList.Count; i++)
		{
			if (m_ItemElement.itemGetInfoList[i].TargetStage == 0)
			{
				continue;
			}

			MaterialGetStageCellInfo temp = new MaterialGetStageCellInfo();

			temp.mi_Index = scrollerCount;
			temp.m_ItemGetInfo = m_ItemElement.itemGetInfoList[i];
			temp.RootMenu = m_RootMenu;
			// Shortfall still to collect: need 5 and own 2 gives 3, while owning 5 or more gives
			// 0.
			temp.mi_NeedMaterialCount = (mi_NeedCount <= haveCount ? 0 : mi_NeedCount - haveCount);

			// Existing cells are updated in place by index and only missing ones are appended, so
			// the scroller keeps its objects. temp is used only in the append case.
			if (m_ReuseableScroller.Count > scrollerCount)
			{
				MaterialGetStageCellInfo pmgsci = (MaterialGetStageCellInfo)m_ReuseableScroller[scrollerCount];
				pmgsci.mi_Index = scrollerCount;
				pmgsci.m_ItemGetInfo = m_ItemElement.itemGetInfoList[i];
				pmgsci.RootMenu = m_RootMenu;
				pmgsci.mi_NeedMaterialCount = (mi_NeedCount <= haveCount ? 0 : mi_NeedCount - haveCount);
				
			}
			else
			{
				m_ReuseableScroller.Add(temp);
			}

			scrollerCount++;
		}

		// Trailing cells from a longer previous list are removed from the end. For example, 5
		// cells and 2 entries removes indices 4, 3 and 2.
		int deleteTemp = m_ReuseableScroller.Count - scrollerCount;
		if (deleteTemp > 0)
		{
			for (int i = m_ReuseableScroller.Count - 1; i > (scrollerCount - 1); i--)
			{
				m_ReuseableScroller.RemoveAt(i);
			}
		}

		m_ReuseableScroller.RefreshAll();

		// Focus goes to the first cell only when there is one.
		if (m_ReuseableScroller.Count > 0)
		{
			m_ReuseableScroller.FocusIndex(0);
		}
	}

	void MaterialsSetting()
	{
		// Fills each recipe slot with its icon, frame, owned and needed counts and the two notify
		// icons.
		mg_MaterialList.SetActive(true);

		//전부 꺼줌
		for (int i = 0; i < mg_Materials.Length; i++)
		{
			// mg_MtNotifyIcon is indexed by mg_Materials' length, so it must be at least that
			// long.
			mg_MtNotifyIcon[i].SetActive(false);
			mg_Materials[i].SetActive(false);
		}

		mb_CanCompose = true;
		mi_ViewMtCount = 0;

		//조합법에 따라 넣어준다
		for (int i = 0; i < m_ItemElement.itemMakeInfoList.Count; i++)
		{
			int materialVnum = m_ItemElement.itemMakeInfoList[i].materialID;

			// An empty recipe slot stays hidden and is not counted in mi_ViewMtCount.
			if (materialVnum == 0)
			{
				mg_Materials[i].SetActive(false);
				continue;
			}

			mi_ViewMtCount++;
			mg_Materials[i].SetActive(true);

			ItemElement ie = EpicTales.s_Instance.m_protoDataMgr.itemElementDic[materialVnum];
			mi_MaterialIcon[i].sprite = EpicTales.s_Instance.getItemIcon(ie.ItemIcon);

			int haveCount = 0;
			//소지하고
			if (EpicTales.s_Instance.itemInven.ContainsKey(ie.ItemId))
			{
				haveCount = EpicTales.s_Instance.itemInven[ie.ItemId].Count;
			}

			//몬스터와 스테이지에서 얻을 수 있으면 띄우고
			mg_MtGetNorifyIcon[i].SetActive(EpicTales.s_Instance.m_InfoNotifyData.isGetStageMaterial(ie.ItemId, m_ItemElement.itemMakeInfoList[i].quantity));

			// Animations without effect icons leave mi_Eff empty, so the guard skips them.
			if (mi_Eff.Length > 0) //진화 등의 애니메이션에는 이게 없으므로 예외 처리 해준다.
			{
				mi_Eff[i].gameObject.SetActive(false);
				mi_Eff[i].GetComponent<Image>().sprite = mi_MaterialIcon[i].sprite;
			}

			mi_MaterialFrame[i].sprite = EpicTales.s_Instance.getItemFrame(ie.ItemGrade);
			int needCount = m_ItemElement.itemMakeInfoList[i].quantity;

			//소지하고 있으니까 갱신
			if (EpicTales.s_Instance.itemInven.ContainsKey(materialVnum))
			{
				//부족하면
				if (needCount > EpicTales.s_Instance.itemInven[materialVnum].Count)
				{
					//갯수 있는걸로 먹을수가 있네?
					if((EpicTales.s_Instance.itemInven[materialVnum].Count
						   + EpicTales.s_Instance.m_InfoNotifyData.getMakeMaterialCount(materialVnum))
						   >= needCount)
					{
						if(EpicTales.s_Instance.itemInven[materialVnum].Count >= needCount)
						{
							//소지개수만으로 그냥 조합해도 되는 경우니까 그냥 끄자
							mg_MtNotifyIcon[i].SetActive(false);
						}
						else
						{
							// Owned plus makeable covers the need, so the icon shows that the gap
							// can be made from lower materials. For example, need 5, own 3 and
							// makeable 2 gives 5.
							mg_MtNotifyIcon[i].SetActive(true);
						}
						
					}
					else //불가능
					{
						// Even sub-recipes cannot meet the need, so no hint is shown.
						mg_MtNotifyIcon[i].SetActive(false);
					}

					// Any shortfall blocks composing, even if it could be made.
					mb_CanCompose = false;
				}

				// Auto mode counts the amount for all parent units. The shown total is the larger
				// of owned and need times mi_ParentNeedCount: need 2, parent 3 and own 4 gives 6,
				// while own 10 gives 10.
				if (mb_AutoCompose)
				{
					//부족하면
					if (EpicTales.s_Instance.itemInven[materialVnum].Count < (needCount * mi_ParentNeedCount))
					{
						mi_MtUICount[i] = needCount * mi_ParentNeedCount;
					}
					else //충분하면
					{
						mi_MtUICount[i] = EpicTales.s_Instance.itemInven[materialVnum].Count;
					}

					// coStartEff later shows mi_MtUICount minus this value, so the example above
					// leaves 0 or 4.
					mi_MtUINeedCount[i] = needCount * mi_ParentNeedCount;
				}
				else
				{
					// Manual mode: coStartEff will show owned minus one recipe's need.
					mi_MtUICount[i] = EpicTales.s_Instance.itemInven[materialVnum].Count;
					mi_MtUINeedCount[i] = needCount;
				}

				mt_MaterialText[i].SetText(EpicTales.s_Instance.itemInven[materialVnum].Count.ToString());
				mt_MaterialNeedText[i].SetText(needCount.ToString());

				// Sprite 0 marks a short slot and sprite 1 a sufficient one.
				if (EpicTales.s_Instance.itemInven[materialVnum].Count < needCount)
				{
					mi_MaterialSelectBG[i].sprite = msp_MaterialSelect[0];
				}
				else
				{
					mi_MaterialSelectBG[i].sprite = msp_MaterialSelect[1];
				}
			}
			//소지하지 않음 그러니까 하위 조합으로 만드나?
			else
			{
				// Not owned at all, so the hint depends only on how many can be made from lower
				// materials.
				if (EpicTales.s_Instance.m_InfoNotifyData.getMakeMaterialCount(materialVnum) >= needCount)
				{
					mg_MtNotifyIcon[i].SetActive(true);
				}
				else
				{
					mg_MtNotifyIcon[i].SetActive(false);
				}

				if (mb_AutoCompose)
				{
					// Auto mode shows the full scaled need as if present, so the animation later
					// counts down to 0.
					mi_MtUICount[i] = needCount * mi_ParentNeedCount;
					mi_MtUINeedCount[i] = needCount * mi_ParentNeedCount;

					mt_MaterialText[i].SetText(mi_MtUICount[i].ToString());
				}
				else
				{
					mt_MaterialText[i].SetText("0");

					mi_MtUICount[i] = 0;
					mi_MtUINeedCount[i] = needCount;
				}

				mt_MaterialNeedText[i].SetText(needCount.ToString());

				// Always short here, so the slot gets the short sprite and mb_CanCompose becomes
				// false.
				mi_MaterialSelectBG[i].sprite = msp_MaterialSelect[0];
				mb_CanCompose = false;
			}
		}
	}

	public void ClickMaterial(int SelectMaterialNum) //눌렀을때 지워지는 것들은 지워주자
	{
		// Unless mb_setSaveData is set, the pick is first stored in mlst_SelectMaterialIndex as a
		// path indexed by depth. The list is cut to the entries above the current depth, and the
		// pick is appended or written at the last place.
		if (!EpicTales.s_Instance.m_SaveMenuInfo.mb_setSaveData)
		{
			int SelectCount = m_HeroEquipMenuMaterialList.mi_SelectMaterialIndex;

			// HeroEquipMenu depths start one higher, so its offsets are 2 and 1 where other menus
			// use 1 and 0; coComposeItem subtracts the same offsets.
			if (m_RootMenu == MENUNAME_E.HeroEquipMenu)
			{

				if ((SelectCount - 2) == 0)
				{
					EpicTales.s_Instance.m_SaveMenuInfo.mlst_SelectMaterialIndex.Clear();
				}
				else
				{
					// Example in HeroEquipMenu: depth 3 with the list [a,b,c] cuts it to [a,b] and
					// then overwrites index 1, giving [a,pick]. Depth 2 clears the list and
					// appends, giving [pick].
					if (EpicTales.s_Instance.m_SaveMenuInfo.mlst_SelectMaterialIndex.Count > (SelectCount - 1))
					{
						for (int i = EpicTales.s_Instance.m_SaveMenuInfo.mlst_SelectMaterialIndex.Count; i > (SelectCount - 1); i--)
						{
							EpicTales.s_Instance.m_SaveMenuInfo.mlst_SelectMaterialIndex.RemoveAt(i - 1);
						}
					}
				}

				if (EpicTales.s_Instance.m_SaveMenuInfo.mlst_SelectMaterialIndex.Count < (SelectCount - 1))
				{
					EpicTales.s_Instance.m_SaveMenuInfo.mlst_SelectMaterialIndex.Add(SelectMaterialNum);
				}
				else
				{
					EpicTales.s_Instance.m_SaveMenuInfo.mlst_SelectMaterialIndex[SelectCount - 2] = SelectMaterialNum;
				}
			} 
			else
			{
				if ((SelectCount - 1) == 0)
				{
					EpicTales.s_Instance.m_SaveMenuInfo.mlst_SelectMaterialIndex.Clear();
				}
				else
				{
					if (EpicTales.s_Instance.m_SaveMenuInfo.mlst_SelectMaterialIndex.Count > (SelectCount))
					{
						for (int i = EpicTales.s_Instance.m_SaveMenuInfo.mlst_SelectMaterialIndex.Count; i > (SelectCount); i--)
						{
							EpicTales.s_Instance.m_SaveMenuInfo.mlst_SelectMaterialIndex.RemoveAt(i - 1);
						}
					}
				}

				if (EpicTales.s_Instance.m_SaveMenuInfo.mlst_SelectMaterialIndex.Count < (SelectCount ))
				{
					EpicTales.s_Instance.m_SaveMenuInfo.mlst_SelectMaterialIndex.Add(SelectMaterialNum);
				}
				else
				{
					EpicTales.s_Instance.m_SaveMenuInfo.mlst_SelectMaterialIndex[SelectCount -1] = SelectMaterialNum;
				}
			}
		}

		// An index past the recipe still has its path stored, but nothing else changes.
		if (m_ItemElement.itemMakeInfoList.Count <= SelectMaterialNum)
		{
			return;
		}

		mi_ParentNeedCount = m_ItemElement.itemMakeInfoList[SelectMaterialNum].quantity;

		int slectedMtId = m_ItemElement.itemMakeInfoList[SelectMaterialNum].materialID;

		// mi_NeedCount keeps the full quantity for the stage list's shortfall.
		mi_NeedCount = m_ItemElement.itemMakeInfoList[SelectMaterialNum].quantity;

		if (!EpicTales.s_Instance.itemInven.ContainsKey(slectedMtId)) //인벤에 없으면 걍 바로
		{
			mi_ParentNeedCount = m_ItemElement.itemMakeInfoList[SelectMaterialNum].quantity;
		}
		//인벤에 있으므로 갯수를 비교해준다
		else if (m_ItemElement.itemMakeInfoList[SelectMaterialNum].quantity
				> EpicTales.s_Instance.itemInven[slectedMtId].Count)
		{
			// When short of the ingredient, the parent need becomes the missing amount: quantity 5
			// and own 2 gives 3. Otherwise it is the full quantity.
			mi_ParentNeedCount = m_ItemElement.itemMakeInfoList[SelectMaterialNum].quantity
				- EpicTales.s_Instance.itemInven[slectedMtId].Count;
		}
		else
		{
			mi_ParentNeedCount = m_ItemElement.itemMakeInfoList[SelectMaterialNum].quantity;
		}

		//해당 재료보기를 켜준다.
		mg_Materials[SelectMaterialNum].SetActive(true);

		ItemElement ie = EpicTales.s_Instance.m_protoDataMgr.itemElementDic[slectedMtId];
		// Called without a parent count, so the value just computed is kept.
		Setting(ie);

		//슬롯2개있는놈들 갱신
		m_HeroEquipMenuMaterialList.Setting(ie);
	}

	public void StartEff(int target)
	{
		//연출시작!

		StartCoroutine(coStartEff(target));
	}

	/// <summary>
	/// Flies each recipe icon from its slot to the target slot one after another, 0.2 s each. Each
	/// step counts the slot text down and plays a slot effect.
	/// </summary>
	IEnumerator coStartEff(int Target)
	{
		float delayTime = 0.2f;

		// 데이타 미리 초기화해주고 시작해봤어요
		for (int i = 0; i < mi_Eff.Length; ++i)
		{
			mi_Eff[i].gameObject.SetActive(false);

			//제조재료의 위치에 맞게 초기화
			// 최대 3개인데, 재료가 1개일때는 중앙, 2개일때는 왼쪽 가운데, 3개일때는 최좌측 에 배출되게 하고싶음. 

			if (m_RootMenu == MENUNAME_E.InventoryMenu)
			{
				// The base position is rebuilt on every run because the centring step below adds
				// to it. Inventory slots are 174 apart and others 160 apart.
				mi_Eff[i].mv3_FixInitPosition = new Vector3(-160 + 174 * i, 0, 0);
			}
			else
			{
				mi_Eff[i].mv3_FixInitPosition = new Vector3(-160 + 160 * i, 0, 0);
			}
		}

		for (int i = 0; i < m_ItemElement.itemMakeInfoList.Count; ++i)
		{
			if (m_ItemElement.itemMakeInfoList[i].materialID == 0)
			{
				continue;
			}

			/// 가운데정렬시 필요한 연산
			mi_Eff[i].mv3_FixInitPosition += new Vector3(80 * (3 - mi_ViewMtCount), 0, 0);
			// The shift of 80*(3 - mi_ViewMtCount) centres fewer icons. Outside the inventory, one
			// material at index 0 sits at -160+160 = 0, and two at indices 0 and 1 sit at -80 and
			// 80.
			mi_Eff[i].transform.localPosition = mi_Eff[i].mv3_FixInitPosition;
			mi_Eff[i].gameObject.SetActive(true);

			// 데이타 채움니다.
			mi_Eff[i].mf_AniTime = 0.15f; // 0.2초도 너무 느린 느낌... 0.15초로 변경
			mi_Eff[i].mv3_FromPosition = mi_Eff[i].mv3_FixInitPosition;

			// A Target past the end of mg_EffPositions falls back to the last position.
			if (mg_EffPositions.Length <= Target)
			{
				mi_Eff[i].mv3_ToPosition = mg_EffPositions[mg_EffPositions.Length - 1].localPosition;
			}
			else
			{
				mi_Eff[i].mv3_ToPosition = mg_EffPositions[Target].localPosition;
			}

			// 플레이시작
			mi_Eff[i].Play();

			//잔상도 켜준다.
			m_MaterialAffterImage.ShowAfterImage(mi_Eff[i].transform, m_ItemElement.itemMakeInfoList[i].materialID, delayTime);

			// The count text changes halfway through the 0.2 s step, and the afterimage hides at
			// its end.
			yield return new WaitForSeconds(delayTime * 0.5f);

			ItemElement ie = EpicTales.s_Instance.m_protoDataMgr.itemElementDic[m_ItemElement.itemMakeInfoList[i].materialID];

			//재료개수 텍스트 갱신?

			mt_MaterialText[i].SetText((mi_MtUICount[i] - mi_MtUINeedCount[i]).ToString());

			//조합소리 재생
			EpicTales.s_Instance.m_audioBoxMgr.PlayUISound(27);

			//아이콘 다꺼주고
			yield return new WaitForSeconds(delayTime * 0.5f);

			m_MaterialAffterImage.AllHide();


			//펑 슬롯효과 입혀준다..
			if (m_RootMenu == MENUNAME_E.InventoryMenu)
			{
				// Inventory passes Target as it is, while other menus add 1.
				UIManager.s_Instance.getEquipComposeEff().ShowInvenSlotEff(Target, i);
			}
			else
			{
				UIManager.s_Instance.getEquipComposeEff().ShowEquipSlotEff(Target + 1, i);
			}
		}

		//패널 꺼주기
		for (int i = 0; i < mi_Eff.Length; ++i)
		{
			// Hides every effect icon, including ones that were never used.
			mi_Eff[i].gameObject.SetActive(false);
		}
	}

	public void ClickCompose()
	{
		// Checks, in order, a running compose, missing materials, gold against the grade's cost
		// and the network link, each with its own popup.
		if (mb_ComPose)
			return;

		if (!mb_CanCompose)
		{
			UIManager.s_Instance.ShowPopup(POPUPNAME_E.NoticePopup);
			UIManager.s_Instance.m_NoticePopup.Setting(Translation.GetStr(21));
			return;
		}

		if (EpicTales.s_Instance.m_protoDataMgr.itemComposeGold[m_ItemElement.ItemGrade] > EpicTales.s_Instance.m_iGold)
		{
			UIManager.s_Instance.ShowPopup(POPUPNAME_E.TermsNotSatisfyPopup);
			UIManager.s_Instance.m_TermsNotSatisfyPopup.SettingPopup(TermsNotSatisfyKind_E.Gold);
			return;
		}

		if (!NetworkMgr.IsConnected())
		{
			UIManager.s_Instance.ShowPopup(POPUPNAME_E.NoticePopup);
			UIManager.s_Instance.m_NoticePopup.Setting(Translation.GetStr(99));
			return;
		}

		// Set before the coroutine starts, so a second click returns at once.
		// GoodsCanvas.bNotClickEscape stays set for the same span.
		mb_ComPose = true;

		if (GoodsCanvas.s_Instance != null)
		{
			GoodsCanvas.s_Instance.bNotClickEscape = true;
		}

		StartCoroutine("coComposeItem");
	}

	IEnumerator coComposeItem()
	{
		// Sends the item id; on success, Result2 is the new gold total.
		Response<int, int> response = NetworkMgr.GameServer.SendOPREncrypted<int, int>("SendMaterialCompose"
			, m_ItemElement.ItemId);

		yield return response.WaitUntilDoneWithLoadingBar();

		if (response.IsSucceeded)
		{
			UIManager.s_Instance.ShowComposeAndEquipReinforceEff();

			if (m_RootMenu == MENUNAME_E.InventoryMenu)
			{
				// The path depth minus the menu's offset gives the target slot.
				StartCoroutine(coStartEff(m_HeroEquipMenuMaterialList.mi_SelectMaterialIndex - 1));
			}
			else
			{
				StartCoroutine(coStartEff(m_HeroEquipMenuMaterialList.mi_SelectMaterialIndex - 2));
			}

			// Waits 0.4 s per recipe entry, longer than coStartEff's 0.2 s per shown material,
			// before changing local data.
			yield return new WaitForSeconds(0.4f * m_ItemElement.itemMakeInfoList.Count);

			for (int i = 0; i < m_ItemElement.itemMakeInfoList.Count; i++)
			{
				int NeedCount = m_ItemElement.itemMakeInfoList[i].quantity;
				int MtId = m_ItemElement.itemMakeInfoList[i].materialID;

				// Local inventory is reduced by one recipe's quantities, and the slot texts are
				// redrawn from it.
				EpicTales.s_Instance.DelInvenItem(MtId, NeedCount);

				if (!EpicTales.s_Instance.itemInven.ContainsKey(MtId))
				{
					mt_MaterialText[i].SetText("0");
					mt_MaterialNeedText[i].SetText(NeedCount.ToString());
				}
				else
				{
					int ItemCount = EpicTales.s_Instance.itemInven[MtId].Count;

					mt_MaterialText[i].SetText(ItemCount.ToString());
					mt_MaterialNeedText[i].SetText(NeedCount.ToString());
				}
			}

			EpicTales.s_Instance.SetInvenItem(m_ItemElement.ItemId, -1);
			EpicTales.s_Instance.m_iGold = response.Result2;

			EpicTales.s_Instance.m_InfoNotifyData.setNotify();

			if (UIManager.s_Instance.m_InventoryMenu != null && UIManager.s_Instance.m_InventoryMenu.gameObject.activeSelf)
			{
				UIManager.s_Instance.m_InventoryMenu.ComposeRefreshInven();
			}

			// Rebuilds the panel so counts, hints and mb_CanCompose match the new inventory.
			Setting(m_ItemElement);

			if (!mb_AutoCompose)
			{
				UIManager.s_Instance.ShowPopup(POPUPNAME_E.NoticePopup);
				UIManager.s_Instance.m_NoticePopup.Setting(Translation.GetStr(123));
			}
		}
		else
		{
			// Three failure codes get their own popups; any other code goes to the network error
			// handler.
			if (response.ReturnCode == (int)ReturnCode.InvenFull)
			{
				UIManager.s_Instance.ShowPopup(POPUPNAME_E.NoticePopup);
				UIManager.s_Instance.m_NoticePopup.Setting(Translation.GetStr(34));
			}
			else if (response.ReturnCode == (int)ReturnCode.REINFORCE_NOT_ENOUGH_MATERIAL)
			{
				//인벤은 재료가 부족한게 아닌데? 왜인지 몰라서지워달라고 신고가 오네...
				UIManager.s_Instance.ShowPopup(POPUPNAME_E.NoticePopup);
				UIManager.s_Instance.m_NoticePopup.Setting(Translation.GetStr(21));
			}
			else if (response.ReturnCode == (int)ReturnCode.NOT_ENOUGH_GOLD)
			{
				UIManager.s_Instance.ShowPopup(POPUPNAME_E.TermsNotSatisfyPopup);
				UIManager.s_Instance.m_TermsNotSatisfyPopup.SettingPopup(TermsNotSatisfyKind_E.Gold);
			}
			else
			{
				NetworkMgr.Instance.ProcessError(response);
				DBG.Log(response.ReturnCode);
			}
		}

		// Runs after both outcomes and releases the lock that ClickCompose took.
		UIManager.s_Instance.HideComposeAndEquipReinforceEff();

		mb_ComPose = false;

		if (GoodsCanvas.s_Instance != null)
		{
			GoodsCanvas.s_Instance.bNotClickEscape = false;
		}
	}

	public void ClickAdd10Test()
	{
		StartCoroutine("coAdd10Item");
	}

	/// <summary>
	/// Asks the server to add the shown material and sets the local count to the returned total
	/// instead of adding to it. The entry is created when it is missing.
	/// </summary>
	IEnumerator coAdd10Item()
	{
		int Vnum = m_ItemElement.ItemId;

		Response<int> response =
			NetworkMgr.GameServer.SendOPREncrypted<int>("sendAddMtTest", Vnum);

		yield return response.WaitUntilDoneWithLoadingBar();

		if (response.IsSucceeded)
		{
			if (EpicTales.s_Instance.itemInven.ContainsKey(Vnum))
			{
				EpicTales.s_Instance.itemInven[Vnum].Count = response.Result;
			}
			else
			{
				ProtoItem pi = new ProtoItem(Vnum);
				pi.Count = response.Result;
				EpicTales.s_Instance.itemInven.Add(Vnum, pi);
			}

			EpicTales.s_Instance.m_InfoNotifyData.setNotify();

			RefreshInfo();
		}
		else
		{
			NetworkMgr.Instance.ProcessError(response);
			DBG.Log(response.ReturnCode);
		}
	}
}
