using System;
using MovieMaker.Models.Model.ProjectManagementModel.ProfessionalTrack;

namespace MovieMaker.DataBase.ProfessionalTrack
{
    /// <summary>
    /// The professional track's store: keeps all its data in the track model it wraps.
    /// </summary>
    public class DbHelper : IDisposable
    {
        private readonly ProfessionalTrackModel _track;

        public DbHelper(ProfessionalTrackModel track)
        {
            _track = track;
        }

        public void Dispose()
        {
        }
    }
}
