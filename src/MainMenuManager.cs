/*
 * Holds a single public ScrollManager reference and defines no behaviour of its own.
 */
using UnityEngine;

public class MainMenuManager : MonoBehaviour
{
    public ScrollManager m_ScrollManager;
}
