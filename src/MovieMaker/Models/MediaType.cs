namespace MovieMaker.Models
{
    /// <summary>
    /// The category of a media material.
    /// </summary>
    public enum MediaType
    {
        /// <summary>
        /// Not a picture or a video: audio, text, effects.
        /// </summary>
        None,
        Pictures,
        Videos,
    }
}
