namespace MovieMaker.Models
{
    public class MaterialModel
    {
    }
}
