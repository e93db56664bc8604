/*
 * Spawns an effect prefab when an animation event calls OnAnimEffect. The effect is placed at the
 * configured bone or, with no bone, at the owning character, and linked to it through
 * Fx_ParentDummy. It is destroyed after playTime seconds. The CharObj is cached in Start, so
 * events fired before Start runs have no character to use.
 */
using UnityEngine;

public class AnimationEventEffect : MonoBehaviour {
    public Transform bone;
    CharObj obj;
    public float playTime = 2.0f;
	// Use this for initialization
	void Start () {
        obj = GetComponent<CharObj>();
	}
	
	// Update is called once per frame
	void Update () {
	
	}

    void OnAnimEffect(string effPath)
    {
       // The event string is a path under Resources/Prefabs/Effect/; a path that loads nothing
       // makes the event do nothing.
       GameObject effectPrefab = Resources.Load("Prefabs/Effect/" + effPath) as GameObject;
        if (effectPrefab == null)
            return;

        // Both branches differ only in the anchor transform, which supplies the spawn pose and
        // becomes ParentDummy.
        if (bone == null)
        {
            GameObject ef = Instantiate(effectPrefab, obj.gameObject.transform.position, obj.gameObject.transform.rotation) as GameObject;
            Fx_ParentDummy r = ef.GetComponent<Fx_ParentDummy>();
            r = r == null ? ef.AddComponent<Fx_ParentDummy>() : r;
            r.ParentDummy = obj.gameObject.transform;
            r.ParentObj = obj;
            DestroyObject(ef, playTime);

        }
        else
        {
            GameObject ef = Instantiate(effectPrefab, bone.position, bone.rotation) as GameObject;
            Fx_ParentDummy r = ef.GetComponent<Fx_ParentDummy>();
            r = r == null ? ef.AddComponent<Fx_ParentDummy>() : r;
            r.ParentDummy = bone;
            r.ParentObj = obj;
            DestroyObject(ef, playTime);
        }
    }
}
