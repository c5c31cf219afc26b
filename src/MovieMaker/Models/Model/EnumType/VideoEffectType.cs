namespace MovieMaker.Models.Model.EnumType
{
    public enum VideoEffectType
    {
        InOut,
        Opening,
        Closing,
        Overlay,
        VideoOneClick,
    }
}
