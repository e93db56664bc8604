/*
 * Lets the player pick how many of one owned item to pass to PortExchangePopup while keeping the
 * port's point total at or under 10000. SettingPopup must run first: it caches the port's current
 * points, the item, the owned count as the upper bound and a preselected count, then fills the
 * icon, name and optional grade. Plus, minus and max keep mi_AddPoint equal to the item's GetPoint
 * times mi_SelectCount. Holding a button starts an auto-repeat in Update that steps faster over
 * time until release, and OK sends index, vnum and count back to the exchange popup.
 */
using UnityEngine;
using UnityEngine.UI;

public class ItemCountPopup : MonoBehaviour 
{
	public PortExchangePopup m_PortExchangePopup;

	public Image mi_ItemIcon;
	public Text mt_ItemName;
	public Text mt_ItemCount;
	public GameObject mg_Grade;
	public Text mt_Grade;
	public Text mt_SelectCount;
	public Text mt_Point;
	private ProtoItem m_ProtoItem;
	/// <summary>
	/// Ranges from 0 up to mi_MaxCount, the owned count taken from the item in SettingPopup.
	/// </summary>
	private int mi_SelectCount;
	private int mi_MaxCount;
    private float mf_MaxSpeed = 0.025f;
	private float mf_Frame;
	private float mf_NowSpeed;

	private bool mb_Start;
	private DirValue_E m_DirValue;
	ProductionPort m_ProductionPort;
	/// <summary>
	/// Port points captured once in SettingPopup; they are not reread while the popup stays open.
	/// </summary>
	private int mi_NowPoint;
	private int mi_AddPoint;
	private int mi_Index;
	
	public void SettingPopup(ProtoItem pi, int index, int Count)
	{
		mi_Index = index;
		m_ProductionPort = EpicTales.s_Instance.m_ProductionPort;
		mi_NowPoint = m_ProductionPort.mi_Point;
		m_ProtoItem = pi;
		mi_SelectCount = Count;
		mi_AddPoint = m_ProtoItem.itemElement.GetPoint * Count;
		
		mg_Grade.SetActive(false);
		// Items that map to an equipment entry show that equipment's icon, name and grade; other
		// items use their own icon and name with the grade badge hidden.
		if(EpicTales.s_Instance.m_protoDataMgr.equipElementDic.ContainsKey(m_ProtoItem.itemElement.EquipId))
		{
			EquipElement equipElement = EpicTales.s_Instance.m_protoDataMgr.equipElementDic [m_ProtoItem.itemElement.EquipId];
			mi_ItemIcon.sprite = EpicTales.s_Instance.getEquipIcon(equipElement.EquipIcon);
			mt_ItemName.text = Translation.GetStr(equipElement.EquipNameID);
			mg_Grade.SetActive(true);
			mt_Grade.text = equipElement.EquipGrade.ToString();
		}
		else
		{
			mi_ItemIcon.sprite = EpicTales.s_Instance.getItemIcon(m_ProtoItem.itemElement.ItemIcon);
			mt_ItemName.text = Translation.GetStr(m_ProtoItem.itemElement.ItemNameID);
		}
		
		mi_MaxCount = m_ProtoItem.Count;
		mt_ItemCount.text = string.Format("x{0}", m_ProtoItem.Count);
		mt_SelectCount.text = mi_SelectCount.ToString();
		PointUpdate();
	}
	
	void PointUpdate()
	{
		mt_Point.text = mi_AddPoint.ToString("n0");
	}
	
	public void ClickMax()
	{
        // 1만점을 갈 수 있는 갯수를 계산하여 소유 갯수(체크 갯수) 값과 비교해서 더 작은 값을 선택한다.
        int maxTryCount = (10000 - mi_NowPoint) / m_ProtoItem.itemElement.GetPoint;
        // Integer division rounds down: with 9000 current points and GetPoint 300,
        // (10000-9000)/300 = 3, and with 5 owned, 3 is selected and 900 points added.
        int selectCount = maxTryCount > mi_MaxCount ? mi_MaxCount : maxTryCount;
        mi_SelectCount = selectCount;
		mi_AddPoint = m_ProtoItem.itemElement.GetPoint * mi_SelectCount;
		mt_SelectCount.text = mi_SelectCount.ToString();
		PointUpdate();
	}
	
