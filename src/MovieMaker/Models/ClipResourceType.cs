namespace MovieMaker.Models
{
    /// <summary>
    /// Render-engine services that produce a clip.
    /// </summary>
    public static class ClipResourceType
    {
        public const string timewarpType = "timewarp";
        public const string freeimageType = "freeimage";
        public const string avformatType = "avformat";
    }
}
