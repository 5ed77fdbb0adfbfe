/*
 * Maps string ids to per-language text from the game balance locales table and returns the entry
 * for the current language index. Initialize must run first. It builds the language list, reads
 * the system language, then sets English, resolves its index and fills the dictionary. Get and
 * ChangeLanguage depend on the list order, because each id's values array is indexed by that
 * language's position in _langs.
 */
using System.Collections.Generic;
using UltimateFishmaster.Data;
using UnityEngine;

namespace UltimateFishmaster
{
    public sealed class Localization
    {
        #region Private Variables

        private bool _isInitialized;
        private string _currentLang = "en";
        private List<string> _langs = new List<string>();
        /// <summary>
        /// Stays -1 until Initialize or ChangeLanguage resolves a language. Get returns empty text
        /// while this is -1 and Initialize has not run.
        /// </summary>
        private int _currentLangIndex = -1;
        Dictionary<string, string[]> _dictionary = new Dictionary<string, string[]>();

        #endregion

        #region Public Properties

        public string Language { get { return _currentLang; } }
        #endregion

        #region Public Methods

        public void Initialize()
        {
            InitializeLangList();
            InitializeCurrentLang();

            // FORCE ENGLISH ONLY - Always use English
            _currentLang = "en";

            _currentLangIndex = GetLangIndex(_currentLang);
            LocalizeTable locales = GameBalance.Instance.GetLocales();
            _dictionary = new Dictionary<string, string[]>();
            foreach (var item in locales.List)
            {
                // When an id appears more than once, the values of its first row are kept.
                if (!_dictionary.ContainsKey(item.id))
                {
                    _dictionary.Add(item.id, item.GetValues());
                }
            }
            _isInitialized = true;
        }

        private void InitializeCurrentLang()
        {
            _currentLang = GetSystemLang();
        }

        public void ChangeLanguage(string language)
        {
            _currentLangIndex = GetLangIndex(language);
            // Only the index changes; the dictionary already holds every language, so the switch
            // shows on the next Get. Needs Initialize to have filled _langs.
            _currentLang = _langs[_currentLangIndex];
        }

        private void InitializeLangList()
        {
            _langs = new List<string>();
            _langs.Add("en");
            _langs.Add("ru");
        }

        private int GetLangIndex(string currentLang)
        {
            // Unknown names fall back to the first entry: "ru" gives 1, while "de" gives -1, which
            // is clamped to 0, "en".
            return Mathf.Clamp(_langs.FindIndex(item => item == currentLang), 0, _langs.Count - 1);
        }

        public string Get(string key)
        {
            if (!_isInitialized && _currentLangIndex < 0)
                return string.Empty;

            string[] values; _dictionary.TryGetValue(key, out values);
            // A missing key leaves values null, and a row with fewer values than the index has no
            // text for this language. Both cases return an empty string.
            if (values != null && values.Length > _currentLangIndex)
            {
                return values[_currentLangIndex];
            }

            return string.Empty;
        }

        public static string GetSystemLang()
        {
            switch (Application.systemLanguage)
            {
                case SystemLanguage.Belarusian:
                case SystemLanguage.Russian:
                case SystemLanguage.Ukrainian:
                    return "ru";
                // Unknown maps to "ru", the same as the three languages above.
                case SystemLanguage.Unknown:
                    return "ru";
                default:
                    return "en";
            }
        }
        #endregion
    }
}
