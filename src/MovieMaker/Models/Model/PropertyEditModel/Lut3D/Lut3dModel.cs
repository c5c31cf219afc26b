using System.Runtime.Serialization;

namespace MovieMaker.Models.Model.PropertyEditModel.Lut3D
{
    /// <summary>
    /// Properties of a 3D LUT filter.
    /// </summary>
    [DataContract]
    public class Lut3dModel
    {
        [DataMember(Name = "av.file")] public string AvFile { get; set; }

        public string Title { get; set; } = "avfilter.lut3d";
    }
}
