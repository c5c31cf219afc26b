namespace MovieMaker.Models.JsonModels
{
    /// <summary>
    /// The clip kind named in a filter's ClipType field.
    /// </summary>
    public enum ClipContentType
    {
        Effect,
        EffectFilters,
        Subtitle,
        Text,
        VIDEOClip,
        Video,
        resize,
        video,
        videoText,
        动画,
    }
}
