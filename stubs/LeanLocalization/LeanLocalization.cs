// Stand-in for the Lean Localization plug-in (not its code): phrases with a text and/or an object
// (such as a Sprite) per language, read in the current language. A phrase with no text for the
// language reads as its own name.
using System.Collections.Generic;
using UnityEngine;

namespace Lean.Localization
{
    public static class LeanLocalization
    {
        static readonly Dictionary<(string phrase, string language), (string text, Object obj)> translations =
            new Dictionary<(string, string), (string, Object)>();

        public static string CurrentLanguage { get; set; } = "English";

        public static string GetTranslationText(string phrase) =>
            translations.TryGetValue((phrase, CurrentLanguage), out var t) && t.text != null ? t.text : phrase;

        public static Object GetTranslationObject(string phrase) =>
            translations.TryGetValue((phrase, CurrentLanguage), out var t) ? t.obj : null;

        /// <summary>
        /// Not the plug-in's API: the host enters here what the plug-in's phrase components hold in
        /// the scene (the Inspector data): the phrase's text and/or object in one language.
        /// </summary>
        public static void AddTranslation(string phrase, string language, string text = null, Object obj = null) =>
            translations[(phrase, language)] = (text, obj);

        internal static void Reset()
        {
            translations.Clear();
            CurrentLanguage = "English";
        }
    }
}
