using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One stage of an adventure act: its number and name, the stars (crowns for hero acts) it was
/// cleared with, and a lock when it cannot be played yet. A tap asks the adventure menu to open
/// the party selection for it.
/// </summary>
public class AdventureStageCell : MonoBehaviour
{
    public Text mt_StageNum;
    public Text mt_StageName;
    public Image mi_Star;
    public Sprite[] starSprites;
    public GameObject mg_Lock;
    public GameObject mg_Current;

    int mi_StageNum;

    public void SettingCell(int actIdx, StageElement se, bool bLock, bool bCurrent)
    {
        mi_StageNum = se.StageNum;

        mt_StageNum.text = string.Format("{0}-{1}", actIdx + 1, se.StageNum % 100);
        mt_StageName.text = Translation.GetStr(se.StageNameID);

        bool bStar = se.ClearStar > 0 && starSprites != null && se.ClearStar < starSprites.Length;
        mi_Star.gameObject.SetActive(bStar);
        if (bStar)
            mi_Star.sprite = starSprites[se.ClearStar];

        mg_Lock.SetActive(bLock);
        mg_Current.SetActive(bCurrent);
    }

    public void Click()
    {
        UIManager.s_Instance.m_AdventureMenu.ClickStage(mi_StageNum);
    }
}
