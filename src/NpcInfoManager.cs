/*
 * Publishes the last awakened instance statically and holds an array of GameObjects.
 */
using UnityEngine;

public class NpcInfoManager : MonoBehaviour
{
	public static NpcInfoManager sInstance;

    public GameObject[] npcModelList;

    void Awake()
    {
        sInstance = this;
    }
}
