using System.Runtime.Serialization;

namespace MovieMaker.Models.JsonModels
{
    [DataContract]
    public class DeleteTransitionContent
    {
        [DataMember] public string TransitionID { get; set; }
        [DataMember] public string TrackID { get; set; }
    }
}
