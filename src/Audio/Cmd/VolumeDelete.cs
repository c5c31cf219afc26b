/*
 * Builds the payload that removes a volume filter, identified by filter ID and track ID; the clip
 * argument is not read.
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
    [DataContract]
    public class VolumeDelete
    {
        [DataMember]
        public int Index { get; set; } = -1;
        /// <summary>
        /// Fixed at "2", which differs from the clip delete payload's "1".
        /// </summary>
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
            // Unlike the add path there is no missing-file check, so the delete is built whatever
            // the clip's state; Index stays -1.
            VolumeDelete fileDel = new VolumeDelete()
            {
                FilterID = filterContent.ID,
                TrackID = filterContent.TrackID,
            };

            commandModel.Add(MovieCommand.CmdType_Audio_FilterDelete, fileDel);


            return commandModel;
        }
    }
}
