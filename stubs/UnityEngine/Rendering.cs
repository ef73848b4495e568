// Stand-in for Unity's sprites, renderers, cameras, canvases, animators, particles and audio (not
// Unity's code). Nothing is drawn or heard: each keeps the state the scripts set and read. Sprites and
// clips are blank placeholders with names (Host.Sprite, Host.Clip).
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public sealed class Sprite : Object
    {
        internal Sprite() { }
    }

    public sealed class AudioClip : Object
    {
        internal float clipLength;
        internal AudioClip() { }
        public float length => clipLength;
    }

    public class Renderer : Component
    {
        public bool enabled = true;
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;
        public Color color = Color.white;
        public Vector2 size = Vector2.one;
        public int sortingOrder;
    }

    public enum RenderMode { ScreenSpaceOverlay, ScreenSpaceCamera, WorldSpace }

    public class Canvas : Behaviour
    {
        public RenderMode renderMode;
        public Camera worldCamera;
        public float scaleFactor = 1f;
        public float referencePixelsPerUnit = 100f;
    }

    /// <summary>
    /// Screen and world coordinates are the same (one to one), so ScreenToWorldPoint returns its
    /// argument.
    /// </summary>
    public class Camera : Behaviour
    {
        public Rect rect = new Rect(0, 0, 1, 1);

        public static Camera main =>
            Object.FindObjectsOfType<Camera>().FirstOrDefault(c => c.enabled && c.gameObject.CompareTag("MainCamera"));

        public int pixelWidth => (int)(Screen.width * rect.width);

        public int pixelHeight => (int)(Screen.height * rect.height);

        public float aspect => (float)pixelWidth / pixelHeight;

        public Vector3 ScreenToWorldPoint(Vector3 position) => position;
    }

    public static class RectTransformUtility
    {
        /// <summary>
        /// The camera is ignored and the point comes back unchanged, as screen and world
        /// coordinates match here; Unity projects the point through the camera.
        /// </summary>
        public static Vector2 WorldToScreenPoint(Camera cam, Vector3 worldPoint) => worldPoint;
    }

    public class Animator : Behaviour
    {
        readonly Dictionary<string, object> parameters = new Dictionary<string, object>();
        public float speed = 1f;
        public string currentState { get; private set; } = "";

        public void SetBool(string name, bool value) => parameters[name] = value;
        public bool GetBool(string name) => parameters.TryGetValue(name, out var v) && v is bool b && b;
        /// <summary>
        /// Layer and normalizedTime are ignored here. Unity's Animator has no currentState member:
        /// this stub only keeps the name last passed to Play, so tests can read it.
        /// </summary>
        public void Play(string stateName, int layer = -1, float normalizedTime = 0f) => currentState = stateName;
    }

    public class ParticleSystem : Component
    {
        public struct MinMaxCurve
        {
            public float constant;
            public MinMaxCurve(float constant) { this.constant = constant; }
            public static implicit operator MinMaxCurve(float constant) => new MinMaxCurve(constant);
        }

        /// <summary>A view of the system, as in Unity: setting a member of a copy sets the system's.</summary>
        public struct MainModule
        {
            readonly ParticleSystem system;
            internal MainModule(ParticleSystem system) { this.system = system; }
            public float duration { get => system.duration; set => system.duration = value; }
            public MinMaxCurve startLifetime { get => system.startLifetime; set => system.startLifetime = value.constant; }
            public bool loop { get => system.loop; set => system.loop = value; }
        }

        public float duration = 1f;
        public float startLifetime = 1f;
        public bool loop;
        /// <summary>As in Unity: the system plays whenever its object becomes active (spawned copies too).</summary>
        public bool playOnAwake = true;
        float playedAt = float.NaN;

        public MainModule main => new MainModule(this);

        public bool isPlaying =>
            !float.IsNaN(playedAt) && (loop || Time.time - playedAt < duration + startLifetime);

        public void Play() => playedAt = Time.time;

        public void Stop() => playedAt = float.NaN;
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1f;
        public bool loop;
        float endsAt = float.NegativeInfinity;

        public bool isPlaying => Time.realtimeSinceStartup < endsAt;

        public void Play()
        {
            if (clip == null) return;
            endsAt = loop ? float.PositiveInfinity : Time.realtimeSinceStartup + clip.length;
        }

        public void PlayOneShot(AudioClip oneShot)
        {
            if (oneShot == null) return;
            endsAt = Math.Max(endsAt, Time.realtimeSinceStartup + oneShot.length);
        }

        public void Stop() => endsAt = float.NegativeInfinity;
    }
}
