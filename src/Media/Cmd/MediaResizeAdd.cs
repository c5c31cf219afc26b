/*
 * Builds a single Create command for a resize filter on a clip. It copies the filter's identity
 * and properties into a new dictionary, then forces the "clipType" property to Effect. Unlike the
 * color, crop and LUT builders, it keeps whatever Title the caller supplied. The ClipType member
 * defaults to Effect as well.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;
using MovieMaker.Communication;
using MovieMaker.Models;
using MovieMaker.Models.JsonModels;

namespace MovieMaker.ProjectService.ProfessionalTrack.Logic.Media.Cmd
{
    [DataContract]
    public class MediaResizeAdd
    {
        public static CommandModel ToCommandObject(AddFilterContent filterContent)
        {
            var commandModel = new CommandModel();
            var data = new MediaResizeAdd()
            {
                Property = new Dictionary<object, object>(),
                ClipID = filterContent.ClipID,
                ID = filterContent.ID,
                Title = filterContent.Title,
                TrackID = filterContent.TrackID
            };
            foreach (var item in filterContent.Property)
            {
                data.Property[item.Key] = item.Value;
            }
            // This is written after the copy, so it overrides any "clipType" value that came in
            // with filterContent.Property.
            data.Property["clipType"] = ClipContentType.Effect.ToString();
            commandModel.Add(new JsonActionBase(MovieCommand.Create, data));
            return commandModel;
        }
        [DataMember] public Dictionary<object, object> Property { get; set; }
        [DataMember] public int Index { get; set; } = -1;
        [DataMember] public string ClipID { get; set; }
        [DataMember] public string ClipType { get; set; } = ClipContentType.Effect.ToString();
        [DataMember] public string ID { get; set; }
        [DataMember] public string Title { get; set; }
        [DataMember] public string TrackID { get; set; }
        [DataMember] public string Action = BatchCommandType.CreateColor.ToString();
    }
}
