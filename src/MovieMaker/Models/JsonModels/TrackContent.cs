using System.Collections.Generic;
using MovieMaker.Models.Model.EnumType;
using MovieMaker.Models.Model.KeyFrameModel;

namespace MovieMaker.Models.JsonModels
{
    /// <summary>
    /// A video or audio track and everything placed on it.
    /// </summary>
    public class TrackContent
    {
        public string ID { get; set; }

        public TrackType Type { get; set; }

        public int Level { get; set; }

        public bool IsMain { get; set; }

        public bool IsLocked { get; set; }

        public List<KeyFrameBaseEntity> KeyFrameBaseEntities { get; set; } = new List<KeyFrameBaseEntity>();

        public List<TrackSegment> Segments { get; } = new List<TrackSegment>();
    }
}
