using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Holds one gauge layout: its rings and the background shown while it is active.
/// </summary>
public class TouchGageInfo : MonoBehaviour
{
    public List<TouchGage> touchGageList;
    public GameObject bg;

    // Use this for initialization
    void Start ()
    {
		
	}
	
	// Update is called once per frame
	void Update ()
    {
		
	}
}
