using System.Runtime.Serialization;

namespace MovieMaker.Models.JsonModels
{
    /// <summary>
    /// Payload that alters a clip's In, Out and position.
    /// </summary>
    [DataContract]
    public class AlterClipContent
    {
        [DataMember] public string ID { get; set; }
        [DataMember] public string TrackID { get; set; }
        [DataMember] public string In { get; set; }
        [DataMember] public string Out { get; set; }
        [DataMember] public int Index { get; set; }
    }
}
