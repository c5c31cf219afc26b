using System;
using MovieMaker.Models.Model.ProjectManagementModel;

namespace MovieMaker.DataBase.SimpleTrack
{
    /// <summary>
    /// The simple track's store: keeps all its data in the operation log it wraps.
    /// </summary>
    public class DbHelper : IDisposable
    {
        private readonly OperationLog _log;

        public DbHelper() : this(new OperationLog())
        {
        }

        public DbHelper(OperationLog log)
        {
            _log = log;
        }

        public void Dispose()
        {
        }
    }
}
