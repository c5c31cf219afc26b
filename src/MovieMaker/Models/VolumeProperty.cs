using System.Runtime.Serialization;

namespace MovieMaker.Models
{
    [DataContract]
    public class VolumeProperty
    {
        [DataMember(Name = "gain")] public string Gain { get; set; }
    }
}
