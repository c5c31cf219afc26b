/*
 * Builds every store of the professional timeline over one track model. The track-list contexts
 * see every segment, while the per-kind stores filter the same video or audio lists by segment
 * type. Because all of them share these lists, a clip added through MediaContext shows at once in
 * TrackContext and in GetTrackMaxTime. Dispose releases nothing, so a using block only scopes the
 * helper.
 */
using System;
using System.Linq;
using MovieMaker.DataBase.ProfessionalTrack.DbContext;
using MovieMaker.Models;
using MovieMaker.Models.JsonModels;
using MovieMaker.Models.Model.EnumType;
using MovieMaker.Models.Model.ProjectManagementModel.ProfessionalTrack;

namespace MovieMaker.DataBase.ProfessionalTrack
{
    /// <summary>
    /// The professional track's store: its contexts keep all data in the track model it wraps,
    /// so every helper made for one project sees one timeline.
    /// </summary>
    public class DbHelper : IDisposable
    {
        private readonly ProfessionalTrackModel _track;

        public DbHelper(ProfessionalTrackModel track)
        {
            _track = track;
            // TrackContext holds every segment on the video tracks, whatever its type, unlike the
            // per-kind stores below.
            TrackContext = new TrackContext(track.VideoTracks);
            AudioTrackContext = new AudioTrackDbContext(track.AudioTracks);
            MediaContext = new SegmentDbContext<AddClipContent>(track.VideoTracks, TrackType.VideoTrack, MaterialType.Video);
            // Needs MediaContext already built, since VideosWithPlaceholderMedia reads Track1's
            // media through it; swapping these two lines would pass null.
            MainTrackContext = new MainTrackDbContext(track, MediaContext);
            // Text, animation, effect, filter, motion and transition stores all share VideoTracks
            // and differ only in the MaterialType they keep and stamp on new segments.
            TextContext = new SegmentDbContext<AddClipContent>(track.VideoTracks, TrackType.VideoTrack, MaterialType.Text);
            AnimationContext = new AnimationsDbContext(track.VideoTracks);
            // Audio clips live on AudioTracks, and a track this store creates gets type
            // AudioTrack.
            AudioContext = new SegmentDbContext<AddClipContent>(track.AudioTracks, TrackType.AudioTrack, MaterialType.Audio);
            EffectContext = new SegmentDbContext<AddFilterContent>(track.VideoTracks, TrackType.VideoTrack, MaterialType.EffectFilters);
            FilterContext = new SegmentDbContext<AddFilterContent>(track.VideoTracks, TrackType.VideoTrack, MaterialType.Filters);
            MotionContext = new SegmentDbContext<AddFilterContent>(track.VideoTracks, TrackType.VideoTrack, MaterialType.Motions);
            TransitionContext = new TransitionContext(track.VideoTracks);
        }

        public TrackContext TrackContext { get; }
        public AudioTrackDbContext AudioTrackContext { get; }
        public MainTrackDbContext MainTrackContext { get; }
        public SegmentDbContext<AddClipContent> MediaContext { get; }
        public SegmentDbContext<AddClipContent> TextContext { get; }
        public AnimationsDbContext AnimationContext { get; }
        public SegmentDbContext<AddClipContent> AudioContext { get; }
        public SegmentDbContext<AddFilterContent> EffectContext { get; }
        public SegmentDbContext<AddFilterContent> FilterContext { get; }
        public SegmentDbContext<AddFilterContent> MotionContext { get; }
        public TransitionContext TransitionContext { get; }

        /// <summary>
        /// The last frame used on any video or audio track; 0 when they are empty.
        /// </summary>
        public int GetTrackMaxTime()
        {
            // Takes the EndTime of every segment, filters and transitions included. For example, a
            // video clip ending at 249 and an audio clip ending at 300 give 300.
            return _track.VideoTracks.Concat(_track.AudioTracks)
                .SelectMany(t => t.Segments)
                .Select(s => s.Content.EndTime)
                .DefaultIfEmpty(0)
                .Max();
        }

        public void Dispose()
        {
        }
    }
}
