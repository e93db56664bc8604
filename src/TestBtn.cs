/*
 * Button component whose click handler does nothing; it only holds a menu manager reference.
 */
using UnityEngine;

public class TestBtn : MonoBehaviour {

    public MainMenuManager m_MainMenuManager;

    public void Click()
    {
    }
}
