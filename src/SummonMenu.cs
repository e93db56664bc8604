/*
 * On Start the scroll rect takes the shop menu's scrollbar as its horizontal scrollbar.
 * RefreshCell activates the shop cell's object.
 */
using UnityEngine;
using UnityEngine.UI;

public class SummonMenu : MonoBehaviour 
{
	public ScrollRect scrollRect;
    public ShopCell shopCell;

	void Start () 
    {
        scrollRect.horizontalScrollbar = UIManager.s_Instance.m_ShopMenu.scrollBar.GetComponent<Scrollbar>();		
	}

	void Update () 
    {
		
	}
    

	public void RefreshCell()
	{
        shopCell.gameObject.SetActive(true);
	}
}
