using System.Collections.Generic;
using System.Linq;
using MovieMaker.Models.JsonModels;
using MovieMaker.Models.Model.EnumType;

namespace MovieMaker.DataBase.ProfessionalTrack.DbContext
{
    /// <summary>
    /// A list of tracks, kept in level order, and everything placed on them.
    /// </summary>
    public abstract class TrackListContext : SegmentsBase
    {
        protected TrackListContext(List<TrackContent> tracks, TrackType trackType) : base(tracks, trackType)
        {
        }

        protected override bool Holds(TrackSegment segment)
        {
            return true;
        }

        public int Count => Tracks.Count;

        /// <summary>
        /// Puts back a track that was taken out, with what lies on it.
        /// </summary>
        public TrackContent Add(TrackContent track)
        {
            return InsertTrack(track);
        }

        public TrackContent Add(TrackType type, string id, int level, bool isMain)
        {
            return Add(new TrackContent { Type = type, ID = id, Level = level, IsMain = isMain });
        }

        /// <summary>
        /// Takes the track out, with what lies on it.
        /// </summary>
        public void Delete(TrackContent track)
        {
            Tracks.Remove(track);
        }

        public TrackContent GetTrackById(string trackId)
        {
            return Tracks.FirstOrDefault(t => t.ID == trackId);
        }
    }
}
