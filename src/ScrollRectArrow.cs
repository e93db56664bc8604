using UnityEngine;

/// <summary>
/// Left and right arrows beside a horizontal cell list that show whether more cells lie beyond
/// either edge. The list reports its cell count through SetCellAllCount; the scrolled position is
/// read from the content each frame.
/// </summary>
public class ScrollRectArrow : MonoBehaviour
{
    /// <summary>The moving content of the list.</summary>
    public RectTransform m_Content;
    public GameObject m_LeftArrow;
    public GameObject m_RightArrow;
    public float m_fCellWidth = 100f;
    /// <summary>Cells that fit in the view.</summary>
    public int m_iViewCellCount = 5;

    private int mi_CellAllCount;

    public void SetCellAllCount(int count)
    {
        mi_CellAllCount = Mathf.Max(0, count);
        Refresh();
    }

    void LateUpdate()
    {
        Refresh();
    }

    private void Refresh()
    {
        float scrolled = m_Content != null ? -m_Content.localPosition.x : 0f;
        float hidden = Mathf.Max(0f, (mi_CellAllCount - m_iViewCellCount) * m_fCellWidth);
        bool left = scrolled > 1f;
        bool right = scrolled < hidden - 1f;
        if (m_LeftArrow != null && m_LeftArrow.activeSelf != left)
            m_LeftArrow.SetActive(left);
        if (m_RightArrow != null && m_RightArrow.activeSelf != right)
            m_RightArrow.SetActive(right);
    }
}
