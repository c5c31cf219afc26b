using System;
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
        /// <summary>
        /// A new segment gets a new unique id.
        /// </summary>
        [DataMember]
        public string ID { get; set; } = Guid.NewGuid().ToString();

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
