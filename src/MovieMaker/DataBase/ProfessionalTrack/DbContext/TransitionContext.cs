/*
 * Store of transitions: segments of type Transition on the given video track list, so adds and
 * deletes change that shared list directly.
 */
using System.Collections.Generic;
using MovieMaker.Models;
using MovieMaker.Models.JsonModels;
using MovieMaker.Models.Model.EnumType;

namespace MovieMaker.DataBase.ProfessionalTrack.DbContext
{
    /// <summary>
    /// The transitions between clips on video tracks.
    /// </summary>
    public class TransitionContext : SegmentDbContext<TransitionContent>
    {
        public TransitionContext(List<TrackContent> tracks) : base(tracks, TrackType.VideoTrack, MaterialType.Transition)
        {
        }
    }
}
