/*
 * Builds CommandModel payloads for template text clips: adding, moving and deleting the clip, and
 * adding, altering and deleting its resize filter. The clip builders read Resource, FpsLength and
 * MltService from clipContent.RawModel, send FpsLength as text and carry no Loop field. Add and
 * alter rewrite clipContent.BlankLength from BeginTime before copying it into the payload. Add,
 * alter and the filter add and alter builders return an empty CommandModel when the raw model is
 * marked not found. The two delete builders add their payload unconditionally.
 */
using MovieMaker.Communication;
using MovieMaker.DependencyInjection;
using MovieMaker.LogFactory;
using MovieMaker.LogFactory.ITF;
using MovieMaker.Models;
using MovieMaker.Models.JsonModels;
using MovieMaker.Models.Model.EnumType;
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Windows;



namespace MovieMaker.ProjectService.ProfessionalTrack.Logic.Text.Cmd
{
    /// <summary>
    /// Add payload for a template text clip. Its ClipType field defaults to the Video content type,
    /// while the filter payloads below use Subtitle.
    /// </summary>
    [DataContract]
    public class TemplateTextAddContent
    {
        [DataMember]
        public string Resource { get; set; }
        [DataMember]
        public string BlankLength { get; set; }
        [DataMember]
        public string Type { get; set; } = Models.Model.EnumType.ClipType.Vedio.ToString();
        [DataMember]
        public int Index { get; set; }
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
        /// <summary>
        /// Filled with the ToString text of RawModel.FpsLength, so the receiver gets a string
        /// rather than a number.
        /// </summary>
        [DataMember]
        public string FpsLength { get; set; }
        [DataMember]
        public string MltService { get; set; } = "avformat";
        [DataMember]
        public string Action = BatchCommandType.AddClip.ToString();
        [DataMember]
        public string ClipType = Models.JsonModels.ClipContentType.Video.ToString();
        /// <summary>
        /// An index of -1 keeps clipContent.Index, and any other value is sent as given: index 2
        /// sends 2 whatever clipContent.Index holds. The resource path is the raw model's
        /// PreviewPath.
        /// </summary>
        public static CommandModel ToCommandObject(AddClipContent clipContent, int index = -1)
        {
            var cmdObject = new CommandModel();
            // A model flagged not found is logged through the application's ILog service, with the
            // same "Bubble:" prefix, display name and ID as the sticker builder, and the command
            // is returned empty.
            if (clipContent.RawModel != null && clipContent.RawModel.IsNotFound)
            {
                var log = Application.Current.GetService<ILog>();
                log?.Log(LogType.Error, "Bubble:" + clipContent.RawModel.DisplayName + ",ID:" + clipContent.RawModel.ID + ", Not found.");
                return cmdObject;
            }
            // Mutates the caller's clipContent so that its BlankLength matches the value sent in
            // the payload.
            clipContent.BlankLength = clipContent.BeginTime.ToString();
            var content = new TemplateTextAddContent
            {
                Resource = clipContent.RawModel.PreviewPath,
                BlankLength = clipContent.BlankLength,
                Index = index == -1 ? clipContent.Index : index,
                ID = clipContent.ID,
                In = clipContent.In,
                Out = clipContent.Out,
                Title = clipContent.Title,
                TrackID = clipContent.TrackID,
                FpsLength = clipContent.RawModel.FpsLength.ToString(),
                MltService = clipContent.RawModel.EffectJson["mlt_service"]
            };
            cmdObject.Add(MovieCommand.RedundancyAddClipAction, content);
            return cmdObject;
        }
    }

