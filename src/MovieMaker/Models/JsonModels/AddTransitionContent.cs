using System.Runtime.Serialization;

namespace MovieMaker.Models.JsonModels
{
    /// <summary>
    /// A transition of the simple track; a video transition is sent as its clip.
    /// </summary>
    [DataContract]
    public class AddTransitionContent : ContentBase
    {
        /// <summary>
        /// The track that the transition's track is blended onto.
        /// </summary>
        [DataMember] public string MainTrackID { get; set; }

        /// <summary>
        /// The clip sent when RawModel.TransitionType is "Video".
        /// </summary>
        public AddClipContent VideoTransition { get; set; }

        public AlterTransitionContent ToAlterContent()
        {
            return new AlterTransitionContent
            {
                ID = ID,
                TrackID = TrackID,
                BeginTime = BeginTime,
                EndTime = EndTime,
            };
        }
    }
}
