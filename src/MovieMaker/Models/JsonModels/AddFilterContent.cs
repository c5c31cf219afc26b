using System.Collections.Generic;
using System.Runtime.Serialization;

namespace MovieMaker.Models.JsonModels
{
    /// <summary>
    /// A filter or effect: attached to a clip (in its EffectIds) or placed on a track.
    /// </summary>
    [DataContract]
    public class AddFilterContent : ContentBase
    {
        [DataMember] public string ClipID { get; set; }
        [DataMember] public string ClipType { get; set; }
        [DataMember] public string FilterType { get; set; }
        [DataMember] public string Title { get; set; }
        [DataMember] public string In { get; set; }
        [DataMember] public string Out { get; set; }
        [DataMember] public int Index { get; set; }
        [DataMember] public string ParentID { get; set; }
        [DataMember] public string Tag { get; set; }
        [DataMember] public Dictionary<object, object> Property { get; set; }

        /// <summary>
        /// Length in frames: Out and In are both inclusive.
        /// </summary>
        public int Duration => int.Parse(Out) - int.Parse(In) + 1;

        public AlterFilterContent ToAlterContent()
        {
            return new AlterFilterContent
            {
                ID = ID,
                TrackID = TrackID,
                ClipID = ClipID,
                Title = Title,
                In = In,
                Out = Out,
                Index = Index,
                Property = Property,
            };
        }
    }
}
