using UnityEngine;
using UnityEngine.UI;

// 아레나 출전 선택 화면의 셀
public class ArenaSelectHeroCell : BattleSettingHeroCell {
    /// <summary>
    /// Shows the selection state of the given info; no other visuals are set here.
    /// </summary>
    public void OnVisible(BattleSettingHeroInfo info) {
        visibleInfo = info;

        SelectCell(info.mb_isSelect);
    }
}
