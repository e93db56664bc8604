/*
 * A Unity component whose Start and Update callbacks perform no work.
 */
using UnityEngine;

public class WizardTowerSubMenuOptionStoneUpgrade : MonoBehaviour
{
    void Start()
    {
    
    }

    void Update()
    {
    
    }
}
