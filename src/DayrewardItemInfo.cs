//출석 정보
public class DayrewardItemInfo
{
    /// <summary>
    /// Day number, starting from 1.
    /// </summary>
    public int num                  = 0;                // 인덱스
    public AttendRewardData rewardItem;                 // 보상 리스트
    public bool bGetCheck           = false;            // 보상 획득 체크
    public bool bCurrentCheck       = false;            // 현재 보상 체크
    public bool bDayReward          = true;     // 출석 보상
}
