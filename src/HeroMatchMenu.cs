using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using Locus.NetMessage;
using Assets.Scripts.NetMessageEx;

/// <summary>
/// Menu with no behaviour beyond UIMenu.
/// </summary>
public class HeroMatchMenu : UIMenu
{
}
