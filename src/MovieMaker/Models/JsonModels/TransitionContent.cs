using System.Collections.Generic;
using System.Runtime.Serialization;
using MovieMaker.Models.Model.EnumType;

namespace MovieMaker.Models.JsonModels
{
    /// <summary>
    /// A transition between clip A and clip B.
    /// </summary>
    [DataContract]
    public class TransitionContent : ContentBase
    {
        [DataMember] public string ClipAID { get; set; }
        [DataMember] public string ClipBID { get; set; }
        [DataMember] public int Index_A { get; set; }
        [DataMember] public int Index_B { get; set; }
        [DataMember] public string TrackID_A { get; set; }
        [DataMember] public string TrackID_B { get; set; }

        /// <summary>
        /// Frames taken from clip A, as text.
        /// </summary>
        [DataMember] public string In { get; set; }

        /// <summary>
        /// Frames taken from clip B, as text.
        /// </summary>
        [DataMember] public string Out { get; set; }
        [DataMember] public string Title { get; set; }

        /// <summary>
        /// Length in seconds.
        /// </summary>
        [DataMember] public double TranTime { get; set; }
        [DataMember] public TransitionType TransitionType { get; set; }
        [DataMember] public TransitionCategory TrackType { get; set; }
        [DataMember] public Dictionary<object, object> Property { get; set; }
    }
}
