using System.Collections.Generic;
using MovieMaker.Models;
using MovieMaker.Models.JsonModels;
using MovieMaker.Models.Model.EnumType;

namespace MovieMaker.DataBase.ProfessionalTrack.DbContext
{
    /// <summary>
    /// The segments of one kind on their tracks: media, audio, text or animation clips, track
    /// effects, filters or motions, or transitions.
    /// </summary>
    public class SegmentDbContext<T> : SegmentsBase where T : ContentBase
    {
        private readonly MaterialType _kind;

        public SegmentDbContext(List<TrackContent> tracks, TrackType trackType, MaterialType kind) : base(tracks, trackType)
        {
            _kind = kind;
        }

        protected override bool Holds(TrackSegment segment)
        {
            return segment.Type == _kind;
        }

        public void Add(T content)
        {
            AddSegment(content, _kind);
        }

        public void Delete(T content)
        {
            DeleteSegment(content);
        }

        public bool Exists(T content)
        {
            return ExistsSegment(content);
        }
    }
}
