/*
 * Menu type with no members of its own; all behaviour comes from UIMenu.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using Locus.NetMessage;

public class HeroMatchMenu : UIMenu
{
}
