/*
 * Builds a Create command that attaches a visual effect filter to a clip. If the effect's own raw
 * material is flagged as not found, it returns an empty CommandModel, so nothing is added.
 * Otherwise it copies the filter's identity, In/Out range and properties into a new dictionary.
 * EffectPropertyFix.FixDistort then adjusts that copy before the single Create action is added.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;
using MovieMaker.Communication;
using MovieMaker.Models;
using MovieMaker.Models.JsonModels;
using MovieMaker.ProjectService.ProfessionalTrack.Logic.Effect;

namespace MovieMaker.ProjectService.ProfessionalTrack.Logic.Media.Cmd
{
    [DataContract]
    public class MediaEffectAdd
    {
        public static CommandModel ToCommandObject(AddClipContent clipContent, AddFilterContent filterContent)
        {
            var commandModel = new CommandModel();

            //处理未找到的素材,视觉效果没有加是可以的
            if (filterContent.RawModel.IsNotFound)
            {
                // The caller gets a CommandModel with no actions; the clip itself is unaffected,
                // only the effect is dropped. RawModel is read without a null check here, unlike
                // in the LUT add.
                return commandModel;
            }
            var data = new MediaEffectAdd()
            {
                Property = new Dictionary<object, object>(),
                ClipID = filterContent.ClipID,
                ID = filterContent.ID,
                In = filterContent.In,
                Out = filterContent.Out,
                Title = filterContent.Title,
                TrackID = filterContent.TrackID
            };
            foreach (var item in filterContent.Property)
            {
                data.Property[item.Key] = item.Value;
            }
            // This runs on the payload's copied dictionary after every entry is in place, so it
            // sees the final values while filterContent.Property itself is not passed to it.
            EffectPropertyFix.FixDistort(data.Property);
            commandModel.Add(new JsonActionBase(MovieCommand.Create, data));
            return commandModel;
        }
        [DataMember] public Dictionary<object, object> Property { get; set; }
        [DataMember] public int Index { get; set; } = -1;
        [DataMember] public string ClipID { get; set; }
        [DataMember] public string ID { get; set; }
        [DataMember] public string In { get; set; }
        [DataMember] public string Out { get; set; }
        [DataMember] public string Title { get; set; }
        [DataMember] public string TrackID { get; set; }
        [DataMember] public string Action = BatchCommandType.CreateColor.ToString();
    }
}