    /// <summary>
    /// Payload for moving a template text clip between positions. It sends IndexOld and IndexNew,
    /// and ClipType stays the Video content type.
    /// </summary>
    [DataContract]
    public class TemplateTextAlterContent
    {
        [DataMember]
        public int IndexNew { get; set; }
        [DataMember]
        public int IndexOld { get; set; }
        [DataMember]
        public string Resource { get; set; }
        [DataMember]
        public string BlankLength { get; set; }
        [DataMember]
        public string Type { get; set; } = Models.Model.EnumType.ClipType.Vedio.ToString();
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
        [DataMember]
        public string FpsLength { get; set; }
        [DataMember]
        public string MltService { get; set; } = "avformat";
        [DataMember]
        public string ClipType = Models.JsonModels.ClipContentType.Video.ToString();
        [DataMember]
        public string Action = BatchCommandType.RedundancyAlterClip.ToString();

        /// <summary>
        /// Alter command moving the clip from clipContent.Index to newIndex. MltService is read
        /// from EffectJson, as in the add command. A missing item returns an empty command without
        /// logging.
        /// </summary>
        public static CommandModel ToCommandObject(AddClipContent clipContent, int newIndex)
        {
            var cmdObject = new CommandModel();
            if (clipContent.RawModel.IsNotFound)
            {
                return cmdObject;
            }
            // As in the add builder, the caller's BlankLength is overwritten with BeginTime's text
            // before the copy.
            clipContent.BlankLength = clipContent.BeginTime.ToString();
            var content = new TemplateTextAlterContent
            {
                IndexNew = newIndex,
                IndexOld = clipContent.Index,
                Resource = clipContent.RawModel.PreviewPath,
                BlankLength = clipContent.BlankLength,
                ID = clipContent.ID,
                In = clipContent.In,
                Out = clipContent.Out,
                Title = clipContent.Title,
                TrackID = clipContent.TrackID,
                FpsLength = clipContent.RawModel.FpsLength.ToString(),
                MltService = clipContent.RawModel.EffectJson["mlt_service"]
            };
            cmdObject.Add(MovieCommand.RedundancyAlterClipAction, content);
            return cmdObject;
        }
    }

    /// <summary>
    /// Clip delete payload. Type "1" and Index -1 keep their defaults because ToCommandObject sets
    /// neither.
    /// </summary>
    [DataContract]
    public class TemplateTextDeleteContent
    {
        [DataMember]
        public int Index { get; set; } = -1;
        [DataMember]
        public string TrackID { get; set; }
        [DataMember]
        public string ClipID { get; set; }
        [DataMember]
        public string Type = "1";
        [DataMember]
        public string Action { get; private set; } = BatchCommandType.DeleteClip.ToString();

        /// <summary>
        /// No not-found check is made, so a delete payload is built for any clipContent from its ID
        /// and TrackID.
        /// </summary>
        public static CommandModel ToCommandObject(AddClipContent clipContent)
        {
            var cmdObject = new CommandModel();
            var content = new TemplateTextDeleteContent
            {
                ClipID = clipContent.ID,
                TrackID = clipContent.TrackID,
            };
            cmdObject.Add(MovieCommand.DeleteClipAction, content);
            return cmdObject;
        }
    }

    /// <summary>
    /// Filter add payload for template text. Both the ClipType field and the forced clipType
    /// property are Subtitle, as on the sticker filter payloads.
    /// </summary>
    [DataContract]
    public class TemplateTextResizeAdd
    {
        [DataMember]
        public int Index { get; set; } = -1;
        [DataMember]
        public Dictionary<object, object> Property { get; set; }
        [DataMember]
        public string ClipID { get; set; }
        [DataMember]
        public string ClipType { get; set; } = Models.JsonModels.ClipContentType.Subtitle.ToString();
        [DataMember]
        public string ID { get; set; }
        [DataMember]
        public string Title { get; set; }
        [DataMember]
        public string TrackID { get; set; }
        [DataMember]
        public string Action = BatchCommandType.AddFilter.ToString();

