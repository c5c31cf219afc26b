using System.Collections.Generic;
using MovieMaker.Models.JsonModels;
using MovieMaker.Models.Model.EnumType;

namespace MovieMaker.Models.Model.ProjectManagementModel.ProfessionalTrack
{
    /// <summary>
    /// The professional track's timeline data of a project: its tracks and what lies on them.
    /// </summary>
    public class ProfessionalTrackModel
    {
        /// <summary>
        /// Video tracks: "Track1" is the main track, "Track2".."Track9" the attached ones.
        /// </summary>
        public List<TrackContent> VideoTracks { get; set; } = new List<TrackContent>();

        /// <summary>
        /// Audio tracks "AudioTrack0" and "AudioTrack1".
        /// </summary>
        public List<TrackContent> AudioTracks { get; set; } = new List<TrackContent>();

        /// <summary>
        /// "Track0", under the main track: holds the placeholder that spans the timeline.
        /// </summary>
        public TrackContent PlaceholderTrack { get; set; } = new TrackContent { ID = "Track0", Type = TrackType.VideoTrack };
    }
}
