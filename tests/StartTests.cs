/*
 * Checks two starts of scene 0 on one save folder: the first makes the default user, reaches the
 * Home title, stores the uniqueID in PlayerPrefs and writes a save file without that ID as plain
 * text; the second loads the file back with a change made before quitting.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Issues 2 and 3: starting scene 0 makes the new player, or loads it back, and reaches the title.</summary>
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
        Assert.Equal("Cas", PlayerPrefs.GetString("uniqueID"));
        Assert.DoesNotContain("Cas", File.ReadAllText(Path.Combine(save, "64617461")));
        DataManager.Instance.LoadUser();
        var user = DataManager.activeUser;
        // New user defaults: money 100, premium 3, energy 7, version 2.3, final stage 59, nothing
        // unlocked and full volume.
        Assert.Equal(("Cas", 100, 3, 7, 2.3f, 59, 0, 1f), (user.uniqueID, user.money, user.premiumMoney, user.energy, user.ver, user.finalStageID, user.latestUnlockStageID, user.soundVolume));
        Assert.True(user.playBGM && user.playSfx && user.TutorialList.Count == 0 && user.stageList.Count == 0);
        Assert.Equal(new[] { "Cart - Cart001" }, user.carts.Select(c => c.cartName));
        Assert.Equal("Cart - Wheel001", user.cartUsed.wheelName);
        // Changed only in memory; Quit must save it for the second start to read 250.
        user.money = 250;
        Host.Quit();

        Game.Start(save);
        Assert.Equal(("Cas", 250), (DataManager.activeUser.uniqueID, DataManager.activeUser.money));
        Assert.Empty(Host.Errors);
    }
}
