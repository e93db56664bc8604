/*
 * Holds references for a difficulty selector's buttons: images, lock overlays and texts for
 * normal, elite and hero buttons, enabled and disabled sprites, an open flag and an act count.
 */
using UnityEngine;
using UnityEngine.UI;

public class WorldMapLevelSelect : MonoBehaviour
{
    public Image levelSelectBtnImage;
    public LocalizedText levelSelectBtnText;

    public Image normalBtnImage;

    public Image eliteBtnImage;
    public Image eliteLockImage;
    public LocalizedText eliteBtnText;
    Sprite eliteDisableBG;
    Sprite eliteEnableBG;

    public Image heroLockImage;
    public Image herobtnImage;
    public LocalizedText heroBtnText;
    Sprite heroDisableBG;
    Sprite heroEnableBG;

    bool bOpen = false;
    int maxActCnt = 0;
}
