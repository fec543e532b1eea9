/*
 * Starts the app from the Loading scene and checks the health notice sprite. Once loading has
 * passed, it checks the menu and save of a first run: zero coins, level 1, no boxes, MaxCarIndex 2
 * and sign-in day 1.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class LaunchTests : GameTest
{
    [Fact]
    public void LoadingShowsTheHealthNoticeThenTheMenuWithANewSave()
    {
        Launch("Loading");
        Host.Run(1.5f);
        Assert.Equal("heath4399", Host.Find("LoadingScene/Heath").GetComponent<Image>().sprite.name);
        Host.Run(5);
        Assert.False(Shown("LoadingScene"));
        Assert.False(Shown("UiLoading(Clone)"));
        Assert.Equal("0", TextOf("Coin_Root/Text"));
        Assert.Equal("当前关卡:1", TextOf("Bg_Case/Lb_Case"));
        Assert.Equal("0", TextOf("Bt_Box1/Tip1"));
        Assert.Equal(1, Save.CaseIndex);
        Assert.Equal(2, Save.MaxCarIndex);
        Assert.Equal(1, PlayerPrefs.GetInt("SignDay"));
    }
}
