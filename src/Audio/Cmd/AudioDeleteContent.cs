/*
 * Builds the payload that removes an audio clip, naming it only by its clip ID and track ID.
 */
using System;
using System.Runtime.Serialization;
using System.Windows;
using MovieMaker.Common.Utls;
using MovieMaker.Communication;
using MovieMaker.DependencyInjection;
using MovieMaker.Infrastructure.Helpers;
using MovieMaker.LogFactory.ITF;
using MovieMaker.Models;
using MovieMaker.Models.JsonModels;

namespace MovieMaker.ProjectService.ProfessionalTrack.Logic.Audio.Cmd
{
    [DataContract]
    public class AudioDeleteContent
    {
        /// <summary>
        /// ToCommandObject never sets it, so every delete is sent with -1.
        /// </summary>
        [DataMember]
        public int Index { get; set; } = -1;
        /// <summary>
        /// Fixed at "1" here, while the filter delete payloads use "2".
        /// </summary>
        [DataMember]
        public string Type = "1";
        [DataMember]
        public string TrackID { get; set; }
        [DataMember]
        public string ClipID { get; set; }
        [DataMember]
        public string Action { get; private set; } = BatchCommandType.PasteDelete.ToString();

        public static CommandModel ToCommandObject(AddClipContent clipContent)
        {
            CommandModel commandModel = new CommandModel();

            // There is no missing-file check, so a delete is built even for clips whose source is
            // absent.
            AudioDeleteContent audioDel = new AudioDeleteContent()
            {
                ClipID = clipContent.ID,
                TrackID = clipContent.TrackID,
            };

            commandModel.Add(MovieCommand.CmdType_Audio_Delete, audioDel);
           

            return commandModel;
        }
    }
}
