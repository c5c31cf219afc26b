using System;
using MovieMaker.Infrastructure.Helpers;

namespace MovieMaker.Common.Utls
{
    public static class FrameUtil
    {
        /// <summary>
        /// The frame at a time in seconds, rounded.
        /// </summary>
        public static int ConvertToFrame(double seconds)
        {
            return (int)Math.Round(TimeConverter.ConverterToFrame(seconds), MidpointRounding.AwayFromZero);
        }
    }
}
