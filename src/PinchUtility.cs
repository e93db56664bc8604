/*
 * Turns mouse-wheel scrolling and two-finger pinches into "OnZoom" messages carrying a float, sent
 * to this GameObject every frame. Having no receiver is allowed.
 */
using UnityEngine;

public class PinchUtility : MonoBehaviour
{
    void Update()
    {
        //마우스 호울로 줌
        float deltaDistance = Input.GetAxis("Mouse ScrollWheel");
        if (deltaDistance != 0)
        {
            gameObject.SendMessage("OnZoom", deltaDistance, SendMessageOptions.DontRequireReceiver);
        }

        //터치 핀치 줌
        if (Input.touchCount == 2)
        {
            Touch tocuh0 = Input.GetTouch(0);
            Touch touch1 = Input.GetTouch(1);
            // Each touch's position minus its deltaPosition gives where it was last frame.
            Vector2 prevPos0 = tocuh0.position - tocuh0.deltaPosition;
            Vector2 prevPos1 = touch1.position - touch1.deltaPosition;
            float prevMag = (prevPos0 - prevPos1).magnitude;
            float currentMag = (tocuh0.position - touch1.position).magnitude;
            // The previous gap minus the current gap: spreading from 100 to 150 pixels gives -50,
            // and pinching together gives a positive value.
            deltaDistance = prevMag - currentMag;
            // A scroll and a pinch in the same frame send two separate messages. The pinch value
            // is scaled by 0.01, so -50 becomes -0.5.
            gameObject.SendMessage("OnZoom", deltaDistance * 0.01f, SendMessageOptions.DontRequireReceiver);
        }
    }
}
