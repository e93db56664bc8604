using UnityEngine;
using Locus.NetMessage;
using Response = Locus.NetMessage.Response;
using Locus.NetMessage.ExceptionHandling;
using Locus.NetMessage.MiniJSON;
using Locus.NetMessage.Diagnostics;
using Locus.NetMessage.Net;
using Locus.NetMessage.Security;

/// <summary>
/// A button holding which inventory menu kind it stands for.
/// </summary>
public class InventoryBtn : MonoBehaviour 
{
	public InventoryMenu_E m_Kind;

	public void Click()
	{
	
	}
}
