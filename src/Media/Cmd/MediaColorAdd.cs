/*
 * Builds a single Create command that adds a color filter titled "piceq" to a clip. It copies the
 * filter's identity and properties into a new payload dictionary. Before copying, it overwrites
 * the Title on the caller's filterContent.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;
using MovieMaker.Communication;
using MovieMaker.Models;
using MovieMaker.Models.JsonModels;

namespace MovieMaker.ProjectService.ProfessionalTrack.Logic.Media.Cmd
{
    [DataContract]
    public class MediaColorAdd
    {
        public static CommandModel ToCommandObject(AddClipContent clipContent, AddFilterContent filterContent)
        {
            var commandModel = new CommandModel();
            // The caller's filterContent is mutated, so its Title reads "piceq" after this call.
            filterContent.Title = "piceq";
            var data = new MediaColorAdd()
            {
                Property = new Dictionary<object, object>(),
                ClipID = filterContent.ClipID,
                ID = filterContent.ID,
                Title = filterContent.Title,
                TrackID = filterContent.TrackID
            };
            // Entries are copied into the payload's own dictionary; assigning through the indexer
            // means a repeated key keeps its last value instead of throwing.
            foreach (var item in filterContent.Property)
            {
                data.Property[item.Key] = item.Value;
            }
            commandModel.Add(new JsonActionBase(MovieCommand.Create, data));
            return commandModel;
        }
        [DataMember] public Dictionary<object, object> Property { get; set; }
        [DataMember] public string ClipID { get; set; }
        [DataMember] public string ID { get; set; }
        [DataMember] public string Title { get; set; }
        [DataMember] public string TrackID { get; set; }
        /// <summary>
        /// Left at -1 because this payload never sets an index.
        /// </summary>
        [DataMember] public int Index { get; set; } = -1;
        [DataMember] public string Action = BatchCommandType.CreateColor.ToString();
    }
}
