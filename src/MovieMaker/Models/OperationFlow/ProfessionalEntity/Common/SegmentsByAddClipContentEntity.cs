using System.Collections.Generic;
using MovieMaker.Models.JsonModels;

namespace MovieMaker.Models.OperationFlow.ProfessionalEntity.Common
{
    /// <summary>
    /// What a clip added over others deletes or trims.
    /// </summary>
    public class SegmentsByAddClipContentEntity
    {
        public ContentBase DeleteSegment { get; set; }
        public ContentBase TrimSegment { get; set; }
        public int TrimRight { get; set; }
        public List<TransitionContent> DeleteTransitions { get; set; } = new List<TransitionContent>();
    }
}
