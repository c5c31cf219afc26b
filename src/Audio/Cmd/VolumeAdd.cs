/*
 * Builds the payload that attaches a volume filter to an audio clip. The clip is consulted only to
 * skip clips whose file is missing. The filter's ID, range, track and properties all come from
 * filterContent, and the title is set to "volume".
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using MovieMaker.Communication;
using MovieMaker.DependencyInjection;
using MovieMaker.LogFactory.ITF;
using MovieMaker.Models;
using MovieMaker.Models.JsonModels;

namespace MovieMaker.ProjectService.ProfessionalTrack.Logic.Audio.Cmd
{
    [DataContract]
    public class VolumeAdd
    {
        [DataMember]
        public int Index { get; set; } = -1;

        [DataMember]
        public string Action = BatchCommandType.PasteAddFilter.ToString();

        [DataMember]
        public Dictionary<object, object> Property { get; set; }

        /// <summary>
        /// ToCommandObject never sets ClipID, so it stays null.
        /// </summary>
        [DataMember]
        public string ClipID { get; set; }

        [DataMember]
        public string ID { get; set; }

        [DataMember]
        public string In { get; set; }

        [DataMember]
        public string Out { get; set; }
        [DataMember]
        public string Title { get; set; }
        [DataMember]
        public string TrackID { get; set; }

        public static CommandModel ToCommandObject(AddClipContent clipContent, AddFilterContent filterContent)
        {

            CommandModel commandModel = new CommandModel();

            if (clipContent.RawModel.IsNotFound)
            {
                return commandModel;
            }


            VolumeAdd feedAdd = new VolumeAdd()
            {
                Property = new Dictionary<object, object>(),
                ID = filterContent.ID,
                In = filterContent.In,
                Out = filterContent.Out,
                Title = "volume",
                TrackID = filterContent.TrackID,
            };

            // filterContent.Property must be non-null; each entry is copied into a fresh
            // dictionary, so the caller's map is not changed by the next step.
            foreach (var item in filterContent.Property)
            {
                feedAdd.Property[item.Key] = item.Value;
            }

            // Set after the copy, so it overrides any mlt_service entry the filter carried.
            feedAdd.Property["mlt_service"] = "volume";


            commandModel.Add(new JsonActionBase(MovieCommand.CmdType_Audio_FilterAdd, feedAdd));


            return commandModel;
        }
    }
}
