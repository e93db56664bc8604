/*
 * Starts a bundle patch from patchURL, optionally after clearing the asset cache. Each frame it
 * shows every public property of the returned progress object through reflection. Once
 * ProgressCode reads Done, a button loads testObjectPath once synchronously and once
 * asynchronously.
 */
using UnityEngine;
using System.Collections;
using System.Reflection;

public class BundleResourcesTest : MonoBehaviour {
	BundleResources.PatchProgress progress;

	[TextArea(3, 10)]
	public string patchURL;

	[TextArea(1, 10)]
	public string testObjectPath;

	public bool cleanCacheFirst = false;

	PropertyInfo[] infos;

	void Start() {
		if (cleanCacheFirst) {
			Caching.CleanCache();
		}
		progress = BundleResources.InitializePatch(patchURL, true);

		// DeclaredOnly limits the list to properties that PatchProgress declares itself, leaving
		// out inherited ones. The lookup runs once here instead of on every OnGUI pass.
		infos = typeof(BundleResources.PatchProgress).GetProperties(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public);
	}

	void OnGUI() {
		if (progress == null) {
			return;
		}

		foreach (var info in infos) {
			GUILayout.Label(info.Name + " / " + info.GetGetMethod().Invoke(progress, null));
		}

		if (progress != null) {
			if (progress.ProgressCode == BundleResources.PatchProgressCode.Done) {
				if (GUILayout.Button("Load Test Object")) {
					StartCoroutine(LoadTest(testObjectPath));
				}
			}
		}
	}

	IEnumerator LoadTest(string resourcesPath) {
		// Synchronous
		var syncObj = BundleResources.Load(resourcesPath);
		DBG.Log(syncObj.name + " has loaded synchronously");

		// Asynchronous
		var req = BundleResources.LoadAsync(resourcesPath);
		yield return req;
		DBG.Log(req.Asset.name + " has loaded asynchronously");
	}
}
