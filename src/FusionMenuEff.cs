/*
 * Plays timed visual effects for the fusion menu: exchange, extraction and upgrade. Each public
 * Show method stores its arguments and starts a named coroutine. The coroutine activates a
 * background canvas and effect objects, waits, deactivates them, and ends by calling
 * FusionMenuManager.SettingMenu to refresh the counts. Extraction also opens the completion popup
 * with the stored rewards. The stored index selects parallel elements of the inspector arrays, so
 * those arrays must share one ordering.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class FusionMenuEff : MonoBehaviour 
{
	public GameObject 		mg_BackBgCanvas;
	public GameObject 		mg_ExchangeWhite;
	public ParticleSystem[] m_CrystalStandEff;
	public ParticleSystem[] m_AttributeStandEff;
	public GameObject[]		mg_Crystal;
	public GameObject[]		mg_Attribute;
	public GameObject[]		mg_ExtractionAttribute;
	public GameObject[]		mg_Light;

	/// <summary>
	/// Read both before and after the two-second wait in coExtraction.
	/// </summary>
	private int	mi_ExteractionIndex;
	private int mi_UpgradeIndex;

	private List<SvrRewardItem>	mlst_SvrRewardItem;

	public FusionMenuEff()
	{
		
	}

	public void ShowExchangeEff()
    {   
        StartCoroutine("coExchange");
    }

	private IEnumerator coExchange()
	{
		mg_BackBgCanvas.SetActive(true);
		mg_ExchangeWhite.SetActive(true);
		
		yield return new WaitForSeconds(0.5f);
		
		mg_BackBgCanvas.SetActive(false);
		mg_ExchangeWhite.SetActive(false);

		UIManager.s_Instance.m_FusionMenuManager.SettingMenu();
	}

	public void ShowExtractionEff(int Index, List<SvrRewardItem> items)
    {
		mi_ExteractionIndex = Index;
		mlst_SvrRewardItem = items;
        StartCoroutine("coExtraction");
    }

    private IEnumerator coExtraction()
    {
		mg_BackBgCanvas.SetActive(true);
		// EmissionModule is a handle to the live particle system, so toggling enabled on this
		// local value affects the system itself.
		ParticleSystem.EmissionModule A_em = m_AttributeStandEff[mi_ExteractionIndex].emission;
		A_em.enabled = false;
		mg_ExtractionAttribute[mi_ExteractionIndex].SetActive(true);
		
		// The extraction effect runs for two seconds before the result popup appears.
		yield return new WaitForSeconds(2.0f);

		mg_ExtractionAttribute[mi_ExteractionIndex].SetActive(false);
		A_em.enabled = true;
		
		mg_BackBgCanvas.SetActive(false);

		UIManager.s_Instance.ShowPopup(POPUPNAME_E.FusionExtractionCompletePopup, false);
		UIManager.s_Instance.m_FusionExtractionCompletePopup.SettingPopup(mlst_SvrRewardItem);
		
		UIManager.s_Instance.m_FusionMenuManager.SettingMenu();
	}

	public void ShowUpgradeEff(int Index)
    {   
		mi_UpgradeIndex = Index;
        StartCoroutine("coUpgrade");
    }

    private IEnumerator coUpgrade()
    {
		mg_BackBgCanvas.SetActive(true);
		
		ParticleSystem.EmissionModule C_em = m_CrystalStandEff[mi_UpgradeIndex].emission;
		ParticleSystem.EmissionModule A_em = m_AttributeStandEff[mi_UpgradeIndex].emission;
		// Upgrade also touches the next element, so Index + 1 must be valid in m_AttributeStandEff
		// and mg_ExtractionAttribute.
		ParticleSystem.EmissionModule A2_em = m_AttributeStandEff[mi_UpgradeIndex+1].emission;
		
		C_em.enabled = false;
		A_em.enabled = false;
		A2_em.enabled = false;

		mg_Attribute[mi_UpgradeIndex].SetActive(true);
		mg_Crystal[mi_UpgradeIndex].SetActive(true);
		mg_Light[mi_UpgradeIndex].SetActive(true);

		// The next-tier attribute effect appears 1.5 s in, and everything is switched off at 3.5
		// s.
		yield return new WaitForSeconds(1.5f);

		mg_ExtractionAttribute[mi_UpgradeIndex+1].SetActive(true);

		yield return new WaitForSeconds(2.0f);

		mg_Attribute[mi_UpgradeIndex].SetActive(false);
		mg_Crystal[mi_UpgradeIndex].SetActive(false);
		mg_Light[mi_UpgradeIndex].SetActive(false);

		C_em.enabled = true;
		A_em.enabled = true;
		A2_em.enabled = true;

		mg_ExtractionAttribute[mi_UpgradeIndex+1].SetActive(false);

		mg_BackBgCanvas.SetActive(false);
		
		// Ends like the other effects, refreshing counts and clearing the escape block.
		UIManager.s_Instance.m_FusionMenuManager.SettingMenu();
	}
}
