using System;
using System.Windows;

namespace MovieMaker.RatioService
{
    public class ElementConverter : IElementConverter
    {
        public Point CalcMediaMinScale(Size mediaSize, Size ratio)
        {
            return CalcFillScale(mediaSize, ratio);
        }

        public Point CalcAnimationMinScale(Size modelSize, Size ratio)
        {
            return CalcFillScale(modelSize, ratio);
        }

        /// <summary>
        /// A model fitted into the frame at scale 1 fills it along one axis; the scale returned
        /// makes it fill the other axis too (1 when the shapes match).
        /// </summary>
        private static Point CalcFillScale(Size model, Size ratio)
        {
            if (model.Width <= 0 || model.Height <= 0 || ratio.Width <= 0 || ratio.Height <= 0)
            {
                return new Point(1, 1);
            }
            double modelAspect = model.Width / model.Height;
            double frameAspect = ratio.Width / ratio.Height;
            double scale = Math.Max(modelAspect / frameAspect, frameAspect / modelAspect);
            return new Point(scale, scale);
        }
    }
}
