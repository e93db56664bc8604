/*
 * Main port screen: shows the player's port points, the time until the daily reset, and one
 * PortItemCell per slot, open or locked. SettingPopup rebuilds the unlock cost tables from
 * prototype data, then fills every cell from the shared production-port state. The exchange,
 * item-buy, slot-buy and item-get child popups are each loaded from a bundle prefab on first use,
 * parented to this popup and reused after that. HidePopup closes those children one layer at a
 * time before hiding the screen itself.
 */
using UnityEngine;
using UnityEngine.UI;


public class PortPopup : UIPopup
{
	public	Text		mt_InitTime;
	public	Text		mt_HavePoint;

    /// <summary>
    /// Must hold at least as many cells as the port has slots, since SettingItemCell indexes it by
    /// slot.
    /// </summary>
    public PortItemCell[] m_PortItemCell;

	/// <summary>
	/// Unlock currency and cost per slot, filled by SettingLockValue.
	/// </summary>
	private ShopType[]	m_LockOpenGoodsKinds;
	private int[] m_LockOpenGoodsCount;

	private ProductionPortElement	m_ProductionPortElement;

	private ProductionPort	m_ProductionPort;

    private PortSlotBuyPopup m_PortSlotBuyPopup;
	private PortItemBuyPopup m_PortItemBuyPopup;

    private ItemGetPopup itemGetPopup;
    [HideInInspector]
    public ItemGetPopup m_ItemGetPopup {
        get {
            if (itemGetPopup == null)
            {
                GameObject popup = BundleResources.Load("Prefabs/UI/Popup/ItemGetPopup") as GameObject;

                GameObject itempopup = (GameObject)GameObject.Instantiate(popup, Vector3.zero, Quaternion.identity);
                itempopup.transform.SetParent(this.transform);
                itempopup.transform.localScale = Vector3.one;
                itemGetPopup = itempopup.GetComponent<ItemGetPopup>();
            }
            return itemGetPopup;
        }
    }


	private PortExchangePopup m_ExchangePopup;

	public void HidePopup()
    {
		// Each call closes only the topmost open layer, in this order: the exchange popup's count
		// picker, the exchange popup, the buy prompt, the slot-buy prompt, the item-get popup.
		// Only when none is open does the port popup itself close.
		if (m_ExchangePopup != null && m_ExchangePopup.gameObject.activeSelf && m_ExchangePopup.m_ItemCountPopup.gameObject.activeSelf)
        {
			m_ExchangePopup.m_ItemCountPopup.gameObject.SetActive(false);
			return;

		}
		if (m_ExchangePopup != null && m_ExchangePopup.gameObject.activeSelf)
		{
			m_ExchangePopup.gameObject.SetActive(false);
			return;
		}

		if (m_PortItemBuyPopup != null && m_PortItemBuyPopup.gameObject.activeSelf)
        {
            m_PortItemBuyPopup.gameObject.SetActive(false);
            return;
        }

        if (m_PortSlotBuyPopup != null && m_PortSlotBuyPopup.gameObject.activeSelf)
        {
            m_PortSlotBuyPopup.gameObject.SetActive(false);
            return;
        }

        if (itemGetPopup != null && itemGetPopup.gameObject.activeSelf)
        {
            itemGetPopup.gameObject.SetActive(false);

            return;
        }

        UIManager.s_Instance.HidePopup(POPUPNAME_E.PortPopup);
    }

	private void SettingLockValue()
	{
		// There is one entry per port data row, indexed like the slots. The gem cost wins when
		// both are positive; a row with neither keeps the default currency and a cost of 0.
		int Count = EpicTales.s_Instance.m_protoDataMgr.portDataElement.portDataList.Count;

		m_LockOpenGoodsKinds = new ShopType[Count];
		m_LockOpenGoodsCount = new int[Count];

		for (int i = 0; i < Count; i++)
		{
			PortData m_PortData = EpicTales.s_Instance.m_protoDataMgr.portDataElement.portDataList[i];

			if(m_PortData.Gem > 0 )
			{
				m_LockOpenGoodsKinds[i] = ShopType.Gem;
				m_LockOpenGoodsCount[i] = m_PortData.Gem;
			}
			else if(m_PortData.Gold > 0 )
			{
				m_LockOpenGoodsKinds[i] = ShopType.Gold;
				m_LockOpenGoodsCount[i] = m_PortData.Gold;
			}
		}
	}

	private void InitProduceTimeCheck()
	{
		if (EpicTales.s_Instance == null)
		{
			return;
		}

		// Remaining seconds until the daily reset; a negative value shows as zero, and for example
		// 3600.7 is shown as 3600.
		float fTime = EpicTales.s_Instance.m_fDailyInitTime - TimeManager.realtimeSinceStartup;

		if (fTime <= 0)
		{
			mt_InitTime.text = string.Format(Translation.GetStr(144), EpicTales.s_Instance.RemainTimeToString3(0));
			return;
		}

		mt_InitTime.text = string.Format(Translation.GetStr(144), EpicTales.s_Instance.RemainTimeToString3((int)fTime));
	}

