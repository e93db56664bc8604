/*
 * Shows a friend's hero icon and grade sprites with a status text; SetFriendState hides the entry
 * once it is summoned and otherwise sets the text from translation 6144.
 */
using UnityEngine;
using UnityEngine.UI;

public class FriendInfo : MonoBehaviour 
{
	public Image mi_HeroIcon;
	public Image mi_HeroGrade;
	public Text mt_Text;

	// Use this for initialization
	void Start ()
	{
	}
	
	// Update is called once per frame
	void Update () 
	{
	}

	public void SetFriendInfo(int icon, int grade )
	{
		mi_HeroIcon.sprite = EpicTales.s_Instance.getHeroIcon(icon);
		mi_HeroGrade.sprite = EpicTales.s_Instance.getHeroGradeIcon(grade);

		SetFriendState(false);
	}

	public void SetFriendState( bool bSummon = false )
	{
		if( bSummon )
		{
			gameObject.SetActive(false);
		}
		else
		{
			mt_Text.text = Translation.GetStr(6144);
		}
	}
}
