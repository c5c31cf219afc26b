namespace MovieMaker.Models.Model.PropertyEditModel
{
    /// <summary>
    /// A clip's transform: the "attribute" filter.
    /// </summary>
    public class ResizeEditPropertiesModel
    {
        public double Scale_X { get; set; } = 1;
        public double Scale_Y { get; set; } = 1;
        public double Transform_X { get; set; }
        public double Transform_Y { get; set; }
        public double Rotate { get; set; }
        public double Alpha { get; set; } = 1;
        public bool Flip_H { get; set; }
        public bool Flip_V { get; set; }
    }
}
