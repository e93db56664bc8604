/*
 * Shows a queue of confirmation prompts one at a time before a battle starts. AddKind appends
 * prompt kinds. SettingPopup takes the front kind into currentKind and fills the texts for it.
 * ClickOkBtn either shows the next queued kind or, once the queue is empty, starts the battle
 * through the select popup and hides itself. HidePopup clears anything still queued.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class NineUnitSelectChoosePopup : MonoBehaviour {

    public Text titleText;
    public Text msgText;
    public Text okText;
    public GameObject cancleBtnObj;

    NineUnitChooseKind_E currentKind;
    public List<NineUnitChooseKind_E> kindList = new List<NineUnitChooseKind_E>();

    public void SettingPopup(bool bActiveCancleBtn = true)
    {
        cancleBtnObj.SetActive(bActiveCancleBtn);

        // With an empty queue the kind becomes None, which blanks all three texts.
        if (kindList.Count > 0)
        {
            currentKind = kindList[0];
            kindList.RemoveAt(0);
        }
        else
            currentKind = NineUnitChooseKind_E.None;

        SettingText();
    }

    void SettingText()
    {
        switch (currentKind)
        {
            case NineUnitChooseKind_E.PartyGuide:
                titleText.text = Translation.GetStr(4257);
                // The queue is checked after the dequeue, so the OK label differs between the last
                // prompt and one with more prompts after it.
                if (kindList.Count == 0)
                    okText.text = Translation.GetStr(10110);
                else
                    okText.text = Translation.GetStr(10125);
                msgText.text = Translation.GetStr(4297);
                    break;
            case NineUnitChooseKind_E.FriendShip:
                titleText.text = Translation.GetStr(4379);
                if (kindList.Count == 0)
                    okText.text = Translation.GetStr(10110);
                else
                    okText.text = Translation.GetStr(10125);
                // The message receives the player's friendship value and a fixed 500 as its two
                // format arguments.
                msgText.text = string.Format(Translation.GetStr(4378), EpicTales.s_Instance.m_iFriendShip, 500);
                break;
            default:
                titleText.text = string.Empty;
                okText.text = string.Empty;
                msgText.text = string.Empty;
                break;
        }
    }

    public void HidePopup()
    {
        // Pending kinds are dropped so the next time the popup opens, its queue is empty.
        kindList.Clear();
        gameObject.SetActive(false);
    }

    public void AddKind(NineUnitChooseKind_E kind)
    {
        kindList.Add(kind);
    }

    public void ClickOkBtn()
    {
        // For None, OK does nothing, and the popup stays open.
        switch (currentKind)
        {
            case NineUnitChooseKind_E.PartyGuide:
            case NineUnitChooseKind_E.FriendShip:
                if (kindList.Count > 0)
                {
                    // This uses the default argument, so the cancel button is shown again even if
                    // the first call hid it.
                    SettingPopup();
                }
                else
                {
                    UIManager.s_Instance.m_NineUnitSelectPopup.ClickStartBattle();
                    HidePopup();
                }
                break;
        }
    }
}
