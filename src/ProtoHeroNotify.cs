/*
 * Computes, once per hero, a set of boolean notification flags keyed by NotifyType_e. The flags
 * cover whether the hero can be upgraded or evolved, whether each of its three equipment slots can
 * be upgraded or raised a grade, whether missing raw upgrade materials can be obtained from
 * stages, and which skill slots can level up. The hero constructor does all the work: it reads
 * game-wide state on EpicTales.s_Instance (hero object, inventory, proto data, skill points) and
 * stores the results in one dictionary, which getState reads. The equipment checks walk recipe
 * trees up to three levels deep through ChildMaterialSetting and isGetMaterial, record the items
 * that would need composing, and then replay those compositions against a copy of the inventory
 * counts.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class ProtoHeroNotify
{
	/// <summary>
	/// Holds the results by notification type. HeroUpgrade and HeroGradeUp map to one-element
	/// lists; EquipUpgrade, EquipGradeUp and GetMaterialUpgrade map to three elements indexed by
	/// equip slot 0 to 2; SkillLevelUp has one element per skillSlot entry. The hero constructor
	/// adds each key exactly once.
	/// </summary>
	private Dictionary<NotifyType_e, List<bool>> m_NotifyInfoDic = new Dictionary<NotifyType_e, List<bool>> ();

	/// <summary>
	/// Leaves the dictionary empty, so getState returns null for every type.
	/// </summary>
	public ProtoHeroNotify()
	{

	}

	/// <summary>
	/// Builds every flag from the game state at construction time, and nothing in this class
	/// recomputes them later. The sections run in order and each adds its own key with
	/// Dictionary.Add, so adding a key a second time would throw.
	/// </summary>
	public ProtoHeroNotify(int HeroVnum)
	{
		BaseObj BaseObj = EpicTales.s_Instance.baseObjDic[HeroVnum];

		#region 강화 가능 여부 체크
		List<bool> isUpGrade = new List<bool> ();
		bool bUpgrade = true;
		// Hero upgrade needs all three equipped items to have totalUpgrade at least equal to their
		// upgrade info list count; the first slot below that count clears the flag and stops the
		// scan.
		for (int i = 0; i < 3; i++) {
			if (BaseObj.equipSlot [i].totalUpgrade < BaseObj.equipSlot [i].equipElement.EquipUpgradeInfoList.Count) {
				bUpgrade = false;
				break;
			}
		}

		// Even with fully upgraded gear, a hero grade of 0 or less, or m_iUpgrade already 6 or
		// more, gives false. Example: grade 2, upgrade 5 and all slots at their list count gives
		// true; upgrade 6 gives false.
		if(BaseObj.m_iGrade <= 0){bUpgrade = false;}
		else if(BaseObj.m_iUpgrade >= 6){bUpgrade = false;}

		isUpGrade.Add(bUpgrade);
		m_NotifyInfoDic.Add (NotifyType_e.HeroUpgrade, isUpGrade);
		#endregion

		#region 진화 가능 여부 체크
		List<bool> isGrade = new List<bool> ();
		bool bGrade = false;

		int iNeedSeed = 0;
		int iNeedStone = 0;
		// Evolution costs come from the table for the hero's rank, keyed by grade.
		IntRankEvolutionElementDic RankEvolDic = EpicTales.s_Instance.GetRankEvolutionDic (BaseObj.heroElement.heroRank);

		// Only checked while the hero still has a grade to reach; once m_iGrade reaches endGrade
		// the flag stays false. Grade 0 reads the seed cost at startGrade and needs no stone; any
		// other grade reads the seed and stone costs of m_iGrade + 1.
		if (BaseObj.heroElement.endGrade >= BaseObj.m_iGrade + 1)
		{
			if(BaseObj.m_iGrade == 0)
				iNeedSeed = RankEvolDic[BaseObj.heroElement.startGrade].Seed;
			else
			{
				iNeedSeed = RankEvolDic[BaseObj.m_iGrade + 1].Seed;	
				iNeedStone = RankEvolDic[BaseObj.m_iGrade + 1].EvolStone;
			}

			// Either resource alone is enough: soul stones covering the seed cost, or, when a
			// stone cost exists, enough rank stones. Example: grade 2, a seed cost of 30 at grade
			// 3 and 35 soul stones gives true whatever the rank stone count.
			if(BaseObj.m_iSoulStone >= iNeedSeed || (iNeedStone > 0 && EpicTales.s_Instance.getHaveRankStoneCount(BaseObj.heroElement.heroRank) >= iNeedStone))
			{bGrade = true;}
		}

		isGrade.Add(bGrade);
		m_NotifyInfoDic.Add (NotifyType_e.HeroGradeUp, isGrade);
		#endregion

		// Every branch below adds exactly one entry per slot to each of these lists, so index i
		// always matches equipSlot[i].
		List<bool> isEquip = new List<bool> ();
		List<bool> isEquipGradeUp = new List<bool> ();
		List<bool> isGetMaterialList = new List<bool> ();

		for (int i = 0; i < 3; i++) {
			// Starts true. While it is still true, each missing material without a recipe is
			// passed to isGetMaterial, and the result replaces it; the guard skips further calls
			// once it is false. Slots that fail the grade-up checks also set it false.
			bool bGetMaterial = true;
			// A slot below maxLevel goes through the upgrade-material check; a slot at maxLevel
			// goes to the grade-up check in the else branch.
			if (BaseObj.equipSlot [i].maxLevel > BaseObj.equipSlot [i].totalUpgrade) {
				// Indexed by material position j, so the material list of one upgrade step must
				// have at most three entries.
				bool[] bNeedMaterial = new bool[3];
				Dictionary<int, AutoComposeData> MaterialChildTree = new Dictionary<int, AutoComposeData>();

				for (int j = 0; j < bNeedMaterial.Length; j++) {
					bNeedMaterial [j] = false;
				}

				ComposeMaterials _CompMaterial = new ComposeMaterials ();
				List<ComposeMaterials> _ListCompMaterial = new List<ComposeMaterials> ();
				int _MaterialNeedCount = 0;
				int _needCompCount = 0;

				// Defaults to true so that positions beyond the real material count do not block
				// the all-owned test at the end of this branch. Example: with two materials, index
				// 2 stays true.
				bool[] isHaveMaterial = new bool[3];
				for (int j = 0; j < isHaveMaterial.Length; j++)
				{
					isHaveMaterial [j] = true;
				}

				ProtoEquip protoEquip = BaseObj.equipSlot [i];
				// The requirement for the next step is the entry at the current totalUpgrade.
				EquipUpgradeMaterial upgradeMaterialList = protoEquip.equipElement.EquipUpgradeInfoList[protoEquip.totalUpgrade];
				// 강화 가능 여부
				// 강화에 필요한 아이템이 있는지
				// 필요한 아이템중 하나라도 없으면 false

				for (int j = 0; j < upgradeMaterialList.EquipUpgradeMaterialList.Count; j++) 
				{
					// 재료 Vnum
					int iMaterialVnum = upgradeMaterialList.EquipUpgradeMaterialList[j].materialID;
					

					// 보유아이템찾고 
					if (EpicTales.s_Instance.m_protoDataMgr.itemElementDic.ContainsKey (upgradeMaterialList.EquipUpgradeMaterialList [j].materialID)) {
						// 보유여부
						if (EpicTales.s_Instance.itemInven.ContainsKey (iMaterialVnum)) {
							// A material counts as owned only if the item is known in
							// itemElementDic, present in itemInven and held in at least its
							// required quantity.
							isHaveMaterial [j] = EpicTales.s_Instance.itemInven [iMaterialVnum].Count >=
								upgradeMaterialList.EquipUpgradeMaterialList [j].quantity ? true : false;
						} else {
							isHaveMaterial [j] = false;
						}
					}else {
						isHaveMaterial [j] = false;
					}
					// 제작표 찾기
					AutoComposeData composeChildData = new AutoComposeData();
					// Unknown items skip the recipe analysis and get no MaterialChildTree entry.
					if(EpicTales.s_Instance.m_protoDataMgr.itemElementDic.ContainsKey(upgradeMaterialList.EquipUpgradeMaterialList[j].materialID))
					{
						_MaterialNeedCount ++;
						// 제작가능여부
						int iMaterialVnum2 = upgradeMaterialList.EquipUpgradeMaterialList[j].materialID;
						if(EpicTales.s_Instance.itemInven.ContainsKey(iMaterialVnum2))
						{
							// Enough on hand: continue skips both the recipe tree and the
							// MaterialChildTree entry at the end of this iteration.
							if(EpicTales.s_Instance.itemInven[iMaterialVnum2].Count >= upgradeMaterialList.EquipUpgradeMaterialList[j].quantity)
							{bNeedMaterial[j] = true; continue;}
							// 부족갯수
							else if(EpicTales.s_Instance.itemInven[iMaterialVnum2].Count + EpicTales.s_Instance.m_InfoNotifyData.getMakeMaterialCount(iMaterialVnum2) < upgradeMaterialList.EquipUpgradeMaterialList[j].quantity)
							{
								// This branch is reached only when the held count plus
								// getMakeMaterialCount for the item is still below the required
								// quantity. The shortfall to compose is the required quantity
								// minus the held count. Example: quantity 5 with 2 held gives 3.
								_needCompCount = upgradeMaterialList.EquipUpgradeMaterialList[j].quantity 
									- EpicTales.s_Instance.itemInven[iMaterialVnum2].Count;
								ItemElement itm_ele = EpicTales.s_Instance.m_protoDataMgr.itemElementDic[iMaterialVnum2];
								// A material with no recipe cannot be composed, so the stage check
								// decides the slot's GetMaterialUpgrade flag and no composition is
								// recorded.
								if(itm_ele.itemMakeInfoList.Count <= 0)  
								{
									if(bGetMaterial)bGetMaterial = isGetMaterial(upgradeMaterialList.EquipUpgradeMaterialList[j].materialID);
									bNeedMaterial[j] = false;
									continue; // 재료갯수 부족하지만 재료 제조처가없으면 - 출력X
								}
								else
								{
									// The top-level composition is pushed first and deeper
									// ingredients are appended after it; the replay further down
									// relies on this when it walks the list backwards.
									_CompMaterial = new ComposeMaterials();
									_CompMaterial.mi_Vnum = iMaterialVnum2;
									_CompMaterial.mi_ComposeCount = _needCompCount;
									_ListCompMaterial.Add(_CompMaterial);
								}
								
								// Each ingredient needs its recipe quantity times the shortfall. A
								// true result from ChildMaterialSetting guarantees the ingredient
								// is in itemInven, so the inventory lookups inside that branch
								// find it.
								for (int k = 0; k < itm_ele.itemMakeInfoList.Count; k++) 
								{
									#region 5개만드는 것을 가정
									if (ChildMaterialSetting (itm_ele.itemMakeInfoList[k].materialID,itm_ele.itemMakeInfoList [k].quantity * _needCompCount))
									{
										// When the held count is short, the need is checked
										// against held plus getMakeMaterialCount, and if the
										// ingredient itself has a recipe the missing part is
										// recorded as a composition. Example: shortfall 3, recipe
										// quantity 2 and 4 held give a need of 6 and a compose
										// count of 2.
										if(EpicTales.s_Instance.itemInven[itm_ele.itemMakeInfoList[k].materialID].Count < itm_ele.itemMakeInfoList[k].quantity * 
											(upgradeMaterialList.EquipUpgradeMaterialList[j].quantity 
											- EpicTales.s_Instance.itemInven[iMaterialVnum2].Count))
										{
											if(EpicTales.s_Instance.itemInven[itm_ele.itemMakeInfoList[k].materialID].Count
												+ EpicTales.s_Instance.m_InfoNotifyData.getMakeMaterialCount(itm_ele.itemMakeInfoList[k].materialID)
												>= itm_ele.itemMakeInfoList[k].quantity * (upgradeMaterialList.EquipUpgradeMaterialList[j].quantity 
													- EpicTales.s_Instance.itemInven[iMaterialVnum2].Count))
											{
												if(EpicTales.s_Instance.m_protoDataMgr.itemElementDic[itm_ele.itemMakeInfoList[k].materialID]
													.itemMakeInfoList.Count > 0)
												{
													_needCompCount = itm_ele.itemMakeInfoList[k].quantity * (upgradeMaterialList.EquipUpgradeMaterialList[j].quantity 
														- EpicTales.s_Instance.itemInven[iMaterialVnum2].Count);
													_CompMaterial = new ComposeMaterials();
													_CompMaterial.mi_Vnum = itm_ele.itemMakeInfoList[k].materialID;
													_CompMaterial.mi_ComposeCount = _needCompCount 
														- EpicTales.s_Instance.itemInven[itm_ele.itemMakeInfoList[k].materialID].Count;
													_ListCompMaterial.Add(_CompMaterial);
												}
												bNeedMaterial[j] = true;
											}
											else {
												// Not coverable, so the material fails and its
												// remaining ingredients are not examined.
												bNeedMaterial[j] = false;
												break;
											}
										}
										else
										{bNeedMaterial[j] = true;}
									}
									#endregion
									else{
										// When ChildMaterialSetting fails, the ingredient is
										// expanded one level deeper. Its full need is recorded as
										// a composition, with no held count subtracted.
										_needCompCount = itm_ele.itemMakeInfoList[k].quantity * (upgradeMaterialList.EquipUpgradeMaterialList[j].quantity 
											- EpicTales.s_Instance.itemInven[iMaterialVnum2].Count);
										// Records the ingredient position in encoded form, k + 10
										// * (k + 1): k = 0 gives 10 and k = 1 gives 21. Deeper
										// levels use the multipliers 100 and 1000.
										composeChildData.mlst_SubItemIndex.Add(k + 10 * (k + 1));
										ItemElement child_itm_ele = EpicTales.s_Instance.m_protoDataMgr.itemElementDic[itm_ele.itemMakeInfoList[k].materialID];
										// An ingredient without a recipe ends the analysis of this
										// material after the stage check.
										if(child_itm_ele.itemMakeInfoList.Count <= 0) 
										{
											if(bGetMaterial)bGetMaterial =isGetMaterial(itm_ele.itemMakeInfoList[k].materialID);
											bNeedMaterial[j] = false;
											break;
										}
										else
										{
											_CompMaterial = new ComposeMaterials();
											_CompMaterial.mi_Vnum = itm_ele.itemMakeInfoList[k].materialID;
											_CompMaterial.mi_ComposeCount = _needCompCount;
											_ListCompMaterial.Add(_CompMaterial);
										}
										// Second level: needs multiply again by this ingredient's
										// recipe quantity, with the same covered, partly covered
										// and expand cases as the level above.
										for (int l = 0; l < child_itm_ele.itemMakeInfoList.Count; l++) 
										{
											#region 5개만드는 것을 가정
											if (ChildMaterialSetting (child_itm_ele.itemMakeInfoList[l].materialID,child_itm_ele.itemMakeInfoList [l].quantity 
												* itm_ele.itemMakeInfoList[k].quantity * (upgradeMaterialList.EquipUpgradeMaterialList[j].quantity - EpicTales.s_Instance.itemInven[iMaterialVnum2].Count)))
											{
												if(EpicTales.s_Instance.itemInven[child_itm_ele.itemMakeInfoList[l].materialID].Count < child_itm_ele.itemMakeInfoList [l].quantity 
													* (itm_ele.itemMakeInfoList[k].quantity * (upgradeMaterialList.EquipUpgradeMaterialList[j].quantity - EpicTales.s_Instance.itemInven[iMaterialVnum2].Count)))
												{
													if(EpicTales.s_Instance.itemInven[child_itm_ele.itemMakeInfoList[l].materialID].Count 
														+ EpicTales.s_Instance.m_InfoNotifyData.getMakeMaterialCount(child_itm_ele.itemMakeInfoList[l].materialID)
														>= child_itm_ele.itemMakeInfoList [l].quantity * (itm_ele.itemMakeInfoList[k].quantity 
															* (upgradeMaterialList.EquipUpgradeMaterialList[j].quantity - EpicTales.s_Instance.itemInven[iMaterialVnum2].Count)))
													{
														if(EpicTales.s_Instance.m_protoDataMgr.itemElementDic[child_itm_ele.itemMakeInfoList[l].materialID]
															.itemMakeInfoList.Count > 0)
														{
															_needCompCount = child_itm_ele.itemMakeInfoList[l].quantity * (itm_ele.itemMakeInfoList[k].quantity 
																* (upgradeMaterialList.EquipUpgradeMaterialList[j].quantity - EpicTales.s_Instance.itemInven[iMaterialVnum2].Count));
															_CompMaterial = new ComposeMaterials();
															_CompMaterial.mi_Vnum = child_itm_ele.itemMakeInfoList[l].materialID;
															_CompMaterial.mi_ComposeCount = _needCompCount
																- EpicTales.s_Instance.itemInven[child_itm_ele.itemMakeInfoList[l].materialID].Count;
															_ListCompMaterial.Add(_CompMaterial);
														}
														bNeedMaterial[j] = true;
													}
													else
													{
														bNeedMaterial[j] = false;
														// Setting k to its count makes the outer ingredient
														// loop end right after this break, so a failure here
														// abandons the whole material.
														k = itm_ele.itemMakeInfoList.Count;
														break;
													}
												}
												else
												{bNeedMaterial[j] = true;}
											}
											#endregion
											else
											{
												_needCompCount = child_itm_ele.itemMakeInfoList[l].quantity * (itm_ele.itemMakeInfoList[k].quantity 
													* (upgradeMaterialList.EquipUpgradeMaterialList[j].quantity - EpicTales.s_Instance.itemInven[iMaterialVnum2].Count));
												composeChildData.mlst_SubItemIndex.Add(l + 100 * (l + 1));
												ItemElement child_itm_ele_ele = EpicTales.s_Instance.m_protoDataMgr.itemElementDic[child_itm_ele.itemMakeInfoList[l].materialID];
												if(child_itm_ele_ele.itemMakeInfoList.Count <= 0) 
												{
													if(bGetMaterial)bGetMaterial =isGetMaterial(child_itm_ele.itemMakeInfoList[l].materialID);
													k = itm_ele.itemMakeInfoList.Count;
													bNeedMaterial[j] = false;
													break;
												}
												else
												{
													_CompMaterial = new ComposeMaterials();
													_CompMaterial.mi_Vnum = child_itm_ele.itemMakeInfoList[l].materialID;
													_CompMaterial.mi_ComposeCount = _needCompCount;
													_ListCompMaterial.Add(_CompMaterial);
												}
												// Third and deepest level: an ingredient that
												// ChildMaterialSetting rejects here is not expanded
												// further and fails the material.
												for (int m = 0; m < child_itm_ele_ele.itemMakeInfoList.Count; m++) 
												{
													if (ChildMaterialSetting (child_itm_ele_ele.itemMakeInfoList[m].materialID,child_itm_ele_ele.itemMakeInfoList [m].quantity
														* (child_itm_ele.itemMakeInfoList[l].quantity * (itm_ele.itemMakeInfoList[k].quantity 
															* (upgradeMaterialList.EquipUpgradeMaterialList[j].quantity - EpicTales.s_Instance.itemInven[iMaterialVnum2].Count)))))
													{
														if(EpicTales.s_Instance.itemInven[child_itm_ele_ele.itemMakeInfoList[m].materialID].Count 
															< child_itm_ele_ele.itemMakeInfoList [m].quantity
															* (child_itm_ele.itemMakeInfoList[l].quantity * (itm_ele.itemMakeInfoList[k].quantity 
																* (upgradeMaterialList.EquipUpgradeMaterialList[j].quantity - EpicTales.s_Instance.itemInven[iMaterialVnum2].Count))))
														{
															if(EpicTales.s_Instance.itemInven[child_itm_ele_ele.itemMakeInfoList[m].materialID].Count 
																+ EpicTales.s_Instance.m_InfoNotifyData.getMakeMaterialCount(child_itm_ele_ele.itemMakeInfoList[m].materialID) >= 
																child_itm_ele_ele.itemMakeInfoList [m].quantity
																* (child_itm_ele.itemMakeInfoList[l].quantity * (itm_ele.itemMakeInfoList[k].quantity 
																	* (upgradeMaterialList.EquipUpgradeMaterialList[j].quantity - EpicTales.s_Instance.itemInven[iMaterialVnum2].Count))))
															{
																if(EpicTales.s_Instance.m_protoDataMgr.itemElementDic[child_itm_ele_ele.itemMakeInfoList[m].materialID]
																	.itemMakeInfoList.Count > 0)
																{
																	_needCompCount = child_itm_ele_ele.itemMakeInfoList[m].quantity 
																		* (child_itm_ele.itemMakeInfoList[l].quantity * (itm_ele.itemMakeInfoList[k].quantity 
																			* (upgradeMaterialList.EquipUpgradeMaterialList[j].quantity - EpicTales.s_Instance.itemInven[iMaterialVnum2].Count)));
																	_CompMaterial = new ComposeMaterials();
																	_CompMaterial.mi_Vnum = child_itm_ele_ele.itemMakeInfoList[m].materialID;
																	_CompMaterial.mi_ComposeCount = _needCompCount
																		- EpicTales.s_Instance.itemInven[child_itm_ele_ele.itemMakeInfoList[m].materialID].Count;
																	_ListCompMaterial.Add(_CompMaterial);
																}
																bNeedMaterial[j] = true;
															}
															else 
															{
																bNeedMaterial[j] = false;
																// Forcing l and k to their counts ends all three
																// loops at once.
																l = child_itm_ele.itemMakeInfoList.Count;
																k = itm_ele.itemMakeInfoList.Count;
																break;
															}
														}
														else{bNeedMaterial[j] = true;}
													}
													else
													{
														composeChildData.mlst_SubItemIndex.Add(m + 1000 * (m + 1));
														bNeedMaterial[j] = false;
														l = child_itm_ele.itemMakeInfoList.Count;
														k = itm_ele.itemMakeInfoList.Count;
														break;
													}

												}
											}
										}
									}
								}
							}
							else
							{
								// Held count plus getMakeMaterialCount already covers the
								// quantity, so nothing is composed.
								bNeedMaterial[j] = true;
							}
						}
						else //보유x
						{
							// Nothing of this material is held, so the whole required quantity is
							// the shortfall. The rest of this branch mirrors the partly held case,
							// using the full quantity where that case uses quantity minus held.
							_needCompCount = upgradeMaterialList.EquipUpgradeMaterialList[j].quantity;
							ItemElement itm_ele = EpicTales.s_Instance.m_protoDataMgr.itemElementDic[iMaterialVnum2];
							if(itm_ele.itemMakeInfoList.Count <= 0) 
							{
								if(bGetMaterial)bGetMaterial = isGetMaterial(upgradeMaterialList.EquipUpgradeMaterialList[j].materialID);
								bNeedMaterial[j] = false;
								continue; // 재료갯수 부족하지만 재료 제조처가없으면 - 출력X
							}
							else
							{
								_CompMaterial = new ComposeMaterials();
								_CompMaterial.mi_Vnum = iMaterialVnum2;
								_CompMaterial.mi_ComposeCount = _needCompCount;
								_ListCompMaterial.Add(_CompMaterial);
							}
							for (int k = 0; k < itm_ele.itemMakeInfoList.Count; k++) 
							{
								// Example: a required quantity of 4 and an ingredient recipe
								// quantity of 3 give an ingredient need of 12.
								if (ChildMaterialSetting (itm_ele.itemMakeInfoList[k].materialID,itm_ele.itemMakeInfoList [k].quantity * upgradeMaterialList.EquipUpgradeMaterialList[j].quantity))
								{
									if(EpicTales.s_Instance.itemInven[itm_ele.itemMakeInfoList[k].materialID].Count < itm_ele.itemMakeInfoList[k].quantity 
										* upgradeMaterialList.EquipUpgradeMaterialList[j].quantity)
									{
										if(EpicTales.s_Instance.itemInven[itm_ele.itemMakeInfoList[k].materialID].Count + EpicTales.s_Instance.m_InfoNotifyData.getMakeMaterialCount(itm_ele.itemMakeInfoList[k].materialID)
											>= itm_ele.itemMakeInfoList[k].quantity * upgradeMaterialList.EquipUpgradeMaterialList[j].quantity)
										{
											if(EpicTales.s_Instance.m_protoDataMgr.itemElementDic[itm_ele.itemMakeInfoList[k].materialID].itemMakeInfoList.Count > 0)
											{
												_needCompCount = itm_ele.itemMakeInfoList [k].quantity * upgradeMaterialList.EquipUpgradeMaterialList[j].quantity;
												_CompMaterial = new ComposeMaterials();
												_CompMaterial.mi_Vnum = itm_ele.itemMakeInfoList[k].materialID;
												_CompMaterial.mi_ComposeCount = _needCompCount
													- EpicTales.s_Instance.itemInven[itm_ele.itemMakeInfoList[k].materialID].Count;
												_ListCompMaterial.Add(_CompMaterial);
											}
											bNeedMaterial[j] = true;
										}
										else
										{
											bNeedMaterial[j] = false;
											break;
										}
									}
									else
									{                   
										bNeedMaterial[j] = true;
									}
								}
								else{
									_needCompCount = itm_ele.itemMakeInfoList [k].quantity * upgradeMaterialList.EquipUpgradeMaterialList[j].quantity;
									composeChildData.mlst_SubItemIndex.Add(k + 10 * (k + 1));
									ItemElement child_itm_ele = EpicTales.s_Instance.m_protoDataMgr.itemElementDic[itm_ele.itemMakeInfoList[k].materialID];
									if(child_itm_ele.itemMakeInfoList.Count <= 0) 
									{
										if(bGetMaterial)bGetMaterial =isGetMaterial(itm_ele.itemMakeInfoList[k].materialID);
										bNeedMaterial[j] = false;
										break;
									}
									else
									{
										_CompMaterial = new ComposeMaterials();
										_CompMaterial.mi_Vnum = itm_ele.itemMakeInfoList[k].materialID;
										_CompMaterial.mi_ComposeCount = _needCompCount;
										_ListCompMaterial.Add(_CompMaterial);
									}

									for (int l = 0; l < child_itm_ele.itemMakeInfoList.Count; l++) 
									{
										if (ChildMaterialSetting (child_itm_ele.itemMakeInfoList[l].materialID,child_itm_ele.itemMakeInfoList [l].quantity * (itm_ele.itemMakeInfoList[k].quantity 
											* upgradeMaterialList.EquipUpgradeMaterialList[j].quantity)))
										{
											if(EpicTales.s_Instance.itemInven[child_itm_ele.itemMakeInfoList[l].materialID].Count < child_itm_ele.itemMakeInfoList [l].quantity *
												(itm_ele.itemMakeInfoList[k].quantity * upgradeMaterialList.EquipUpgradeMaterialList[j].quantity))
											{
												if(EpicTales.s_Instance.itemInven[child_itm_ele.itemMakeInfoList[l].materialID].Count +EpicTales.s_Instance.m_InfoNotifyData.getMakeMaterialCount(child_itm_ele.itemMakeInfoList[l].materialID)
													>= child_itm_ele.itemMakeInfoList [l].quantity * (itm_ele.itemMakeInfoList[k].quantity * upgradeMaterialList.EquipUpgradeMaterialList[j].quantity))
												{
													if(EpicTales.s_Instance.m_protoDataMgr.itemElementDic[child_itm_ele.itemMakeInfoList[l].materialID].itemMakeInfoList.Count > 0)
													{
														_needCompCount = child_itm_ele.itemMakeInfoList [l].quantity * (itm_ele.itemMakeInfoList [k].quantity * upgradeMaterialList.EquipUpgradeMaterialList[j].quantity);
														_CompMaterial = new ComposeMaterials();
														_CompMaterial.mi_Vnum = child_itm_ele.itemMakeInfoList[l].materialID;
														_CompMaterial.mi_ComposeCount = _needCompCount
															- EpicTales.s_Instance.itemInven[child_itm_ele.itemMakeInfoList[l].materialID].Count;
														_ListCompMaterial.Add(_CompMaterial);
													}
													bNeedMaterial[j] = true;
												}
												else
												{
													bNeedMaterial[j] = false;
													// As above, setting k ends the outer loop after the
													// break so the material is abandoned.
													k = itm_ele.itemMakeInfoList.Count;
													break;
												}
											}
											else
											{
												bNeedMaterial[j] = true;
											}
										}
										else
										{
											_needCompCount = child_itm_ele.itemMakeInfoList [l].quantity * (itm_ele.itemMakeInfoList[k].quantity * upgradeMaterialList.EquipUpgradeMaterialList[j].quantity);
											composeChildData.mlst_SubItemIndex.Add(l + 100 * (l + 1));
											ItemElement child_itm_ele_ele = EpicTales.s_Instance.m_protoDataMgr.itemElementDic[child_itm_ele.itemMakeInfoList[l].materialID];
											if(child_itm_ele_ele.itemMakeInfoList.Count <= 0) 
											{
												if(bGetMaterial)bGetMaterial = isGetMaterial(child_itm_ele.itemMakeInfoList[l].materialID);
												bNeedMaterial[j] = false;
												k = itm_ele.itemMakeInfoList.Count;
												break;
											}
											else
											{
												_CompMaterial = new ComposeMaterials();
												_CompMaterial.mi_Vnum = child_itm_ele.itemMakeInfoList[l].materialID;
												_CompMaterial.mi_ComposeCount = _needCompCount;
												_ListCompMaterial.Add(_CompMaterial);
											}

											for (int m = 0; m < child_itm_ele_ele.itemMakeInfoList.Count; m++) 
											{
												if (ChildMaterialSetting (child_itm_ele_ele.itemMakeInfoList[m].materialID,child_itm_ele_ele.itemMakeInfoList [m].quantity * (child_itm_ele.itemMakeInfoList[l].quantity * (itm_ele.itemMakeInfoList[k].quantity * 
													upgradeMaterialList.EquipUpgradeMaterialList[j].quantity))))
												{
													if(EpicTales.s_Instance.itemInven[child_itm_ele_ele.itemMakeInfoList[m].materialID].Count < child_itm_ele_ele.itemMakeInfoList [m].quantity *
														(child_itm_ele.itemMakeInfoList[l].quantity * (itm_ele.itemMakeInfoList[k].quantity * upgradeMaterialList.EquipUpgradeMaterialList[j].quantity)))
													{
														if(EpicTales.s_Instance.itemInven[child_itm_ele_ele.itemMakeInfoList[m].materialID].Count 
															+ EpicTales.s_Instance.m_InfoNotifyData.getMakeMaterialCount(child_itm_ele_ele.itemMakeInfoList[m].materialID) 
															>= child_itm_ele_ele.itemMakeInfoList [m].quantity * (child_itm_ele.itemMakeInfoList[l].quantity * (itm_ele.itemMakeInfoList[k].quantity * upgradeMaterialList.EquipUpgradeMaterialList[j].quantity)))
														{
															if(EpicTales.s_Instance.m_protoDataMgr.itemElementDic[child_itm_ele_ele.itemMakeInfoList[m].materialID].itemMakeInfoList.Count > 0)
															{
																_needCompCount = child_itm_ele_ele.itemMakeInfoList [m].quantity * (child_itm_ele.itemMakeInfoList[l].quantity * (itm_ele.itemMakeInfoList[k].quantity * upgradeMaterialList.EquipUpgradeMaterialList[j].quantity));
																_CompMaterial = new ComposeMaterials();
																_CompMaterial.mi_Vnum = child_itm_ele_ele.itemMakeInfoList[m].materialID;
																_CompMaterial.mi_ComposeCount = _needCompCount
																	- EpicTales.s_Instance.itemInven[child_itm_ele_ele.itemMakeInfoList[m].materialID].Count;
																_ListCompMaterial.Add(_CompMaterial);
															}
															bNeedMaterial[j] = true;
														}
														else
														{
															bNeedMaterial[j] = false;
															l = child_itm_ele.itemMakeInfoList.Count;
															k = itm_ele.itemMakeInfoList.Count;
															break;
														}
													}
													else
													{
														bNeedMaterial[j] = true;
													}
												}
												else
												{
													composeChildData.mlst_SubItemIndex.Add(m + 1000 * (l + 1));
													bNeedMaterial[j] = false;
													l = child_itm_ele.itemMakeInfoList.Count;
													k = itm_ele.itemMakeInfoList.Count;
													break;
												}
											}
										}
									}
								}
							}
						}
						// Only materials that reach this point through the recipe analysis get an
						// entry, keyed by material position.
						MaterialChildTree.Add(j, composeChildData);
					}
				}
				// 재료 보유 체크
				bool bStateEquipUpgrade = true;

				// Replays the recorded compositions against a private copy of the counts of
				// EquipUpgradeMaterial items only, so ingredients of any other item type count as
				// missing. The real inventory is not changed.
				List<ProtoItem> _listInven = new List<ProtoItem> (EpicTales.s_Instance.itemInven.Values);
				Dictionary<int, int> _dicInven = new Dictionary<int, int> ();
				for (int j = 0; j < _listInven.Count; j++) {
					if (_listInven [j].itemElement.ItemType == eItemType.EquipUpgradeMaterial) {
						int itemVnum = _listInven [j].Vnum;
						int itemCnt = _listInven [j].Count;
						_dicInven.Add (itemVnum, itemCnt);
					}
				}
				List<int> _listCompMaterialVnum = new List<int> ();
				List<int> _listCompMaterialCount = new List<int> ();

				// Walking the list backwards handles the later-pushed, deeper compositions before
				// the parents that consume their output.
				for (int j = _ListCompMaterial.Count-1; j>=0; j--) {
					ComposeMaterials data = _ListCompMaterial [j];
					_listCompMaterialVnum.Add (data.mi_Vnum);
					_listCompMaterialCount.Add (data.mi_ComposeCount);
				}

				// Each composition subtracts recipe quantity times compose count for every
				// ingredient and fails on the first one that is absent or short. It then adds its
				// own output to the copy. Example: composing 2 B from C at quantity 3 removes 6 C
				// and adds 2 B, which a later composition of A can use.
				for (int j = 0; j < _listCompMaterialCount.Count; j++) {
					ItemElement itemElement = EpicTales.s_Instance.m_protoDataMgr.itemElementDic [_listCompMaterialVnum [j]];
					for (int k = 0; k < itemElement.itemMakeInfoList.Count; k++) {
						int nMatV = itemElement.itemMakeInfoList [k].materialID;
						int nMatC = itemElement.itemMakeInfoList [k].quantity * _listCompMaterialCount [j];
						// Ingredient id 0 is skipped and deducts nothing.
						if (itemElement.itemMakeInfoList [k].materialID == 0) {
							continue;
						}

						// Reset for each ingredient; a failure breaks out of both loops before the
						// flag can be reset again.
						bStateEquipUpgrade = true;
						if (_dicInven.ContainsKey (nMatV)) {
							if (_dicInven [nMatV] < nMatC) {
								bStateEquipUpgrade = false;
								break;
							} else {
								_dicInven [nMatV] -= nMatC;
							}
						} else {
							bStateEquipUpgrade = false;
							break;
						}
					}
					if (bStateEquipUpgrade == false) {
						break;
					}

					if(!_dicInven.ContainsKey (_listCompMaterialVnum [j])){
						_dicInven.Add (_listCompMaterialVnum [j], _listCompMaterialCount [j]);
					}
					else
					{
						_dicInven [_listCompMaterialVnum [j]] += _listCompMaterialCount [j];
					}
				}

				// After all compositions, every top-level material must be in the copy in at least
				// its required quantity.
				if (bStateEquipUpgrade) {
					for (int j = 0; j < upgradeMaterialList.EquipUpgradeMaterialList.Count; j++) {
						if (_dicInven.ContainsKey (upgradeMaterialList.EquipUpgradeMaterialList [j].materialID)) {
							if (upgradeMaterialList.EquipUpgradeMaterialList [j].quantity > _dicInven [upgradeMaterialList.EquipUpgradeMaterialList [j].materialID]) {
								bStateEquipUpgrade = false;
								break;
							}
						} else {
							bStateEquipUpgrade = false;
							break;
						}
					}
				}

				// Grade 0 or less always blocks. Otherwise, owning all materials outright gives
				// true, and only when that fails does the composition replay decide.
				if(BaseObj.m_iGrade <= 0){isEquip.Add(false);}
				else if (isHaveMaterial [0] && isHaveMaterial [1] && isHaveMaterial [2]) {
					isEquip.Add(true);
				} else if (bStateEquipUpgrade == false) {
					isEquip.Add(false);
				} else {
					isEquip.Add (true);
				}
				// A slot that can still be upgraded is never flagged for a grade-up.
				isEquipGradeUp.Add(false);
			}
			else
			{
				isEquip.Add (false);

				// At maxLevel a grade-up needs an equipment grade below 6, a hero grade above 0,
				// m_iUpgrade at least the equipment grade, and a hero level at least the level
				// listed for the next equipment grade. Each failing case also clears the
				// material-source flag.
				if(BaseObj.equipSlot [i].equipElement.EquipGrade >= 6)
				{
					isEquipGradeUp.Add(false);
					bGetMaterial = false;
				}
				else if(BaseObj.m_iGrade <= 0)
				{
					isEquipGradeUp.Add(false);
					bGetMaterial = false;
				}
				else if(BaseObj.m_iUpgrade + 1 <= BaseObj.equipSlot [i].equipElement.EquipGrade)
				{
					isEquipGradeUp.Add(false);
					bGetMaterial = false;
				}
				else
				{
					// Example: EquipGrade 2 with m_iUpgrade 2 passes the previous test (3 > 2) and
					// reads the level requirement of grade 3.
					EquipUpgradeElement equipUpgradeElement = EpicTales.s_Instance.m_protoDataMgr.equipUpgradeElementDic[BaseObj.equipSlot [i].equipElement.EquipGrade+1];
					if( BaseObj.m_iHeroLevel < equipUpgradeElement.Level)
					{
						isEquipGradeUp.Add(false);
						bGetMaterial = false;
					}
					else
						isEquipGradeUp.Add(true);
				}
			}
			// Appended once per slot, aligned with the two lists above.
			isGetMaterialList.Add(bGetMaterial);
		}
		m_NotifyInfoDic.Add (NotifyType_e.EquipUpgrade, isEquip);
		m_NotifyInfoDic.Add (NotifyType_e.EquipGradeUp, isEquipGradeUp);
		m_NotifyInfoDic.Add (NotifyType_e.GetMaterialUpgrade, isGetMaterialList);
		#region 스킬 레벨업 가능, 재료수급처보기
		List<bool> slotSkillLevelUp = new List<bool> ();
		// Assigned only when the hero grade is above 0, so it stays false for every slot of a
		// grade-0 hero.
		bool bSkill = false;
		int needLv = 0;
		for (int i = 0; i < BaseObj.skillSlot.Length; i++) 
		{
			// Slots beyond the rank's cap get false without further checks: D and C allow slot 0,
			// B slots 0 to 1, A 0 to 2, S 0 to 3, and other ranks have no cap.
			if (BaseObj.heroElement.heroRank == eRankType.Rank_D || BaseObj.heroElement.heroRank == eRankType.Rank_C) 
			{
				if (i > 0)
				{slotSkillLevelUp.Add(false);continue;}
			}
			else if (BaseObj.heroElement.heroRank == eRankType.Rank_B) 
			{
				if (i > 1)
				{slotSkillLevelUp.Add(false);continue;}
			}
			else if (BaseObj.heroElement.heroRank == eRankType.Rank_A) 
			{
				if (i > 2)
				{slotSkillLevelUp.Add(false);continue;}
			}
			else if (BaseObj.heroElement.heroRank == eRankType.Rank_S) 
			{
				if (i > 3)
				{slotSkillLevelUp.Add(false);continue;}
			}

			if(BaseObj.m_iGrade > 0)
			{
				#region 스킬 레벨업 가능여부
				// A slot must be opened by hero level and have a next level listed in
				// m_arrSkillReqLevel, and the hero level must reach that next level's requirement.
				// Example: m_iLevel 3 with ten entries reads index 4.
				if(EpicTales.s_Instance.m_protoDataMgr.skillOpenLevel[i] <= BaseObj.m_iHeroLevel)
				{
					if(BaseObj.skillSlot[i].m_iLevel+1 < BaseObj.skillSlot[i].m_arrSkillReqLevel.Count)
					{
						needLv = BaseObj.skillSlot[i].m_arrSkillReqLevel[BaseObj.skillSlot[i].m_iLevel + 1];
						bSkill = BaseObj.m_iHeroLevel < needLv ? false : true;
					}
					else{bSkill = false;}
				}
				else {bSkill = false;}
			}
			#endregion
			// With no skill points left every slot is false, whatever the checks above gave.
			if(EpicTales.s_Instance.m_iSkillPoint <= 0){bSkill = false;}
			slotSkillLevelUp.Add(bSkill);

		}
		m_NotifyInfoDic.Add (NotifyType_e.SkillLevelUp, slotSkillLevelUp);
		#endregion
	}

	/// <summary>
	/// Returns the stored list itself rather than a copy, so changes a caller makes are seen by
	/// later calls. Null means the type was never computed.
	/// </summary>
	public List<bool> getState(NotifyType_e type)
	{
		if (m_NotifyInfoDic.ContainsKey (type)) {
			return m_NotifyInfoDic [type];
		}

		return null;
	}

	
	/// <summary>
	/// True when the item is known, present in itemInven, and its held count, or held count plus
	/// getMakeMaterialCount, reaches Quantity. An unowned item always gives false, so a true result
	/// means itemInven can be indexed with Vnum.
	/// </summary>
	private bool ChildMaterialSetting (int Vnum, int Quantity)
	{
		int _ParentMaterial = Vnum;
		int _ParentMaterialQuantity = Quantity;

		if (EpicTales.s_Instance.m_protoDataMgr.itemElementDic.ContainsKey (_ParentMaterial) && EpicTales.s_Instance.itemInven.ContainsKey(_ParentMaterial)) 
		{
		
			if (EpicTales.s_Instance.itemInven [_ParentMaterial].Count >= _ParentMaterialQuantity) {
				return true;
			} else if (EpicTales.s_Instance.itemInven [_ParentMaterial].Count + EpicTales.s_Instance.m_InfoNotifyData.getMakeMaterialCount (_ParentMaterial) 
				>= _ParentMaterialQuantity) {
				
				return true;
			}
		}
		else
		{
			
			return false;
		}

		return false;
	}

	/// <summary>
	/// Only items without a recipe can return true: the first acquisition entry whose stage is
	/// currently available returns true, and false means none is.
	/// </summary>
	public bool isGetMaterial(int ItemVnum)
	{
		ItemElement itemElement = EpicTales.s_Instance.m_protoDataMgr.itemElementDic[ItemVnum];
		if(itemElement.itemMakeInfoList.Count <= 0)
		{
			for(int i =0; i < itemElement.itemGetInfoList.Count; i++)
			{
				string		strStageNum = string.Empty;
				// The stage table key is the first four decimal digits of TargetStage, so 12345678
				// gives 1234. TargetStage needs at least four digits, or the character index
				// throws.
				for (int j=0 ; j<4 ; j++)
					strStageNum	+= itemElement.itemGetInfoList[i].TargetStage.ToString()[j];
				int iStageNum = int.Parse(strStageNum);

				switch (itemElement.itemGetInfoList[i].StageType)
				{
				case eStageType.Dungeon:
					StageElement stage = null;
					// A dungeon source is usable when the stage's required level is within the
					// lord level, entries remain, and the dungeon's OpenDay flag for the current
					// week interval is set.
					DungeonElement dungeon = EpicTales.s_Instance.m_protoDataMgr.dungeonElementDic[iStageNum];
					stage = dungeon.GetStageElement(itemElement.itemGetInfoList[i].TargetStage);

					int iWeekDungeonCount		= EpicTales.s_Instance.GetDungeonCnt(dungeon.MapNum);			// 남은횟수:  미설정이면 Count 반환 

					if( (stage.RequireLv <= EpicTales.s_Instance.m_iLordLevel) && (iWeekDungeonCount > 0) && dungeon.OpenDay[(int)EpicTales.s_Instance.m_IntervalWeek])
					{
						return true;
					}
					break;
				case eStageType.Adventure:
					// An adventure source counts as available when GetAdventureClear reports
					// GameResult_None for the stage.
					AdventureElement adventure	= EpicTales.s_Instance.m_protoDataMgr.adventureElementDic[iStageNum];
					stage = adventure.GetStageElement(itemElement.itemGetInfoList[i].TargetStage);

					if(EpicTales.s_Instance.GetAdventureClear(iStageNum, stage.StageNum) == eGameResult.GameResult_None)
					{
						return true;
					}
					break;
				}
			}
		}

		// Also reached for items that have a recipe and when the acquisition list is empty.
		return false;
	}
}
