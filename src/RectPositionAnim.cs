/*
 * Moves a RectTransform's anchored position from one point to another over mf_AniTime seconds,
 * driven from Update. Play and ReversPlay choose the direction and store the offset, and
 * AniProcess advances a 0-to-1 progress each frame, snaps to the target at the end, and hands off
 * to CheckAnimation, which restarts, reverses or stops according to m_Animation. Loop and PingPong
 * start by themselves when the component is enabled.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;

public class RectPositionAnim : MonoBehaviour {
	public UIAnimationState_E m_Animation ;
	public RectTransform mt_TargetObj ;

	public Vector3 mv3_FixInitPosition ; 
	public Vector3 mv3_FromPosition ;
	public Vector3 mv3_ToPosition ;

	public float mf_AniTime ;
	[HideInInspector]

	public bool mb_IsPlay ;

	private Vector3 mv3_StartPosition ;
	private Vector3 mv3_TargetPosition ;

	private Vector3 mv3_MoveValue ;
	float mf_Frame ; 

	private float   mf_AniFrame ; // 애니메이션 시간
	// AniState 설정 
	private bool mb_PingPongState ;

	bool mb_Start ; 

	void OnDisable()
	{
	}

	void OnEnable()
	{
		if( m_Animation == UIAnimationState_E.Loop || 
		   m_Animation == UIAnimationState_E.PingPong )
		{
			Play() ;
		}
	}

	public void Play() 
	{
		// A call made while a run is in progress is ignored, so CheckAnimation must clear
		// mb_IsPlay before starting the next run.
		if( mb_IsPlay ) return ;

		mb_IsPlay = true ;

		mf_AniFrame = 0.0f ; 


		mv3_StartPosition = mv3_FromPosition ; 
		mv3_TargetPosition = mv3_ToPosition ; 


		// The offset is start minus target, so start - offset * progress gives the start at 0 and
		// the target at 1; for example, from (0,0,0) to (100,0,0) the offset is (-100,0,0), and at
		// progress 0.25 the position is x = 25.
		mv3_MoveValue = mv3_StartPosition - mv3_TargetPosition ; 
	}

	public void ReversPlay() 
	{
		if( mb_IsPlay ) return ;

		mb_IsPlay = true ;

		mf_AniFrame = 0.0f ; 


		mv3_StartPosition = mv3_ToPosition ; 
		mv3_TargetPosition = mv3_FromPosition ; 


		mv3_MoveValue = mv3_StartPosition - mv3_TargetPosition ; 
	}

	void Update() 
	{
		AniProcess() ; 
	}

	void AniProcess()
	{
		if( mb_IsPlay == false ) return ; 

		if( mf_AniTime < 1.0f )
		{
			mf_Frame = Time.deltaTime * ( 1.0f / mf_AniTime ) ; 
		}
		else
		{
			mf_Frame = Time.deltaTime / mf_AniTime  ; 
		}

		// The last step that would reach or pass 1 is not applied; the object is placed exactly on
		// the target instead, so it never overshoots.
		if( mf_AniFrame + mf_Frame < 1.0f )
		{
			mf_AniFrame += mf_Frame ; 

			Vector3 Value = mv3_MoveValue * mf_AniFrame ; 
			
			mt_TargetObj.anchoredPosition3D = 
				new Vector3( mv3_StartPosition.x - Value.x ,
				            mv3_StartPosition.y - Value.y , 
				            mv3_StartPosition.z - Value.z );
		}
		else 
		{
			
			mt_TargetObj.anchoredPosition3D = mv3_TargetPosition ; 
			
			CheckAnimation() ; 
		}

	
	}

	System.Collections.IEnumerator coAnimationProcess()
	{
		mb_IsPlay = true ; 

		mf_AniFrame = 0 ; 
		
		mv3_MoveValue = mv3_StartPosition - mv3_TargetPosition ; 

		float frame = Time.deltaTime / mf_AniTime  ; 
		while( mf_AniFrame + frame < 1.0f )
		{
			mf_AniFrame += frame ; 

			Vector3 Value = mv3_MoveValue * mf_AniFrame ; 

			mt_TargetObj.anchoredPosition3D = 
				new Vector3( mv3_StartPosition.x - Value.x ,
				            mv3_StartPosition.y - Value.y , 
				            mv3_StartPosition.z - Value.z );


			yield return null ; 
		}

		mt_TargetObj.anchoredPosition3D = mv3_TargetPosition ; 

		CheckAnimation() ; 
	}


	void CheckAnimation()
	{

		mb_IsPlay = false ; 

		switch( m_Animation )
		{
		case UIAnimationState_E.Loop:
			Play() ; 
			break;
		case UIAnimationState_E.PingPong:
			// The flag flips on every completed run, so the two directions alternate: the first
			// finish plays in reverse and the next one forward.
			mb_PingPongState = !mb_PingPongState ; 
			if( mb_PingPongState )
			{
				ReversPlay() ; 
			}
			else
			{
				Play() ; 
			}
			break;
		case UIAnimationState_E.OneShot:
			
			break;
			
		}
	}
}
