/*
 * Fills the menu help popup with a title and body chosen by the menu it was opened from, then
 * resets its position.
 */
using UnityEngine;
using UnityEngine.UI;

public class HelpPopup : UIPopup 	// 메뉴 도움말 팝업
{
	public Text mt_Title;
	public Text mt_Body;
	public RectTransform rtf;

	public HelpPopup()
	{

	}
	
	public void HidePopup() 
	{
		
		UIManager.s_Instance.HidePopup(POPUPNAME_E.HelpPopup);
	}

	public void SettingPopup(MENUNAME_E MenuKind)
	{
		// Each case sets one pair of translation ids; Dungeon and DungeonLobby share a pair, as do
		// Abyss and AbyssReady.
		switch (MenuKind)
		{
		case MENUNAME_E.HeroStoryMenu:
			mt_Title.text = Translation.GetStr(58);
			mt_Body.text = Translation.GetStr(15003);
			break;

		case MENUNAME_E.ArenaMenu:
			mt_Title.text = Translation.GetStr(9);
			mt_Body.text = Translation.GetStr(15002);
			break;

		case MENUNAME_E.DungeonMenu:
		case MENUNAME_E.DungeonLobbyMenu:
			mt_Title.text = Translation.GetStr(8);
			mt_Body.text = Translation.GetStr(15001);
			break;

		case MENUNAME_E.AbyssMenu:
		case MENUNAME_E.AbyssReadyMenu:
			mt_Title.text = Translation.GetStr(10);
			mt_Body.text = Translation.GetStr(15004);
			break;

		case MENUNAME_E.BlueIslandMenu:
			mt_Title.text = Translation.GetStr(2201);
			mt_Body.text = Translation.GetStr(15007);
			break;

		case MENUNAME_E.RedIslandMenu:
			mt_Title.text = Translation.GetStr(2202);
			mt_Body.text = Translation.GetStr(15006);
			break;

		case MENUNAME_E.HeroPlaceMenu:
			mt_Title.text = Translation.GetStr(13);
			mt_Body.text = Translation.GetStr(15008);
			break;

		// Any other menu leaves whatever text the popup showed last time.
		default:
			break;
		}

		// This runs on every call, so the popup opens at its anchor whichever branch ran.
		rtf.anchoredPosition3D = Vector3.zero;
	}

}
