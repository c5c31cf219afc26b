using System.Runtime.Serialization;

namespace MovieMaker.Models
{
    [DataContract]
    public class VolumeFadeOutProperty
    {
        [DataMember(Name = "gain")] public string Gain { get; set; }
    }
}
