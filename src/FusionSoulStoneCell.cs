/*
 * One reusable cell in a soul stone list scroller, shared by the fusion soul stone popup and the
 * sell popup. OnVisible fills the icons from the given cell info. A tap toggles selection through
 * SelectCell or DetachCell on whichever of the two popups is active. Drag events are forwarded to
 * the parent ScrollRect so the list still scrolls when a drag starts on a cell. Holding the
 * pointer for over half a second opens the info popup, which closes on mouse release. Three flags
 * keep a drag or a held press from also counting as a tap.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class FusionSoulStoneCell : MonoBehaviour, IBeginDragHandler, IPointerDownHandler, IDragHandler, IEndDragHandler
{
	public Image		mi_Icon;
	public Image		mi_Frame;
	public Image		mi_Quality;
	public Text			mt_Reinforce; 
	public Image        mi_SlotAmuletIcon;
	public GameObject 	mg_Select;
	
	private int 			mi_Index;
	private ProtoSoulStone	m_ProtoSoulStone;
	private SoulStoneElement m_SoulStoneElement;

	private ScrollRect 		m_ScrollRect;

	/// <summary>
	/// True from pointer down until a drag, a tap or the hold timer clears it. Update advances the
	/// timer only while this is set.
	/// </summary>
	private bool			mb_PressInfo             = false;

	private bool 			mb_DragState			 = false;

	/// <summary>
	/// True while the info popup is shown. Taps and drag forwarding are ignored in this state.
	/// </summary>
	private bool 			mb_isViewSoulStoneInfo   = false;
	
	private float			mf_Frame                 = 0f;
	/// <summary>
	/// Hold time in seconds before the info popup opens.
	/// </summary>
	private float			mf_DelayTime			 = 0.5f;


	public void OnVisible(SoulStoneCellInfo info)
	{
		SettingCell(info);
	}
	
	private void SettingCell(SoulStoneCellInfo info)
	{
		if(m_ScrollRect == null)
		{
			// Expects the ScrollRect two levels above the cell. It is cached on first fill because
			// cells are reused.
			m_ScrollRect = transform.parent.parent.GetComponent<ScrollRect>();
		}

		mi_Index = info.mi_Index;
		m_ProtoSoulStone = info.m_ProtoSoulStone;

		mi_SlotAmuletIcon.sprite = EpicTales.s_Instance.getAmuletIcon(m_ProtoSoulStone.soulStoneElement.SoulStoneSlot);
		mi_Icon.sprite = EpicTales.s_Instance.getSoulStoneIcon(m_ProtoSoulStone.soulStoneElement.SoulStoneIcon);
		mi_Frame.sprite = EpicTales.s_Instance.getSoulStoneFrame(m_ProtoSoulStone.grade);

		mt_Reinforce.gameObject.SetActive(false);
		if(m_ProtoSoulStone.totalReinforce > 0)
		{
			mt_Reinforce.gameObject.SetActive(true);
			mt_Reinforce.text = m_ProtoSoulStone.totalReinforce.ToString();
		}
		
		// The selection marker mirrors the selected state stored in the cell info.
		mg_Select.SetActive(info.mb_Select);
		mi_Quality.sprite = EpicTales.s_Instance.getMonsterGradeIcon(m_ProtoSoulStone.soulStoneElement.Quality);

		m_SoulStoneElement = EpicTales.s_Instance.m_protoDataMgr.soulStoneElementDic[m_ProtoSoulStone.vnum];
	}


	public void Click()
	{
		if(mb_isViewSoulStoneInfo == true)
		{
			return;
		}
		
		if(mb_DragState == true)
		{
			return;
		}
		
		mb_PressInfo = false;

		// The marker's active state is the selection state: inactive means select, active means
		// deselect. Both popups are checked, so the call reaches whichever is open.
		if(mg_Select.activeSelf == false)
		{
			if(UIManager.s_Instance.m_FusionSoulStoneInvenPopup != null && UIManager.s_Instance.m_FusionSoulStoneInvenPopup.gameObject.activeSelf)
			{
				UIManager.s_Instance.m_FusionSoulStoneInvenPopup.SelectCell(mi_Index);
			}

			if(UIManager.s_Instance.m_SoulStoneSellPopup != null && UIManager.s_Instance.m_SoulStoneSellPopup.gameObject.activeSelf)
			{
				UIManager.s_Instance.m_SoulStoneSellPopup.SelectCell(mi_Index);
			}
		}
		else
		{
			if(UIManager.s_Instance.m_FusionSoulStoneInvenPopup != null && UIManager.s_Instance.m_FusionSoulStoneInvenPopup.gameObject.activeSelf)
			{
				UIManager.s_Instance.m_FusionSoulStoneInvenPopup.DetachCell(mi_Index);
			}

			if(UIManager.s_Instance.m_SoulStoneSellPopup != null && UIManager.s_Instance.m_SoulStoneSellPopup.gameObject.activeSelf)
			{
				UIManager.s_Instance.m_SoulStoneSellPopup.DetachCell(mi_Index);
			}
		}
	}

	
	#region 드래그

    public void OnBeginDrag(PointerEventData data)
    {
		mb_PressInfo         = false;
		// Marks a drag so the Click that may follow the release is ignored.
		mb_DragState         = true;
		
		if(mb_isViewSoulStoneInfo == true)
		{
			return;
		}
		
		// Forwarded because this cell's own drag handlers would otherwise consume the event and
		// stop the list from scrolling.
		m_ScrollRect.OnBeginDrag(data);
    }
	
    public void OnDrag(PointerEventData data)
    {
		mb_PressInfo         = false;

		if(mb_isViewSoulStoneInfo == true)
		{
			return;
		}
		
		m_ScrollRect.OnDrag(data);
    }
	
    public void OnEndDrag(PointerEventData data)
    {
		mb_PressInfo         = false;
		// Cleared on release so the next tap is accepted.
		mb_DragState         = false;

		if(mb_isViewSoulStoneInfo == true)
		{
			return;
		}
		
		m_ScrollRect.OnEndDrag(data);
    }

	#endregion

	
	#region 유물 정보 

    public void OnPointerDown(PointerEventData data)
    {
		mb_PressInfo			 = true;
		mf_Frame				 = 0f;
    }

	private void Update()
	{
		// Any left mouse release closes the info popup, whether or not it lands on this cell.
		if(mb_isViewSoulStoneInfo == true && Input.GetMouseButtonUp(0))
		{
			mb_isViewSoulStoneInfo = false;

			if(UIManager.s_Instance.m_FusionSoulStoneInvenPopup != null && UIManager.s_Instance.m_FusionSoulStoneInvenPopup.gameObject.activeSelf)
			{
				UIManager.s_Instance.m_FusionSoulStoneInvenPopup.HideSoulStoneInfoPopup();
			}

			if(UIManager.s_Instance.m_SoulStoneSellPopup != null && UIManager.s_Instance.m_SoulStoneSellPopup.gameObject.activeSelf)
			{
				UIManager.s_Instance.m_SoulStoneSellPopup.HideSoulStoneInfoPopup();
			}
		}
		
		if(mb_PressInfo == false)
		{
			return;
		}
		
		// At 60 fps, roughly 30 frames pass before the timer exceeds the 0.5 s delay.
		mf_Frame += Time.deltaTime;

		if(mf_Frame > mf_DelayTime)
		{
			mf_Frame   = 0f;
			// Clearing mb_PressInfo stops the timer. Setting mb_isViewSoulStoneInfo makes the
			// Click from this same press return early.
			mb_PressInfo				 = false;
			mb_isViewSoulStoneInfo   	 = true;
			
			if(UIManager.s_Instance.m_FusionSoulStoneInvenPopup != null && UIManager.s_Instance.m_FusionSoulStoneInvenPopup.gameObject.activeSelf)
			{
				UIManager.s_Instance.m_FusionSoulStoneInvenPopup.ShowSoulStoneInfoPopup(transform, m_ProtoSoulStone);
			}

			if(UIManager.s_Instance.m_SoulStoneSellPopup != null && UIManager.s_Instance.m_SoulStoneSellPopup.gameObject.activeSelf)
			{
				UIManager.s_Instance.m_SoulStoneSellPopup.ShowSoulStoneInfoPopup(transform, m_ProtoSoulStone);
			}
		}
	}

	#endregion


	public ProtoSoulStone GetProtoSoulStone()
	{
		return m_ProtoSoulStone;
	}
}
