using System.Collections.Generic;
using MovieMaker.Models.JsonModels;
using MovieMaker.Models.Model.EnumType;

namespace MovieMaker.DataBase.ProfessionalTrack.DbContext
{
    /// <summary>
    /// The audio tracks and the clips on them.
    /// </summary>
    public class AudioTrackDbContext : TrackListContext
    {
        public AudioTrackDbContext(List<TrackContent> tracks) : base(tracks, TrackType.AudioTrack)
        {
        }

        /// <summary>
        /// The audio tracks in index order, as a new list.
        /// </summary>
        public List<TrackContent> AudioTracks => new List<TrackContent>(Tracks);
    }
}
