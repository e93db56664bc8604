using System.Collections;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One building of the production menu (town, mine, magic society, port, training school,
/// fusion). It shows whether the building is unlocked (each opens after a given normal adventure
/// stage) and a line on what it is doing. ContentOpenPlay plays the unlock effect; while it runs
/// EpicTales.m_contentOpen blocks the other buttons, and tutorials wait for it to clear.
/// </summary>
public class ProductionSubMenu : MonoBehaviour
{
    public ProductionSubMenuKind_E kind;
    public GameObject mg_Lock;
    public GameObject mg_OpenEff;
    public Text mt_State;

    /// <summary>
    /// Length of the unlock effect in seconds.
    /// </summary>
    public float openEffTime = 1.5f;

    bool mb_Playing = false;

    public void SettingSubMenu()
    {
        bool bOpen = IsOpen();
        mg_Lock.SetActive(!bOpen);
        mt_State.text = bOpen ? StateText() : string.Empty;
    }

    bool IsOpen()
    {
        EpicTales tales = EpicTales.s_Instance;
        switch (kind)
        {
            case ProductionSubMenuKind_E.Town:
                return tales.GetNormalAdventureClear(1002, 100212);
            case ProductionSubMenuKind_E.Mine:
                return tales.GetNormalAdventureClear(1001, 100106);
            case ProductionSubMenuKind_E.MagicSociety:
                return tales.GetNormalAdventureClear(1004, 100412);
            case ProductionSubMenuKind_E.Port:
                return tales.GetNormalAdventureClear(1007, 100712);
            case ProductionSubMenuKind_E.TrainingSchool:
                return tales.GetNormalAdventureClear(1001, 100103);
            case ProductionSubMenuKind_E.Fusion:
                return tales.m_contentOpenMgr.isBeadFusion && tales.GetNormalAdventureClear(1004, 100403);
        }
        return false;
    }

    /// <summary>
    /// Count of busy slots against all slots, or the time left of the running production.
    /// </summary>
    string StateText()
    {
        EpicTales tales = EpicTales.s_Instance;
        switch (kind)
        {
            case ProductionSubMenuKind_E.Town:
            {
                int busy = 0;
                foreach (ProductionTown town in tales.townProductionDic.Values)
                {
                    if (town != null && town.HeroID > 0)
                        busy++;
                }
                return string.Format("{0}/{1}", busy, tales.townProductionDic.Count);
            }
            case ProductionSubMenuKind_E.TrainingSchool:
            {
                int busy = 0;
                foreach (ProductionTraining training in tales.trainingProductionDic.Values)
                {
                    if (training != null && training.HeroID > 0 && training.Status != 2)
                        busy++;
                }
                return string.Format("{0}/{1}", busy, tales.trainingProductionDic.Count);
            }
            case ProductionSubMenuKind_E.Mine:
                return string.Format("{0}/{1}", tales.m_ProductionMine.mi_UseMineCount, tales.m_ProductionMine.mi_OpenCount);
            case ProductionSubMenuKind_E.MagicSociety:
            {
                float remain = tales.m_ProductionMagicSociety.mf_ProductionTime - TimeManager.realtimeSinceStartup;
                return remain > 0 ? tales.RemainTimeToString2((int)remain) : string.Empty;
            }
            case ProductionSubMenuKind_E.Port:
                return tales.m_ProductionPort.mi_Point.ToString("n0");
            case ProductionSubMenuKind_E.Fusion:
                return tales.m_ProductionFusion.mlst_AttributePoint.Count > 0 ? tales.m_ProductionFusion.mlst_AttributePoint[0].ToString() : "0";
        }
        return string.Empty;
    }

    /// <summary>
    /// bPlay plays the unlock effect and holds m_contentOpen until it ends; otherwise the building
    /// is just shown unlocked.
    /// </summary>
    public void ContentOpenPlay(bool bPlay)
    {
        mg_Lock.SetActive(false);
        mt_State.text = StateText();

        if (!bPlay)
            return;

        if (!gameObject.activeInHierarchy)
            return;

        EpicTales.s_Instance.m_contentOpen = true;
        mb_Playing = true;
        StartCoroutine(CoContentOpen());
    }

    IEnumerator CoContentOpen()
    {
        if (mg_OpenEff != null)
            mg_OpenEff.SetActive(true);

        EpicTales.s_Instance.m_audioBoxMgr.PlayUISound(11, -1, false);
        yield return new WaitForSeconds(openEffTime);

        if (mg_OpenEff != null)
            mg_OpenEff.SetActive(false);
        mb_Playing = false;
        EpicTales.s_Instance.m_contentOpen = false;
    }

    void OnDisable()
    {
        // A cut-off effect must not leave the production buttons blocked.
        if (mb_Playing && EpicTales.s_Instance != null)
        {
            if (mg_OpenEff != null)
                mg_OpenEff.SetActive(false);
            mb_Playing = false;
            EpicTales.s_Instance.m_contentOpen = false;
        }
    }
}
