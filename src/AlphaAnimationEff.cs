/*
 * Fades a UI Graphic along an AnimationCurve. Enabling the component sets the Graphic's alpha to
 * 1, caches the curve's keys and records the start time from TimeManager. Each Update then sets
 * the Graphic's alpha to the curve's value at the elapsed time. Updates stop once the elapsed time
 * passes the last key.
 */
using UnityEngine;
using UnityEngine.UI;

public class AlphaAnimationEff : MonoBehaviour
{
    public AnimationCurve FontSizeCuve = new AnimationCurve(new Keyframe(0, 1), new Keyframe(0.5f, 1));

    public Graphic mt_Target;
    bool mb_Start = false;

    float Realtime;
    Keyframe[] FontOffsets;
    float movementStart { get { return time + stay; } }
    float offsetEnd;
    float totalEnd;
    bool inverseOffset;
    float time;
    float stay;
    float offset;

    void OnEnable()
    {
        mt_Target.color = new Color(mt_Target.color.r, mt_Target.color.g, mt_Target.color.b,1f);
        FontOffsets = FontSizeCuve.keys;
        mb_Start = true;
        time = TimeManager.realtimeSinceStartup;
        offset = 0;
    }
    void Update()
    {
        if (!mb_Start) return;

        Realtime = TimeManager.realtimeSinceStartup;
        offsetEnd = FontOffsets[FontOffsets.Length - 1].time;
        totalEnd = offsetEnd;

        float movCurrent = Realtime - movementStart;

        offset = FontSizeCuve.Evaluate(movCurrent);


        // The frame that crosses the last key's time still writes its color below before updates
        // stop.
        if (movCurrent > totalEnd)
        {
            mb_Start = false;
        }

        float alphaFont = 0;
        alphaFont = offset;
        alphaFont = inverseOffset ? -alphaFont : alphaFont;


        // RGB is replaced with white; with the default curve (1 at 0 s, 1 at 0.5 s) the alpha
        // stays 1 for about half a second.
        mt_Target.color = new Color(1f, 1f, 1f, alphaFont);
 
    }
}
