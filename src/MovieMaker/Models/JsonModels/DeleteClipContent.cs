using System.Runtime.Serialization;

namespace MovieMaker.Models.JsonModels
{
    [DataContract]
    public class DeleteClipContent
    {
        [DataMember] public string ClipID { get; set; }
        [DataMember] public string TrackID { get; set; }
        [DataMember] public int Index { get; set; }
    }
}
