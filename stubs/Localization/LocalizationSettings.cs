// Stand-in for Unity Localization's LocalizationSettings (UnityEngine.Localization.Settings): the available
// locales, the selected locale with its change event, and the selection as an async handle.
using System;
using System.Collections.Generic;
using UnityEngine.ResourceManagement.AsyncOperations;

namespace UnityEngine.Localization.Settings
{
    public class LocalesProvider
    {
        public List<Locale> Locales { get; } = new List<Locale>();

        /// <summary>Adding the first locale lets a pending selection complete.</summary>
        public void AddLocale(Locale locale)
        {
            if (locale == null || Locales.Contains(locale))
                return;
            Locales.Add(locale);
            LocalizationSettings.ResolvePending();
        }

        public Locale GetLocale(string code) => Locales.Find(l => l.Identifier.Code == code);
    }

    public static class LocalizationSettings
    {
        /// <summary>The PlayerPrefs key Unity's PlayerPrefLocaleSelector keeps the chosen locale under.</summary>
        public const string PlayerPrefKey = "selected-locale";

        static LocalesProvider available;
        static Locale selected;
        static AsyncOperation<Locale> selecting;

        public static event Action<Locale> SelectedLocaleChanged;

        static LocalizationSettings()
        {
            StandIn.UnityHost.Resetting += () =>
            {
                available = null;
                selected = null;
                selecting = null;
                SelectedLocaleChanged = null;
            };
        }

        public static LocalesProvider AvailableLocales => available ??= new LocalesProvider();

        /// <summary>
        /// Until set, the locale saved in PlayerPrefs, else the first available one (null with none).
        /// Setting a different locale saves it and raises SelectedLocaleChanged.
        /// </summary>
        public static Locale SelectedLocale
        {
            get => selected ??= PickStartupLocale();
            set
            {
                if (value == SelectedLocale)
                    return;
                selected = value;
                if (value != null)
                {
                    PlayerPrefs.SetString(PlayerPrefKey, value.Identifier.Code);
                    selecting?.Complete(value);
                }
                SelectedLocaleChanged?.Invoke(value);
            }
        }

        /// <summary>Done once a locale can be selected, that is once any locale is available.</summary>
        public static AsyncOperationHandle<Locale> SelectedLocaleAsync
        {
            get
            {
                selecting ??= new AsyncOperation<Locale>();
                if (!selecting.IsDone && SelectedLocale != null)
                    selecting.Complete(SelectedLocale);
                return new AsyncOperationHandle<Locale>(selecting);
            }
        }

        internal static void ResolvePending()
        {
            if (selecting != null && !selecting.IsDone && SelectedLocale != null)
                selecting.Complete(SelectedLocale);
        }

        static Locale PickStartupLocale()
        {
            var locales = AvailableLocales.Locales;
            if (locales.Count == 0)
                return null;
            var saved = PlayerPrefs.GetString(PlayerPrefKey, "");
            return AvailableLocales.GetLocale(saved) ?? locales[0];
        }
    }
}
