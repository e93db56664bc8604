/*
 * Decides whether an equipment's next upgrade can be finished by auto-composing missing materials,
 * builds the list of compositions that needs, and shows or hides the auto-compose button and its
 * gold cost. CheckAutoCompose does all the work: for each material of the current upgrade step it
 * walks the material's recipe up to three levels deep. It appends ComposeMaterials entries parent
 * before child, sets a feasibility flag per material in m_CanReinforce, and uses
 * ChildMaterialSetting as the stock test for each ingredient. It then replays the list in reverse
 * against a copy of upgrade-material stock to confirm the whole chain fits. The getters return the
 * state it leaves behind.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;


public class MaterialAutoComposeManager : MonoBehaviour
{
    /// <summary>
    /// Shown and hidden together with mg_AutoComposeGold. Both end hidden unless CheckAutoCompose
    /// finds an upgrade material short in the real inventory; in that case both take the final
    /// feasibility verdict.
    /// </summary>
    public GameObject mg_AutoComposeBtn;
    public GameObject mg_AutoComposeGold;

    /// <summary>
    /// Displays mi_Gold, formatted with group separators by CheckAutoCompose.
    /// </summary>
    public Text mt_AutoComposeGold;

    public MaterialInfo m_MaterialInfo;

    #region PrivateFields
    private ItemElement m_ItemElement;
    /// <summary>
    /// Equipment last passed to CheckAutoCompose. Its grade and totalUpgrade select both the
    /// reinforcement gold entry and the upgrade material list.
    /// </summary>
    private ProtoEquip m_ProtoEquip;

    /// <summary>
    /// Gold for the auto-compose: the reinforcement gold of the current step plus one grade-based
    /// compose fee per entry in mlst_ComposeMaterial. Read back through GetNeedGold.
    /// </summary>
    private int mi_Gold;

    /// <summary>
    /// Compositions to perform, in discovery order: a material is appended before the ingredients
    /// found beneath it, which is why the feasibility replay walks this list backwards. Cleared and
    /// rebuilt by every CheckAutoCompose that gets past its first two checks.
    /// </summary>
    private List<ComposeMaterials> mlst_ComposeMaterial = new List<ComposeMaterials>();

    /// <summary>
    /// Maps each upgrade-material position to the sub-item indexes recorded where an ingredient
    /// could not be covered from stock. Materials already held in full, and materials with no
    /// recipe, get no entry because their branches continue before the insert.
    /// </summary>
    private Dictionary<int, AutoComposeData> m_AutoComposeDataDic = new Dictionary<int, AutoComposeData>();
    private Dictionary<int, AutoComposeData2> m_AutoComposeDataDic2 = new Dictionary<int, AutoComposeData2>();

    /// <summary>
    /// One feasibility flag per upgrade material, indexed by the material's position in
    /// EquipUpgradeMaterialList. The array has three slots, so the per-material loop assumes a step
    /// lists at most three materials.
    /// </summary>
    bool[] m_CanReinforce = new bool[3];
    #endregion

    #region PublicMethods
    /// <summary>
    /// Recomputes all auto-compose state for pe and updates the button and gold label. It must run
    /// before GetComposeMaterialList, getAutoComposeDataDic or GetNeedGold are read, since those
    /// return what it leaves behind.
    /// </summary>
    public void CheckAutoCompose(ProtoEquip pe)
    {
        m_ProtoEquip = pe;
        // Equipment already at the end of its grade's reinforcement gold table has nothing to
        // compose for. For example, a table of 10 entries and totalUpgrade 10 hides the button and
        // gold and returns before any state is reset.
        if (EpicTales.s_Instance.m_protoDataMgr.equipReinforcementGoldElementDic[m_ProtoEquip.equipElement.EquipGrade].reinforcementGold.Count <= m_ProtoEquip.totalUpgrade)
        {
            mg_AutoComposeBtn.SetActive(false);
            mg_AutoComposeGold.SetActive(false);
            return;
        }
        // Starts the gold total from the cost of the next step; compose fees are added to it
        // further down.
        mi_Gold = EpicTales.s_Instance.m_protoDataMgr.equipReinforcementGoldElementDic[m_ProtoEquip.equipElement.EquipGrade].reinforcementGold[m_ProtoEquip.totalUpgrade];
        // Reset before the scan so that nothing from the previous equipment leaks into this
        // result.
        m_AutoComposeDataDic.Clear();
        for (int i = 0; i < m_CanReinforce.Length; i++)
        {
            m_CanReinforce[i] = false;
        }
        
        // cm is only a scratch reference; every queued entry gets a fresh instance before it is
        // added.
        ComposeMaterials cm = new ComposeMaterials();
        mlst_ComposeMaterial.Clear();

        // needMaterialCount counts only materials found in itemElementDic, and it bounds the first
        // feasibility check after the scan.
        int needMaterialCount = 0;
        int countMiss = 0;

        // With no material list for this step, the return leaves the button and gold objects as
        // they were and mlst_ComposeMaterial empty.
        if (m_ProtoEquip.equipElement.EquipUpgradeInfoList.Count <= m_ProtoEquip.totalUpgrade)
        {
            return;
        }
        // Materials required for the step being attempted, selected by the equipment's current
        // totalUpgrade.
        EquipUpgradeMaterial upgradeInfo = m_ProtoEquip.equipElement.EquipUpgradeInfoList[m_ProtoEquip.totalUpgrade];

        // Position i in this list is the index used for m_CanReinforce and the key for
        // m_AutoComposeDataDic.
        for (int i = 0; i < upgradeInfo.EquipUpgradeMaterialList.Count; i++)
        {
            AutoComposeData acd = new AutoComposeData();
            // Materials unknown to itemElementDic are skipped entirely: they add no count, change
            // no flag and get no dictionary entry.
            if (EpicTales.s_Instance.m_protoDataMgr.itemElementDic.ContainsKey(upgradeInfo.EquipUpgradeMaterialList[i].materialID))
            {
                ++needMaterialCount;
                int MaterialVnum = upgradeInfo.EquipUpgradeMaterialList[i].materialID;
                // The material is held in some amount here; the else branch much further down
                // handles a material with none held.
                if (EpicTales.s_Instance.itemInven.ContainsKey(MaterialVnum))
                {
                    // Enough is already held, so the material is flagged and the dictionary insert
                    // is skipped, since nothing needs composing.
                    if (EpicTales.s_Instance.itemInven[MaterialVnum].Count >= upgradeInfo.EquipUpgradeMaterialList[i].quantity)
                    {
                        m_CanReinforce[i] = true;
                        continue;
                    }
                    else if (EpicTales.s_Instance.itemInven[MaterialVnum].Count + EpicTales.s_Instance.m_InfoNotifyData.getMakeMaterialCount(MaterialVnum) < upgradeInfo.EquipUpgradeMaterialList[i].quantity)
                    {
                        // Shortfall against what is held: 5 required and 2 held gives 3. Every
                        // ingredient amount below is scaled by this same required quantity minus
                        // held count.
                        countMiss = upgradeInfo.EquipUpgradeMaterialList[i].quantity - EpicTales.s_Instance.itemInven[MaterialVnum].Count;
                        ItemElement makeMaterial = EpicTales.s_Instance.m_protoDataMgr.itemElementDic[MaterialVnum];
                        // A material without a recipe cannot be composed, so the upgrade material
                        // is marked infeasible.
                        if (makeMaterial.itemMakeInfoList.Count <= 0)
                        {
                            m_CanReinforce[i] = false;
                            continue;
                        }

                        // The material itself is queued first. Its ingredients, appended after it,
                        // come earlier in the reversed replay.
                        cm = new ComposeMaterials();
                        cm.mi_Vnum = MaterialVnum;
                        cm.mi_ComposeCount = countMiss;
                        mlst_ComposeMaterial.Add(cm);

                        // First recipe level. Each ingredient's need is its recipe quantity times
                        // the shortfall: with the shortfall of 3 above and a recipe needing 4 of
                        // an ingredient, the need is 12.
                        for (int j = 0; j < makeMaterial.itemMakeInfoList.Count; j++)
                        {
                            // ChildMaterialSetting is true only when the ingredient is in the
                            // inventory and its held count, alone or with getMakeMaterialCount's
                            // count, reaches the need. That also guarantees the itemInven lookups
                            // in this branch find the key.
                            if (ChildMaterialSetting(makeMaterial.itemMakeInfoList[j].materialID,
                                            makeMaterial.itemMakeInfoList[j].quantity * (upgradeInfo.EquipUpgradeMaterialList[i].quantity - EpicTales.s_Instance.itemInven[MaterialVnum].Count)))
                            {
                                // Held count alone falls short, so the remainder must come from
                                // composing the ingredient.
                                if (EpicTales.s_Instance.itemInven[makeMaterial.itemMakeInfoList[j].materialID].Count <
                                    makeMaterial.itemMakeInfoList[j].quantity * (upgradeInfo.EquipUpgradeMaterialList[i].quantity - EpicTales.s_Instance.itemInven[MaterialVnum].Count))
                                {
                                    if (EpicTales.s_Instance.itemInven[makeMaterial.itemMakeInfoList[j].materialID].Count + EpicTales.s_Instance.m_InfoNotifyData.getMakeMaterialCount(makeMaterial.itemMakeInfoList[j].materialID)
                                        >= makeMaterial.itemMakeInfoList[j].quantity * (upgradeInfo.EquipUpgradeMaterialList[i].quantity - EpicTales.s_Instance.itemInven[MaterialVnum].Count))
                                    {
                                        // Only ingredients with a recipe of their own are queued,
                                        // for the need minus what is held: 12 needed and 7 held
                                        // queues 5.
                                        if (EpicTales.s_Instance.m_protoDataMgr.itemElementDic[makeMaterial.itemMakeInfoList[j].materialID].itemMakeInfoList.Count > 0)
                                        {
                                            countMiss = makeMaterial.itemMakeInfoList[j].quantity * (upgradeInfo.EquipUpgradeMaterialList[i].quantity - EpicTales.s_Instance.itemInven[MaterialVnum].Count);
                                            cm = new ComposeMaterials();
                                            cm.mi_Vnum = makeMaterial.itemMakeInfoList[j].materialID;
                                            cm.mi_ComposeCount = countMiss - EpicTales.s_Instance.itemInven[makeMaterial.itemMakeInfoList[j].materialID].Count;
                                            mlst_ComposeMaterial.Add(cm);
                                        }
                                        m_CanReinforce[i] = true;
                                    }
                                    else
                                    {
                                        m_CanReinforce[i] = false;
                                        break;
                                    }
                                }
                                else
                                {
                                    // Held stock covers this ingredient outright, so nothing is
                                    // queued for it.
                                    m_CanReinforce[i] = true;
                                }
                            }
                            else
                            {
                                // The ingredient cannot be covered from stock, so it must itself
                                // be composed in full; here its need is not reduced by any held
                                // count.
                                countMiss = makeMaterial.itemMakeInfoList[j].quantity * (upgradeInfo.EquipUpgradeMaterialList[i].quantity - EpicTales.s_Instance.itemInven[MaterialVnum].Count);
                                // Records the first-level position as j + 10 * (j + 1), so
                                // positions 0, 1 and 2 are stored as 10, 21 and 32.
                                acd.mlst_SubItemIndex.Add(j + 10 * (j + 1));
                                // This lookup expects every recipe ingredient to be present in
                                // itemElementDic.
                                ItemElement childMaterial = EpicTales.s_Instance.m_protoDataMgr.itemElementDic[makeMaterial.itemMakeInfoList[j].materialID];

                                // An uncoverable ingredient with no recipe ends the material: its
                                // flag is set false and the recipe loop is left.
                                if (childMaterial.itemMakeInfoList.Count <= 0)
                                {
                                    m_CanReinforce[i] = false;
                                    break;
                                }
                                cm = new ComposeMaterials();
                                cm.mi_Vnum = makeMaterial.itemMakeInfoList[j].materialID;
                                cm.mi_ComposeCount = countMiss;
                                mlst_ComposeMaterial.Add(cm);

                                // Second recipe level, following the pattern of the first with the
                                // need multiplied once more. Continuing the example, 2 of a
                                // sub-ingredient per unit of the 12-unit ingredient gives 24.
                                for (int k = 0; k < childMaterial.itemMakeInfoList.Count; k++)
                                {
                                    if (ChildMaterialSetting(childMaterial.itemMakeInfoList[k].materialID, childMaterial.itemMakeInfoList[k].quantity * (makeMaterial.itemMakeInfoList[j].quantity * (upgradeInfo.EquipUpgradeMaterialList[i].quantity - EpicTales.s_Instance.itemInven[MaterialVnum].Count))))
                                    {
                                        if (EpicTales.s_Instance.itemInven[childMaterial.itemMakeInfoList[k].materialID].Count <
                                                childMaterial.itemMakeInfoList[k].quantity * (makeMaterial.itemMakeInfoList[j].quantity * (upgradeInfo.EquipUpgradeMaterialList[i].quantity - EpicTales.s_Instance.itemInven[MaterialVnum].Count)))
                                        {
                                            if (EpicTales.s_Instance.itemInven[childMaterial.itemMakeInfoList[k].materialID].Count + EpicTales.s_Instance.m_InfoNotifyData.getMakeMaterialCount(childMaterial.itemMakeInfoList[k].materialID) >=
                                                childMaterial.itemMakeInfoList[k].quantity * (makeMaterial.itemMakeInfoList[j].quantity * (upgradeInfo.EquipUpgradeMaterialList[i].quantity - EpicTales.s_Instance.itemInven[MaterialVnum].Count)))
                                            {
                                                // Queued for the second-level need minus the held
                                                // count, as one level up.
                                                if (EpicTales.s_Instance.m_protoDataMgr.itemElementDic[childMaterial.itemMakeInfoList[k].materialID].itemMakeInfoList.Count > 0)
                                                {
                                                    countMiss = childMaterial.itemMakeInfoList[k].quantity * (makeMaterial.itemMakeInfoList[j].quantity * (upgradeInfo.EquipUpgradeMaterialList[i].quantity - EpicTales.s_Instance.itemInven[MaterialVnum].Count));
                                                    cm = new ComposeMaterials();
                                                    cm.mi_Vnum = childMaterial.itemMakeInfoList[k].materialID;
                                                    cm.mi_ComposeCount = countMiss - EpicTales.s_Instance.itemInven[childMaterial.itemMakeInfoList[k].materialID].Count;
                                                    mlst_ComposeMaterial.Add(cm);
                                                }
                                                m_CanReinforce[i] = true;
                                            }
                                            else
                                            {
                                                m_CanReinforce[i] = false;
                                                // Setting j to the recipe count before the break
                                                // makes the outer j loop end as well. An infeasible
                                                // second-level ingredient therefore stops the whole
                                                // material.
                                                j = makeMaterial.itemMakeInfoList.Count;
                                                break;
                                            }
                                        }
                                        else
                                        {
                                            m_CanReinforce[i] = true;
                                        }
                                    }
                                    else
                                    {
                                        countMiss = childMaterial.itemMakeInfoList[k].quantity * (makeMaterial.itemMakeInfoList[j].quantity * (upgradeInfo.EquipUpgradeMaterialList[i].quantity - EpicTales.s_Instance.itemInven[MaterialVnum].Count));
                                        // Second-level positions are recorded as k + 100 * (k +
                                        // 1): 0 becomes 100 and 1 becomes 201.
                                        acd.mlst_SubItemIndex.Add(k + 100 * (k + 1));
                                        ItemElement grandChildMaterial = EpicTales.s_Instance.m_protoDataMgr.itemElementDic[childMaterial.itemMakeInfoList[k].materialID];

                                        // A second-level ingredient with no recipe stops both
                                        // loops through the j assignment.
                                        if (grandChildMaterial.itemMakeInfoList.Count <= 0)
                                        {
                                            j = makeMaterial.itemMakeInfoList.Count;
                                            m_CanReinforce[i] = false;
                                            break;
                                        }
                                        cm = new ComposeMaterials();
                                        cm.mi_Vnum = childMaterial.itemMakeInfoList[k].materialID;
                                        cm.mi_ComposeCount = countMiss;
                                        mlst_ComposeMaterial.Add(cm);

                                        // Third and deepest recipe level. There is no fourth, so
                                        // an ingredient that cannot be covered here marks the
                                        // material infeasible.
                                        for (int l = 0; l < grandChildMaterial.itemMakeInfoList.Count; l++)
                                        {
                                            if (ChildMaterialSetting(grandChildMaterial.itemMakeInfoList[l].materialID, grandChildMaterial.itemMakeInfoList[l].quantity * (childMaterial.itemMakeInfoList[k].quantity * (makeMaterial.itemMakeInfoList[j].quantity * (upgradeInfo.EquipUpgradeMaterialList[i].quantity - EpicTales.s_Instance.itemInven[MaterialVnum].Count)))))
                                            {
                                                if (EpicTales.s_Instance.itemInven[grandChildMaterial.itemMakeInfoList[l].materialID].Count <
                                                        grandChildMaterial.itemMakeInfoList[l].quantity * (childMaterial.itemMakeInfoList[k].quantity * (makeMaterial.itemMakeInfoList[j].quantity * (upgradeInfo.EquipUpgradeMaterialList[i].quantity - EpicTales.s_Instance.itemInven[MaterialVnum].Count))))
                                                {
                                                    if (EpicTales.s_Instance.itemInven[grandChildMaterial.itemMakeInfoList[l].materialID].Count + EpicTales.s_Instance.m_InfoNotifyData.getMakeMaterialCount(grandChildMaterial.itemMakeInfoList[l].materialID) >=
                                                        grandChildMaterial.itemMakeInfoList[l].quantity * (childMaterial.itemMakeInfoList[k].quantity * (makeMaterial.itemMakeInfoList[j].quantity * (upgradeInfo.EquipUpgradeMaterialList[i].quantity - EpicTales.s_Instance.itemInven[MaterialVnum].Count))))
                                                    {
                                                        if (EpicTales.s_Instance.m_protoDataMgr.itemElementDic[grandChildMaterial.itemMakeInfoList[l].materialID].itemMakeInfoList.Count > 0)
                                                        {
                                                            // Queued for the third-level need minus the held
                                                            // count.
                                                            countMiss = grandChildMaterial.itemMakeInfoList[l].quantity * (childMaterial.itemMakeInfoList[k].quantity * (makeMaterial.itemMakeInfoList[j].quantity * (upgradeInfo.EquipUpgradeMaterialList[i].quantity - EpicTales.s_Instance.itemInven[MaterialVnum].Count)));
                                                            cm = new ComposeMaterials();
                                                            cm.mi_Vnum = grandChildMaterial.itemMakeInfoList[l].materialID;
                                                            cm.mi_ComposeCount = countMiss - EpicTales.s_Instance.itemInven[grandChildMaterial.itemMakeInfoList[l].materialID].Count;
                                                            mlst_ComposeMaterial.Add(cm);
                                                        }
                                                        m_CanReinforce[i] = true;

                                                    }
                                                    else
                                                    {
                                                        m_CanReinforce[i] = false;
                                                        // Forcing both k and j to their loop bounds and then
                                                        // breaking unwinds all three recipe loops at once.
                                                        k = childMaterial.itemMakeInfoList.Count;
                                                        j = makeMaterial.itemMakeInfoList.Count;
                                                        break;
                                                    }
                                                }
                                                else
                                                {
                                                    m_CanReinforce[i] = true;
                                                }
                                            }
                                            else
                                            {
                                                // Records the third-level position as l + 1000 * (l
                                                // + 1), so 0 becomes 1000 and 1 becomes 2001. The
                                                // material is then marked infeasible, because
                                                // nothing deeper is explored.
                                                acd.mlst_SubItemIndex.Add(l + 1000 * (l + 1));
                                                m_CanReinforce[i] = false;
                                                k = childMaterial.itemMakeInfoList.Count;
                                                j = makeMaterial.itemMakeInfoList.Count;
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
                        // Held count plus getMakeMaterialCount's count covers the requirement
                        // here, though the held count alone does not. The material is queued for
                        // its difference from the held count without walking its recipe; 5
                        // required and 3 held queues 2.
                        if (upgradeInfo.EquipUpgradeMaterialList[i].quantity < EpicTales.s_Instance.itemInven[MaterialVnum].Count)
                        {
                            countMiss = EpicTales.s_Instance.itemInven[MaterialVnum].Count - upgradeInfo.EquipUpgradeMaterialList[i].quantity;
                        }
                        else
                        {
                            countMiss = upgradeInfo.EquipUpgradeMaterialList[i].quantity - EpicTales.s_Instance.itemInven[MaterialVnum].Count;
                        }
                        
                        ItemElement makeMaterial = EpicTales.s_Instance.m_protoDataMgr.itemElementDic[MaterialVnum];
                        if (makeMaterial.itemMakeInfoList.Count <= 0)
                        {
                            m_CanReinforce[i] = false;
                            continue;
                        }

                        cm = new ComposeMaterials();
                        cm.mi_Vnum = MaterialVnum;
                        cm.mi_ComposeCount = countMiss;
                        mlst_ComposeMaterial.Add(cm);

                        // Flagged feasible as soon as the material has a recipe; its ingredients
                        // are checked only later, in the stock replay.
                        m_CanReinforce[i] = true;
                    }
                }
                else
                {
                    // Nothing is held, so the whole required quantity must be composed. Every
                    // ingredient need below is scaled by the full quantity rather than by a
                    // shortfall.
                    countMiss = upgradeInfo.EquipUpgradeMaterialList[i].quantity;
                    ItemElement makeMaterial = EpicTales.s_Instance.m_protoDataMgr.itemElementDic[MaterialVnum];
                    if (makeMaterial.itemMakeInfoList.Count <= 0)
                    {
                        m_CanReinforce[i] = false;
                        continue;
                    }

                    cm = new ComposeMaterials();
                    cm.mi_Vnum = MaterialVnum;
                    cm.mi_ComposeCount = countMiss;
                    mlst_ComposeMaterial.Add(cm);

                    // The same three-level walk as the partly held branch, with the required
                    // quantity as multiplier: 5 required and a recipe needing 4 of an ingredient
                    // gives a need of 20.
                    for (int j = 0; j < makeMaterial.itemMakeInfoList.Count; j++)
                    {
                        if (ChildMaterialSetting(makeMaterial.itemMakeInfoList[j].materialID,
                                        makeMaterial.itemMakeInfoList[j].quantity * upgradeInfo.EquipUpgradeMaterialList[i].quantity))
                        {
                            if ( EpicTales.s_Instance.itemInven[makeMaterial.itemMakeInfoList[j].materialID].Count <
                                    makeMaterial.itemMakeInfoList[j].quantity * upgradeInfo.EquipUpgradeMaterialList[i].quantity)
                            {
                                if (EpicTales.s_Instance.itemInven[makeMaterial.itemMakeInfoList[j].materialID].Count + EpicTales.s_Instance.m_InfoNotifyData.getMakeMaterialCount(makeMaterial.itemMakeInfoList[j].materialID)
                                    >= makeMaterial.itemMakeInfoList[j].quantity * upgradeInfo.EquipUpgradeMaterialList[i].quantity)
                                {
                                    if (EpicTales.s_Instance.m_protoDataMgr.itemElementDic[makeMaterial.itemMakeInfoList[j].materialID].itemMakeInfoList.Count > 0)
                                    {
                                        countMiss = makeMaterial.itemMakeInfoList[j].quantity * upgradeInfo.EquipUpgradeMaterialList[i].quantity;
                                        cm = new ComposeMaterials();
                                        cm.mi_Vnum = makeMaterial.itemMakeInfoList[j].materialID;
                                        cm.mi_ComposeCount = countMiss - EpicTales.s_Instance.itemInven[makeMaterial.itemMakeInfoList[j].materialID].Count;
                                        mlst_ComposeMaterial.Add(cm);
                                    }
                                    m_CanReinforce[i] = true;
                                }
                                else
                                {
                                    m_CanReinforce[i] = false;
                                    break;
                                }
                            }
                            else
                            {
                                m_CanReinforce[i] = true;
                                continue;
                            }
                        }
                        else
                        {
                            // Not coverable from stock, so the ingredient is queued for the full
                            // scaled need, as in the partly held branch.
                            countMiss = makeMaterial.itemMakeInfoList[j].quantity * upgradeInfo.EquipUpgradeMaterialList[i].quantity;
                            // Same j + 10 * (j + 1) encoding as in the partly held branch.
                            acd.mlst_SubItemIndex.Add(j + 10 * (j + 1));
                            ItemElement childMaterial = EpicTales.s_Instance.m_protoDataMgr.itemElementDic[makeMaterial.itemMakeInfoList[j].materialID];

                            if (childMaterial.itemMakeInfoList.Count <= 0)
                            {
                                m_CanReinforce[i] = false;
                                break;
                            }


                            cm = new ComposeMaterials();
                            cm.mi_Vnum = makeMaterial.itemMakeInfoList[j].materialID;
                            cm.mi_ComposeCount = countMiss;
                            mlst_ComposeMaterial.Add(cm);

                            // Second level: the need is the sub-ingredient quantity times the
                            // ingredient quantity times the required quantity.
                            for (int k = 0; k < childMaterial.itemMakeInfoList.Count; k++)
                            {
                                if (ChildMaterialSetting(childMaterial.itemMakeInfoList[k].materialID, childMaterial.itemMakeInfoList[k].quantity * (makeMaterial.itemMakeInfoList[j].quantity * upgradeInfo.EquipUpgradeMaterialList[i].quantity)))
                                {
                                    if (EpicTales.s_Instance.itemInven[childMaterial.itemMakeInfoList[k].materialID].Count <
                                            childMaterial.itemMakeInfoList[k].quantity * (makeMaterial.itemMakeInfoList[j].quantity * upgradeInfo.EquipUpgradeMaterialList[i].quantity))
                                    {
                                        if (EpicTales.s_Instance.itemInven[childMaterial.itemMakeInfoList[k].materialID].Count + EpicTales.s_Instance.m_InfoNotifyData.getMakeMaterialCount(childMaterial.itemMakeInfoList[k].materialID) >=
                                            childMaterial.itemMakeInfoList[k].quantity * (makeMaterial.itemMakeInfoList[j].quantity * upgradeInfo.EquipUpgradeMaterialList[i].quantity))
                                        {
                                            if (EpicTales.s_Instance.m_protoDataMgr.itemElementDic[childMaterial.itemMakeInfoList[k].materialID].itemMakeInfoList.Count > 0)
                                            {
                                                countMiss = childMaterial.itemMakeInfoList[k].quantity * (makeMaterial.itemMakeInfoList[j].quantity * upgradeInfo.EquipUpgradeMaterialList[i].quantity);
                                                cm = new ComposeMaterials();
                                                cm.mi_Vnum = childMaterial.itemMakeInfoList[k].materialID;
                                                cm.mi_ComposeCount = countMiss - EpicTales.s_Instance.itemInven[childMaterial.itemMakeInfoList[k].materialID].Count;
                                                mlst_ComposeMaterial.Add(cm);
                                            }
                                            m_CanReinforce[i] = true;
                                        }
                                        else
                                        {
                                            m_CanReinforce[i] = false;
                                            j = makeMaterial.itemMakeInfoList.Count;
                                            break;
                                        }
                                        
                                    }
                                    else
                                    {
                                        m_CanReinforce[i] = true;
                                    }
                                }
                                else
                                {
                                    countMiss = childMaterial.itemMakeInfoList[k].quantity * (makeMaterial.itemMakeInfoList[j].quantity * upgradeInfo.EquipUpgradeMaterialList[i].quantity);
                                    // Same k + 100 * (k + 1) encoding as in the partly held
                                    // branch.
                                    acd.mlst_SubItemIndex.Add(k + 100 * (k + 1));
                                    ItemElement grandChildMaterial = EpicTales.s_Instance.m_protoDataMgr.itemElementDic[childMaterial.itemMakeInfoList[k].materialID];

                                    if (grandChildMaterial.itemMakeInfoList.Count <= 0)
                                    {
                                        j = makeMaterial.itemMakeInfoList.Count;
                                        m_CanReinforce[i] = false;
                                        break;
                                    }
                                    cm = new ComposeMaterials();
                                    cm.mi_Vnum = childMaterial.itemMakeInfoList[k].materialID;
                                    cm.mi_ComposeCount = countMiss;
                                    mlst_ComposeMaterial.Add(cm);

                                    // Third level. Any failure here unwinds all loops and flags
                                    // the material infeasible.
                                    for (int l = 0; l < grandChildMaterial.itemMakeInfoList.Count; l++)
                                    {
                                        if (ChildMaterialSetting(grandChildMaterial.itemMakeInfoList[l].materialID, grandChildMaterial.itemMakeInfoList[l].quantity * (childMaterial.itemMakeInfoList[k].quantity * (makeMaterial.itemMakeInfoList[j].quantity * upgradeInfo.EquipUpgradeMaterialList[i].quantity))))
                                        {
                                            if (EpicTales.s_Instance.itemInven[grandChildMaterial.itemMakeInfoList[l].materialID].Count <
                                                    grandChildMaterial.itemMakeInfoList[l].quantity * (childMaterial.itemMakeInfoList[k].quantity * (makeMaterial.itemMakeInfoList[j].quantity * upgradeInfo.EquipUpgradeMaterialList[i].quantity)))
                                            {
                                                if (EpicTales.s_Instance.itemInven[grandChildMaterial.itemMakeInfoList[l].materialID].Count + EpicTales.s_Instance.m_InfoNotifyData.getMakeMaterialCount(grandChildMaterial.itemMakeInfoList[l].materialID) >=
                                                    grandChildMaterial.itemMakeInfoList[l].quantity * (childMaterial.itemMakeInfoList[k].quantity * (makeMaterial.itemMakeInfoList[j].quantity * upgradeInfo.EquipUpgradeMaterialList[i].quantity)))
                                                {
                                                    if (EpicTales.s_Instance.m_protoDataMgr.itemElementDic[grandChildMaterial.itemMakeInfoList[l].materialID].itemMakeInfoList.Count > 0)
                                                    {
                                                        countMiss = grandChildMaterial.itemMakeInfoList[l].quantity * (childMaterial.itemMakeInfoList[k].quantity * (makeMaterial.itemMakeInfoList[j].quantity * upgradeInfo.EquipUpgradeMaterialList[i].quantity));
                                                        cm = new ComposeMaterials();
                                                        cm.mi_Vnum = grandChildMaterial.itemMakeInfoList[l].materialID;
                                                        cm.mi_ComposeCount = countMiss - EpicTales.s_Instance.itemInven[grandChildMaterial.itemMakeInfoList[l].materialID].Count;
                                                        mlst_ComposeMaterial.Add(cm);
                                                    }
                                                    m_CanReinforce[i] = true;
                                                }
                                                else
                                                {
                                                    m_CanReinforce[i] = false;
                                                    k = childMaterial.itemMakeInfoList.Count;
                                                    j = makeMaterial.itemMakeInfoList.Count;
                                                    break;
                                                }
                                            }
                                            else
                                            {
                                                m_CanReinforce[i] = true;
                                            }
                                        }
                                        else
                                        {

                                            // Third-level failure record computed as l + 1000 * (k
                                            // + 1): with k 0 and l 1 that is 1001.
                                            acd.mlst_SubItemIndex.Add(l + 1000 * (k + 1));
                                            m_CanReinforce[i] = false;
                                            k = childMaterial.itemMakeInfoList.Count;
                                            j = makeMaterial.itemMakeInfoList.Count;
                                            break;
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
                // Reached only by materials that were not already held in full and were not
                // skipped for lacking a recipe. The key is the material's list position.
                m_AutoComposeDataDic.Add(i, acd);
            }
        }
        // Hidden first; the loop at the end shows both again only when some upgrade material is
        // short in the real inventory.
        mg_AutoComposeBtn.SetActive(false);
        mg_AutoComposeGold.SetActive(false);
        bool isComposeSuccess = true;
        // Initial verdict from the flags: if any of the first needMaterialCount flags is false,
        // the verdict fails. The replay below overwrites this verdict once it checks any
        // ingredient.
        for (int i = 0; i < needMaterialCount; i++)
        {
            if (!m_CanReinforce[i])
            {
                isComposeSuccess = false;
                break;
            }
        }

        //골드 재할당
        int needGold = 0;
        // Adds one compose fee per queued entry, looked up by the item's grade in itemComposeGold,
        // so the fee does not scale with mi_ComposeCount. A step costing 1000 with two queued
        // entries at a fee of 200 each totals 1400.
        for (int i = 0; i < mlst_ComposeMaterial.Count; i++)
        {
            ItemElement itemElement = EpicTales.s_Instance.m_protoDataMgr.itemElementDic[mlst_ComposeMaterial[i].mi_Vnum];
            needGold += mlst_ComposeMaterial[i].mi_ComposeCount;
            mi_Gold += EpicTales.s_Instance.m_protoDataMgr.itemComposeGold[itemElement.ItemGrade];
        }
        // The "n0" format writes the integer with group separators and no decimals, following the
        // current culture.
        mt_AutoComposeGold.text = mi_Gold.ToString("n0");

        // Copies the current stock of every EquipUpgradeMaterial item into checkPitem, keyed by
        // Vnum. The replay can then spend and add amounts without touching the real inventory.
        List<ProtoItem> pitemList = new List<ProtoItem>(EpicTales.s_Instance.itemInven.Values);
        Dictionary<int, int> checkPitem = new Dictionary<int, int>();

        for (int i = 0; i < pitemList.Count; i++)
        {
            if (pitemList[i].itemElement.ItemType != eItemType.EquipUpgradeMaterial)
            {
                continue;
            }
            int materialKey = pitemList[i].Vnum;
            int count = pitemList[i].Count;
            checkPitem.Add(materialKey, count);
        }

        List<int> vnumList = new List<int>();
        List<int> quantityList = new List<int>();

        // Reversing the list puts ingredients ahead of the materials that consume them, since each
        // material was appended before its own ingredients. Composed amounts are then in
        // checkPitem before a parent needs them.
        for (int i = mlst_ComposeMaterial.Count - 1; i >= 0; i--)
        {
            ComposeMaterials composeMaterial = mlst_ComposeMaterial[i];
            vnumList.Add(composeMaterial.mi_Vnum);
            quantityList.Add(composeMaterial.mi_ComposeCount);
        }

        // Replays each composition. Each recipe ingredient must be in the simulated stock in the
        // recipe amount times the compose count; that amount is deducted, and the composed count
        // is credited afterwards. Composing 3 of an item whose recipe takes 4 of an ingredient
        // deducts 12 and then adds 3 of the item.
        for (int i = 0; i < quantityList.Count; i++)
        {
            ItemElement itemElement = EpicTales.s_Instance.m_protoDataMgr.itemElementDic[vnumList[i]];

            for (int j = 0; j < itemElement.itemMakeInfoList.Count; j++)
            {
                //소모량
                int materialKey = itemElement.itemMakeInfoList[j].materialID;
                int quantity = itemElement.itemMakeInfoList[j].quantity * quantityList[i];

                // Recipe slots with materialID 0 are skipped and do not affect the verdict.
                if (itemElement.itemMakeInfoList[j].materialID == 0)
                    continue;

                // Reset for each checked ingredient, so after a full pass the verdict is true
                // whatever the flag result above was. With an empty list, or only zero slots, the
                // flag result stands.
                isComposeSuccess = true;
                // An ingredient missing from checkPitem fails the whole check. That happens when
                // it was never held as an upgrade material and was not composed earlier in the
                // replay.
                if (checkPitem.ContainsKey(materialKey))
                {
                    if (checkPitem[materialKey] < quantity)
                    {
                        isComposeSuccess = false;
                        break;
                    }
                    checkPitem[materialKey] -= quantity;
                }
                else
                {
                    isComposeSuccess = false;
                    break;
                }
            }
            if (!isComposeSuccess)
                break;

            // Credits the composed amount, creating the entry for an item not yet in the simulated
            // stock.
            if (!checkPitem.ContainsKey(vnumList[i]))
            {
                checkPitem.Add(vnumList[i], quantityList[i]);
            }
            else
            {
                checkPitem[vnumList[i]] += quantityList[i];
            }
        }
        // After the replay, every upgrade material of the step must be in the simulated stock in
        // at least its required quantity; a missing key fails.
        if (isComposeSuccess)
        {
            for (int k = 0; k < upgradeInfo.EquipUpgradeMaterialList.Count; k++)
            {
                if (checkPitem.ContainsKey(upgradeInfo.EquipUpgradeMaterialList[k].materialID))
                {
                    if (upgradeInfo.EquipUpgradeMaterialList[k].quantity > checkPitem[upgradeInfo.EquipUpgradeMaterialList[k].materialID])
                    {
                        isComposeSuccess = false;
                        break;
                    }
                }
                else
                {
                    isComposeSuccess = false;
                    break;
                }
            }
        }
        
        // The button and gold are shown, according to the verdict, only when the real inventory is
        // missing at least one upgrade material or holds too few of it. If everything is already
        // held, they stay hidden from above.
        for (int i = 0; i < upgradeInfo.EquipUpgradeMaterialList.Count; i++)
        {
            if (EpicTales.s_Instance.itemInven.ContainsKey(upgradeInfo.EquipUpgradeMaterialList[i].materialID))
            {
                if (upgradeInfo.EquipUpgradeMaterialList[i].quantity > EpicTales.s_Instance.itemInven[upgradeInfo.EquipUpgradeMaterialList[i].materialID].Count)
                {
                    mg_AutoComposeBtn.SetActive(isComposeSuccess);
                    mg_AutoComposeGold.SetActive(isComposeSuccess);
                    break;
                }
            }
            else
            {
                mg_AutoComposeBtn.SetActive(isComposeSuccess);
                mg_AutoComposeGold.SetActive(isComposeSuccess);
                break;
            }
        }
    }

    /// <summary>
    /// Returns the field itself rather than a copy, so its contents change whenever
    /// CheckAutoCompose runs again.
    /// </summary>
    public List<ComposeMaterials> GetComposeMaterialList()
    {
        return mlst_ComposeMaterial;
    }
    #endregion

    #region PrivateMethods
    //재료 확인
    private bool ChildMaterialSetting(int Vnum, int Quantity)
    {
        // True when the item is known to itemElementDic, present in the inventory, and its held
        // count reaches Quantity alone or with getMakeMaterialCount's count added. Held 3 and 2
        // from getMakeMaterialCount pass a Quantity of 5 but not 6. An item absent from the
        // inventory always yields false.
        int MaterialVnum = Vnum;
        int MaterialCount = Quantity;

        if (EpicTales.s_Instance.m_protoDataMgr.itemElementDic.ContainsKey(MaterialVnum))
        {
            if (EpicTales.s_Instance.itemInven.ContainsKey(MaterialVnum))
            {
                if (EpicTales.s_Instance.itemInven[MaterialVnum].Count >= MaterialCount)
                {
                    return true;
                }
                else
                {
                    if (EpicTales.s_Instance.itemInven[MaterialVnum].Count + EpicTales.s_Instance.m_InfoNotifyData.getMakeMaterialCount(MaterialVnum) >= MaterialCount)
                    {
                        return true;
                    }
                }
            }
        }
        return false;
    }
    /// <summary>
    /// Returns the live dictionary filled by CheckAutoCompose, keyed by upgrade-material position;
    /// see the field for which positions get entries.
    /// </summary>
    public Dictionary<int, AutoComposeData> getAutoComposeDataDic()
    {
        return m_AutoComposeDataDic;
    }

    /// <summary>
    /// Base step gold plus the compose fees. After a CheckAutoCompose that returned at the
    /// max-upgrade check, it still holds the previous equipment's total.
    /// </summary>
    public int GetNeedGold()
    {
        return mi_Gold;
    }
    #endregion
}
