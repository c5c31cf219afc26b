using System.Windows;

namespace MovieMaker.RatioService
{
    /// <summary>
    /// Scale computations for the project's aspect ratio.
    /// </summary>
    public interface IElementConverter
    {
        Point CalcMediaMinScale(Size mediaSize, Size ratio);

        Point CalcAnimationMinScale(Size modelSize, Size ratio);
    }
}
