// Stand-in for I2 Localization's LocalizationManager (a Unity plug-in, not available here): the
// language sources, the current language and term translation. Sources[0] is loaded from a CSV
// data file (first column the term, one column per language): LocalizationManager.TermsFile if
// set, else the GAME_LOCALIZATION_FILE environment variable, else data/Localization.csv beside
// the program.
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

namespace I2.Loc
{
    public static class LocalizationManager
    {
        /// <summary>The environment variable that names the terms file.</summary>
        public const string TermsFileVariable = "GAME_LOCALIZATION_FILE";

        public static List<LanguageSource> Sources = new List<LanguageSource>();

        private static string _termsFile;
        private static LanguageSource _fileSource;
        private static string _currentLanguage;

        static LocalizationManager()
        {
            PlayerLoop.Resetting += ResetSources;
        }

        /// <summary>The CSV file that Sources[0] is loaded from. Setting it drops the loaded
        /// sources, so the next use loads the new file.</summary>
        public static string TermsFile
        {
            get
            {
                if (!string.IsNullOrEmpty(_termsFile)) return _termsFile;
                var fromEnv = Environment.GetEnvironmentVariable(TermsFileVariable);
                if (!string.IsNullOrEmpty(fromEnv)) return fromEnv;
                return Path.Combine(AppContext.BaseDirectory, "data", "Localization.csv");
            }
            set
            {
                _termsFile = value;
                ResetSources();
            }
        }

        public static string CurrentLanguage
        {
            get
            {
                InitializeIfNeeded();
                return _currentLanguage;
            }
            set
            {
                InitializeIfNeeded();
                if (string.IsNullOrEmpty(value) || value == _currentLanguage || !GetAllLanguages().Contains(value)) return;
                _currentLanguage = value;
                LocalizeAll();
            }
        }

        /// <summary>Makes sure the terms file is loaded as Sources[0]; terms added or removed
        /// since stay as they are.</summary>
        public static void UpdateSources()
        {
            if (_fileSource == null || !Sources.Contains(_fileSource))
            {
                _fileSource = LanguageSource.LoadCsv(TermsFile);
                Sources.Insert(0, _fileSource);
            }
            if (string.IsNullOrEmpty(_currentLanguage) || !GetLanguages().Contains(_currentLanguage))
            {
                var languages = GetLanguages();
                _currentLanguage = languages.Count > 0 ? languages[0] : string.Empty;
            }
        }

        public static List<string> GetAllLanguages(bool SkipDisabled = true)
        {
            InitializeIfNeeded();
            return GetLanguages();
        }

        /// <summary>The translation of the term in the current language; null when no source
        /// holds the term or it has no text in any language.</summary>
        public static string GetTermTranslation(string Term)
        {
            return GetTermTranslation(Term, true, 0);
        }

        public static string GetTermTranslation(string Term, bool FixForRTL, int maxLineLengthForRTL = 0)
        {
            // Right-to-left fixing applies to right-to-left languages only; none is loaded here.
            if (string.IsNullOrEmpty(Term)) return null;
            InitializeIfNeeded();
            foreach (var source in Sources)
            {
                if (source.TryGetTranslation(Term, _currentLanguage, out var translation)) return translation;
            }
            return null;
        }

        private static void InitializeIfNeeded()
        {
            if (_fileSource == null || !Sources.Contains(_fileSource)) UpdateSources();
        }

        private static List<string> GetLanguages()
        {
            var result = new List<string>();
            foreach (var source in Sources)
            {
                foreach (var language in source.GetLanguages())
                {
                    if (!result.Contains(language)) result.Add(language);
                }
            }
            return result;
        }

        /// <summary>Re-applies the translations of every Localize component (after a language
        /// change).</summary>
        private static void LocalizeAll()
        {
            foreach (var localize in UnityEngine.Object.FindObjectsOfType<Localize>())
            {
                localize.OnLocalize(true);
            }
        }

        private static void ResetSources()
        {
            Sources.Clear();
            _fileSource = null;
            _currentLanguage = null;
        }
    }
}
