namespace MovieMaker.Models.Model.RatioModel
{
    /// <summary>
    /// The project's aspect ratio, e.g. 16:9; two models are equal when their values are.
    /// </summary>
    public class AspectRatioModel
    {
        public double RatioX { get; set; }

        public double RatioY { get; set; }

        public override bool Equals(object obj)
        {
            return obj is AspectRatioModel other && RatioX == other.RatioX && RatioY == other.RatioY;
        }

        public override int GetHashCode()
        {
            return (RatioX, RatioY).GetHashCode();
        }
    }
}
