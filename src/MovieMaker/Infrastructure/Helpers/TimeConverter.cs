namespace MovieMaker.Infrastructure.Helpers
{
    /// <summary>
    /// Frame arithmetic. Frames are ints and an Out frame is inclusive.
    /// </summary>
    public static class TimeConverter
    {
        /// <summary>
        /// Frames a second.
        /// </summary>
        public const int FPS = 25;

        /// <summary>
        /// The shortest clip, in frames.
        /// </summary>
        public const int MinFPS = 10;

        /// <summary>
        /// The last frame of a span of the given length.
        /// </summary>
        public static int GetOut(int duration)
        {
            return duration - 1;
        }

        /// <summary>
        /// The length of the span from a frame to a later one, both included.
        /// </summary>
        public static int GetFPSLength(int frames)
        {
            return frames + 1;
        }

        public static int GetMinFPS()
        {
            return MinFPS;
        }

        public static double ConverterToFrame(double seconds)
        {
            return seconds * FPS;
        }
    }
}
