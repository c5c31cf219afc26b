namespace MovieMaker.Translation
{
    public class LanguageInfo
    {
        /// <summary>
        /// Two-letter code, e.g. "en", "ja", "de".
        /// </summary>
        public string Alias { get; set; }
    }
}