	void Update()
	{
		// Runs every frame so the reset countdown keeps moving while the popup is active.
		InitProduceTimeCheck ();
	}

	public void SettingPopup()
    {
		// Lock costs and m_ProductionPort must be ready before SettingItemCell, which reads both.
		SettingLockValue ();

		m_ProductionPort	= EpicTales.s_Instance.m_ProductionPort;
        
		mt_HavePoint.text	= m_ProductionPort.mi_Point.ToString("n0");

		SettingItemCell ();

		// The tutorial-ending coroutine runs on the EpicTales instance, so it is not tied to this
		// popup's lifetime.
		if (EpicTales.IsTutorial((int)TUTORIAL_ID.PRODUCTION_2))
		{
			EpicTales.s_Instance.StartCoroutine(EpicTales.s_Instance.coEndTutorial((int)TUTORIAL_ID.PRODUCTION_2));
		}
	}

    public void SettingItemCell()
    {
		for(int i = 0; i < m_ProductionPort.mlst_ItemVnum.Count; i++)
        {
            // Slots below mi_OpenCount are shown as open; the rest are shown as locked with their
            // unlock cost.
            if(i < m_ProductionPort.mi_OpenCount)
            {
                m_PortItemCell[i].SettingCell(i, m_ProductionPort.mlst_ItemVnum[i], m_ProductionPort.mlst_ItemCount[i], m_ProductionPort.mlst_SoldOut[i]);
            }
            else
            {
                m_PortItemCell[i].SettingCell(m_LockOpenGoodsKinds[i], m_LockOpenGoodsCount[i], m_ProductionPort.mlst_ItemVnum[i], m_ProductionPort.mlst_ItemCount[i]);
            }
        }
    }

    public void ClickExchange()
    {
		if( m_ExchangePopup == null )
		{
			GameObject _popup = BundleResources.Load("Prefabs/UI/Popup/PortExChangePopup") as GameObject;

			GameObject popup = (GameObject)GameObject.Instantiate
			(
				_popup,
				Vector3.zero,
				Quaternion.identity
			);

			popup.transform.SetParent(this.transform);
			popup.transform.localScale = Vector3.one;

			m_ExchangePopup = popup.GetComponent<PortExchangePopup>();
		}

		// The exchange popup is re-initialised every time it opens, so it always starts with no
		// selection.
		m_ExchangePopup.gameObject.SetActive(true);

		m_ExchangePopup.SettingPopup();
    }

	public PortExchangePopup GetPortExchangePopup()
	{
		return m_ExchangePopup;
	}

	//망치 버튼
	public void PortItemBuy()
	{
		m_PortItemBuyPopup.ClickBuy();
	}

	//아이템 획득창의 확인 버튼
	public void PortItemGet()
	{
        itemGetPopup.ClickHide();
	}

	//버튼 누르면 뜨는 구매 여부 파업
	public void ClickBuyItem(int Index)
	{
		if (m_PortItemBuyPopup == null)
		{
			GameObject _popup = BundleResources.Load("Prefabs/UI/Popup/PortItemBuyAskPopup") as GameObject;

			GameObject popup = (GameObject)GameObject.Instantiate
			(
				_popup,
				Vector3.zero,
				Quaternion.identity
			);

			popup.transform.SetParent(this.transform);
			popup.transform.localScale = Vector3.one;

			m_PortItemBuyPopup = popup.GetComponent<PortItemBuyPopup>();
			// The buy prompt calls back through this reference after a successful purchase.
			m_PortItemBuyPopup.m_PortPopup = this;
		}
		m_PortItemBuyPopup.gameObject.SetActive(true);
		m_PortItemBuyPopup.SettingPopup(Index);
	}

	//망치를 누르면 뜨는 열쇠구멍
	public void ClickLockOpen(int index, ShopType GoodsKind, int Count)
    {
        if (m_PortSlotBuyPopup == null)
        {
			GameObject _popup = BundleResources.Load("Prefabs/UI/Popup/PortSlotBuyPopup") as GameObject;

			GameObject popup = (GameObject)GameObject.Instantiate
			(
				_popup,
				Vector3.zero,
				Quaternion.identity
			);

			popup.transform.SetParent(this.transform);
			popup.transform.localScale = Vector3.one;

			m_PortSlotBuyPopup = popup.GetComponent<PortSlotBuyPopup>();
		}
		m_PortSlotBuyPopup.gameObject.SetActive(true);
		m_PortSlotBuyPopup.SettingPopup(index, GoodsKind, Count);
	}
}
