/// <summary>
/// An entry of UIManager's popup history: the popup and the menu that was showing under it.
/// </summary>
public class PopupInfo
{
    public POPUPNAME_E m_PopupName = POPUPNAME_E.NONE;
    public MENUNAME_E m_TargetMenu = MENUNAME_E.NONE;
}
