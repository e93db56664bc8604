/*
 * Shows a help popup for a limited time and then hides it. Awake hides it, ShowHelpInfo sets the
 * countdown and activates it, and Update deactivates it once the countdown reaches zero.
 */
using UnityEngine;
using UnityEngine.UI;

public class BattleHelpInfo : MonoBehaviour
{
    float fActTime = 1.0f;

    void Awake()
    {
        gameObject.SetActive(false);
    }

    // Use this for initialization
    void Start ()
    {
    	
    }
    
    // Update is called once per frame
    void Update ()
    {
        if(fActTime > 0.0f)
        {
            fActTime -= Time.deltaTime;

            if(fActTime <= 0.0f)
            {
                gameObject.SetActive(false);
            }
        }
    }

    public void ShowHelpInfo(float fTime = 1.0f)
    {
        fActTime = fTime;
        gameObject.SetActive(true);
    }
}
