using System.Collections.Generic;
using System.Runtime.Serialization;
using MovieMaker.Models.Model.KeyFrameModel;
using MovieMaker.Models.PropertyEffects;

namespace MovieMaker.Models.JsonModels
{
    /// <summary>
    /// A clip on a track: media, audio, text, animation or the main-track placeholder.
    /// </summary>
    [DataContract]
    public class AddClipContent : ContentBase
    {
        [DataMember] public string Type { get; set; }
        [DataMember] public string MltService { get; set; }
        [DataMember] public string Resource { get; set; }
        [DataMember] public string VideoResource { get; set; }
        [DataMember] public string BlankLength { get; set; }
        [DataMember] public int Index { get; set; }
        [DataMember] public string In { get; set; }
        [DataMember] public string Out { get; set; }
        [DataMember] public string Title { get; set; }
        [DataMember] public int Loop { get; set; }
        [DataMember] public int SourceStart { get; set; }
        [DataMember] public int SourceDuration { get; set; }
        [DataMember] public int SourceSpeedTotalFrames { get; set; }
        [DataMember] public bool PlaceholderMedia { get; set; }

        /// <summary>
        /// The filters attached to the clip.
        /// </summary>
        public List<AddFilterContent> EffectIds { get; set; } = new List<AddFilterContent>();

        public List<KeyFrameBaseEntity> KeyFrameBaseEntities { get; set; } = new List<KeyFrameBaseEntity>();

        /// <summary>
        /// Colour and LUT attributes.
        /// </summary>
        public EffectAttributeModel AttributeInfo { get; set; } = new EffectAttributeModel();

        /// <summary>
        /// The bubble material of a sticker text; null for other clips.
        /// </summary>
        public MaterialModel BubbleMaterial { get; set; }

        /// <summary>
        /// Length in frames on the timeline: BeginTime and EndTime are both inclusive. Edits that
        /// re-time a clip set its times first and rebuild Out from this length.
        /// </summary>
        public int Duration => EndTime - BeginTime + 1;

        public AlterClipContent ToAlterClip(string newIn, string newOut, int index)
        {
            return new AlterClipContent
            {
                ID = ID,
                TrackID = TrackID,
                In = newIn,
                Out = newOut,
                Index = index,
            };
        }
    }
}
