/*
 * Store of animation clips: segments of type Animation on the given video track list, so adds and
 * deletes change that shared list directly.
 */
using System.Collections.Generic;
using MovieMaker.Models;
using MovieMaker.Models.JsonModels;
using MovieMaker.Models.Model.EnumType;

namespace MovieMaker.DataBase.ProfessionalTrack.DbContext
{
    /// <summary>
    /// The animation clips on the video tracks.
    /// </summary>
    public class AnimationsDbContext : SegmentDbContext<AddClipContent>
    {
        public AnimationsDbContext(List<TrackContent> tracks) : base(tracks, TrackType.VideoTrack, MaterialType.Animation)
        {
        }
    }
}
