using UnityEngine;

/// <summary>
/// Straight-line mover that stands in for a navigation agent: while enabled it walks its object
/// towards the destination on the ground plane at speed, turning to face where it goes.
/// </summary>
public class SimpleAgent : MonoBehaviour
{
	/// <summary>
	/// Units per second.
	/// </summary>
	public float speed = 3.5f;

	/// <summary>
	/// Distance at which the destination counts as reached.
	/// </summary>
	public float stoppingDistance = 0.05f;

	private Vector3 destination;

	private bool hasDestination;

	private bool moved;

	/// <summary>
	/// Whether the agent moved in its last update.
	/// </summary>
	public bool IsMoved
	{
		get
		{
			return moved || (enabled && hasDestination && RemainingDistance() > stoppingDistance);
		}
	}

	/// <summary>
	/// Walks towards position; with hold the agent stays where it is (position is then its own
	/// place).
	/// </summary>
	public void SetDestination(Vector3 position, bool hold)
	{
		if (hold)
		{
			hasDestination = false;
			return;
		}
		destination = position;
		hasDestination = true;
	}

	/// <summary>
	/// Stops walking.
	/// </summary>
	public void Stop()
	{
		hasDestination = false;
		moved = false;
	}

	private void OnDisable()
	{
		moved = false;
	}

	private void Update()
	{
		moved = false;
		if (!hasDestination || speed <= 0f)
		{
			return;
		}
		Vector3 position = transform.position;
		Vector3 flat = new Vector3(destination.x - position.x, 0f, destination.z - position.z);
		float distance = flat.magnitude;
		if (distance <= stoppingDistance)
		{
			hasDestination = false;
			return;
		}
		float step = Mathf.Min(speed * Time.deltaTime, distance);
		Vector3 direction = flat / distance;
		transform.position = position + direction * step;
		transform.rotation = Quaternion.LookRotation(direction);
		moved = step > 0f;
	}

	private float RemainingDistance()
	{
		Vector3 position = transform.position;
		return new Vector2(destination.x - position.x, destination.z - position.z).magnitude;
	}
}
