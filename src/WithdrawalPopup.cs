/*
 * Account withdrawal popup: SettingPopup shows the player's name and lord level and clears the
 * input. Update runs every frame and, only under the Korean localization, enables the OK button
 * and shows its text at full opacity when the input matches localized string 461, otherwise
 * disabling it at half opacity. OK starts the DeleteUser coroutine only while NetworkMgr reports a
 * connection.
 */
using UnityEngine;
using UnityEngine.UI;

public class WithdrawalPopup : MonoBehaviour
{
    public ButtonSound okBtn;
    public LocalizedText okBtnText;
    public LocalizedText idText;
    public InputField inputField;

    private void Update()
    {
        switch (Translation.s_Instance.m_LocalizationType)
        {
            case eLocalizationType.KOREAN_0:
                // 한국어 : '탈퇴'를 보여주고 색상을 바꾸어 주어야 한다.
                if (inputField.text == Translation.GetStr(461))
                {
                    okBtn.interactable = true;
                    okBtnText.color = new Color(okBtnText.color.r, okBtnText.color.g, okBtnText.color.b, 1f);
                }
                else
                {
                    okBtn.interactable = false;
                    okBtnText.color = new Color(okBtnText.color.r, okBtnText.color.g, okBtnText.color.b, 0.5f);
                }
                break;
            // Other localizations leave the button's interactable state and colour unchanged.
            default:
                break;
        }
    }

    public void SettingPopup()
    {
        idText.text = string.Format("{0}(Lv {1})", EpicTales.s_Instance.m_playerName, EpicTales.s_Instance.m_iLordLevel);
        inputField.text = string.Empty;
    }


    public void HidePopup()
    {
        // Also hides the option popup's modal button.
        UIManager.s_Instance.m_OptionPopup.optionModalButton.gameObject.SetActive(false);
        gameObject.SetActive(false);
    }

    public void ClickOkBtn()
    {
        if (NetworkMgr.IsConnected())
            NetworkMgr.Instance.StartCoroutine(NetworkMgr.Instance.DeleteUser());
    }
}
