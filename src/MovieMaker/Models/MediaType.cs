namespace MovieMaker.Models
{
    /// <summary>
    /// The category of a media material.
    /// </summary>
    public enum MediaType
    {
        Pictures,
        Videos,
    }
}
