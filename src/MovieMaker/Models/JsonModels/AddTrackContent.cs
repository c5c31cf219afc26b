using System.Runtime.Serialization;
using MovieMaker.Models.Model.EnumType;

namespace MovieMaker.Models.JsonModels
{
    /// <summary>
    /// A track of the simple track.
    /// </summary>
    [DataContract]
    public class AddTrackContent
    {
        [DataMember] public string ID { get; set; }
        [DataMember] public TrackType Type { get; set; }
        [DataMember] public int Level { get; set; }
        [DataMember] public bool IsMain { get; set; }
    }
}
