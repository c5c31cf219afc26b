using System.Collections.Generic;
using MovieMaker.Models.Model.EnumType;
using MovieMaker.Models.Model.Text;

namespace MovieMaker.Models
{
    /// <summary>
    /// A library material that clips, filters and transitions are made from.
    /// </summary>
    public class MaterialModel
    {
        public string ID { get; set; }
        public MaterialType _Type { get; set; }
        public MediaType Category { get; set; }
        public string DisplayName { get; set; }
        public string EffectName { get; set; }

        /// <summary>
        /// Length in seconds.
        /// </summary>
        public double Duration { get; set; }

        /// <summary>
        /// Length in frames.
        /// </summary>
        public int FpsLength { get; set; }

        /// <summary>
        /// The default first frame.
        /// </summary>
        public int In { get; set; }
        public bool Loop { get; set; }
        public int Width { get; set; }
        public int Height { get; set; }
        public string PreviewPath { get; set; }
        public string ThumImagePath { get; set; }
        public string SourceFileAddress { get; set; }

        /// <summary>
        /// The source file is missing.
        /// </summary>
        public bool IsNotFound { get; set; }

        /// <summary>
        /// Render-engine properties of an effect, filter or transition.
        /// </summary>
        public Dictionary<string, string> EffectJson { get; set; }
        public string TransitionType { get; set; }
        public string TextType { get; set; }
        public VideoEffectType VideoEffectType { get; set; }

        /// <summary>
        /// A text rendered from a video (not a template).
        /// </summary>
        public bool IsVideoText()
        {
            return Category == MediaType.Videos && TextType != TextConstant._TextTemplate;
        }

        /// <summary>
        /// A text template that carries a video.
        /// </summary>
        public bool IsMediaTextTemplate()
        {
            return Category == MediaType.Videos && TextType == TextConstant._TextTemplate;
        }

        /// <summary>
        /// A bubble that is a video.
        /// </summary>
        public bool IsVideoBubbleText()
        {
            return Category == MediaType.Videos;
        }
    }
}
