/*
 * Toggles a sliding sub-menu. Each click flips the state, swaps the button sprite and plays the
 * contents animation forward or in reverse, and Update deactivates the scroll area once the
 * reverse animation stops.
 */
using UnityEngine;
using UnityEngine.UI;

public class SlidingMenuBtn : MonoBehaviour 
{
	public GameObject			mg_ScrollRect;
	public PositionAnimation	m_Contents;

	public Image				mi_BtnImage;
	public Sprite[]				msp_SubMenuBtn;

	private bool				mb_OpenState;
	private bool				mb_CloseState;

	void Start()
	{
		mb_OpenState = false;
		mi_BtnImage.sprite = msp_SubMenuBtn[1];
	}

	public void ClickSlidingBtn()
	{
		// Clicks made while an animation runs are ignored, so the state and the animation stay in
		// step.
		if(m_Contents.mb_IsPlay)
			return;

		mb_OpenState = !mb_OpenState;

		if(mb_OpenState)
			mi_BtnImage.sprite = msp_SubMenuBtn[0];
		else
			mi_BtnImage.sprite = msp_SubMenuBtn[1];

		StartSlidingAni();
	}

	void StartSlidingAni()
	{
		if(mb_OpenState)
		{
			mb_CloseState = true;
			m_Contents.ReversPlay();
		}
		else
		{
			mg_ScrollRect.SetActive(true);
			m_Contents.Play();
			mb_CloseState = false;
		}
	}

	void Update()
	{
		if(mb_CloseState && !m_Contents.mb_IsPlay && mg_ScrollRect.activeSelf)
		{
			mg_ScrollRect.SetActive(false);
		}
	}


}
