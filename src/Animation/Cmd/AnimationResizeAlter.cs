/*
 * Builds an alter-resize command for a filter on an animation clip. It copies the filter's IDs,
 * title and property entries into a serializable payload, tags the properties with the clip type,
 * and wraps the payload in a CommandModel under MovieCommand.AlterResize. The clip content is read
 * only for its RawModel.IsNotFound check.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Json;
using MovieMaker.Communication;
using MovieMaker.Models;
using MovieMaker.Models.JsonModels;

namespace MovieMaker.ProjectService.ProfessionalTrack.Logic.Animation.Cmd {
    [DataContract]
    public class AnimationResizeAlter {
        [DataMember]
        public Dictionary<object, object> Property { get; set; }

        [DataMember]
        public string ClipID { get; set; }

        [DataMember]
        public int Index { get; set; } = -1;

        [DataMember]
        public string ID { get; set; }

        [DataMember]
        public string Title { get; set; }

        [DataMember]
        public string TrackID { get; set; }

        [DataMember]
        public string ClipType { get; set; } = ClipContentType.动画.ToString();

        [DataMember]
        public string Action = BatchCommandType.AlterResizeContent.ToString();

        public static CommandModel ToCommandObject(AddClipContent clipContent, AddFilterContent filterContent) {
            CommandModel commandModel = new CommandModel();

            // When the clip's raw model is not found, the caller gets an empty CommandModel rather
            // than null, and no payload is built.
            if (clipContent.RawModel.IsNotFound) {
                return commandModel;
            }

            AnimationResizeAlter alterCmd = new AnimationResizeAlter() {
                Property = new Dictionary<object, object>(),
                ClipID = filterContent.ClipID,
                ID = filterContent.ID,
                Title = filterContent.Title,
                TrackID = filterContent.TrackID
            };

            // Entries are copied into a new dictionary, so later edits to the payload do not
            // change filterContent.Property. The indexer overwrites a repeated key instead of
            // throwing.
            foreach (var item in filterContent.Property) {
                alterCmd.Property[item.Key] = item.Value;
            }

            // This is written after the copy, so it replaces any clipType entry that came from the
            // filter's properties.
            alterCmd.Property["clipType"] = ClipContentType.动画.ToString();
            commandModel.Add(new JsonActionBase(MovieCommand.AlterResize, alterCmd));
            return commandModel;
        }
    }
}
