/*
 * Keeps one persistent top object whose first instance instantiates the EpicTales prefab; later
 * copies destroy themselves until CoRestart clears s_Instance.
 */
using UnityEngine;

public class TopSingleTone : MonoBehaviour {

    public static TopSingleTone s_Instance = null;

	void Awake () {
        if (s_Instance != null && s_Instance != this)
        {
            Destroy(gameObject);
            return;
        }

        s_Instance = this;
        DontDestroyOnLoad(this);

        // Only the surviving instance reaches this line, so the prefab is created once per
        // instance.
        Instantiate(Resources.Load("Prefabs/EpicTales/EpicTales"));
	}
	
	void Start () {	}
	void Update () {	}
}
