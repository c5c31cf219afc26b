using System;
using System.Linq;

namespace MovieMaker.ProjectService.TrackOper.Logic.Track
{
    /// <summary>
    /// The simple track's timeline.
    /// </summary>
    public class TrackLogic : BaseLogic, IDisposable
    {
        /// <summary>
        /// The last frame of the timeline's media; 0 where there is none.
        /// </summary>
        public int GetMaxTime()
        {
            return ProjectFile?.Medias.Select(c => c.EndTime).DefaultIfEmpty(0).Max() ?? 0;
        }

        public void Dispose()
        {
            _DbHelper?.Dispose();
        }
    }
}
