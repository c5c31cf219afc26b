/*
 * Builds a single RemoveFilter command for a color filter. The filter is identified only by its ID
 * and track, alongside fixed Type, Index and Action values.
 */
using System.Runtime.Serialization;
using MovieMaker.Communication;
using MovieMaker.Models;
using MovieMaker.Models.JsonModels;

namespace MovieMaker.ProjectService.ProfessionalTrack.Logic.Media.Cmd
{
    [DataContract]
    public class MediaColorDelete
    {
        public static CommandModel ToCommandObject(AddFilterContent filterContent)
        {
            var commandModel = new CommandModel();
            var data = new MediaColorDelete()
            {
                FilterID = filterContent.ID,
                TrackID = filterContent.TrackID
            };
            commandModel.Add(new JsonActionBase(MovieCommand.RemoveFilter, data));
            return commandModel;
        }
        [DataMember] public string FilterID { get; set; }
        [DataMember] public string TrackID { get; set; }
        [DataMember] public int Index { get; set; } = -1;
        /// <summary>
        /// Fixed values sent with every delete. Action has a private setter, so callers cannot
        /// change it from Delete.
        /// </summary>
        [DataMember] public string Type = "2";
        [DataMember] public string Action { get; private set; } = BatchCommandType.Delete.ToString();
    }
}
