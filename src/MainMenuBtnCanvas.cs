/*
 * An empty MonoBehaviour; its only member is an empty constructor.
 */
using UnityEngine;
using UnityEngine.SocialPlatforms;

public class MainMenuBtnCanvas : MonoBehaviour
{
    public MainMenuBtnCanvas()
    {
    }
}
