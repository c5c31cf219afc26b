using System.Runtime.Serialization;

namespace MovieMaker.Models.JsonModels
{
    [DataContract]
    public class DeleteFilterContent
    {
        [DataMember] public string FilterID { get; set; }
        [DataMember] public string TrackID { get; set; }
        [DataMember] public int Index { get; set; }
    }
}
