using System;
using MovieMaker.Infrastructure.Helpers;

namespace MovieMaker.Common.Utls
{
    public static class FrameUtil
    {
        /// <summary>
        /// The last frame of a span of that many seconds (-1 for none).
        /// </summary>
        public static int ConvertToFrame(double seconds)
        {
            return TimeConverter.GetOut((int)Math.Round(TimeConverter.ConverterToFrame(seconds), MidpointRounding.AwayFromZero));
        }
    }
}
