using System.Collections.Generic;
using System.Linq;
using MovieMaker.Models;
using MovieMaker.Models.JsonModels;
using MovieMaker.Models.Model.EnumType;

namespace MovieMaker.DataBase
{
    /// <summary>
    /// A store of one kind of segment over a list of tracks: the segments themselves stay in the
    /// tracks' Segments lists.
    /// </summary>
    public abstract class SegmentsBase
    {
        private readonly List<TrackContent> _tracks;
        private readonly TrackType _trackType;

        protected SegmentsBase(List<TrackContent> tracks, TrackType trackType)
        {
            _tracks = tracks;
            _trackType = trackType;
        }

        protected List<TrackContent> Tracks => _tracks;

        /// <summary>
        /// Whether a segment on the tracks belongs to this store.
        /// </summary>
        protected abstract bool Holds(TrackSegment segment);

        /// <summary>
        /// The segments of type T on the track ("" for all tracks), in BeginTime order, as a new
        /// list.
        /// </summary>
        public List<T> GetSegments<T>(string trackId) where T : ContentBase
        {
            return _tracks.Where(t => trackId == "" || t.ID == trackId)
                .SelectMany(t => t.Segments)
                .Where(Holds)
                .Select(s => s.Content)
                .OfType<T>()
                .OrderBy(c => c.BeginTime)
                .ToList();
        }

        /// <summary>
        /// Orders the track's segments by BeginTime and numbers its clips in that order.
        /// </summary>
        public void Sort(string trackId)
        {
            var track = _tracks.FirstOrDefault(t => t.ID == trackId);
            if (track == null)
            {
                return;
            }
            var sorted = track.Segments.OrderBy(s => s.Content.BeginTime).ToList();
            track.Segments.Clear();
            track.Segments.AddRange(sorted);
            int index = 0;
            foreach (var clip in sorted.Select(s => s.Content).OfType<AddClipContent>())
            {
                clip.Index = index++;
            }
        }

        /// <summary>
        /// Adds the track to the list, kept in level order.
        /// </summary>
        protected TrackContent InsertTrack(TrackContent track)
        {
            _tracks.Add(track);
            _tracks.Sort((a, b) => a.Level.CompareTo(b.Level));
            return track;
        }

        /// <summary>
        /// Places the content on its track, which is created where the store has none yet, and
        /// renumbers the track's clips.
        /// </summary>
        protected void AddSegment(ContentBase content, MaterialType type)
        {
            var track = _tracks.FirstOrDefault(t => t.ID == content.TrackID);
            if (track == null)
            {
                string digits = new string(content.TrackID.Where(char.IsDigit).ToArray());
                track = InsertTrack(new TrackContent { ID = content.TrackID, Type = _trackType, Level = digits.Length == 0 ? 0 : int.Parse(digits) });
            }
            track.Segments.Add(new TrackSegment { Type = type, Content = content });
            Sort(track.ID);
        }

        /// <summary>
        /// Takes the content off its track and renumbers the clips left there.
        /// </summary>
        protected void DeleteSegment(ContentBase content)
        {
            foreach (var track in _tracks.Where(t => t.Segments.RemoveAll(s => s.Content == content) > 0).ToList())
            {
                Sort(track.ID);
            }
        }

        protected bool ExistsSegment(ContentBase content)
        {
            return _tracks.Any(t => t.Segments.Any(s => s.Content == content));
        }
    }
}
