using System.Collections.Generic;
using MovieMaker.Models.JsonModels;
using MovieMaker.Models.Model.EnumType;

namespace MovieMaker.DataBase.ProfessionalTrack.DbContext
{
    /// <summary>
    /// The video tracks and everything on them: clips, track filters and transitions.
    /// </summary>
    public class TrackContext : TrackListContext
    {
        public TrackContext(List<TrackContent> tracks) : base(tracks, TrackType.VideoTrack)
        {
        }

        /// <summary>
        /// The video tracks in level order, as a new list.
        /// </summary>
        public List<TrackContent> VideoTracks => new List<TrackContent>(Tracks);
    }
}