	public void ClickPlus()
	{
		// The point cap is checked before the owned-count limit so the full notice is shown;
		// ClickEnd also stops any held-button repeat.
		if(mi_NowPoint + mi_AddPoint + m_ProtoItem.itemElement.GetPoint > 10000)
		{
			UIManager.s_Instance.ShowPopup(POPUPNAME_E.NoticePopup, false);
            // 255    해당 포트의 교환권이 꽉 찼습니다.
            UIManager.s_Instance.m_NoticePopup.Setting(Translation.GetStr(255));
			ClickEnd();
			return;
		}
		
		if(mi_SelectCount + 1 > mi_MaxCount)
		{
			ClickEnd();
			return;
		}
		
		mi_AddPoint += m_ProtoItem.itemElement.GetPoint;
		mi_SelectCount++;
		mt_SelectCount.text = mi_SelectCount.ToString();
		PointUpdate();
	}
	
	public void ClickMinus()
	{
		// A selection of zero is allowed; trying to go below it only stops the repeat.
		if(mi_SelectCount - 1 < 0)
		{
			ClickEnd();
			return;
		}
		
		mi_SelectCount--;
		mt_SelectCount.text = mi_SelectCount.ToString();
		mi_AddPoint -= m_ProtoItem.itemElement.GetPoint;
		PointUpdate();
	}

	public void ClickEnd()
	{
		mb_Start = false;
		mf_Frame = 0;
	}
	
	public void PressPlus()
	{
		m_DirValue = DirValue_E.Plus;
		mb_Start = true;
		mf_Frame = 0f;
		mf_NowSpeed = 0.5f;
	}
	
	public void PressMinus()
	{
		m_DirValue = DirValue_E.Minus;
		mb_Start = true;
		mf_Frame = 0f;
		mf_NowSpeed = 0.5f;
	}
	
	private void Update()
	{
		if(mb_Start == false)
			return;
		
		if (Input.GetMouseButtonUp(0)) 
		{
			ClickEnd();
		}
		
		mf_Frame += Time.deltaTime;
		
		// The repeat interval starts at 0.5 seconds and shrinks by twice the frame time after each
		// step, never below mf_MaxSpeed; at about 60 frames per second each step cuts roughly
		// 0.033 seconds, so the fastest rate is reached after about fifteen steps.
		if(mf_Frame >= mf_NowSpeed)
		{
			mf_Frame = 0f;
			mf_NowSpeed -= (Time.deltaTime*2);
			
			if(mf_NowSpeed < mf_MaxSpeed)
				mf_NowSpeed = mf_MaxSpeed;
			
			switch(m_DirValue)
			{
			case DirValue_E.Plus:
				ClickPlus();
				break;
			case DirValue_E.Minus:
				ClickMinus();
				break;
			}
		}
	}
	
	public void ClickCancel()
	{
		gameObject.SetActive(false);
	}

	public void ClickOk()
	{
		// Checked again here because the count preselected in SettingPopup never went through the
		// cap check in ClickPlus.
		if(mi_NowPoint + mi_AddPoint > 10000)
		{
			UIManager.s_Instance.ShowPopup(POPUPNAME_E.NoticePopup, false);
            // 255    해당 포트의 교환권이 꽉 찼습니다.
            UIManager.s_Instance.m_NoticePopup.Setting(Translation.GetStr(255));
			return;
		}
		
		m_PortExchangePopup.SelectItem(mi_Index, m_ProtoItem.Vnum, mi_SelectCount);
		gameObject.SetActive(false);
	}
}
