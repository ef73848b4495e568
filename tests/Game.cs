using System;
using System.IO;
using System.Runtime.CompilerServices;
using UnityEngine;

/// <summary>Test helper: a fresh save folder and a started game on the example's scenes.</summary>
public static class Game
{
    public static string NewSave()
    {
        string folder = Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(folder);
        return folder;
    }

    /// <summary>A fresh save folder holding a copy of the example's save of that name (example/Saves).</summary>
    public static string SampleSave(string name, [CallerFilePath] string here = "")
    {
        string folder = NewSave();
        foreach (var file in Directory.GetFiles(Path.Combine(Path.GetDirectoryName(here), "..", "example", "Saves", name)))
            File.Copy(file, Path.Combine(folder, Path.GetFileName(file)));
        return folder;
    }

    /// <summary>The tutorials a player past the first rounds has seen.</summary>
    public static readonly string[] Seen = { "Home Tutorial", "Gameplay Tutorial", "Ice Tutorial", "How To Play" };

    /// <summary>Starts scene 0 on the folder as a fresh process does (also after a kill: no quit, no save).</summary>
    public static void Boot(string save, int width = 1080, int height = 1920)
    {
        GameManager.aspect = default; // the boot camera reads it before GameManager sets it
        Host.Reset(save);
        Host.SetScreen(width, height);
        Scenes.Register();
        Host.Start();
        Host.Step();
    }

    /// <summary>
    /// Boots on the folder and runs until Home is up; prepare sees the player before Home loads
    /// (seen lists the tutorials marked done).
    /// </summary>
    public static void Start(string save, int width = 1080, int height = 1920, Action<User> prepare = null, params string[] seen)
    {
        Boot(save, width, height);
        DataManager.activeUser.TutorialList.AddRange(seen);
        prepare?.Invoke(DataManager.activeUser);
        Host.Wait(1f);
    }

    /// <summary>A new player past the tutorials and the title screen, on Home.</summary>
    public static void StartOnHome(Action<User> prepare = null)
    {
        Start(NewSave(), prepare: prepare, seen: Seen);
        Host.Click("Play Button");
        Host.Wait(1f);
    }
}

public static class Play
{
    /// <summary>From Home: the stage's detail, then Play; runs until the round has started.</summary>
    public static void EnterStage(int stageId)
    {
        var home = UnityEngine.Object.FindObjectOfType<HomeManager>();
        var tile = System.Linq.Enumerable.First(UnityEngine.Object.FindObjectsOfType<Stage>(), s => s.stageId == stageId);
        home.ShowDetail(tile);
        Host.Wait(0.5f);
        Host.Click("Play Stage Button");
        Host.Wait(1f);
    }

    /// <summary>Taps what the selected customer still needs, shuffling when the board lacks it.</summary>
    public static bool ServeCurrent(float timeout = 20f)
    {
        var gc = GameController.Instance;
        for (float t = 0; t < timeout; t += Host.FrameTime)
        {
            if (gc.gameplayState != GameController.GameplayState.SELLING || gc.currentCustomerList.Count == 0) { Host.Step(); continue; }
            var needs = gc.ingEachCustomerList[gc.currentCustIndex];
            var need = System.Linq.Enumerable.FirstOrDefault(needs, d => System.Linq.Enumerable.First(d.Values) > 0);
            if (need == null) return true;
            var model = System.Linq.Enumerable.First(need.Keys);
            var slot = System.Linq.Enumerable.FirstOrDefault(gc.ingredientList, s => s.GetComponent<Ingredient>().ingredientData == model && s.GetComponent<BoxCollider2D>().enabled);
            if (slot == null) gc.ShuffleIngredient();
            else Host.Touch(slot);
            Host.Wait(0.4f);
            if (!gc.currentCustomerList.Contains(gc.choosenCustomer?.gameObject)) return true;
        }
        return false;
    }
}