        /// <summary>
        /// Reads only RawModel.IsNotFound from the clip; an empty command is returned when it is
        /// set, and every payload field otherwise comes from filterContent.
        /// </summary>
        public static CommandModel ToCommandObject(AddClipContent clipContent, AddFilterContent filterContent)
        {
            var cmdObject = new CommandModel();
            if (clipContent.RawModel.IsNotFound)
            {
                return cmdObject;
            }
            var content = new TemplateTextResizeAdd
            {
                Property = new Dictionary<object, object>(),
                ClipID = filterContent.ClipID,
                ID = filterContent.ID,
                Title = filterContent.Title,
                TrackID = filterContent.TrackID,
            };
            // Copying into a new dictionary keeps the clipType override below from changing
            // filterContent.Property.
            foreach (var item in filterContent.Property)
            {
                content.Property[item.Key] = item.Value;
            }

            // 文字贴纸特殊
            content.Property["clipType"] = Models.JsonModels.ClipContentType.Subtitle.ToString();
            // Added through JsonActionBase under RedundancyAddFilterAction, while the Action field
            // keeps the AddFilter name.
            cmdObject.Add(new JsonActionBase(MovieCommand.RedundancyAddFilterAction, content));
            return cmdObject;
        }
    }

    /// <summary>
    /// Matches TemplateTextResizeAdd field for field; only the Action name and the MovieCommand key
    /// differ.
    /// </summary>
    [DataContract]
    public class TemplateTextResizeAlter
    {
        [DataMember]
        public int Index { get; set; } = -1;
        [DataMember]
        public Dictionary<object, object> Property { get; set; }
        [DataMember]
        public string ClipID { get; set; }
        [DataMember]
        public string ClipType { get; set; } = Models.JsonModels.ClipContentType.Subtitle.ToString();
        [DataMember]
        public string ID { get; set; }
        [DataMember]
        public string Title { get; set; }
        [DataMember]
        public string TrackID { get; set; }
        [DataMember]
        public string Action = BatchCommandType.RedundancyAlterFilter.ToString();

        public static CommandModel ToCommandObject(AddClipContent clipContent, AddFilterContent filterContent)
        {
            var cmdObject = new CommandModel();
            if (clipContent.RawModel.IsNotFound)
            {
                return cmdObject;
            }
            var content = new TemplateTextResizeAlter
            {
                Property = new Dictionary<object, object>(),
                ClipID = filterContent.ClipID,
                ID = filterContent.ID,
                Title = filterContent.Title,
                TrackID = filterContent.TrackID,
            };
            foreach (var item in filterContent.Property)
            {
                content.Property[item.Key] = item.Value;
            }

            // 文字贴纸特殊
            content.Property["clipType"] = Models.JsonModels.ClipContentType.Subtitle.ToString();
            // The clipType set just before this replaces any clipType copied from filterContent,
            // so the payload carries Subtitle.
            cmdObject.Add(new JsonActionBase(MovieCommand.RedundancyAlterFilterAction, content));
            return cmdObject;
        }
    }

    /// <summary>
    /// Filter delete payload identified by FilterID and TrackID, with Type "2" and Index left at
    /// -1.
    /// </summary>
    [DataContract]
    public class TemplateTextResizeDelete
    {
        [DataMember]
        public int Index { get; set; } = -1;
        [DataMember]
        public string FilterID { get; set; }
        [DataMember]
        public string TrackID { get; set; }
        [DataMember]
        public string Type = "2";
        [DataMember]
        public string Action { get; private set; } = BatchCommandType.DeleteFilter.ToString();

        /// <summary>
        /// Needs only the filter content and has no not-found check; filterContent.ID becomes
        /// FilterID.
        /// </summary>
        public static CommandModel ToCommandObject(AddFilterContent filterContent)
        {
            var cmdObject = new CommandModel();
            var content = new TemplateTextResizeDelete
            {
                FilterID = filterContent.ID,
                TrackID = filterContent.TrackID,
            };
            cmdObject.Add(new JsonActionBase(MovieCommand.RedundancyDelFilterAction, content));
            return cmdObject;
        }
    }
}
