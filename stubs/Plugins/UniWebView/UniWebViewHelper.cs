// Stand-in for UniWebView 2's UniWebViewHelper (global namespace).
using UnityEngine;

/// <summary>
/// Screen size in the units web view insets use (screen pixels here).
/// </summary>
public static class UniWebViewHelper
{
	public static int screenWidth { get { return Screen.width; } }

	public static int screenHeight { get { return Screen.height; } }
}
