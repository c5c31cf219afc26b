/*
 * Builds a single Update command that changes an existing 3D LUT filter. It takes Index from the
 * clip and fixes the title to "lut3d" on the caller's filterContent. It copies the filter's ID,
 * TrackID and properties into a new dictionary. There is no not-found check, and TrackID stays as
 * filterContent had it rather than being taken from the clip.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;
using MovieMaker.Communication;
using MovieMaker.Models;
using MovieMaker.Models.JsonModels;

namespace MovieMaker.ProjectService.ProfessionalTrack.Logic.Media.Cmd
{
    [DataContract]
    public class MediaLut3dAlter
    {
        public static CommandModel ToCommandObject(AddClipContent clipContent, AddFilterContent filterContent)
        {
            var commandModel = new CommandModel();

            // These assignments mutate the caller's filterContent as well as feeding the payload.
            filterContent.Index = clipContent.Index;
            filterContent.Title = "lut3d";
            var data = new MediaLut3dAlter()
            {
                Index = filterContent.Index,
                Property = new Dictionary<object, object>(),
                ID = filterContent.ID,
                Title = filterContent.Title,
                TrackID = filterContent.TrackID
            };
            foreach (var item in filterContent.Property)
            {
                data.Property[item.Key] = item.Value;
            }
            // Unlike the other builders in this folder, this one sends Update, paired with the
            // Change action below.
            commandModel.Add(new JsonActionBase(MovieCommand.Update, data));
            return commandModel;
        }
        [DataMember] public int Index { get; set; }
        [DataMember] public Dictionary<object, object> Property { get; set; }
        [DataMember] public string ID { get; set; }
        [DataMember] public string Title { get; set; }
        [DataMember] public string TrackID { get; set; }
        [DataMember] public string Action = BatchCommandType.Change.ToString();
    }
}
