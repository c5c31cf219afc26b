namespace MovieMaker.Models.Model.EnumType
{
    public enum TrimClipAlignment
    {
        LEFT,
        RIGHT,
    }
}
