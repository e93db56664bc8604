using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Turns an effect to face the camera. billboardCamera holds the active billboard cameras,
/// deepest first (BillboardCamera keeps it); the effect faces the first one.
/// </summary>
public class FX_billboard : MonoBehaviour
{
	public static List<Camera> billboardCamera = new List<Camera>();

	private void LateUpdate()
	{
		if (billboardCamera.Count == 0 || billboardCamera[0] == null)
		{
			return;
		}
		transform.rotation = billboardCamera[0].transform.rotation;
	}
}
