/*
 * Scroll cell that stores the given hero info and applies its selection state.
 */
using UnityEngine;
using UnityEngine.UI;

public class UnitSelectCell : BattleSettingHeroCell {
    void Awake() {
    }

    public void OnVisible(BattleSettingHeroInfo info) {
        visibleInfo = info;
        SelectCell(info.mb_isSelect);
    }
}
