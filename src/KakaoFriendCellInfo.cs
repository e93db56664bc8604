/// <summary>
/// Data for one image row: the url to load, empty until set.
/// </summary>
public class KakaoFriendCellInfo
{
    public string url = string.Empty;
}
