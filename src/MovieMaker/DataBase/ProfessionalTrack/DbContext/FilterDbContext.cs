using System.Collections.Generic;
using MovieMaker.Models;
using MovieMaker.Models.JsonModels;
using MovieMaker.Models.Model.EnumType;

namespace MovieMaker.DataBase.ProfessionalTrack.DbContext
{
    /// <summary>
    /// The track effects, track filters or track motions placed on video tracks.
    /// </summary>
    public class FilterDbContext : SegmentsBase
    {
        private readonly MaterialType _kind;

        public FilterDbContext(List<TrackContent> tracks, MaterialType kind) : base(tracks, TrackType.VideoTrack)
        {
            _kind = kind;
        }

        protected override bool Holds(TrackSegment segment)
        {
            return segment.Type == _kind;
        }

        public void Add(AddFilterContent filterContent)
        {
            AddSegment(filterContent, _kind);
        }

        public void Delete(AddFilterContent filterContent)
        {
            DeleteSegment(filterContent);
        }
    }
}
