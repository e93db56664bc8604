using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A number drawn with digit sprites (battle power, levels, points): one Image per digit, and a
/// comma sprite between thousands unless turned off, laid out centred on this object.
/// </summary>
public class AutoMakeSpriteNumber : MonoBehaviour
{
    /// <summary>Sprites of the digits 0 to 9.</summary>
    public Sprite[] m_NumberSprites;
    public Sprite m_CommaSprite;
    public float m_fDigitWidth = 20f;
    public float m_fCommaWidth = 10f;

    private string ms_Text = string.Empty;
    private readonly List<Image> mlst_Images = new List<Image>();

    /// <summary>The number as shown, with its separators.</summary>
    public string text
    {
        get { return ms_Text; }
    }

    /// <summary>Shows number; bComma puts a separator between thousands.</summary>
    public void SetSpriteNumber(int number, bool bComma = true)
    {
        SetSpriteLong(number, bComma);
    }

    public void SetSpriteLong(long number, bool bComma = true)
    {
        ms_Text = bComma ? number.ToString("#,0") : number.ToString();
        float[] widths = new float[ms_Text.Length];
        float total = 0f;
        int used = 0;
        for (int i = 0; i < ms_Text.Length; i++)
        {
            char c = ms_Text[i];
            Sprite sprite = null;
            float width = m_fDigitWidth;
            if (c >= '0' && c <= '9')
            {
                int digit = c - '0';
                if (m_NumberSprites != null && digit < m_NumberSprites.Length)
                    sprite = m_NumberSprites[digit];
            }
            else if (c == ',')
            {
                sprite = m_CommaSprite;
                width = m_fCommaWidth;
            }
            else
            {
                // The minus sign takes the width of a digit and has no sprite of its own.
                sprite = null;
            }
            Image image = GetImage(used);
            image.sprite = sprite;
            image.gameObject.SetActive(true);
            widths[used] = width;
            total += width;
            used++;
        }
        for (int i = used; i < mlst_Images.Count; i++)
            mlst_Images[i].gameObject.SetActive(false);

        float x = -total * 0.5f;
        for (int i = 0; i < used; i++)
        {
            mlst_Images[i].transform.localPosition = new Vector3(x + widths[i] * 0.5f, 0f, 0f);
            x += widths[i];
        }
    }

    private Image GetImage(int index)
    {
        while (mlst_Images.Count <= index)
        {
            GameObject go = new GameObject("num" + mlst_Images.Count);
            go.transform.SetParent(transform);
            go.transform.localScale = Vector3.one;
            go.layer = gameObject.layer;
            mlst_Images.Add(go.AddComponent<Image>());
        }
        return mlst_Images[index];
    }
}
