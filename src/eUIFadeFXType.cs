/// <summary>
/// When a UI fade applies: None, OnEnable or OnDisable.
/// </summary>
public enum eUIFadeFXType
{
    None = 0,
    OnEnable = 1,
    OnDisable = 2,
}
