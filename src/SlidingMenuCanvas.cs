/*
 * Component with only a private MainMenuBtnManager field and no behaviour.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class SlidingMenuCanvas : MonoBehaviour {

	private MainMenuBtnManager m_MainMenuBtnManager;
}
