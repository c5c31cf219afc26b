namespace MovieMaker.Models.Model.EnumType
{
    public enum TrackType
    {
        VideoTrack,
        AudioTrack,
    }
}
