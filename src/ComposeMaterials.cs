/*
 * Serializable pair of a Vnum and a compose count for one material.
 */
using UnityEngine;

[System.Serializable]
public class ComposeMaterials
{
	public int mi_Vnum;
	public int mi_ComposeCount;
}
