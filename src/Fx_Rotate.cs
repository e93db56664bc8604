using UnityEngine;

/// <summary>
/// Spins an effect object around its own axes, in degrees per second of game time.
/// </summary>
public class Fx_Rotate : MonoBehaviour
{
    public float rotationSpeedX;
    public float rotationSpeedY;
    public float rotationSpeedZ;

    void Update()
    {
        float dt = Time.deltaTime;
        transform.Rotate(new Vector3(rotationSpeedX * dt, rotationSpeedY * dt, rotationSpeedZ * dt));
    }
}
