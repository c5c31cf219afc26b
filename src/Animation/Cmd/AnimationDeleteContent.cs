/*
 * Builds a serializable payload that deletes one clip, identified by the clip's ID and its track
 * ID, and wraps it in a CommandModel under MovieCommand.ChangeContent.
 */
using System.Runtime.Serialization;
using System.Runtime.Serialization.Json;
using MovieMaker.Communication;
using MovieMaker.Models.JsonModels;

namespace MovieMaker.ProjectService.ProfessionalTrack.Logic.Animation.Cmd {
    [DataContract]
    public class AnimationDeleteContent {
        [DataMember]
        public int Index { get; set; } = -1;

        [DataMember]
        public string Type = "1";

        [DataMember]
        public string TrackID { get; set; }

        [DataMember]
        public string ClipID { get; set; }

        /// <summary>
        /// The private setter fixes Action to DeleteClip, and ToCommandObject leaves Index at -1
        /// and Type at "1".
        /// </summary>
        [DataMember]
        public string Action { get; private set; } = BatchCommandType.DeleteClip.ToString();

        public static CommandModel ToCommandObject(AddClipContent clipContent) {
            CommandModel commandModel = new CommandModel();

            var addCmd = new AnimationDeleteContent() {
                ClipID = clipContent.ID,
                TrackID = clipContent.TrackID
            };

            // Uses the key/object overload of Add, while the resize commands in this folder wrap
            // their payloads in JsonActionBase.
            commandModel.Add(Models.MovieCommand.ChangeContent, addCmd);
            return commandModel;
        }
    }
}
