using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Message from the hero's training button (no points, training running, training possible).
/// OK leads to the training school, where training is started and collected.
/// </summary>
public class TrainingAskPopup : UIPopup
{
    public Text mt_Msg;

    public void SettingPopup(string msg)
    {
        mt_Msg.text = msg;
    }

    public void ClickOk()
    {
        HidePopup();
        UIManager.s_Instance.ShowMenu(MENUNAME_E.ProductionMenu);
        UIManager.s_Instance.m_ProductionMenuManager.SettingMenu(ProductionSubMenuKind_E.TrainingSchool);
        UIManager.s_Instance.m_ProductionMenuManager.CllickTrainingSchool();
    }

    public void HidePopup()
    {
        UIManager.s_Instance.HidePopup(POPUPNAME_E.TrainingAskPopup);
    }
}
