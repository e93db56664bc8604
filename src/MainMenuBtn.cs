/*
 * Sets a menu button's background to the sprite whose array index equals the given switch state;
 * Click does nothing.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SocialPlatforms;

public class MainMenuBtn : MonoBehaviour
{
    public MainMenuManager m_MainMenuManager;

    public MainMenuState_E m_MainMenu;
    public Image mi_BtnBG;
    public Sprite[] msp_BtnBG;

    public void Click()
    {
    }

    public void ChangeBtnState(SwitchState_E st)
    {
        mi_BtnBG.sprite = msp_BtnBG[(int)st];
    }
}
