/*
 * Keeps the most recently awakened instance in sInstance, so other code can show or hide the goods
 * modal image without a scene reference.
 */
using UnityEngine;
using UnityEngine.UI;

public class GoodsBtnControlManager : MonoBehaviour
{
    public static GoodsBtnControlManager sInstance;
    public Image goodsModalImage;

    private void Awake()
    {
        sInstance = this;
    }

    public void OnModalImage()
    {
        goodsModalImage.gameObject.SetActive(true);
    }

    public void OffModalImgae()
    {
        goodsModalImage.gameObject.SetActive(false);
    }
}
