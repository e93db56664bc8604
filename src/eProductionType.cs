/// <summary>
/// Three production kinds numbered 0 to 2; Mine is the zero default.
/// </summary>
public enum eProductionType
{
    Mine = 0,
    Town = 1,
    SpellAcademy = 2,
}
