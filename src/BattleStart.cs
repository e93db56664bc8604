/*
 * Button handler that asks the scene manager to load the battle scene.
 */
using UnityEngine;

public class BattleStart : MonoBehaviour {

    public void ClickBattleStart()
    {
        SceneManager.s_Instance.ChangeScene("BattleScene");
    }


}
