// The host (not Unity's API): what the Unity player and the device do, for the example and the
// tests. It registers scenes and asset bundles, makes prefabs and placeholder art, starts scene 0,
// steps frames and plays the player's touches, keys, clicks and drags.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace UnityEngine
{
    public static class Host
    {
        public const float FrameTime = 1f / 30f;

        /// <summary>Destroys everything and clears the engine's and the stand-ins' state.</summary>
        public static void Reset(string saveFolder)
        {
            Engine.Reset();
            Time.Reset();
            Input.Reset();
            Physics.Reset();
            AssetBundle.Reset();
            Debug.errors.Clear();
            Application.openedUrls.Clear();
            AndroidJavaObject.installedPackages.Clear();
            GUILayout.labels.Clear();
            GUILayout.shownLabels.Clear();
            GUILayout.pendingButton = null;
            EventSystem.current = null;
            Random.InitState(1);
            Screen.SetResolution(1080, 1920, true);
            Application.persistentDataPath = saveFolder;
            Application.version = "2.3";
            PlayerPrefs.Forget();
            StandIns.Reset();
        }

        public static void AddScene(string name, Action build) => Engine.scenes.Add((name, build));

        /// <summary>A bundle file; build makes its assets each time it is loaded (inside Asset mode).</summary>
        public static void AddBundle(string fileName, Func<IEnumerable<Object>> build) => AssetBundle.registered[fileName] = build;

        /// <summary>The manifest bundle: one AssetBundleManifest answering the given dependencies.</summary>
        public static void AddManifest(string fileName, Dictionary<string, string[]> dependencies) =>
            AddBundle(fileName, () => new Object[] { new AssetBundleManifest { name = "AssetBundleManifest", dependencies = dependencies } });

        /// <summary>Builds a hierarchy as an asset (a prefab): outside the scene, no lifecycle, not found.</summary>
        public static T Asset<T>(Func<T> build)
        {
            Engine.assetDepth++;
            try { return build(); }
            finally { Engine.assetDepth--; }
        }

        public static Sprite Sprite(string name) => new Sprite { name = name };

        public static AudioClip Clip(string name, float length = 1f) => new AudioClip { name = name, clipLength = length };

        public static void SetScreen(int width, int height) => Screen.SetResolution(width, height, true);

        public static List<string> InstalledPackages => AndroidJavaObject.installedPackages;

        public static IReadOnlyList<string> Errors => Debug.errors;

        public static IReadOnlyList<string> OpenedUrls => Application.openedUrls;

        /// <summary>The labels drawn by OnGUI in the last frame.</summary>
        public static IReadOnlyList<string> GuiLabels => GUILayout.shownLabels;

        public static bool Running => !Engine.quitting;

        /// <summary>Loads the first scene (no OnLevelWasLoaded for it); Start runs with the first frame.</summary>
        public static void Start(int scene = 0)
        {
            SynchronizationContext.SetSynchronizationContext(new MainLoopContext());
            Engine.LoadScene(scene);
        }

        public static void Step(float dt = FrameTime)
        {
            if (SynchronizationContext.Current is not MainLoopContext)
                SynchronizationContext.SetSynchronizationContext(new MainLoopContext());
            if (Running) Engine.Frame(dt);
        }

        public static void Wait(float seconds, float dt = FrameTime)
        {
            for (float t = 0; t < seconds - 1e-4f && Running; t += dt) Step(dt);
        }

        public static void Touch(Vector2 screenPosition) => Input.QueueTouch(screenPosition);

        public static void Touch(GameObject target) => Touch(target.transform.position);

        public static void Key(KeyCode key) => Input.QueueKey(key);

        public static void Mouse(Vector3 position, bool press = false)
        {
            Input.mousePosition = position;
            if (press) Input.QueueMouseDown(0);
        }

        public static void ClickGui(string label) => GUILayout.pendingButton = label;

        public static GameObject FindActive(string name) => Engine.SceneObjects().FirstOrDefault(g => Named(g.transform, name) && g.activeInHierarchy);

        /// <summary>Selects the button and invokes its onClick when it is active, interactable and its graphic takes raycasts.</summary>
        public static bool Click(Button button)
        {
            if (button == null || !button.isActiveAndEnabled || !button.IsInteractable()) return false;
            if (button.targetGraphic != null && !button.targetGraphic.raycastTarget) return false; // no raycast reaches it
            EventSystem.current?.SetSelectedGameObject(button.gameObject);
            button.Press();
            try { button.onClick.Invoke(); }
            catch (Exception e) { Debug.LogException(e); }
            return true;
        }

        /// <summary>By name, or "Parent/Name" for the names repeated in a scene.</summary>
        public static bool Click(string name) =>
            Click(Object.FindObjectsOfType<Button>().FirstOrDefault(b => Named(b.transform, name) && b.IsInteractable()) ??
                  Object.FindObjectsOfType<Button>().FirstOrDefault(b => Named(b.transform, name)));

        static bool Named(Transform b, string name) => b.name == name || b.parent != null && b.parent.name + "/" + b.name == name;

        /// <summary>Pointer down and begin drag on from's handlers, drag and end drag over to.</summary>
        public static void Drag(GameObject from, GameObject to)
        {
            var system = EventSystem.current;
            Vector2 start = from.transform.position, end = to.transform.position;
            var data = new PointerEventData(system) { position = start };
            try
            {
                Handler<IPointerDownHandler>(from)?.OnPointerDown(data);
                Handler<IBeginDragHandler>(from)?.OnBeginDrag(data);
                data.position = end;
                Handler<IDragHandler>(from)?.OnDrag(data);
                Handler<IEndDragHandler>(from)?.OnEndDrag(data);
            }
            catch (Exception e) { Debug.LogException(e); }
        }

        static T Handler<T>(GameObject go) where T : class => go.GetComponentInParent<T>();

        public static void Quit() => Application.Quit();

        public static void Pause(bool paused) => Engine.Broadcast("OnApplicationPause", paused);

        public static void Focus(bool focused) => Engine.Broadcast("OnApplicationFocus", focused);
    }
}
