using System.Collections;
using UnityEngine;

/// <summary>
/// Runs coroutines for static code (the managers' loading-bar waits) on one hidden object that
/// survives scene loads, so a wait does not end when the object that asked for it goes away.
/// </summary>
public class StaticCoroutine : MonoBehaviour
{
    private static StaticCoroutine s_Instance;

    public static Coroutine StartStaticCoroutine(IEnumerator routine)
    {
        if (s_Instance == null)
        {
            GameObject go = new GameObject("StaticCoroutine");
            DontDestroyOnLoad(go);
            s_Instance = go.AddComponent<StaticCoroutine>();
        }
        return s_Instance.StartCoroutine(routine);
    }

    void OnDestroy()
    {
        if (s_Instance == this)
            s_Instance = null;
    }
}
