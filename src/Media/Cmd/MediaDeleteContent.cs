/*
 * Builds a single Remove command that deletes a clip. The clip is identified by its ID and track,
 * alongside a fixed Type of "1" and an Index of -1.
 */
using System;
using System.Runtime.Serialization;
using MovieMaker.Communication;
using MovieMaker.Models;
using MovieMaker.Models.JsonModels;

namespace MovieMaker.ProjectService.ProfessionalTrack.Logic.Media.Cmd
{
    [DataContract]
    public class MediaDeleteContent
    {
        public static CommandModel ToCommandObject(AddClipContent clipContent)
        {
            var commandModel = new CommandModel();
            var data = new MediaDeleteContent()
            {
                ClipID = clipContent.ID,
                TrackID = clipContent.TrackID
            };
            commandModel.Add(MovieCommand.Remove, data);
            return commandModel;
        }
        [DataMember] public int Index { get; set; } = -1;
        /// <summary>
        /// Type here is "1", while the filter deletes send "2", so the receiver can separate clip
        /// removal from filter removal by this value.
        /// </summary>
        [DataMember] public string Type = "1";
        [DataMember] public string Action { get; private set; } = BatchCommandType.Remove.ToString();
        [DataMember] public string TrackID { get; set; }
        [DataMember] public string ClipID { get; set; }
    }
}
