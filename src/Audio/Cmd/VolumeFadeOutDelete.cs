/*
 * Builds the payload that removes a fade-out filter by filter ID and track ID; the clip argument
 * is not read.
 */
using System;
using System.Runtime.Serialization;
using MovieMaker.Communication;
using MovieMaker.DependencyInjection;
using MovieMaker.LogFactory.ITF;
using MovieMaker.Models;
using MovieMaker.Models.JsonModels;

namespace MovieMaker.ProjectService.ProfessionalTrack.Logic.Audio.Cmd
{
    /// <summary>
    /// Has no DataContract attribute on the class, like the fade-in delete payload.
    /// </summary>
    public class VolumeFadeOutDelete
    {
        [DataMember]
        public int Index { get; set; } = -1;

        [DataMember]
        public string Type = "2";

        [DataMember]
        public string FilterID { get; set; }

        [DataMember]
        public string TrackID { get; set; }

        [DataMember]
        public string Action { get; private set; } = BatchCommandType.PasteDeleteFilter.ToString();

        public static CommandModel ToCommandObject(AddClipContent clipContent, AddFilterContent filterContent)
        {
            CommandModel commandModel = new CommandModel();
            VolumeFadeOutDelete fileDel = new VolumeFadeOutDelete()
            {
                FilterID = filterContent.ID,
                TrackID = filterContent.TrackID,
            };

            // Wraps the payload in a JsonActionBase before adding it, where the other delete
            // builders pass the command type and payload straight to Add.
            commandModel.Add(new JsonActionBase(MovieCommand.CmdType_Audio_FilterDelete, fileDel));


            return commandModel;
        }
    }
}
