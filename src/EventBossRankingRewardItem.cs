using UnityEngine;

/// <summary>
/// Holds no behaviour; the empty Unity callbacks do nothing.
/// </summary>
public class EventBossRankingRewardItem : MonoBehaviour
{    
	// Use this for initialization
	void Start ()
    {
		
	}
	
	// Update is called once per frame
	void Update ()
    {
		
	}
}
