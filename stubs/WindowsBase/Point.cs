// Stand-in for WPF's System.Windows.Point, which does not run on Linux:
// only the members that MovieMaker calls.
namespace System.Windows
{
    public struct Point
    {
        public Point(double x, double y)
        {
            X = x;
            Y = y;
        }

        public double X { get; set; }

        public double Y { get; set; }
    }
}
