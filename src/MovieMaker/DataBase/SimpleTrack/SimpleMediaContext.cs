/*
 * Finds which media clip in the operation log is playing at a given frame.
 */
using System.Linq;
using MovieMaker.Models.JsonModels;
using MovieMaker.Models.Model.ProjectManagementModel;

namespace MovieMaker.DataBase.SimpleTrack
{
    public class SimpleMediaContext
    {
        private readonly OperationLog _log;

        public SimpleMediaContext(OperationLog log)
        {
            _log = log;
        }

        /// <summary>
        /// The media clip that covers the frame, or null.
        /// </summary>
        public AddClipContent GetMediaItemByTime(int time)
        {
            // Both ends are inclusive: a clip spanning 0–249 covers 249. Where clips overlap, the
            // first in log order wins.
            return _log.Medias.FirstOrDefault(c => c.BeginTime <= time && c.EndTime >= time);
        }
    }
}
