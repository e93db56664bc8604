/*
 * Keeps a shared camera list in FX_billboard sorted with the highest depth first: each
 * BillboardCamera adds its camera when enabled and removes it when disabled, and the list is
 * sorted again after each change.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class SortCamera : IComparer<Camera>
{
	/// <summary>
	/// Returns -1 when x has the greater depth and 1 when it has the smaller depth, so depths 2 and
	/// 1 give -1 and the depth-2 camera sorts first; equal depths give 0.
	/// </summary>
	public int Compare(Camera x, Camera y)
	{
		int depthPriority0 = 0;
		int depthPriority1 = 0;
		
		if (x.depth > y.depth)
		{
			depthPriority0++;
		}
		else if (x.depth < y.depth)
		{
			depthPriority1++;
		}
		
		if (depthPriority0 > depthPriority1)
		{
			return -1;
		}
		else if (depthPriority0 < depthPriority1)
		{
			return 1;
		}
		return 0;
	}
}

public class BillboardCamera : MonoBehaviour
{
	public Camera	camera;
	
	// Use this for initialization
	void Start()
	{
		
	}

	// Update is called once per frame
	void Update()
	{
		
	}

	void OnEnable()
	{
		FX_billboard.billboardCamera.Add(camera);
		FX_billboard.billboardCamera.Sort(new SortCamera());
	}
	
	void OnDisable()
	{
		FX_billboard.billboardCamera.Remove(camera);
		FX_billboard.billboardCamera.Sort(new SortCamera());
	}
}
