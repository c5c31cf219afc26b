using System.Collections.Generic;
using MovieMaker.Models.JsonModels;

namespace MovieMaker.Models.Model.ProjectManagementModel
{
    /// <summary>
    /// A project's operation log: the simple track's timeline.
    /// </summary>
    public class OperationLog
    {
        public List<AddTrackContent> Tracks { get; set; } = new List<AddTrackContent>();

        /// <summary>
        /// The media clips.
        /// </summary>
        public List<AddClipContent> Medias { get; set; } = new List<AddClipContent>();

        /// <summary>
        /// The clips on the text tracks: texts and animations.
        /// </summary>
        public List<AddClipContent> Captions { get; set; } = new List<AddClipContent>();

        public List<AddTransitionContent> Transitions { get; set; } = new List<AddTransitionContent>();
    }
}
