using System.Collections.Generic;
using MovieMaker.Models;
using MovieMaker.Models.JsonModels;
using MovieMaker.Models.Model.EnumType;

namespace MovieMaker.DataBase.ProfessionalTrack.DbContext
{
    /// <summary>
    /// The transitions between clips on video tracks.
    /// </summary>
    public class TransitionContext : SegmentsBase
    {
        public TransitionContext(List<TrackContent> tracks) : base(tracks, TrackType.VideoTrack)
        {
        }

        protected override bool Holds(TrackSegment segment)
        {
            return segment.Type == MaterialType.Transition;
        }

        public void Add(TransitionContent transitionContent)
        {
            AddSegment(transitionContent, MaterialType.Transition);
        }

        public void Delete(TransitionContent transitionContent)
        {
            DeleteSegment(transitionContent);
        }
    }
}
