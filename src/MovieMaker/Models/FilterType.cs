namespace MovieMaker.Models
{
    public enum FilterType
    {
        crop,
    }
}
