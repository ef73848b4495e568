/*
 * Drives the game through the Game and Host helpers to check how the active user is saved,
 * reloaded, migrated and rebuilt. Each test makes a fresh save folder, starts on it, changes the
 * user or its file, then quits or boots again and reads the user back, so the order of these calls
 * matters.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>Issue 3: the player profile, its save file, saving, reset and super user.</summary>
public class ProfileTests
{
    /// <summary>
    /// Path of the user's save file inside a save folder; the tests delete or overwrite it to make
    /// loading fail.
    /// </summary>
    static string File64(string save) => Path.Combine(save, "64617461");

    /// <summary>
    /// Columns are the saved version, stage and energy, then the expected stage and energy after
    /// reload: a 2.2 save at stage 39 becomes 40 with energy 7, while 2.2 at 38 and 2.3 at 39 keep
    /// their values.
    /// </summary>
    [Theory]
    [InlineData(2.2f, 39, 3, 40, 7)]
    [InlineData(2.2f, 38, 9, 38, 9)]
    [InlineData(2.3f, 39, 3, 39, 3)]
    public void AnOlderSaveIsMigratedWhenItIsLoaded(float ver, int stage, int energy, int newStage, int newEnergy)
    {
        string save = Game.NewSave();
        // prepare plants the older values in the new user, and Quit writes them out for the next
        // Start to load.
        Game.Start(save, prepare: u => (u.ver, u.latestUnlockStageID, u.energy) = (ver, stage, energy));
        Host.Quit();

        Game.Start(save);
        var user = DataManager.activeUser;
        Assert.Equal((2.3f, newStage, newEnergy), (user.ver, user.latestUnlockStageID, user.energy));
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void PauseAndFocusLossSaveButResumeDoesNot()
    {
        string save = Game.NewSave();
        Game.Start(save);
        Host.Quit();
        Game.Start(save);
        DataManager.activeUser.money = 111;
        // Pausing saves, so a reboot shows 111, and losing focus saves 222, but unpausing and
        // regaining focus do not save, so 333 is lost.
        Host.Pause(true);
        Game.Boot(save);
        Assert.Equal(111, DataManager.activeUser.money);
        DataManager.activeUser.money = 222;
        Host.Focus(false);
        Game.Boot(save);
        Assert.Equal(222, DataManager.activeUser.money);
        DataManager.activeUser.money = 333;
        Host.Pause(false);
        Host.Focus(true);
        Game.Boot(save);
        Assert.Equal(222, DataManager.activeUser.money);
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void AMissingOrDamagedSaveFileIsNotLoaded()
    {
        string save = Game.NewSave();
        Game.Start(save);
        Host.Quit();
        File.Delete(File64(save));
        // Cleared first so that a null afterwards proves this load failed.
        DataManager.activeUser = null;
        Game.Boot(save);
        Assert.Null(DataManager.activeUser);
        Assert.Contains(Host.Errors, e => e.Contains("DataManager.LoadUser"));

        // A file of 64 zero bytes must fail to load just as a missing file does.
        File.WriteAllBytes(File64(save), new byte[64]);
        Game.Boot(save);
        Assert.Null(DataManager.activeUser);
        Assert.Contains(Host.Errors, e => e.Contains("DataManager.LoadUser"));

    }

    [Fact]
    public void DebugButtonsMakeASuperUserOrResetThePlayer()
    {
        string save = Game.NewSave();
        Game.Start(save);
        // LoadUser reads back what the button stored, so the checks cover the save and not only
        // memory.
        Host.Click("Super User Button");
        DataManager.Instance.LoadUser();
        var user = DataManager.activeUser;
        Assert.Equal(("Cas2", 100000, 100, 99, 59), (user.uniqueID, user.money, user.premiumMoney, user.energy, user.latestUnlockStageID));
        Assert.Equal(new[] { "Home Tutorial", "Gameplay Tutorial", "Ice Tutorial" }, user.TutorialList);
        Assert.Equal(59, user.OpenStageList.Count);
        Assert.Equal("Cas2", PlayerPrefs.GetString("uniqueID"));
        Host.Quit();

        Game.Start(save);
        Assert.False(Object.FindObjectsOfType<Stage>().Single(s => s.stageId == 59).isLock);
        // Reset keeps the uniqueID but sets money to 100, the unlocked stage to 0 and clears the
        // tutorials.
        Host.Click("Reset User Button");
        DataManager.Instance.LoadUser();
        user = DataManager.activeUser;
        Assert.Equal(("Cas2", 100, 0, 0), (user.uniqueID, user.money, user.latestUnlockStageID, user.TutorialList.Count));
        Assert.Empty(Host.Errors);
    }
}
