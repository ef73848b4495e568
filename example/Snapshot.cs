// What the example prints: the screen's state as "key: value" lines (active texts and buttons,
// sprite names of enabled, active images and sprite renderers, open windows, the player, ads,
// camera, the last shared link, the connection indicator).
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public static class Snapshot
{
    /// <summary>
    /// Take fills these, and Key and Numbered read them, so those two give correct results only
    /// while a Take runs.
    /// </summary>
    static List<Transform> roots;
    static Dictionary<string, int> names;

    public static SortedDictionary<string, string> Take()
    {
        var lines = new SortedDictionary<string, string>();
        // FindObjectsOfType returns only active objects, and the roots are taken from them; each
        // root appears once.
        roots = Object.FindObjectsOfType<Transform>().Select(t => t.root).Distinct().ToList();
        // This counts every transform under those roots, inactive ones included, by name with
        // "(Clone)" removed, so "Item" and "Item(Clone)" count as one name used twice.
        names = roots.SelectMany(r => r.GetComponentsInChildren<Transform>(true)).GroupBy(t => Original(t.name)).ToDictionary(g => g.Key, g => g.Count());
        void Put(string key, string value)
        {
            // Empty values are dropped, and a repeated key keeps the last value; newlines become "
            // | " so each entry stays on one line.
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
        // Buttons on a Stage are left out because the map line reports stages; same-named buttons
        // are listed once.
        Put("buttons", string.Join(", ", Object.FindObjectsOfType<Button>().Where(b => b.IsInteractable() && Visible(b.gameObject) && b.GetComponent<Stage>() == null).Select(b => b.name).Distinct()));
        foreach (var text in Object.FindObjectsOfType<Text>())
            if (Visible(text.gameObject) && text.GetComponentInParent<Stage>() == null && text.transform.parent?.GetComponent<Button>() == null)
                Put("text " + Key(text.gameObject), text.text);
        foreach (var image in Object.FindObjectsOfType<Image>())
            if (image.enabled && image.sprite != null && image.sprite.name != "Button" && Visible(image.gameObject))
                Put("image " + Key(image.gameObject), image.sprite.name);
        foreach (var sprite in Object.FindObjectsOfType<SpriteRenderer>())
            if (sprite.sprite != null && sprite.GetComponent<Stage>() == null && sprite.GetComponentInParent<Stage>() == null)
                Put("sprite " + Key(sprite.gameObject), sprite.sprite.name);
        var stages = Object.FindObjectsOfType<Stage>();
        // This lists stages up to one past the newest unlocked: with latestUnlockStageID 3 that is
        // ids 0 to 4, and with no user ids 0 and 1.
        Put("map", string.Join(", ", stages.Where(s => s.stageId <= (user?.latestUnlockStageID ?? 0) + 1)
            .Select(s => s.name + (s.isLock ? " locked" : " unlocked, " + s.Stars.Count(x => x.activeSelf) + " stars"))));
        var banners = Object.FindObjectsOfType<AdsBanner>().Where(b => b.GetComponent<Button>() != null).Select(b => b.name);
        Put("ads banner", string.Join(", ", banners));
        if (UnityEngine.Camera.main != null) Put("camera viewport", UnityEngine.Camera.main.rect.ToString());
        Put("gui", string.Join(", ", Host.GuiLabels));
        Put("opened url", Host.OpenedUrls.LastOrDefault());
        Put("shared", Facebook.Unity.FB.SharedLink);
        Put("interstitials", GoogleMobileAds.Api.InterstitialAd.ShownCount.ToString());
        var indicator = GameObject.FindGameObjectWithTag("ConnectionIndicator");
        // The indicator reads as shown only when it is raised more than 1 unit above
        // Scenes.IndicatorRestY, so small drift still reads as hidden.
        if (indicator != null) Put("connection indicator", indicator.transform.localPosition.y > Scenes.IndicatorRestY + 1 ? "shown" : "hidden");
        return lines;
    }

    /// <summary>
    /// The name; a name repeated in the scene (copies' "(Clone)" aside) goes behind its parents' up
    /// to the nearest one whose name is unique, and siblings of one name are numbered
    /// ("Bag Slot 0/Item(Clone)/Amount").
    /// </summary>
    static string Key(GameObject go)
    {
        var t = go.transform;
        string key = Numbered(t);
        // The loop climbs while the current name is used more than once anywhere, so the first
        // ancestor with a unique name ends the path; if there is none, the path runs up to the
        // root.
        while (names[Original(t.name)] > 1 && t.parent != null)
        {
            t = t.parent;
            key = Numbered(t) + "/" + key;
        }
        return key;
    }

    static string Original(string name) => name.Replace("(Clone)", "");

    static string Numbered(Transform t)
    {
        // A root's siblings are the other roots, and only exact names match, so a clone is
        // numbered apart from the original; numbers start at 1, so the second "Slot" child is
        // "Slot[2]".
        var siblings = t.parent != null ? Enumerable.Range(0, t.parent.childCount).Select(t.parent.GetChild).ToList() : roots;
        var same = siblings.Where(s => s.name == t.name).ToList();
        return same.Count > 1 ? t.name + "[" + (same.IndexOf(t) + 1) + "]" : t.name;
    }

    static bool Visible(GameObject go)
    {
        var scale = go.transform.lossyScale;
        // An object scaled to zero on x or y counts as hidden even while it is active.
        return go.activeInHierarchy && scale.x != 0 && scale.y != 0;
    }
}
