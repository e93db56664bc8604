/// <summary>
/// Hero vnums of the special-costume heroes whose card effect plays differently.
/// </summary>
public enum DM_CHAR_SET
{
    OSWALD_ER_SE_TUTO = 15901,
    ODEN_ER_SE = 15902,
    HALLOWEEN = 15903,
}
