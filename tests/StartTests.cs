using System.Linq;
using Xunit;

// The start: the example host boots the menu and a level as a player reaches them.
public class StartTests : World
{
    [Fact]
    public void New_game_loads_the_first_level_with_weapons_objective_and_zombies()
    {
        Boot();
        Assert.Equal("tapped", Input("tap NewGame"));
        Frames(1);
        Assert.Equal("Level1", UnityEngine.Application.loadedLevelName);
        var player = Find<Agent_Human>();
        Assert.Equal(ShopManager.IAPid.defaultLightWeapon, player.WeaponSlots[0].SlotWeapon.GoogleIAPKey);
        Assert.Equal(ShopManager.IAPid.defaultHeavyWeapon, player.WeaponSlots[1].SlotWeapon.GoogleIAPKey);
        Assert.True(Named("Briefing").activeSelf);
        Input("tap BriefingOK");
        Frames(6);
        Assert.Equal("10", Named("KillText").GetComponent<UnityEngine.UI.Text>().text);
        Assert.True(UnityEngine.Object.FindObjectsOfType<AI_Agent_Enemy>().Any());
    }
}
