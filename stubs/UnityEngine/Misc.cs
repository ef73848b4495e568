// Stand-in for Unity's immediate-mode GUI, WWW and Android JNI classes (not Unity's code). GUILayout
// records the labels drawn this frame and answers Button for the label the host clicked; WWW fails,
// as no network is here; AndroidJavaClass/Object answer the package-manager calls from the host's
// list of installed packages.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    /// <summary>
    /// Layout calls here do nothing and ignore their options, unlike Unity, where they arrange the
    /// controls.
    /// </summary>
    public sealed class GUILayoutOption { }

    public static class GUILayout
    {
        internal static readonly List<string> labels = new List<string>();
        internal static readonly List<string> shownLabels = new List<string>();
        internal static string pendingButton;

        internal static void EndFrame()
        {
            shownLabels.Clear();
            shownLabels.AddRange(labels);
        }

        public static void BeginArea(Rect screenRect) { }
        public static void EndArea() { }
        public static void BeginVertical(params GUILayoutOption[] options) { }
        public static void EndVertical() { }
        public static void BeginHorizontal(params GUILayoutOption[] options) { }
        public static void EndHorizontal() { }
        public static void FlexibleSpace() { }
        public static void Space(float pixels) { }
        public static GUILayoutOption Width(float width) => new GUILayoutOption();
        public static GUILayoutOption Height(float height) => new GUILayoutOption();

        public static void Label(string text, params GUILayoutOption[] options) => labels.Add(text);

        /// <summary>
        /// Unity returns true when the user clicks; here only the label in pendingButton returns
        /// true, and only once, as it is then cleared.
        /// </summary>
        public static bool Button(string text, params GUILayoutOption[] options)
        {
            labels.Add(text);
            if (pendingButton != text) return false;
            pendingButton = null;
            return true;
        }

        public static string TextField(string text, params GUILayoutOption[] options) => text;
    }

    public class WWW : CustomYieldInstruction, IDisposable
    {
        public WWW(string url) { this.url = url; }
        public string url { get; }
        /// <summary>
        /// Unity's WWW downloads the URL; this one never does, and it reports a fixed error at
        /// once.
        /// </summary>
        public string error => "Cannot resolve destination host";
        public string text => "";
        public bool isDone => true;
        public override bool keepWaiting => false;
        public void Dispose() { }
    }

    public class AndroidJavaObject
    {
        internal static readonly List<string> installedPackages = new List<string>();
        readonly object value;

        internal AndroidJavaObject(object value) { this.value = value; }

        public T Call<T>(string methodName, params object[] args)
        {
            object result = methodName switch
            {
                "getPackageManager" => new AndroidJavaObject("packageManager"),
                "getInstalledPackages" => new AndroidJavaObject(installedPackages.ToList()),
                "size" => ((IList)value).Count,
                "get" => new AndroidJavaObject(((IList)value)[(int)args[0]]),
                _ => throw new Exception("java.lang.NoSuchMethodError: " + methodName)
            };
            return (T)result;
        }

        public T Get<T>(string fieldName) => fieldName == "packageName" ? (T)value : throw new Exception("java.lang.NoSuchFieldError: " + fieldName);

        public T GetStatic<T>(string fieldName) =>
            fieldName == "currentActivity" ? (T)(object)new AndroidJavaObject("activity") : throw new Exception("java.lang.NoSuchFieldError: " + fieldName);
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className) { }
    }
}
