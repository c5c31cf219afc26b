using System.Runtime.Serialization;

namespace MovieMaker.Models.JsonModels
{
    /// <summary>
    /// Payload that alters a transition.
    /// </summary>
    [DataContract]
    public class AlterTransitionContent
    {
        [DataMember] public string ID { get; set; }
        [DataMember] public string TrackID { get; set; }
        [DataMember] public int BeginTime { get; set; }
        [DataMember] public int EndTime { get; set; }
    }
}
