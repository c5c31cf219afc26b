// Stand-in for WPF's System.Windows.Size, which does not run on Linux:
// only the members that MovieMaker calls.
namespace System.Windows
{
    public struct Size
    {
        public Size(double width, double height)
        {
            Width = width;
            Height = height;
        }

        public double Width { get; set; }

        public double Height { get; set; }
    }
}
