using UnityEngine;

/// <summary>
/// An effect that spawns a prefab at its position every interval while it is running (a trail
/// of sparks behind a bullet).
/// </summary>
public class PointSpawner : Fx_Base
{
	/// <summary>
	/// What is spawned; nothing when unset.
	/// </summary>
	public GameObject spawnPrefab;

	/// <summary>
	/// Seconds between spawns.
	/// </summary>
	public float interval = 0.1f;

	/// <summary>
	/// Seconds a spawned object lives.
	/// </summary>
	public float spawnLifeTime = 1f;

	private float elapsed;

	private void Update()
	{
		if (!isRunning || spawnPrefab == null || interval <= 0f)
		{
			return;
		}
		elapsed += Time.deltaTime;
		if (elapsed < interval)
		{
			return;
		}
		elapsed = 0f;
		GameObject spawned = Instantiate(spawnPrefab, transform.position, transform.rotation) as GameObject;
		if (spawned != null && spawnLifeTime > 0f)
		{
			Destroy(spawned, spawnLifeTime);
		}
	}
}
