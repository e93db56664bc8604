using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One tab in the sticker picker.
/// </summary>
public class ChatStampTab : MonoBehaviour {
    public Image stampImg;
    public GameObject stampObj;

    // Use this for initialization
    void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

    /// <summary>
    /// The selected tab is enlarged to 1.2 and shows its stickers.
    /// </summary>
    public void SetStamp(bool bShow)
    {
		if(bShow)
            stampImg.gameObject.transform.localScale = new Vector3(1.2f, 1.2f, 1.0f);
        else
            stampImg.gameObject.transform.localScale = Vector3.one;
        stampObj.SetActive(bShow);
    }
}
