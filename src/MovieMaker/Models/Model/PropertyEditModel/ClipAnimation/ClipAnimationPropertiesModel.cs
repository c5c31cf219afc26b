using MovieMaker.Models;

namespace MovieMaker.Models.Model.PropertyEditModel.ClipAnimation
{
    /// <summary>
    /// An animation applied to a clip.
    /// </summary>
    public class ClipAnimationPropertiesModel
    {
        /// <summary>
        /// The animation's material.
        /// </summary>
        public MaterialModel AnimationMaterial { get; set; }
    }
}
