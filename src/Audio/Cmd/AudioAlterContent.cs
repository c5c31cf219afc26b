/*
 * Builds the serializable payload that moves or changes an audio clip already on a track,
 * recording its old index, the new index and its current media and timing. Clips whose source file
 * is missing produce an empty CommandModel, unlike the add payload, which substitutes a
 * placeholder.
 */
using System;
using System.Linq;
using System.Runtime.Serialization;
using System.Windows;
using MovieMaker.Common.Utls;
using MovieMaker.Communication;
using MovieMaker.DependencyInjection;
using MovieMaker.Infrastructure.Helpers;
using MovieMaker.LogFactory.ITF;
using MovieMaker.Models;
using MovieMaker.Models.JsonModels;
using MovieMaker.Models.Model.EnumType;

namespace MovieMaker.ProjectService.ProfessionalTrack.Logic.Audio.Cmd
{
    [DataContract]
    public class AudioAlterContent
    {
        [DataMember]
        public string Type { get; set; } = ClipType.audio.ToString();

        [DataMember]
        public string MltService { get; set; } = "avformat";

        [DataMember]
        public string Action = BatchCommandType.PasteAlterClip.ToString();

        /// <summary>
        /// 目标位置
        /// </summary>
        [DataMember]
        public int IndexNew { get; set; }

        /// <summary>
        /// 源位置
        /// </summary>
        [DataMember]
        public int IndexOld { get; set; }


        [DataMember]
        public string Resource { get; set; }

        [DataMember]
        public string BlankLength { get; set; }

        [DataMember]
        public string ID { get; set; }


        [DataMember]
        public string In { get; set; }

        [DataMember]
        public string Out { get; set; }

        [DataMember]
        public string TrackID { get; set; }

        public static CommandModel ToCommandObject(AddClipContent clipContent,int newIndex)
        {
            CommandModel commandModel = new CommandModel();
            if (clipContent.RawModel.IsNotFound)
            {
                return commandModel;
            }

            // As in the add payload, BlankLength is overwritten on the caller's clipContent from
            // BeginTime, but only after the missing-file check, so skipped clips keep their old
            // value.
            clipContent.BlankLength = clipContent.BeginTime.ToString();
            // IndexOld is the clip's stored Index and IndexNew is the caller's argument; moving a
            // clip from slot 2 to slot 5 sends IndexOld 2 and IndexNew 5.
            AudioAlterContent audioAlter = new AudioAlterContent()
            {
                MltService = clipContent.MltService,
                IndexNew = newIndex,
                IndexOld = clipContent.Index,
                Resource = clipContent.Resource,
                BlankLength = clipContent.BlankLength,
                ID = clipContent.ID,
                In = clipContent.In,
                Out = clipContent.Out,
                TrackID = clipContent.TrackID,
            };

            commandModel.Add(MovieCommand.CmdType_Audio_Alter, audioAlter);
         


            return commandModel;
        }
    }
}
