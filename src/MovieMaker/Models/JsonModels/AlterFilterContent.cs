using System.Collections.Generic;
using System.Runtime.Serialization;

namespace MovieMaker.Models.JsonModels
{
    /// <summary>
    /// Payload that alters a filter.
    /// </summary>
    [DataContract]
    public class AlterFilterContent
    {
        [DataMember] public string ID { get; set; }
        [DataMember] public string TrackID { get; set; }
        [DataMember] public string ClipID { get; set; }
        [DataMember] public string Title { get; set; }
        [DataMember] public string In { get; set; }
        [DataMember] public string Out { get; set; }
        [DataMember] public int Index { get; set; }
        [DataMember] public Dictionary<object, object> Property { get; set; }
    }
}
