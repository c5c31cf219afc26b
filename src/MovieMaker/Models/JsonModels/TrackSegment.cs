namespace MovieMaker.Models.JsonModels
{
    /// <summary>
    /// One thing placed on a track, with its kind.
    /// </summary>
    public class TrackSegment
    {
        public MaterialType Type { get; set; }

        public ContentBase Content { get; set; }
    }
}
