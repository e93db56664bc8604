using System;
using UnityEngine;

/// <summary>
/// A reward drop effect in battle: a treasure box or gold that pops out where a monster died,
/// rises and falls back, then removes itself.
/// </summary>
public class RewardObject : MonoBehaviour
{
    /// <summary>Seconds the drop lives before it removes itself.</summary>
    public float lifeTime = 1.5f;
    /// <summary>Start speed of the pop, in units per second.</summary>
    public Vector3 velocity = Vector3.zero;
    public float gravity = 40f;

    float elapsed = 0f;
    Vector3 groundPos;

    /// <summary>
    /// Drops count treasure boxes at pos. Nothing is made without a prefab or for a count below 1.
    /// </summary>
    public static void MakeTreasure(GameObject prefab, int count, Vector3 pos)
    {
        for (int i = 0; i < count; i++)
        {
            // Boxes fan out evenly around the drop point.
            float angle = (count > 1) ? (360f / count) * i : 0f;
            Make(prefab, pos, angle, 2.5f);
        }
    }

    /// <summary>
    /// Drops the gold of a kill at pos; one coin effect per started 100 gold, at most 5.
    /// </summary>
    public static void MakeMoney(GameObject prefab, int money, Vector3 pos)
    {
        if (money <= 0)
            return;

        int count = Mathf.Clamp((money + 99) / 100, 1, 5);
        for (int i = 0; i < count; i++)
        {
            float angle = (count > 1) ? (360f / count) * i : 0f;
            Make(prefab, pos, angle, 1.5f);
        }
    }

    static RewardObject Make(GameObject prefab, Vector3 pos, float angle, float spread)
    {
        if (prefab == null)
            return null;

        GameObject obj = Instantiate(prefab, pos, Quaternion.identity) as GameObject;
        if (obj == null)
            return null;

        RewardObject drop = obj.GetComponent<RewardObject>();
        if (drop == null)
            drop = obj.AddComponent<RewardObject>();

        float rad = angle * Mathf.Deg2Rad;
        drop.velocity = new Vector3(Mathf.Cos(rad) * spread, 12f, Mathf.Sin(rad) * spread);
        drop.groundPos = pos;
        return drop;
    }

    void Update()
    {
        elapsed += Time.deltaTime;

        // A simple throw: up, then back down onto the ground height it started from.
        Vector3 p = transform.position + velocity * Time.deltaTime;
        velocity.y -= gravity * Time.deltaTime;
        if (p.y < groundPos.y)
        {
            p.y = groundPos.y;
            velocity = Vector3.zero;
        }
        transform.position = p;

        if (elapsed >= lifeTime)
            Destroy(gameObject);
    }
}
