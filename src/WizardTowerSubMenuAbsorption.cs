/*
 * Opens one of three child popups when its matching button is clicked; nothing in this class
 * closes them again.
 */
using UnityEngine;

public class WizardTowerSubMenuAbsorption : MonoBehaviour
{
    public GameObject mg_HeroSelectPopup;
    public GameObject mg_EquipSelectPopup;
    public GameObject mg_AllStepViewPopup;

    public void ClickHeroSelectPopup()
    {
        mg_HeroSelectPopup.SetActive(true);
    }

    public void ClickEquipSelectPopup()
    {
        mg_EquipSelectPopup.SetActive(true);
    }

    public void ClickAllStepViewPopup()
    {
        mg_AllStepViewPopup.SetActive(true);
    }
}
