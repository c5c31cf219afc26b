namespace MovieMaker.Models
{
    /// <summary>
    /// The kind of a library material.
    /// </summary>
    public enum MaterialType
    {
        Audio,
        BCS,
        EffectFilters,
        Filters,
        Image,
        Media,
        Motions,
        Record,
        Transition,
        Video,
        Videos,
        Text,
        Animation,
    }
}
