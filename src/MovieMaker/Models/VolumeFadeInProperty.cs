using System.Runtime.Serialization;

namespace MovieMaker.Models
{
    [DataContract]
    public class VolumeFadeInProperty
    {
        [DataMember(Name = "end")] public string End { get; set; }
    }
}
