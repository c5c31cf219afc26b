/*
 * Builds a Create command for a 3D LUT filter on a clip. It returns an empty CommandModel when the
 * filter's raw material exists and is flagged as not found. Otherwise it stamps the clip's Index
 * and TrackID plus the "lut3d" title onto the caller's filterContent, then copies the identity and
 * properties into the payload.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;
using MovieMaker.Communication;
using MovieMaker.Models;
using MovieMaker.Models.JsonModels;

namespace MovieMaker.ProjectService.ProfessionalTrack.Logic.Media.Cmd
{
    [DataContract]
    public class MediaLut3dAdd
    {
        public static CommandModel ToCommandObject(AddClipContent clipContent, AddFilterContent filterContent)
        {
            var commandModel = new CommandModel();
            // A null RawModel does not stop the command; only a present RawModel flagged
            // IsNotFound yields an empty result.
            if (filterContent.RawModel != null && filterContent.RawModel.IsNotFound)
            {
                return commandModel;
            }
            // These three assignments mutate the caller's filterContent, so the filter takes the
            // clip's index and track; a clip at index 3 on track T gives a filter with Index 3 and
            // TrackID T.
            filterContent.Index = clipContent.Index;
            filterContent.Title = "lut3d";
            filterContent.TrackID = clipContent.TrackID;
            var data = new MediaLut3dAdd()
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
            commandModel.Add(new JsonActionBase(MovieCommand.Create, data));
            return commandModel;
        }
        [DataMember] public int Index { get; set; }
        [DataMember] public Dictionary<object, object> Property { get; set; }
        [DataMember] public string ID { get; set; }
        [DataMember] public string Title { get; set; }
        [DataMember] public string TrackID { get; set; }
        [DataMember] public string Action = BatchCommandType.CreateColor.ToString();
    }
}
