/*
 * Builds the command that removes a text clip's watermark filter. The filter ID is derived from
 * the clip ID, and the payload is wrapped as a single cmd_video_clip_remove_filter action.
 */
using System;
using System.Runtime.Serialization;
using MovieMaker.Models;
using MovieMaker.Models.JsonModels;

namespace MovieMaker.ProjectService.ProfessionalTrack.Logic.Text.Cmd
{
    [DataContract]
    public class TextWatermarkDeleteFilter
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

        public static Communication.CommandModel ToCommandObject(AddClipContent clipContent)
        {
            Communication.CommandModel cm = new Communication.CommandModel();
            // The watermark filter is addressed by the clip ID plus "_watermark", so a clip "c1"
            // targets filter "c1_watermark" on that clip's own track.
            var filter = new TextWatermarkDeleteFilter() { FilterID = clipContent.ID+"_watermark", TrackID = clipContent.TrackID };
            cm.Add(new JsonActionBase(MovieCommand.cmd_video_clip_remove_filter, filter));

            return cm;
        }
    }
}
