/*
 * Builds the payload that attaches a fade-out filter to an audio clip, following the fade-in
 * builder step for step but titled "volumefadeout". Clips with a missing file yield an empty
 * CommandModel.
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
    public class VolumeFadeOutAdd
    {
        [DataMember]
        public int Index { get; set; } = -1;

        [DataMember]
        public string Action = BatchCommandType.PasteAddFilter.ToString();

        [DataMember]
        public Dictionary<object, object> Property { get; set; }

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


            // The payload object is a VolumeFadeInAddFilter, not this class; both declare the same
            // members and defaults, so only the title marks it as a fade-out.
            VolumeFadeInAddFilter feedAdd = new VolumeFadeInAddFilter()
            {
                Property = new Dictionary<object, object>(),
                ID = filterContent.ID,
                In = filterContent.In,
                Out = filterContent.Out,
                Title = "volumefadeout",
                TrackID = filterContent.TrackID,
            };

            // Requires a non-null Property map; entries are copied, so later edits to the payload
            // leave the caller's map alone.
            foreach (var item in filterContent.Property)
            {
                feedAdd.Property[item.Key] = item.Value;
            }

            // Forced to "volume" after the copy, like the other volume filters, so a supplied
            // value is replaced.
            feedAdd.Property["mlt_service"] = "volume";


            commandModel.Add(new JsonActionBase(MovieCommand.CmdType_Audio_FilterAdd, feedAdd));


            return commandModel;
        }
 
    }
}
