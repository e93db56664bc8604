/*
 * A coroutine dissolves a character away. It switches each skinned material with a recognised
 * shader to a dissolve shader, animates _DissolveAmount from 1 to 0 over about a second, then
 * re-enables the renderers and returns every switched material to Toon/Toon with its saved
 * _MainTex. The dissolve texture is loaded on the first call and kept in a static field shared by
 * all later calls.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class DissolveUtility : MonoBehaviour
{
	private static Texture2D dissolveTex;

	public static IEnumerator ApplyDissolveFadeOut( CharObj obj )
	{
		// Maps each switched material to its original _MainTex so it can be restored at the end.
		Dictionary<Material, Texture>	shaderChangedMat = new Dictionary<Material, Texture>();

		if(dissolveTex == null)
		{
			dissolveTex = BundleResources.Load<Texture2D>("Texture/Battle/DissolveTex.psd");
		}

		SkinnedMeshRenderer[] meshRenderer = obj.GetComponentsInChildren<SkinnedMeshRenderer>();

		for(int i = 0; i < meshRenderer.Length; i++)
		{
			SkinnedMeshRenderer	thisSkin = meshRenderer[i];

			for(int j = 0; j < thisSkin.materials.Length; j++)
			{
				Material thisMat = thisSkin.materials[j];
				// Toon materials take their _diffuseTex as the dissolve main texture, while Unlit
				// ones keep _MainTex.
				if(thisMat.shader.name == "Toon/Toon")
				{
					shaderChangedMat.Add(thisMat,thisMat.GetTexture("_MainTex"));
					Texture tx = thisMat.GetTexture("_diffuseTex");
					thisMat.shader = Shader.Find("Custom/DiffuseDissolve");
					thisMat.SetTexture("_DissolveTex", dissolveTex);
					thisMat.SetTexture("_MainTex", tx);
				}
				else if(thisMat.shader.name == "Unlit/Texture")
				{
					shaderChangedMat.Add(thisMat,thisMat.GetTexture("_MainTex"));
					Texture tx = thisMat.GetTexture("_MainTex");
					thisMat.shader = Shader.Find("Custom/DiffuseDissolve");
					thisMat.SetTexture("_DissolveTex", dissolveTex);
					thisMat.SetTexture("_MainTex", tx);
				}
				else if(thisMat.shader.name == "Toon/OutLine")
				{
					shaderChangedMat.Add(thisMat,thisMat.GetTexture("_MainTex"));

					thisMat.shader = Shader.Find("Custom/LineDissolve");
					thisMat.SetTexture("_DissolveTex", dissolveTex);
				}
				else if(thisMat.shader.name == "Transparent/Diffuse")
				{
					// Transparent materials are not dissolved; their whole renderer is hidden and
					// is turned back on after the fade.
					thisSkin.enabled = false;
				}
			}
		}

		float dissolveVal = 1f;

		while( dissolveVal > 0f )
		{
			foreach(KeyValuePair<Material, Texture> kv in shaderChangedMat)
			{
				kv.Key.SetFloat("_DissolveAmount", dissolveVal);
			}

			// Drops one unit per second, so at 60 fps the fade takes about 60 frames.
			dissolveVal -= Time.deltaTime;

			yield return null;
		}

		// The loop can exit with dissolveVal already below zero before it is applied, so zero is
		// set explicitly here.
		foreach(KeyValuePair<Material, Texture> kv in shaderChangedMat)
		{
			kv.Key.SetFloat("_DissolveAmount", 0);
		}

		for(int i = 0; i < meshRenderer.Length; i++)
		{
			SkinnedMeshRenderer	thisSkin = meshRenderer[i];
			thisSkin.enabled = true;
		}
		// Switched materials all come back as Toon/Toon, including those that began as Unlit or
		// OutLine.
		foreach(KeyValuePair<Material, Texture> kv in shaderChangedMat)
		{
			kv.Key.shader = Shader.Find("Toon/Toon");
			kv.Key.SetTexture("_MainTex", kv.Value);
		}
	}
}
