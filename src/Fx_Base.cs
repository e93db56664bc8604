using UnityEngine;

/// <summary>
/// Base of the effect scripts that a bullet starts and stops with itself (isRunning).
/// </summary>
public class Fx_Base : MonoBehaviour
{
	/// <summary>
	/// Whether the effect is running; bullets switch it with their flight.
	/// </summary>
	public bool isRunning = true;
}
