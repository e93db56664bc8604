/*
 * Points the tutorial at a character: it places a ring over the character's ground position on the
 * UI camera, then rotates and fills a line toward it, green for player characters and red for the
 * rest.
 */
using UnityEngine;
using UnityEngine.UI;

public class TutorialTarget : MonoBehaviour {

    public Image ring;
    public Image redLine;
    public Image greenLine;

    public Sprite redTarget;
    public Sprite greenTarget;

    public RectTransform rectTrans;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

    public void SetTarget(CharObj obj)
    {
        rectTrans.anchoredPosition3D = new Vector3(0.0f, 384.0f, 0.0f);
        
        // Character의 World Position은 Height가 없으므로 별도로 UI카메라에서의 위치를 얻고 찍어야 한다.
        Vector3 targetPos = Vector3.zero;
        // The height is dropped, so the ring marks the point on the ground under the character.
        Vector3 targetWorldPos = new Vector3(obj.gameObject.transform.position.x, 0.0f, obj.gameObject.transform.position.z);

        targetPos = Camera.main.WorldToViewportPoint(targetWorldPos);
        targetPos.z = 0.0f;

        // The viewport point from the main camera is turned back into world space with the camera
        // under btnInfo's parent, which puts the ring on the UI.
        ring.gameObject.transform.position = BattleMgr.s_Instance.btnInfo.transform.parent.GetComponentInChildren<Camera>().ViewportToWorldPoint(targetPos);

        if(obj.IsPlayer() == true)
        {
            redLine.gameObject.SetActive(false);
            greenLine.gameObject.SetActive(true);
            ring.sprite = greenTarget;
            
            greenLine.gameObject.transform.localPosition = new Vector3(-70.0f, -205.0f, 0.0f);

            //레인보우 조각 이미지일때는 이상한 결과가 나옴
            float fRotateAngle = Mathf.Atan2(ring.gameObject.transform.position.y - greenLine.gameObject.transform.position.y,
                                ring.gameObject.transform.position.x - greenLine.gameObject.transform.position.x) * 180.0f / Mathf.PI;

            greenLine.gameObject.transform.localRotation = Quaternion.Euler(0.0f, 0.0f, fRotateAngle + 270.0f);

            float dis = Vector3.Distance(greenLine.gameObject.transform.localPosition, ring.gameObject.transform.localPosition);
            // The fill grows with distance, reaching full at 450 local units on the green side and
            // at 665 on the red side.
            greenLine.fillAmount = (dis / 450.0f);
            DBG.Log(dis);
        }
        else
        {
            redLine.gameObject.SetActive(true);
            greenLine.gameObject.SetActive(false);

            ring.sprite = redTarget;
            
            redLine.gameObject.transform.localPosition = new Vector3(-215.0f, -195.0f, 0.0f);

            float fRotateAngle = Mathf.Atan2(ring.gameObject.transform.position.y - redLine.gameObject.transform.position.y,
                                ring.gameObject.transform.position.x - redLine.gameObject.transform.position.x) * 180.0f / Mathf.PI;

            redLine.gameObject.transform.localRotation = Quaternion.Euler(0.0f, 0.0f, fRotateAngle + 270.0f);

            redLine.fillAmount = 1.0f;

            float dis = Vector3.Distance(redLine.gameObject.transform.localPosition, ring.gameObject.transform.localPosition);
            redLine.fillAmount = (dis / 665.0f);
            DBG.Log(dis);
        }
    }
}
