// 몬스터 세팅창에서 영혼석 장착 부분

public class SoulStoneCellInfo {
    /// <summary>
    /// Position of the row in the list.
    /// </summary>
    public int mi_Index;                //!< 리스트에 출력될 순서
    public ProtoSoulStone m_ProtoSoulStone;  // 몬스터가 가진 영혼석 정보
    public bool mb_Select;              //!< 영혼석 사용 여부
}
