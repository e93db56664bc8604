/*
 * Destroys its own GameObject removeTime seconds after Start, so removeTime must be set before
 * Start runs.
 */
using UnityEngine;
using System.Collections;

public class RemoveVFX : MonoBehaviour {
	public float removeTime = 0.2f;

	// Use this for initialization
	void Start () {
		StartCoroutine(coRemoveVFX(removeTime));
	}
	
	protected IEnumerator coRemoveVFX(float time) {
		yield return new WaitForSeconds(time);
		Destroy(gameObject);
	}
}
