/// <summary>
/// The platform kind: Editor, Android or iOS, numbered 0 to 2.
/// </summary>
public enum eOSType
{
    Editor = 0,
    Android = 1,
    IOS = 2,
}
