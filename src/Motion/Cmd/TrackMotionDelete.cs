/*
 * Builds the command that removes a motion effect filter from a track. The TrackMotionDelete
 * payload carries only the filter ID and track ID, and is wrapped as a single
 * cmd_video_clip_remove_filter action.
 */
using System;
using System.Runtime.Serialization;
using MovieMaker.Models;
using MovieMaker.Models.JsonModels;

namespace MovieMaker.ProjectService.ProfessionalTrack.Logic.Motion.Cmd
{
    [DataContract]
    public class TrackMotionDelete
    {
        [DataMember]
        public int Index { get; set; } = -1;
        [DataMember]
        public string Type = "2";
        [DataMember]
        public string Action { get; private set; } = BatchCommandType.DeleteFilter.ToString();
        [DataMember]
        public string FilterID { get; set; }
        [DataMember]
        public string TrackID { get; set; }

        public static Communication.CommandModel ToCommandObject(AddFilterContent filterContent, string id, string trackId)
        {
            Communication.CommandModel cm = new Communication.CommandModel();
            // Only the id and trackId arguments reach the payload; filterContent contributes
            // nothing.
            var filter = new TrackMotionDelete() { FilterID = id, TrackID = trackId };
            cm.Add(new JsonActionBase(MovieCommand.cmd_video_clip_remove_filter, filter));

            return cm;
        }
    }
}
