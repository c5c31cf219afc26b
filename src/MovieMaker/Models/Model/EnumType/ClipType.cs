namespace MovieMaker.Models.Model.EnumType
{
    public enum ClipType
    {
        Video,
        VIDEO,
        Vedio,
        Audio,
        audio,
        Text,
        videoText,
        Animation,
        Mute,
    }
}
