/*
 * Builds the serializable payload that asks for an audio clip to be added to a track.
 * ToCommandObject copies an AddClipContent into the payload and derives the blank length from the
 * clip's begin time. When the source file is missing, it swaps the media for a placeholder image
 * so the add still goes out. The payload is stored in a new CommandModel under the audio-add
 * command type.
 */
using System;
using System.Linq;
using System.Windows;
using MovieMaker.Common.Utls;
using MovieMaker.Communication;
using MovieMaker.DependencyInjection;
using MovieMaker.Infrastructure.Helpers;
using MovieMaker.Models;
using MovieMaker.Models.JsonModels;
using MovieMaker.Models.Model.EnumType;
using MovieMaker.LogFactory;
using MovieMaker.LogFactory.ITF;
using System.Runtime.Serialization;

namespace MovieMaker.ProjectService.ProfessionalTrack.Logic.Audio.Cmd
{
    [DataContract]
    public class AudioAddContent
    {
        [DataMember]
        public string Type { get; set; } = ClipType.audio.ToString();

        [DataMember]
        public string MltService { get; set; } = "avformat";

        [DataMember]
        public string Resource { get; set; }

        [DataMember]
        public string BlankLength { get; set; }

        [DataMember]
        public string Repeat { get; set; }

        [DataMember]
        public string Action = BatchCommandType.PasteAddClip.ToString();

        [DataMember]
        public virtual int Index { get; set; }

        [DataMember]
        public string ID { get; set; }


        [DataMember]
        public string In { get; set; }

        [DataMember]
        public string Out { get; set; }

        [DataMember]
        public string TrackID { get; set; }

        public static CommandModel ToCommandObject(AddClipContent clipContent)
        {
            CommandModel commandModel = new CommandModel();

            // Writes the begin time back into the caller's clipContent as a string before copying
            // it, so the input object changes too; a begin time of 1500 becomes BlankLength
            // "1500".
            clipContent.BlankLength = clipContent.BeginTime.ToString();
            AudioAddContent audioAdd = new AudioAddContent()
            {
                MltService = clipContent.MltService,
                Resource = clipContent.Resource,
                BlankLength = clipContent.BlankLength,
                Index = clipContent.Index,
                ID = clipContent.ID,
                In = clipContent.In,
                Out = clipContent.Out,
                TrackID = clipContent.TrackID,
            };
            if (clipContent.RawModel.IsNotFound)
            {
                ApplicationServiceExtensions.GetService<ILog>(Application.Current)?.Log(LogType.Error, $"Audio:{clipContent.RawModel.DisplayName},file:{clipContent.RawModel.SourceFileAddress}, Not found.", null);
                // The placeholder comes from the application's images folder and is decoded with
                // the freeimage service instead of avformat, played from 0 up to an out point
                // derived from the clip's duration.
                audioAdd.Resource = System.IO.Path.Combine(PathUtils.ImagesAppPath, "not found.png");
                audioAdd.MltService = "freeimage";
                audioAdd.In = "0";
                int outX = TimeConverter.GetOut(clipContent.Duration);
                audioAdd.Out = outX.ToString();
            }


            commandModel.Add(MovieCommand.CmdType_Audio_Add, audioAdd);

            return commandModel;
        }
    }
}
