namespace MovieMaker.Translation
{
    public static class LanguageLoader
    {
        private static LanguageInfo _currentLanguage;

        /// <summary>
        /// Sets the program's UI language, e.g. "ja".
        /// </summary>
        public static void SetCurrentLanguage(string alias)
        {
            _currentLanguage = new LanguageInfo { Alias = alias };
        }

        /// <summary>
        /// The program's UI language; "en" where none is set.
        /// </summary>
        public static LanguageInfo GetCurrentLanguage()
        {
            return _currentLanguage ?? new LanguageInfo { Alias = "en" };
        }
    }
}
