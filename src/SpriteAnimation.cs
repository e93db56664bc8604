/*
 * Shows the objects in imgObj one after another every fPlayTime seconds, and shown objects stay
 * visible. Init, run on enable, hides them all and restarts the countdown; Update shows the first
 * nCnt objects each time the countdown expires and stops once all are visible.
 */
using UnityEngine;

public class SpriteAnimation : MonoBehaviour {
	public GameObject[] imgObj;

	public float fPlayTime = 0.1f;

	public bool useRealTime;

	private float m_fActTime;
	private float lastRealTime;
	private int nCnt;

	void OnEnable()
	{
		Init();
	}

	public void Init()
	{
		for(int i = 0; i < imgObj.Length; ++i)
			imgObj[i].SetActive(false);

		lastRealTime = TimeManager.realtimeSinceStartup;
		nCnt = 0;
		m_fActTime = fPlayTime;
	}

	// Use this for initialization
	void Start () {

	}
	
	// Update is called once per frame
	void Update () {

		if( nCnt >= imgObj.Length ) return ;

		if (m_fActTime > 0.0f)
		{
			if(useRealTime)
			{
				m_fActTime -= (TimeManager.realtimeSinceStartup- lastRealTime);
			}
			else
			{
				m_fActTime -= Time.deltaTime ;
			}
			lastRealTime = TimeManager.realtimeSinceStartup;


			if (m_fActTime <= 0.0f)
			{
				nCnt++ ; 

				// Every object up to nCnt is activated again, not only the new one; with three
				// objects the third expiry activates indices 0, 1 and 2.
				for( int i = 0 ; i < nCnt ; ++i ) {
					
					imgObj[i].SetActive(true) ; 
				}

				
				m_fActTime = fPlayTime ; 
			}
		}
	}
}
