using System.Globalization;

namespace MovieMaker.Translation
{
    public static class LanguageLoader
    {
        /// <summary>
        /// The program's UI language; "en" where none is set.
        /// </summary>
        public static LanguageInfo GetCurrentLanguage()
        {
            string alias = CultureInfo.CurrentUICulture.TwoLetterISOLanguageName;
            return new LanguageInfo { Alias = alias == "iv" ? "en" : alias };
        }
    }
}
