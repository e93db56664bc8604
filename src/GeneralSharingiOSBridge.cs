using UnityEngine;

#if UNITY_IPHONE
public class GeneralSharingiOSBridge
{
}
#endif
