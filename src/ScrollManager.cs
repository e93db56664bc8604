using UnityEngine;

/// <summary>
/// Scroll area of the main menu, referenced by MainMenuManager. The lobby's horizontal scrolling
/// itself is done by MainMenuScrollManager.
/// </summary>
public class ScrollManager : MonoBehaviour
{
}
