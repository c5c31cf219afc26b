using System.Runtime.Serialization;
using MovieMaker.Models;

namespace MovieMaker.Models.JsonModels
{
    /// <summary>
    /// A segment placed on a track.
    /// </summary>
    [DataContract]
    public class ContentBase
    {
        [DataMember]
        public string ID { get; set; }

        [DataMember]
        public string TrackID { get; set; }

        [DataMember]
        public int BeginTime { get; set; }

        [DataMember]
        public int EndTime { get; set; }

        /// <summary>
        /// The material the segment was made from.
        /// </summary>
        public MaterialModel RawModel { get; set; }
    }
}
