using System;
using System.Collections.Generic;
using System.Linq;
using MovieMaker.Models;
using MovieMaker.Models.JsonModels;
using MovieMaker.Models.Model.ProjectManagementModel.ProfessionalTrack;

namespace MovieMaker.DataBase.ProfessionalTrack.DbContext
{
    /// <summary>
    /// The placeholder track "Track0" under the main track, and the main track's media with it.
    /// </summary>
    public class MainTrackDbContext
    {
        private const string MainTrackId = "Track1";
        private readonly ProfessionalTrackModel _track;
        private readonly SegmentDbContext<AddClipContent> _mediaContext;

        public MainTrackDbContext(ProfessionalTrackModel track, SegmentDbContext<AddClipContent> mediaContext)
        {
            _track = track;
            _mediaContext = mediaContext;
        }

        private IEnumerable<AddClipContent> Placeholders => _track.PlaceholderTrack.Segments.Select(s => s.Content).OfType<AddClipContent>();

        /// <summary>
        /// Appends the clip to the placeholder track.
        /// </summary>
        public void AddVideos(AddClipContent clipContent)
        {
            _track.PlaceholderTrack.Segments.Add(new TrackSegment { Type = MaterialType.Video, Content = clipContent });
            UpdateAllStartTime();
        }

        public void Delete(AddClipContent clipContent)
        {
            _track.PlaceholderTrack.Segments.RemoveAll(s => s.Content == clipContent);
        }

        public AddClipContent Find(Predicate<AddClipContent> match)
        {
            return Placeholders.FirstOrDefault(c => match(c));
        }

        /// <summary>
        /// The last frame of the placeholder track; 0 when it is empty.
        /// </summary>
        public int GetMaxTime()
        {
            return Placeholders.Select(c => c.EndTime).DefaultIfEmpty(0).Max();
        }

        /// <summary>
        /// Lays the placeholder track's clips back to back from frame 0 after a length changed.
        /// </summary>
        public void UpdateAllStartTime()
        {
            int beginTime = 0;
            foreach (var clip in Placeholders)
            {
                clip.BeginTime = beginTime;
                clip.EndTime = beginTime + int.Parse(clip.Out) - int.Parse(clip.In);
                clip.BlankLength = beginTime.ToString();
                beginTime = clip.EndTime + 1;
            }
        }

        /// <summary>
        /// The main track's media in BeginTime order, then the placeholder, so that a clip covering a frame comes first.
        /// </summary>
        public List<AddClipContent> VideosWithPlaceholderMedia()
        {
            return _mediaContext.GetSegments<AddClipContent>(MainTrackId).Concat(Placeholders).ToList();
        }
    }
}
