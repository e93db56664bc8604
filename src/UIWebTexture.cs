/*
 * Shows a sprite downloaded from textureURL in kakaoIcon. Refresh resets the image to the loading
 * sprite, frees the previous download and starts LoadTexFromWeb, which swaps in the downloaded
 * sprite or the failure sprite. Each downloaded texture and the sprite made from it are held here
 * and destroyed together when replaced.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UIWebTexture : MonoBehaviour
{
    public Sprite loadingTexture;

    public Sprite faildTexture;

    public Image kakaoIcon;

    public string textureURL;

    /// <summary>
    /// Makes LoadTexFromWeb exit at once while a load is running; Init sets it back to false.
    /// </summary>
    private bool nowLoading = false;

    private Sprite webSprite;

    /// <summary>
    /// Destroying a Sprite does not destroy its texture, so both are destroyed here to free the
    /// downloaded image.
    /// </summary>
    private void ReleaseWebSprite()
    {
        if (webSprite != null)
        {
            Texture2D tex = webSprite.texture;
            Destroy(webSprite);
            Destroy(tex);
            webSprite = null;
        }
    }

    void Start()
    {
        Init();
    }

    void Update()
    {
    }

    public void Init()
    {
        //로딩중 이미지 셋팅을 합시다.
        kakaoIcon.sprite = loadingTexture;

        ReleaseWebSprite();

        nowLoading = false;
    }

    private IEnumerator LoadTexFromWeb()
    {
        if (nowLoading)
        {
            yield break;
        }

        nowLoading = true;

        // Appends a random value as a query parameter, for example url?t=0.42, so each request URL
        // differs.
        WWW www = new WWW(textureURL + "?t=" + UnityEngine.Random.value);

        yield return www;

        if (string.IsNullOrEmpty(www.error))
        {
            Texture2D tex = www.texture;
            Rect rec = new Rect(0, 0, tex.width, tex.height);

            ReleaseWebSprite();
            // Pivot at the bottom-left corner, with 0.01 pixels per unit.
            webSprite = Sprite.Create(tex, rec, new Vector2(0, 0), 0.01f);
            kakaoIcon.sprite = webSprite;

            www.Dispose();
        }
        else
        {
            kakaoIcon.sprite = faildTexture;

            www.Dispose();
        }

        // Cleared after either outcome so a later call can start a new load.
        nowLoading = false;
    }


    public void Refresh()
    {
        Init();

        StartCoroutine(LoadTexFromWeb());
    }
}
