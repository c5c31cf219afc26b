/*
 * Builds a single RemoveFilter command for a crop filter. The filter is identified by its ID and
 * track, with fixed Type, Index and Action values.
 */
using System.Runtime.Serialization;
using MovieMaker.Communication;
using MovieMaker.Models;
using MovieMaker.Models.JsonModels;

namespace MovieMaker.ProjectService.ProfessionalTrack.Logic.Media.Cmd
{
    [DataContract]
    public class MediaCropDelete
    {
        public static CommandModel ToCommandObject(AddFilterContent filterContent)
        {
            var commandModel = new CommandModel();
            var data = new MediaCropDelete()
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
        /// These constants go out with every crop delete; Action cannot be reassigned outside this
        /// class.
        /// </summary>
        [DataMember] public string Type = "2";
        [DataMember] public string Action { get; private set; } = BatchCommandType.Delete.ToString();
    }
}
