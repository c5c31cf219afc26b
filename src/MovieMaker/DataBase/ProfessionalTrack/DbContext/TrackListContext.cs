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
        /// Puts back a track that was taken out, with what lies on it. Each track at or above its
        /// level moves up one; a new track takes the next free level and moves none.
        /// </summary>
        public TrackContent Add(TrackContent track)
        {
            foreach (var above in Tracks.Where(t => t.Level >= track.Level))
            {
                Renumber(above, above.Level + 1);
            }
            return InsertTrack(track);
        }

        public TrackContent Add(TrackType type, string id, int level, bool isMain)
        {
            return Add(new TrackContent { Type = type, ID = id, Level = level, IsMain = isMain });
        }

        /// <summary>
        /// Takes the track out, with what lies on it. Each track above it moves down one, so the
        /// tracks stay numbered without gaps.
        /// </summary>
        public void Delete(TrackContent track)
        {
            Tracks.Remove(track);
            foreach (var above in Tracks.Where(t => t.Level > track.Level))
            {
                Renumber(above, above.Level - 1);
            }
        }

        /// <summary>
        /// Gives the track a new level, and the id of that level to it and to everything on it.
        /// </summary>
        private static void Renumber(TrackContent track, int level)
        {
            string id = track.ID.TrimEnd("0123456789".ToCharArray()) + level;
            track.Level = level;
            track.ID = id;
            foreach (var content in track.Segments.Select(s => s.Content))
            {
                content.TrackID = id;
                if (content is AddClipContent clip)
                {
                    clip.EffectIds.ForEach(f => f.TrackID = id);
                }
                if (content is TransitionContent transition)
                {
                    transition.TrackID_A = id;
                    transition.TrackID_B = id;
                }
            }
        }

        public TrackContent GetTrackById(string trackId)
        {
            return Tracks.FirstOrDefault(t => t.ID == trackId);
        }
    }
}
