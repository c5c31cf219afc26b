namespace MovieMaker.Common.Utls
{
    /// <summary>
    /// Brightness, saturation and contrast: from the editor's slider (-100..100, 0 = unchanged)
    /// to the values of the render engine's colour filter.
    /// </summary>
    public static class BscUtil
    {
        /// <summary>
        /// -1..1, 0 = unchanged.
        /// </summary>
        public static double BrightnessConverter(float value)
        {
            return value / 100.0;
        }

        /// <summary>
        /// 0..2, 1 = unchanged.
        /// </summary>
        public static double ContrastConverter(float value)
        {
            return 1 + value / 100.0;
        }

        /// <summary>
        /// 0..2, 1 = unchanged.
        /// </summary>
        public static double SaturationConverter(float value)
        {
            return 1 + value / 100.0;
        }
    }
}
