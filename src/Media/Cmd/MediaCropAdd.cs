/*
 * Builds a single Create command that adds a crop filter to a clip. It copies the filter's
 * identity and properties into a new dictionary, then forces the "mlt_service" entry to "crop".
 * The Title on the caller's filterContent is overwritten with "Crop" before it is copied.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;
using MovieMaker.Communication;
using MovieMaker.Models;
using MovieMaker.Models.JsonModels;

namespace MovieMaker.ProjectService.ProfessionalTrack.Logic.Media.Cmd
{
    [DataContract]
    public class MediaCropAdd
    {
        public static CommandModel ToCommandObject(AddFilterContent filterContent)
        {
            var commandModel = new CommandModel();

            // The caller's filterContent keeps this Title after the call returns.
            filterContent.Title = "Crop";
            var data = new MediaCropAdd()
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
            // This is set after the copy loop, so it wins even if filterContent.Property already
            // held a different "mlt_service" value.
            data.Property["mlt_service"] = "crop";
            commandModel.Add(new JsonActionBase(MovieCommand.Create, data));
            return commandModel;
        }
        [DataMember] public Dictionary<object, object> Property { get; set; }
        [DataMember] public string ClipID { get; set; }
        [DataMember] public string ID { get; set; }
        [DataMember] public string Title { get; set; }
        [DataMember] public string TrackID { get; set; }
        [DataMember] public int Index { get; set; } = -1;
        [DataMember] public string Action = BatchCommandType.CreateColor.ToString();
    }
}
