/*
 * Builds the payload that removes a fade-in filter by filter ID and track ID, with Index -1 and
 * Type "2"; the clip argument is unused.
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
    /// Unlike most payload classes here, this one carries no DataContract attribute, only
    /// DataMember on its members.
    /// </summary>
    public class VolumeFadeInDelete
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
            // No missing-file check, so a delete is always produced.
            VolumeFadeInDelete fileDel = new VolumeFadeInDelete()
            {
                FilterID = filterContent.ID,
                TrackID = filterContent.TrackID,
            };

            commandModel.Add(MovieCommand.CmdType_Audio_FilterDelete, fileDel);


            return commandModel;
        }
    }


}
