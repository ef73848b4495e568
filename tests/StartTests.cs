using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Issue 2: starting scene 0 creates or loads the player and reaches the title screen.</summary>
public class StartTests
{
    [Fact]
    public void FirstStartCreatesThePlayerAndASecondStartLoadsIt()
    {
        string save = Game.NewSave();
        Game.Start(save);
        Assert.Equal("Home", UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
        Assert.True(Host.FindActive("Title Canvas") != null);
        Assert.Equal(GameManager.GameState.TITLE, GameManager.gameState);
        var user = DataManager.activeUser;
        Assert.Equal((100, 3, 7), (user.money, user.premiumMoney, user.energy));
        Assert.Equal("Cart - Cart001", user.cartUsed.cartName);
        Assert.True(File.Exists(Path.Combine(save, "64617461")));
        Assert.DoesNotContain("Cart - Cart001", File.ReadAllText(Path.Combine(save, "64617461")));
        user.money = 250;
        Host.Quit();

        Game.Start(save);
        Assert.Equal(250, DataManager.activeUser.money);
        Assert.Empty(Host.Errors);
    }
}
