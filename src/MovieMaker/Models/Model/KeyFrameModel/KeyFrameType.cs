namespace MovieMaker.Models.Model.KeyFrameModel
{
    public enum KeyFrameType
    {
        CustomAnimation,
    }
}
