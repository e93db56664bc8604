/*
 * Holds which inventory menu kind a button stands for; Click does nothing.
 */
using UnityEngine;
using Locus.NetMessage;

public class InventoryBtn : MonoBehaviour 
{
	public InventoryMenu_E m_Kind;

	public void Click()
	{
	
	}
}
