/*
 * Sets every listed orthographic camera's size so the design aspect ratio stays fully visible
 * horizontally, enlarging it on narrower screens and never going below originalSize. It runs once
 * on Awake and then every frame, but only outside play mode.
 */
using UnityEngine;
using System.Collections.Generic;

[ExecuteInEditMode]
public class OrthoRatioScaler : MonoBehaviour {
	public float originalSize = 3.1f;
	public Vector2 ratio = new Vector2(16f, 9f);

	public List<Camera> cams = new List<Camera>();
	
	void Awake()
	{
		if (cams != null)
		{
			UpdateRatio();
		}
	}

	void Update()
	{
		if (!Application.isPlaying)
		{
			UpdateRatio();
		}
	}
	
	void UpdateRatio()
	{
		float expectedWidth = (ratio.y * Screen.width) / ratio.x;
		// For 16:9 on 1280x960, expectedWidth = 720, 720/960 = 0.75, and newSize = 3.1/0.75 ≈
		// 4.13. On 1920x1080 the ratio is 1, which gives 3.1.
		float newSize = originalSize / (expectedWidth / Screen.height);

		if (originalSize > newSize)
		{
			newSize = originalSize;
		}

		for (int i = 0; i < cams.Count; i++)
		{
			if (cams[i] == null)
			{
				continue;
			}
			if (!cams[i].orthographic)
			{
				continue;
			}
			
			// In edit mode, changes under 0.01 are skipped so the camera is not rewritten every
			// frame.
			if (!Application.isPlaying && Mathf.Abs(cams[i].orthographicSize - newSize) < 0.01f)
			{
				continue;
			}
			cams[i].orthographicSize = newSize;
		}
	}
}
