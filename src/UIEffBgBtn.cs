using UnityEngine;

/// <summary>
/// Full-screen background button of a UI effect (such as the hero-get effect): a tap ends the
/// effect by destroying destroyObj.
/// </summary>
public class UIEffBgBtn : MonoBehaviour
{
    /// <summary>Object removed on tap; the effect sets it before it is shown.</summary>
    public GameObject destroyObj;

    public void Click()
    {
        if (destroyObj != null)
            Destroy(destroyObj);
        destroyObj = null;
    }
}
