namespace MovieMaker.Models
{
    /// <summary>
    /// Titles of a clip's filters.
    /// </summary>
    public static class ClipEffectType
    {
        public const string volume = "volume";
        public const string volumefadein = "volumefadein";
        public const string volumefadeout = "volumefadeout";
        public const string attribute = "attribute";
        public const string piceq = "piceq";
        public const string crop = "crop";
        public const string Crop = "Crop";
    }
}
