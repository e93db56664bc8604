/*
 * Animates a fill-image gauge toward a target ratio: the UpdateValue overloads set NewValue, and
 * Update eases Value toward it each frame, clamped to 0 to 1.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIBarMgr : MonoBehaviour
{
    public Image    GuageBar;

    public float Value = 1.0f;
    public float NewValue = 1.0f;
    float Speed = 10.0f;
    // Use this for initialization
    void Awake()
    {
        if (GuageBar != null)
        {
            GuageBar.fillAmount = 0.0f;
        }
    }

    // Use this for initialization
    void Start()
    {

    }
    void Update()
    {
        if(GuageBar != null)
        {

            // The factor Speed * deltaTime, e.g. 10 * 0.016 = 0.16, closes about 16% of the gap
            // per frame.
            Value = Mathf.Lerp(Value, NewValue, Speed * Time.deltaTime);
            Value = Mathf.Clamp(Value, 0.0f, 1.0f);

            GuageBar.fillAmount = Value;
        }
    }
    public void                  UpdateValue(float HP, float MaxHP)
    {
        NewValue = HP / MaxHP;
    }
    public void                 UpdateValue(float Percent)
    {
        NewValue = Percent;
    }
    /// <summary>
    /// A MaxHP of zero leaves the target unchanged; doubles keep large long values precise before
    /// the cast.
    /// </summary>
    public void                 UpdateValue(long hp, long MaxHP)
    {
        if(MaxHP ==0)
            return;

        NewValue = (float)((double)hp / (double)MaxHP);
    }
}
