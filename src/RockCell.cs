/*
 * A mine rock button that forwards clicks with its mi_Index to the mine popup and can show an item
 * overlay on top of itself. Setting creates the ItemKindSet prefab as a child on first use, at
 * 0.77 scale, and reuses it afterwards. The overlay is shown for positive Vnums, the seed kind and
 * -2, and hidden for any other value. Click is ignored while the overlay is visible.
 */
using UnityEngine;
using UnityEngine.UI;

public class RockCell : MonoBehaviour {
	
	public int mi_Index;
	public Image mi_Rock;
	public Text mt_ItemCount;
	
	ItemKindSetting m_ItemKindSetting;
	
	public void Click ()
	{
		if(m_ItemKindSetting!=null && m_ItemKindSetting.gameObject.activeSelf)
		{
			return;
		}
		UIManager.s_Instance.m_MinePopup.ClickRock(mi_Index);
	}
	
	public void IndexSetting (int index)
	{
		mi_Index = index;
	}
	
	public void Setting (int Vnum, int Count)
	{
		if(m_ItemKindSetting == null)
		{
			GameObject obj = BundleResources.Load("Prefabs/UI/ItemKindSet") as GameObject;
			GameObject m_obj = Instantiate(obj, Vector3.zero, Quaternion.identity) as GameObject;
			m_obj.transform.SetParent(this.transform);
			m_obj.transform.localPosition = Vector3.zero;
			m_obj.transform.localScale = Vector3.one * 0.77f;
			m_ItemKindSetting = m_obj.GetComponent<ItemKindSetting>();
		}
		
		eItemKind _kind = TYPE_COMMON.FindType(Vnum);
		
		// Hero and soul stone items have their count text cleared; for soul stones, Count instead
		// picks the frame sprite.
		if(Vnum>0 || _kind == eItemKind.Seed)
		{
			m_ItemKindSetting.gameObject.SetActive(true);
			m_ItemKindSetting.SetItem(Vnum, Count);
			switch(TYPE_COMMON.FindType(Vnum))
			{
			case eItemKind.Hero:
				m_ItemKindSetting.mt_ItemCount.text = string.Empty;
				break;
			case eItemKind.SoulStone:
				m_ItemKindSetting.mt_ItemCount.text = string.Empty;
				m_ItemKindSetting.mi_SoulStoneFrame.sprite = EpicTales.s_Instance.getSoulStoneFrame(Count);
				break;
			default:
				break;			
			}		
		}
		else if(Vnum == -2)
		{
			m_ItemKindSetting.gameObject.SetActive(true);
			m_ItemKindSetting.SetItem(Vnum, Count);			
		}
		else
		{
			m_ItemKindSetting.gameObject.SetActive(false);
		}
	}
	
	public void SetItemActive (bool st)
	{
		// Does nothing until Setting has created the overlay.
		if(m_ItemKindSetting==null)
			return ;
		m_ItemKindSetting.gameObject.SetActive(st);
	}
}
