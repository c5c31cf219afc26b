/*
 * Reads and adds animation clips in the log's Captions list, which also holds text clips. An
 * animation is told apart only by a Type string equal to ClipType.Animation's name.
 */
using System.Collections.Generic;
using System.Linq;
using MovieMaker.Models.JsonModels;
using MovieMaker.Models.Model.EnumType;
using MovieMaker.Models.Model.ProjectManagementModel;

namespace MovieMaker.DataBase.SimpleTrack
{
    /// <summary>
    /// The animation clips among the text tracks' clips.
    /// </summary>
    public class SimpleAnimationContext
    {
        private readonly OperationLog _log;

        public SimpleAnimationContext(OperationLog log)
        {
            _log = log;
        }

        public List<AddClipContent> GetAnimationsSegments()
        {
            // Returns a new sorted list; clips with equal BeginTime keep their log order.
            return _log.Captions.Where(c => c.Type == ClipType.Animation.ToString()).OrderBy(c => c.BeginTime).ToList();
        }

        public bool Exists(AddClipContent clipContent)
        {
            return _log.Captions.Contains(clipContent);
        }

        public void Add(AddClipContent clipContent)
        {
            // Appends without sorting or checking for doubles; GetAnimationsSegments sorts on
            // read.
            _log.Captions.Add(clipContent);
        }
    }
}
