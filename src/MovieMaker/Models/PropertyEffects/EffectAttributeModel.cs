using MovieMaker.Models.JsonModels;

namespace MovieMaker.Models.PropertyEffects
{
    /// <summary>
    /// A clip's colour and LUT attributes.
    /// </summary>
    public class EffectAttributeModel
    {
        public float Brightness { get; set; }
        public float Saturation { get; set; }
        public float Contrast { get; set; }

        /// <summary>
        /// The LUT's label.
        /// </summary>
        public string LUT3D { get; set; }

        /// <summary>
        /// The colour ("piceq") filter, or null.
        /// </summary>
        public AddFilterContent FilterBsc { get; set; }

        /// <summary>
        /// The LUT filter, or null.
        /// </summary>
        public AddFilterContent LutFilter { get; set; }
    }
}
