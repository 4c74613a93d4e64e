// Stand-in for I2 Localization's language switch: SetLanguage keeps the current language in
// LocalizationManager.CurrentLanguage (there are no translated texts here).
using UnityEngine;

namespace I2.Loc
{
    public static class LocalizationManager
    {
        /// <summary>The one place the current language is kept.</summary>
        public static string CurrentLanguage { get; set; }

        /// <summary>A fresh start (EngineRuntime.Reset).</summary>
        internal static void ResetState() { CurrentLanguage = null; }
    }

    public class SetLanguage : MonoBehaviour
    {
        public string _Language;

        public void ApplyLanguage()
        {
            LocalizationManager.CurrentLanguage = _Language;
            Debug.Log("Language: " + _Language);
        }
    }
}
