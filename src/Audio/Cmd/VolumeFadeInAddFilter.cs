/*
 * Builds the payload that attaches a fade-in filter to an audio clip. It mirrors the plain volume
 * filter: clips with a missing file yield an empty CommandModel, and the rest take ID, range,
 * track and properties from filterContent. The MLT service is still "volume", with only the title
 * "volumefadein" telling the two apart in the payload.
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
    public class VolumeFadeInAddFilter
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


            VolumeFadeInAddFilter feedAdd = new VolumeFadeInAddFilter()
            {
                Property = new Dictionary<object, object>(),
                ID = filterContent.ID,
                In = filterContent.In,
                Out = filterContent.Out,
                Title = "volumefadein",
                TrackID = filterContent.TrackID,
            };

            // Whatever shapes the fade must be in these copied properties, since nothing else in
            // the payload differs from a plain volume filter; a null Property map throws here.
            foreach (var item in filterContent.Property)
            {
                feedAdd.Property[item.Key] = item.Value;
            }

            // Overrides any mlt_service the filter supplied.
            feedAdd.Property["mlt_service"] = "volume";


            commandModel.Add(new JsonActionBase(MovieCommand.CmdType_Audio_FilterAdd, feedAdd));


            return commandModel;
        }

    }
}
