using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Shows what was just received. The title follows where it came from and the message follows the
/// item kind.
/// </summary>
public class ItemGetPopup : MonoBehaviour 
{
	public GameObject mg_Back;
	public Text mt_Msg;
	public Text mt_Title;
	public ItemKindSetting m_ItemKindSetting;
	public Text mt_ItemCount;

	private HeroElement m_HeroElement;
	ProductionSubMenuKind_E currentMenuKind;

	void OnEnable()
	{
		if (mg_Back != null)
			mg_Back.SetActive(true);
	}
	
	void OnDisable()
	{
		if (mg_Back != null)
			mg_Back.SetActive(false);
	}
	
	public void SettingPopup(ProductionSubMenuKind_E menuKind, eItemKind Kind, int Vnum = 0, int Count = 1)
	{
		EpicTales tales = EpicTales.s_Instance;
		tales.m_audioBoxMgr.PlayUISound(11, -1, false);

		// 일단 모두 끈다.
		mt_ItemCount.gameObject.SetActive(false);

		currentMenuKind = menuKind;
		SetTitle();
		
		switch (Kind)
		{
		case eItemKind.Gem:
                mt_Msg.text = Translation.GetStr(120); //120 보석을 획득하였습니다. 보유한 보석을 확인, 사용하시려면 상점으로 이동하세요
                // The icon is always set with count 1; the real amount is shown in the separate
                // label.
                m_ItemKindSetting.SetItem(Vnum, 1);
			// 보석같은 경우에는 다중적인 개수로 획득이 가능하다.
			if (Count > 1)
            {
               // x10 으로 표시해 주어야 한다.
               mt_ItemCount.gameObject.SetActive(true);
               mt_ItemCount.text = string.Format("x{0}", Count);
            }
			break;
		case eItemKind.Item:
		case eItemKind.Shoes:
                mt_Msg.text = Translation.GetStr(80); //80 아이템을 획득하였습니다. 아이템을 사용하시려면 상점으로 이동하세요
                m_ItemKindSetting.SetItem(Vnum, 1);
			// 아이템같은 경우에는 다중적인 개수로 획득이 가능하다.
			if (Count > 1)
			{
               // x10 으로 표시해 주어야 한다.
               mt_ItemCount.gameObject.SetActive(true);
               mt_ItemCount.text = string.Format("x{0}", Count);
			}
			break;
		case eItemKind.Hero:
                mt_Msg.text = Translation.GetStr(78); //78 영웅을 획득하였습니다. 교회에서 영웅으로 소환할 수 있습니다
                m_ItemKindSetting.SetItem(Vnum, 1);
			break;
		// Seeds use the same hero-acquired text, and their count can be more than 1.
		case eItemKind.Seed:
                mt_Msg.text = Translation.GetStr(78); //78 영웅을 획득하였습니다. 교회에서 영웅으로 소환할 수 있습니다
                m_ItemKindSetting.SetItem(Vnum, 1);
			// 영웅 조각같은 경우는 다중적인 개수로 획득이 가능하다.
			if (Count > 1)
			{
               // x10 으로 표시해 주어야 한다.
               mt_ItemCount.gameObject.SetActive(true);
               mt_ItemCount.text = string.Format("x{0}", Count);
			}
			break;
		case eItemKind.SoulStone:
                mt_Msg.text = Translation.GetStr(79); //79 영혼석을 획득하였습니다. 상점에서 보유량을 확인, 사용하세요
                m_ItemKindSetting.SetItem(Vnum, 1);
			// 영혼석 같은 경우에는 영혼석 등급에 대한 프레임을 다르게 해주어야 한다.
			m_ItemKindSetting.mi_SoulStoneFrame.sprite = EpicTales.s_Instance.getSoulStoneFrame(Count);
			break;
		}
	}

	// 제목을 설정해 주는 함수이다.
	void SetTitle()
	{
		// Any other menu kind leaves the previous title in place.
		switch (currentMenuKind)
		{
		case ProductionSubMenuKind_E.Town:
                mt_Title.text = Translation.GetStr(4338); //4338 건물 짓기
                break;
		case ProductionSubMenuKind_E.Port:
                mt_Title.text = Translation.GetStr(6081); //6081 포트 탐색 보상
                break;
		case ProductionSubMenuKind_E.MagicSociety:
                mt_Title.text = Translation.GetStr(151); //151 물품 만들기
                break;
		}
	}


	public void ClickHide()
	{
		gameObject.SetActive(false);
	}
}
