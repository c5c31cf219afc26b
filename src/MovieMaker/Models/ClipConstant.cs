namespace MovieMaker.Models
{
    public static class ClipConstant
    {
        /// <summary>
        /// Normal playback speed.
        /// </summary>
        public const double Speed1 = 1;
    }
}
