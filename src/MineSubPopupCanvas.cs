/*
 * Holds the mine popup's overlay, countdown text and reset button, and builds the summary popup
 * when it is first needed. The MineAllOpenPopup property loads the prefab, parents it under this
 * canvas at unit scale and the origin, and caches the component; the reset button passes the click
 * to MinePopup.
 */
using UnityEngine;
using UnityEngine.UI;

public class MineSubPopupCanvas : MonoBehaviour
{
    [HideInInspector]
    public MineAllOpenPopup m_MineAllOpenPopup;

    public GameObject mg_AllOpenBg;
    public GameObject mg_Time;
    public GameObject mg_ResetBtn;

    public Text mt_Time;

    public MineAllOpenPopup MineAllOpenPopup {
        get
        {
            if (null == m_MineAllOpenPopup)
            {
                GameObject popupGo = BundleResources.Load("Prefabs/UI/Popup/MineAllOpenPopup") as GameObject;

                var minePopup = (GameObject)GameObject.Instantiate(popupGo, Vector3.zero, Quaternion.identity);

                // SetParent keeps the world position by default, so the local scale and position
                // are reset right after.
                minePopup.transform.SetParent(transform);

                minePopup.transform.localScale = Vector3.one;
                minePopup.transform.localPosition = Vector3.zero;

                m_MineAllOpenPopup = minePopup.GetComponent<MineAllOpenPopup>();
            }

            return m_MineAllOpenPopup;
        }
    }
    public void ClickResetMine()
    {
        UIManager.s_Instance.m_MinePopup.ClickResetMine();
    }
}
