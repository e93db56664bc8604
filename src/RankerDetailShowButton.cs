/*
 * Tooltip button subclass whose down-event override only defers to ToolTipButton; its Start and
 * Update are empty.
 */
using UnityEngine;
using UnityEngine.UI;

public class RankerDetailShowButton : ToolTipButton 
{
	void Start () 
	{
	}
	void Update () 
	{
	}

	protected override void PrefareDownEvent()
	{
		base.PrefareDownEvent();
	}
}
