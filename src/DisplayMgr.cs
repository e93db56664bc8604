/*
 * Scrolls a message across the screen from right to left a set number of times, then hides itself.
 * SetDisplay starts the text at x 2048, puts emptyObj at the text's preferred width minus 683 as a
 * tail marker, and turns the object on. Each Update frame then moves the text 10 units left. Once
 * the marker leaves the camera viewport on the left, the text restarts at 2048, or it is
 * deactivated after the last pass.
 */
using UnityEngine;
using UnityEngine.UI;

public class DisplayMgr : MonoBehaviour
{
    public Text disPlayMsg;
    public Camera disPlayCam;

    public RectTransform disPlayRect;
    public RectTransform emptyObj;

    bool bShow;
    float fMoveTime = 10f;

    int replayCount = 2;

    void Start()
    {

    }

    void Update()
    {
        if (bShow)
        {
            disPlayRect.anchoredPosition3D = new Vector3(disPlayMsg.transform.localPosition.x - fMoveTime, -110, 0);
            Vector3 vPos = disPlayCam.WorldToViewportPoint(emptyObj.transform.position);
            if (vPos.x < 0)
            {
                replayCount--;
                if (replayCount == 0)
                {
                    bShow = false;
                    this.gameObject.SetActive(false);
                }
                else
                {
                    disPlayRect.anchoredPosition3D = new Vector3(2048, -110, 0);
                }
            }
        }
    }

    /// <summary>
    /// With replay 2 the text crosses twice; every call resets the count, so a new message restarts
    /// the passes.
    /// </summary>
    public void SetDisplay(string msg, int replay = 2)
    {
        disPlayRect.anchoredPosition3D = new Vector3(2048, -110, 0);

        disPlayMsg.text = msg;
        emptyObj.anchoredPosition3D = new Vector3(disPlayMsg.preferredWidth - 683, 0, 0);
        bShow = true;
        replayCount = replay;

        this.gameObject.SetActive(true);
    }
}
