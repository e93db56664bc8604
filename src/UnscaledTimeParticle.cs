using UnityEngine;

// Simple script that updates particle simulation automatically using unscaled delta time.
public class UnscaledTimeParticle : MonoBehaviour
{
    ParticleSystem particleSystem;

    /// <summary>
    /// Requires a ParticleSystem on the same object.
    /// </summary>
    void Awake()
    {
        particleSystem = GetComponent<ParticleSystem>();
    }

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {
        // Moves the particles forward by real frame time, so they keep playing while timeScale is
        // slowed or 0.
        particleSystem.Simulate(Time.unscaledDeltaTime, true, false);
    }
}
