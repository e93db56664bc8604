/// <summary>
/// Fade easing: None, Linear or EaseOutQuint; None is zero.
/// </summary>
public enum eUIFadeFXTweenType
{
    None = 0,
    Linear = 1,
    EaseOutQuint = 2,
}
