/*
 * Turns a text sticker's AddClipContent, and for filters its AddFilterContent, into CommandModel
 * payloads that add, move and delete the clip and add, alter and delete its resize filter. Each
 * class is a DataContract whose DataMember fields form the payload. Each class also has a static
 * ToCommandObject that fills one instance from the timeline model and adds it to a new
 * CommandModel under a MovieCommand key. The add and alter builders write clipContent.BlankLength
 * from BeginTime before copying it, so the caller's object changes as a side effect. When the
 * bubble material or raw model is marked not found, the non-delete builders return an empty
 * CommandModel; the delete builders have no such check.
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
    /// Payload for placing a sticker clip on a track. Fields that ToCommandObject does not set keep
    /// their defaults, so Type stays the ClipType.Vedio text and Action the AddClip name.
    /// </summary>
    [DataContract]
    public class StickerTextAddContent
    {
        public const string Name = "StickerText";
        [DataMember]
        public string Resource { get; set; }
        [DataMember]
        public string BlankLength { get; set; }
        [DataMember]
        public string Type { get; set; } = ClipType.Vedio.ToString();
        [DataMember]
        public int Index { get; set; }
        [DataMember]
        public int Loop { get; set; }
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
        public string MltService { get; set; } = "avformat";
        [DataMember]
        public string Action = BatchCommandType.AddClip.ToString();
        /// <summary>
        /// Returns a CommandModel with one add-clip payload, or an empty one when the bubble
        /// material is marked not found. An index of -1 means keep clipContent.Index and any other
        /// value replaces it: with clipContent.Index 5, index 3 sends 3 and index -1 sends 5.
        /// </summary>
        public static CommandModel ToCommandObject(AddClipContent clipContent, int index = -1)
        {
            var cmdObject = new CommandModel();
            // Only a non-null bubble material flagged IsNotFound stops the build here. The error
            // goes to the ILog service resolved from the running application, and log? skips the
            // call when that lookup yields null.
            if (clipContent.BubbleMaterial != null && clipContent.BubbleMaterial.IsNotFound)
            {
                var log = Application.Current.GetService<ILog>();
                log?.Log(LogType.Error, "Bubble:" + clipContent.RawModel.DisplayName + ",ID:" + clipContent.RawModel.ID + ", Not found.");
                return cmdObject;
            }
            // Writes BeginTime's ToString text into the caller's object, so
            // clipContent.BlankLength and the payload's BlankLength match after the call.
            clipContent.BlankLength = clipContent.BeginTime.ToString();
            var content = new StickerTextAddContent
            {
                Resource = clipContent.BubbleMaterial.SourceFileAddress,
                BlankLength = clipContent.BlankLength,
                Index = index == -1 ? clipContent.Index : index,
                Loop = clipContent.Loop,
                ID = clipContent.ID,
                In = clipContent.In,
                Out = clipContent.Out,
                Title = clipContent.Title,
                TrackID = clipContent.TrackID,
                MltService = clipContent.BubbleMaterial.EffectJson["mlt_service"],
            };
            // Video bubble text takes its loop flag from the material instead of the clip, mapped
            // true to 1 and false to 0; other bubbles keep clipContent.Loop.
            if (clipContent.BubbleMaterial != null && clipContent.BubbleMaterial.IsVideoBubbleText())
            {
                content.Loop = clipContent.BubbleMaterial.Loop ? 1 : 0;
            }
            cmdObject.Add(MovieCommand.RedundancyAddClipAction, content);
            return cmdObject;
        }
    }

    /// <summary>
    /// Payload for moving a sticker clip. Unlike the add payload it carries both the old and new
    /// positions, plus a ClipType that defaults to the Subtitle content type.
    /// </summary>
    [DataContract]
    public class StickerTextAlterContent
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
        public int Loop { get; set; }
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
        public string MltService { get; set; } = "avformat";
        [DataMember]
        public string ClipType { get; set; } = Models.JsonModels.ClipContentType.Subtitle.ToString();
        [DataMember]
        public string Action = BatchCommandType.RedundancyAlterClip.ToString();

        /// <summary>
        /// Builds the alter command that moves a clip from clipContent.Index (IndexOld) to
        /// newIndex. Loop is always taken from the clip here; MltService is read from the bubble
        /// material, as in the add command.
        /// </summary>
        public static CommandModel ToCommandObject(AddClipContent clipContent, int newIndex)
        {
            var cmdObject = new CommandModel();
            // Unlike the add builder, this tests RawModel rather than BubbleMaterial, and it
            // returns the empty command without logging.
            if (clipContent.RawModel.IsNotFound)
            {
                return cmdObject;
            }
            // Same side effect as in the add builder: the caller's BlankLength is rewritten from
            // BeginTime.
            clipContent.BlankLength = clipContent.BeginTime.ToString();
            var content = new StickerTextAlterContent
            {
                IndexNew = newIndex,
                IndexOld = clipContent.Index,
                Resource = clipContent.BubbleMaterial.SourceFileAddress,
                BlankLength = clipContent.BlankLength,
                Loop = clipContent.Loop,
                ID = clipContent.ID,
                In = clipContent.In,
                Out = clipContent.Out,
                Title = clipContent.Title,
                TrackID = clipContent.TrackID,
                MltService = clipContent.BubbleMaterial.EffectJson["mlt_service"]
            };
            cmdObject.Add(MovieCommand.RedundancyAlterClipAction, content);
            return cmdObject;
        }
    }

    /// <summary>
    /// Identifies the clip to remove by ClipID and TrackID. Index stays -1 and Type the string "1",
    /// because ToCommandObject sets neither.
    /// </summary>
    [DataContract]
    public class StickerTextDeleteContent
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
        /// Has no not-found check, so it adds a payload for any clipContent, taking only its ID and
        /// TrackID.
        /// </summary>
        public static CommandModel ToCommandObject(AddClipContent clipContent)
        {
            var cmdObject = new CommandModel();
            var content = new StickerTextDeleteContent
            {
                ClipID = clipContent.ID,
                TrackID = clipContent.TrackID,
            };
            cmdObject.Add(MovieCommand.DeleteClipAction, content);
            return cmdObject;
        }
    }

    /// <summary>
    /// Payload that attaches a filter to a sticker clip. Property holds the filter's settings as
    /// key/value pairs, and Index is left at -1.
    /// </summary>
    [DataContract]
    public class StickerTextResizeAdd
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
        /// The clip is consulted only for RawModel.IsNotFound; when that is set, an empty command
        /// is returned. All payload fields come from filterContent.
        /// </summary>
        public static CommandModel ToCommandObject(AddClipContent clipContent, AddFilterContent filterContent)
        {
            var cmdObject = new CommandModel();
            if (clipContent.RawModel.IsNotFound)
            {
                return cmdObject;
            }
            var content = new StickerTextResizeAdd
            {
                Property = new Dictionary<object, object>(),
                ClipID = filterContent.ClipID,
                ID = filterContent.ID,
                Title = filterContent.Title,
                TrackID = filterContent.TrackID,
            };
            // Copies the entries into a fresh dictionary, so the clipType override below changes
            // the payload but leaves filterContent.Property untouched.
            foreach (var item in filterContent.Property)
            {
                content.Property[item.Key] = item.Value;
            }

            // 文字贴纸特殊
            content.Property["clipType"] = Models.JsonModels.ClipContentType.Subtitle.ToString();
            // Added through JsonActionBase under RedundancyAddFilterAction, while the Action field
            // still names AddFilter.
            cmdObject.Add(new JsonActionBase(MovieCommand.RedundancyAddFilterAction, content));
            return cmdObject;
        }
    }

    /// <summary>
    /// Same shape and build steps as StickerTextResizeAdd; only the Action name and the
    /// MovieCommand key differ.
    /// </summary>
    [DataContract]
    public class StickerTextResizeAlter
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
            var content = new StickerTextResizeAlter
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
            // Because clipType is assigned after the copy, it replaces any clipType key taken from
            // filterContent, so the payload carries Subtitle whatever the source held.
            cmdObject.Add(new JsonActionBase(MovieCommand.RedundancyAlterFilterAction, content));
            return cmdObject;
        }
    }

    /// <summary>
    /// Removes a filter by FilterID and TrackID. Type is "2" here, against "1" on the clip delete
    /// payload.
    /// </summary>
    [DataContract]
    public class StickerTextResizeDelete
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
        /// Takes only the filter content and has no not-found check; FilterID comes from
        /// filterContent.ID.
        /// </summary>
        public static CommandModel ToCommandObject(AddFilterContent filterContent)
        {
            var cmdObject = new CommandModel();
            var content = new StickerTextResizeDelete
            {
                FilterID = filterContent.ID,
                TrackID = filterContent.TrackID,
            };
            cmdObject.Add(new JsonActionBase(MovieCommand.RedundancyDelFilterAction, content));
            return cmdObject;
        }
    }
}
