/*
 * Confirmation popup showing a gem cost formatted with thousands separators; OK calls MakeNow on
 * the UI manager's magic society popup and closes, Cancel only closes.
 */
using UnityEngine;
using UnityEngine.UI;

public class MagicSocityMakeNowPopup : MonoBehaviour 
{
	public GameObject mg_Back;
	public Text mt_Gem;
	void OnEnable()
	{
		mg_Back.SetActive(true);
	}
	
	void OnDisable()
	{
		mg_Back.SetActive(false);
	}

	public void SettingPopup(int Gem)
	{
		mt_Gem.text = Gem.ToString("n0");
	}
	
	public void ClickCancel()
	{
		gameObject.SetActive(false);
	}
	
	public void ClickOk()
	{
		UIManager.s_Instance.m_MagicsocietyPopup.MakeNow();
		gameObject.SetActive(false);
	}
}
