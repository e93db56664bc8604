/// <summary>
/// The lord's name-change popup. The UI framework creates, shows and hides it (Init/Show/Hide);
/// nothing in the game opens it or renames a lord.
/// </summary>
public class ChangeUserNamePopup : UIPopup
{
}
