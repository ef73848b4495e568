using System;
using System.IO;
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

    /// <summary>Starts scene 0 on the folder and runs until Home is up.</summary>
    public static void Start(string save, int width = 1080, int height = 1920)
    {
        Host.Reset(save);
        Host.SetScreen(width, height);
        Scenes.Register();
        Host.Start();
        Host.Wait(1f);
    }
}
