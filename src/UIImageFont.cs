using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Text drawn with sprites (levels, reinforce steps, material counts): one Image per character,
/// laid out left to right from this object, each showing the font sprite of its character.
/// Characters without a sprite are skipped.
/// </summary>
public class UIImageFont : MonoBehaviour
{
    /// <summary>The characters the font has, in the order of m_Sprites ("0123456789" by default).</summary>
    public string m_Characters = "0123456789+-x/%";
    public Sprite[] m_Sprites;
    /// <summary>Horizontal distance between two characters.</summary>
    public float m_fSpacing = 20f;

    private string ms_Text = string.Empty;
    private readonly List<Image> mlst_Images = new List<Image>();

    /// <summary>The text shown.</summary>
    public string text
    {
        get { return ms_Text; }
    }

    /// <summary>Shows a value against its limit, as "value/max".</summary>
    public void SetText(string value, string max)
    {
        SetText(value + "/" + max);
    }

    public void SetText(string str)
    {
        ms_Text = str ?? string.Empty;
        int used = 0;
        for (int i = 0; i < ms_Text.Length; i++)
        {
            Sprite sprite = GetSprite(ms_Text[i]);
            if (sprite == null)
                continue;
            Image image = GetImage(used);
            image.sprite = sprite;
            image.transform.localPosition = new Vector3(used * m_fSpacing, 0f, 0f);
            image.gameObject.SetActive(true);
            used++;
        }
        for (int i = used; i < mlst_Images.Count; i++)
            mlst_Images[i].gameObject.SetActive(false);

        // Centre the run of characters on this object.
        float shift = -(used - 1) * m_fSpacing * 0.5f;
        for (int i = 0; i < used; i++)
            mlst_Images[i].transform.localPosition = new Vector3(i * m_fSpacing + shift, 0f, 0f);
    }

    private Sprite GetSprite(char c)
    {
        int index = m_Characters.IndexOf(c);
        if (index < 0 || m_Sprites == null || index >= m_Sprites.Length)
            return null;
        return m_Sprites[index];
    }

    private Image GetImage(int index)
    {
        while (mlst_Images.Count <= index)
        {
            GameObject go = new GameObject("char" + mlst_Images.Count);
            go.transform.SetParent(transform);
            go.transform.localScale = Vector3.one;
            go.layer = gameObject.layer;
            mlst_Images.Add(go.AddComponent<Image>());
        }
        return mlst_Images[index];
    }
}
