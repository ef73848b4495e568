// What the example prints: the screen's state as "key: value" lines (active texts and buttons,
// sprite names of active images and sprite renderers, open windows, the player, ads, camera).
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public static class Snapshot
{
    public static SortedDictionary<string, string> Take()
    {
        var lines = new SortedDictionary<string, string>();
        void Put(string key, string value)
        {
            if (!string.IsNullOrEmpty(value)) lines[key] = value.Replace("\n", " | ");
        }
        Put("scene", SceneManager.GetActiveScene().name + " (" + GameManager.gameState + (GameController.Instance != null ? ", " + GameController.Instance.gameplayState : "") + ")");
        var user = DataManager.activeUser;
        if (user != null)
            Put("player", "coins " + user.money + ", gems " + user.premiumMoney + ", energy " + user.energy + ", newest stage " + (user.latestUnlockStageID + 1) + (NetworkManager.THIS != null && NetworkManager.THIS.IsLoggedIn ? ", logged in" : ", logged out"));
        var setting = GameManager.Instance != null ? GameManager.Instance.setting : null;
        if (setting != null)
            Put("settings", "music " + (setting.PlayMusic ? "on" : "off") + ", sfx " + (setting.PlaySfx ? "on" : "off") + ", notifications " + (setting.NotificationOn ? "on" : "off") + ", volume " + setting.volume);
        Put("windows", string.Join(", ", Object.FindObjectsOfType<WindowElement>().Select(w => w.name)));
        Put("buttons", string.Join(", ", Object.FindObjectsOfType<Button>().Where(b => b.IsInteractable() && Visible(b.gameObject) && b.GetComponent<Stage>() == null).Select(b => b.name).Distinct()));
        foreach (var text in Object.FindObjectsOfType<Text>())
            if (Visible(text.gameObject) && text.GetComponentInParent<Stage>() == null && text.transform.parent?.GetComponent<Button>() == null)
                Put("text " + Key(text.gameObject), text.text);
        foreach (var image in Object.FindObjectsOfType<Image>())
            if (image.sprite != null && image.sprite.name != "Button" && Visible(image.gameObject))
                Put("image " + Key(image.gameObject), image.sprite.name);
        foreach (var sprite in Object.FindObjectsOfType<SpriteRenderer>())
            if (sprite.sprite != null && sprite.GetComponent<Stage>() == null && sprite.GetComponentInParent<Stage>() == null)
                Put("sprite " + Key(sprite.gameObject), sprite.sprite.name);
        var stages = Object.FindObjectsOfType<Stage>();
        Put("map", string.Join(", ", stages.Where(s => s.stageId <= (user?.latestUnlockStageID ?? 0) + 1)
            .Select(s => s.name + (s.isLock ? " locked" : " unlocked, " + s.Stars.Count(x => x.activeSelf) + " stars"))));
        var banners = Object.FindObjectsOfType<AdsBanner>().Where(b => b.GetComponent<Button>() != null).Select(b => b.name);
        Put("ads banner", string.Join(", ", banners));
        if (UnityEngine.Camera.main != null) Put("camera viewport", UnityEngine.Camera.main.rect.ToString());
        Put("gui", string.Join(", ", Host.GuiLabels));
        Put("opened url", Host.OpenedUrls.LastOrDefault());
        return lines;
    }

    /// <summary>The name, behind its parent's for the names repeated in a scene (slot parts, customer parts).</summary>
    static string Key(GameObject go)
    {
        var parent = go.transform.parent;
        bool repeated = Object.FindObjectsOfType<Transform>().Select(t => t.root).Distinct()
            .SelectMany(r => r.GetComponentsInChildren<Transform>(true)).Count(t => t.name == go.name) > 1;
        return repeated && parent != null ? parent.name + "/" + go.name : go.name;
    }

    static bool Visible(GameObject go)
    {
        var scale = go.transform.lossyScale;
        return go.activeInHierarchy && scale.x != 0 && scale.y != 0;
    }
}
