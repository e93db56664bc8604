/*
 * Sets each listed camera's vertical field of view so a ratio.x:ratio.y view at originalSize
 * degrees stays fully visible. It runs in Awake, and every frame while the game is not playing.
 */
using System.Collections.Generic;
using UnityEngine;
/// <summary>
/// 해상도에 따라서 카메라의 크기를 조절하기위한 함수들
/// RatioScaler : ratio를 고정하여 원하는 비율로 나옴
/// </summary>
[ExecuteInEditMode]
public class RatioScaler : MonoBehaviour
{
    public float originalSize = 42;
    public Vector2 ratio = new Vector2(16, 9);
    public List<Camera> cams = new List<Camera>();
    void Awake()
    {
        if (cams != null)
            UpdateRatio();
    }

    void Update()
    {
        if (!Application.isPlaying)
            UpdateRatio();
    }

    private void UpdateRatio()
    {
        for (int i = 0; i < cams.Count; i++)
            CameraFOV(cams[i]);
    }

    private void CameraFOV(Camera cam)
    {
        // target is the screen width the chosen ratio would need. At 1440x1080 with 16:9, h
        // becomes 1440, and the FOV widens to show that height.
        float target = (Screen.height * (ratio.x / ratio.y));
        if (target <= Screen.width)
        {
            cam.fieldOfView = originalSize;
        }
        else
        {
            var h = Screen.height * target / Screen.width;
            var distV = Screen.height / (2 * Mathf.Tan(originalSize * Mathf.PI / 360));
            cam.fieldOfView = Mathf.Atan2(0.5f * h, distV) * 360 / Mathf.PI;
        }
    }
}
