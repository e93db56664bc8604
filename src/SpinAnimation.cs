/*
 * Spins the target about its z axis, one full turn every mf_Time seconds, using either scaled
 * frame time or real elapsed time.
 */
using UnityEngine;

public class SpinAnimation : MonoBehaviour {
	public Transform mt_Target ; 

	public float mf_Time ;

	public bool useRealTime;

	private float   mf_Frame  ; // 애니메이션 시간
	private float lastRealTime;

	void OnEnable()
	{
		lastRealTime = TimeManager.realtimeSinceStartup;
	}

	void Update() 
	{
		SpinAni() ; 
	}


	void SpinAni()
	{
		if(useRealTime)
		{
			// While timeScale is 0 no progress is added, but lastRealTime is still refreshed
			// below, so the paused time is not counted when play resumes.
			if(Time.timeScale > 0)
			{
				mf_Frame += (TimeManager.realtimeSinceStartup- lastRealTime) / mf_Time ; 
			}
		}
		else
		{
			mf_Frame += Time.deltaTime / mf_Time ; 
		}
		lastRealTime = TimeManager.realtimeSinceStartup;

		if( mf_Frame >= 1.0f )
		{

			mf_Frame = 0 ; 
		}


		mt_Target.localEulerAngles = new Vector3( 0.0f ,0.0f , 360.0f * mf_Frame ) ;

	}
}
