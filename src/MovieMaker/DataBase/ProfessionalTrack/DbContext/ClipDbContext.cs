using System.Collections.Generic;
using MovieMaker.Models;
using MovieMaker.Models.JsonModels;
using MovieMaker.Models.Model.EnumType;

namespace MovieMaker.DataBase.ProfessionalTrack.DbContext
{
    /// <summary>
    /// The clips of one kind (media, audio, text or animation) on their tracks.
    /// </summary>
    public class ClipDbContext : SegmentsBase
    {
        private readonly MaterialType _kind;

        public ClipDbContext(List<TrackContent> tracks, TrackType trackType, MaterialType kind) : base(tracks, trackType)
        {
            _kind = kind;
        }

        protected override bool Holds(TrackSegment segment)
        {
            return segment.Type == _kind;
        }

        public void Add(AddClipContent clipContent)
        {
            AddSegment(clipContent, _kind);
        }

        public void Delete(AddClipContent clipContent)
        {
            DeleteSegment(clipContent);
        }

        public bool Exists(AddClipContent clipContent)
        {
            return ExistsSegment(clipContent);
        }
    }
}
