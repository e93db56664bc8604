using System;
using UnityEngine;
using System.IO;

/// <summary>
/// Resources Object Path와 Unique Id(Guid)
/// 
/// 사용법 :
/// 
/// Resources에 들어가는 오브젝트 타입별로 Resources안에 모두 폴더등을 만들어 정리를 하고
/// Resources와 그 안의 하위 폴더는 오브젝트를 지칭하는데 아무 영향을 주지 않음.
/// 
/// Resources에 Area1, SomeObject 폴더가 있고 그 안에 Someprefab의 폴더 경로는 다음과 같음
/// Assets/Resources/Area/SomeObject/Someprefab
/// 실제 오브젝트를 Load하는 때에는 Resources.Load하고 오브젝트와 GUID만을 넘겨주면 되므로 경로가 모여있는것은 굳이 의미가 없음.
/// 
/// </summary>

[System.Serializable]
public class PathObject<T> where T : UnityEngine.Object
{
    /// <summary>
    /// Resources 내의 특정 위치 경로를 나타냄
    /// </summary>
    [SerializeField]
    protected string resourcePath;

    /// <summary>
    /// ResourcePath의 유니크 식별자
    /// </summary>
    [SerializeField]
    protected string guid;


    public string ResourcePath
    {
        get
        {
            return resourcePath;
        }
    }

    /// <summary>
    /// ResourcePath를 기반으로 Object를 로드함
    /// 예전 루틴 - 번들리소스에 들어있어서는 Load실패함
    /// </summary>
    /// <returns></returns>
    public T GetValue()
    {
        // An empty or null path returns null without calling Resources.
        if (string.IsNullOrEmpty(resourcePath))
        {
            return null;
        }

        UnityEngine.Object loaded = UnityEngine.Resources.Load(GetPathRelativeResource(resourcePath), typeof(T));
        GameObject gameObject = loaded as GameObject;

        // If the load gives a GameObject but T is a component type, the component is looked up on
        // it by T's class name. Otherwise the result is cast, which gives null on a type mismatch.
        if (gameObject != null && typeof(T) != typeof(GameObject))
        {
            return gameObject.GetComponent(typeof(T).Name) as T;
        }
        else
        {
            return loaded as T;
        }
    }

    /// <summary>
    /// 번들에서 로드하도록 수정
    /// </summary>
    /// <returns></returns>
    public T GetBundleValue()
    {
        if (string.IsNullOrEmpty(resourcePath))
        {
            return null;
        }

        AudioClip loaded = BundleResources.Load<AudioClip>(GetBundlePathRelativeResource(resourcePath));

        return loaded as T;
    }

    /// <summary>
    /// For an empty path this returns null, not a request, so callers must check before yielding on
    /// it.
    /// </summary>
    public ResourceRequest GetValueAsync()
    {
        if (string.IsNullOrEmpty(resourcePath))
        {
            return null;
        }
        ResourceRequest resourcesRequest = UnityEngine.Resources.LoadAsync(GetPathRelativeResource(resourcePath), typeof(T));

        return resourcesRequest;
    }

    
    /// <summary>
    /// Builds a Resources.Load key from the folder without the Assets/Resources/ prefix plus the
    /// file name without its extension. Assets/Resources/Area/SomeObject/Someprefab.prefab becomes
    /// Area/SomeObject/Someprefab.
    /// </summary>
    public static string GetPathRelativeResource(string resourcePath)
    {
        string relativePath = Path.GetDirectoryName(resourcePath).Replace("Assets/Resources/", string.Empty);
        string fileName = Path.GetFileNameWithoutExtension(resourcePath);
        return  relativePath + "/" + fileName;
    }

    /// <summary>
    /// Same as GetPathRelativeResource, but strips the bundle TempResources prefix instead.
    /// </summary>
    public static string GetBundlePathRelativeResource(string resourcePath)
    {
        string relativePath = Path.GetDirectoryName(resourcePath).Replace("Assets/BundleResources/TempResources/", string.Empty);
        string fileName = Path.GetFileNameWithoutExtension(resourcePath);
        return  relativePath + "/" + fileName;
    }
}

[Serializable]
public class PathGameObject : PathObject<GameObject>
{
}

[Serializable]
public class PathMaterial : PathObject<Material>
{
}

[Serializable]
public class PathBehaviour : PathObject<MonoBehaviour>
{
}

[Serializable]
public class PathAudioClip : PathObject<AudioClip>
{
}
