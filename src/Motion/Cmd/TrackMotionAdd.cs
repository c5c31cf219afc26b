/*
 * Builds the command that adds a motion effect filter to a clip. ToCommandObject copies the timing
 * strings, title and effect properties from an AddFilterContent into a serializable TrackMotionAdd
 * payload. It wraps that payload in a CommandModel as one cmd_video_clip_add_filter action.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using MovieMaker.Models;
using MovieMaker.Models.JsonModels;
using MovieMaker.DependencyInjection;

namespace MovieMaker.ProjectService.ProfessionalTrack.Logic.Motion.Cmd
{
    [DataContract]
    public class TrackMotionAdd
    {
        [DataMember]
        public int Index { get; set; } = -1;
        [DataMember]
        public int Level { get; set; }
        [DataMember]
        public string Action = BatchCommandType.AddFilter.ToString();
        [DataMember]
        public Dictionary<object, object> Property { get; set; }
        [DataMember]
        public string ID { get; set; }
        [DataMember]
        public string In { get; set; }
        [DataMember]
        public string Out { get; set; }
        [DataMember]
        public string Title { get; set; }
        /// <summary>
        /// main  track cutvideo0  cutvideo1 ... scene0  scene1
        /// </summary>
        [DataMember]
        public string TrackID { get; set; }

        public static Communication.CommandModel ToCommandObject(AddFilterContent filterContent, string id, string trackId, int level)
        {
            Communication.CommandModel cm = new Communication.CommandModel();

            // A material flagged as not found produces an empty CommandModel, so callers that
            // Combine it add no action. The logger is resolved from the application services and
            // skipped via ?. when none is registered.
            if (filterContent.RawModel.IsNotFound)
            {
                System.Windows.Application.Current.GetService<MovieMaker.LogFactory.ITF.ILog>()?.Log(LogFactory.LogType.Error, $"Motion:{filterContent.RawModel.DisplayName},ID:{filterContent.RawModel.ID}, Not found.");
                return cm;
            }

            // The caller chooses which values go into Level and TrackID; MotionLogic puts the
            // GetTrackID result in Level and the literal "maintractor" in TrackID.
            var filter = new TrackMotionAdd()
            {
                Level = level,
                Property = new Dictionary<object, object>(),
                ID = id,
                In = filterContent.In,
                Out = filterContent.Out,
                Title = filterContent.Title,
                TrackID = trackId
            };

            // Copies entries into a new dictionary so the payload does not share the dictionary
            // object held by filterContent. Indexer assignment keeps the last value for a repeated
            // key instead of throwing.
            foreach (var item in filterContent.Property)
            {
                filter.Property[item.Key] = item.Value;
            }

            cm.Add(new JsonActionBase(MovieCommand.cmd_video_clip_add_filter, filter));
            
            return cm;
        }
    }
}
