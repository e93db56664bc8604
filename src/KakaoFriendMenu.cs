/*
 * SettingMenu clears the scroller and adds a single KakaoFriendCellInfo holding a fixed image url,
 * so after each call the list shows one row.
 */
using UnityEngine;
using UnityEngine.UI;

public class KakaoFriendMenu : MonoBehaviour
{
    public ReuseableScroller scroller;


    public void SettingMenu()
    {
        SettingScroller();
    }

	void SettingScroller()
    {
        scroller.Clear();

        var data = new KakaoFriendCellInfo();

        data.url = "https://encrypted-tbn1.gstatic.com/images?q=tbn:ANd9GcRg_I5yPbWrTAoXZjxkhp4rz3mlu8M-rOPfkjByhuBLD11GKoi8nw";

        scroller.Add(data);
    }
}
