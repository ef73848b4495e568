// Stand-in for the Facebook SDK's example menus' base classes (not its code): MenuBase draws a menu
// with GUILayout (GetGui) and keeps the last result in Status/LastResponse and in LogView, which
// keeps the log lines.
using System.Collections.Generic;
using UnityEngine;

namespace Facebook.Unity.Example
{
    public abstract class MenuBase : MonoBehaviour
    {
        public string Status { get; protected set; } = "Ready";

        public string LastResponse { get; protected set; } = "";

        protected abstract void GetGui();

        protected virtual void OnGUI()
        {
            GUILayout.Label(Status);
            GetGui();
        }

        protected bool Button(string label) => GUILayout.Button(label);

        protected void LabelAndTextField(string label, ref string text)
        {
            GUILayout.Label(label);
            text = GUILayout.TextField(text);
        }

        protected void HandleResult(IResult result)
        {
            if (result == null)
            {
                Status = "Error - no response";
                LastResponse = "";
            }
            else if (!string.IsNullOrEmpty(result.Error))
            {
                Status = "Error - " + result.Error;
                LastResponse = result.RawResult;
            }
            else if (result.Cancelled)
            {
                Status = "Cancelled";
                LastResponse = result.RawResult;
            }
            else
            {
                Status = "Success";
                LastResponse = result.RawResult;
            }
            LogView.AddLog(Status + ": " + LastResponse);
        }
    }

    public static class LogView
    {
        static readonly List<string> lines = new List<string>();

        public static IReadOnlyList<string> Lines => lines;

        public static void AddLog(string log) => lines.Add(log);

        internal static void Reset() => lines.Clear();
    }
}
