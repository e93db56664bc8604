/// <summary>
/// Result codes of the board service. Success, None and NONE are the same value: callers test
/// success under each of the three names.
/// </summary>
public enum BoardErrorCode
{
    Success = 0,
    None = 0,
    NONE = 0,
    NotExist = 1,
    AlreadyRecommand = 2,
    CantRecommand = 3,
    InvalidInput = 4,
    InvalidSig = 5,
    DBError = 102,
    NetworkError = 125,
}
