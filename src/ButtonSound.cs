using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// The game's button: a Button that plays its click sound when it is pressed while active and
/// interactable. The sound follows the button's kind (plain, inventory, main menu).
/// </summary>
public class ButtonSound : Button
{
    public eButtonSoundType m_SoundType = eButtonSoundType.DefaultClick;

    public override void OnPointerClick(PointerEventData eventData)
    {
        if (eventData != null && eventData.button != PointerEventData.InputButton.Left)
            return;
        if (IsActive() && IsInteractable())
            PlayClickSound();
        base.OnPointerClick(eventData);
    }

    /// <summary>UI sound index of this button's kind.</summary>
    private int SoundIndex()
    {
        switch (m_SoundType)
        {
            case eButtonSoundType.InventoryClick:
                return 3;
            case eButtonSoundType.MainButtonClick:
                return 0;
            case eButtonSoundType.MainButtonClick2:
                return 1;
            default:
                return UISND_Cfg.TOUCH_002;
        }
    }

    private void PlayClickSound()
    {
        if (EpicTales.s_Instance != null && EpicTales.s_Instance.m_audioBoxMgr != null)
            EpicTales.s_Instance.m_audioBoxMgr.PlayUISound(SoundIndex());
    }
}
