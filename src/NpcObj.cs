/*
 * Shows an NPC face by setting a 1-based texture from faceTex on the child renderer whose name
 * matches the NPC ID, and hides the face otherwise.
 */
using UnityEngine;

public class NpcObj : MonoBehaviour 
{
	public GameObject faceObj;
	public Texture2D[] faceTex;
	
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
	
	public void SetFace(int iHeroID, int iFace)
	{
		if(iFace <= 0)
		{
			faceObj.SetActive(false);
			return;
		}
		
		if(faceTex.Length < iFace)
		{
			faceObj.SetActive(false);
			return;
		}
		// Example: iHeroID -7 gives "NPC07_face", and iFace 3 uses faceTex[2]; faceObj is shown
		// again only when a renderer's name matches.
		string strName = string.Format("NPC{0:00}_face", Mathf.Abs(iHeroID));
		
		SkinnedMeshRenderer[] arrMR =  faceObj.GetComponentsInChildren<SkinnedMeshRenderer>();
		foreach(SkinnedMeshRenderer mr in arrMR)
		{
			for(int i = 0;i < mr.materials.Length;i++)
			{
				Material mtrl = mr.materials[i];
				
				if(mr.gameObject.name == strName)
				{
					mtrl.SetTexture("_MainTex", faceTex[iFace-1]);
					
					faceObj.SetActive(true);
				}
			}
		}
	}
}
