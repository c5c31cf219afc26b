/*
 * Builds a serializable payload that deletes one resize filter, keyed by the filter's ID and its
 * track ID, and wraps it in a CommandModel as a JsonActionBase under MovieCommand.DeleteResize.
 */
using System.Runtime.Serialization;
using System.Runtime.Serialization.Json;
using MovieMaker.Communication;
using MovieMaker.Models.JsonModels;

namespace MovieMaker.ProjectService.ProfessionalTrack.Logic.Animation.Cmd {

    [DataContract]
    public class AnimationResizeDelete {
        [DataMember]
        public int Index { get; set; } = -1;

        [DataMember]
        public string Type = "2";

        [DataMember]
        public string FilterID { get; set; }

        [DataMember]
        public string TrackID { get; set; }

        /// <summary>
        /// The private setter fixes Action to DeleteResizeContent. ToCommandObject sets neither
        /// Type nor Index, so they stay "2" and -1.
        /// </summary>
        [DataMember]
        public string Action { get; private set; } = BatchCommandType.DeleteResizeContent.ToString();

        public static CommandModel ToCommandObject(AddFilterContent filterContent) {
            CommandModel commandModel = new CommandModel();

            var addCmd = new AnimationResizeDelete() {
                FilterID = filterContent.ID,
                TrackID = filterContent.TrackID
            };

            commandModel.Add(new JsonActionBase(Models.MovieCommand.DeleteResize, addCmd));
            return commandModel;
        }
    }
}
