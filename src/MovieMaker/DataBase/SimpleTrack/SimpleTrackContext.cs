/*
 * Finds and adds track entries in the operation log's Tracks list.
 */
using System.Linq;
using MovieMaker.Models.JsonModels;
using MovieMaker.Models.Model.EnumType;
using MovieMaker.Models.Model.ProjectManagementModel;

namespace MovieMaker.DataBase.SimpleTrack
{
    public class SimpleTrackContext
    {
        private readonly OperationLog _log;

        public SimpleTrackContext(OperationLog log)
        {
            _log = log;
        }

        public AddTrackContent GetTrackById(string trackId)
        {
            // Returns the first track with that id, or null when there is none.
            return _log.Tracks.FirstOrDefault(t => t.ID == trackId);
        }

        public AddTrackContent AddTrackContent(TrackType type, string trackId, int level, bool isMain)
        {
            var track = new AddTrackContent { ID = trackId, Type = type, Level = level, IsMain = isMain };
            // Appends without checking the id, so for a repeated id GetTrackById keeps returning
            // the earlier track.
            _log.Tracks.Add(track);
            return track;
        }
    }
}
