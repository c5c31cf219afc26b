/*
 * Turns clip and filter descriptions (AddClipContent, AddFilterContent) into serializable command
 * payloads for text on a track: adding, replacing and removing plain text clips, text rendered as
 * video, their resize filters, and a watermark filter. Each class is a DataContract whose
 * DataMember properties and fields form the payload. Action is preset from BatchCommandType, and a
 * static builder fills a new instance and places it in a CommandModel under a MovieCommand key.
 * Builders handed a clip whose RawModel.IsNotFound return an empty CommandModel, some after
 * logging. Several builders first write values back into the content objects they receive
 * (BlankLength, filter In and Out), so callers see those changes.
 */
using MovieMaker.Communication;
using MovieMaker.DataBase;
using MovieMaker.LogFactory;
using MovieMaker.LogFactory.ITF;
using MovieMaker.Models;
using MovieMaker.Models.JsonModels;
using MovieMaker.Models.Model.EnumType;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using System.Windows;
using MovieMaker.DependencyInjection;

namespace MovieMaker.ProjectService.ProfessionalTrack.Logic.Text.Cmd
{
    #region 新建
    /// <summary>
    /// Payload for adding a plain text clip; Type and MltService have fixed defaults, so the
    /// builder only fills placement and content fields.
    /// </summary>
    [DataContract]
    public class TextAddContent
    {
        [DataMember]
        public string Resource { get; set; }
        [DataMember]
        public string BlankLength { get; set; }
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
        [DataMember]
        public string Type { get; set; } = ClipType.videoText.ToString();
        [DataMember]
        public string MltService { get; set; } = "text";
        /// <summary>
        /// Action is a public field rather than a property, but DataMember still includes it in the
        /// payload.
        /// </summary>
        [DataMember]
        public string Action = BatchCommandType.add.ToString();
        /// <summary>
        /// Builds the add command for a text clip. The default index of -1 means the clip's own
        /// Index is kept; any other value replaces it.
        /// </summary>
        public static CommandModel ToCommandObject(AddClipContent clipContent, int index = -1)
        {
            CommandModel model = new CommandModel();

            // A clip whose source is missing produces no action. The error is logged only if both
            // the application and an ILog service exist, and the still-empty model is returned.
            if (clipContent.RawModel.IsNotFound)
            {
                Application.Current?.GetService<ILog>()?.Log(LogType.ERROR, "Text:"+ clipContent.RawModel.DisplayName+",ID:" + clipContent.RawModel.ID+ ", Not found.");
                return model;
            }

            // BlankLength is derived from BeginTime and written onto clipContent itself, so the
            // caller's object keeps this value after the call.
            clipContent.BlankLength = clipContent.BeginTime.ToString();

            // Index example: with index = -1 and clipContent.Index = 3 the payload gets 3; with
            // index = 5 it gets 5.
            TextAddContent textClip = new TextAddContent
            {
                Resource = clipContent.Resource,
                BlankLength = clipContent.BlankLength,
                Index = index == -1 ? clipContent.Index : index,
                ID = clipContent.ID,
                In = clipContent.In,
                Out = clipContent.Out,
                Title = clipContent.Title,
                TrackID = clipContent.TrackID
            };

            model.Add(MovieCommand.ADD, textClip);

            return model;
        }
    }

    /// <summary>
    /// Payload for adding a filter to a text clip; ClipType and Action are preset.
    /// </summary>
    [DataContract]
    public class TextAddResizeFilter
    {
        [DataMember]
        public Dictionary<object, object> Property { get; set; }
        [DataMember]
        public string ClipID { get; set; }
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
        /// Index stays at -1 because the builder below never sets it.
        /// </summary>
        [DataMember]
        public int Index { get; set; } = -1;
        [DataMember]
        public string ClipType = ClipContentType.videoText.ToString();
        [DataMember]
        public string Action = BatchCommandType.addFilter.ToString();
        /// <summary>
        /// Builds the add-filter command from the filter description, but takes its time range from
        /// the clip.
        /// </summary>
        public static CommandModel ToCommandObject(AddClipContent clipContent, AddFilterContent filterContent)
        {
            CommandModel model = new CommandModel();

            // Unlike TextAddContent, nothing is logged here; a missing source just yields an empty
            // model.
            if (clipContent.RawModel.IsNotFound)
            {
                return model;
            }

            // In and Out are overwritten on filterContent itself so the filter spans exactly the
            // clip's range, and the caller's filter object keeps these values.
            filterContent.In = clipContent.In;
            filterContent.Out = clipContent.Out;
            // Property starts as a new dictionary, so setting clipType below leaves
            // filterContent.Property unchanged; the values themselves are shared, not cloned.
            TextAddResizeFilter textClip = new TextAddResizeFilter
            {
                Property = new Dictionary<object, object>(),
                ClipID = filterContent.ClipID,
                ID = filterContent.ID,
                In = filterContent.In,
                Out = filterContent.Out,
                TrackID = filterContent.TrackID,
                Title = filterContent.Title,
            };

            foreach (var item in filterContent.Property)
            {
                textClip.Property[item.Key] = item.Value;
            }
            // Set after the copy so it always wins: if filterContent.Property already held
            // clipType "video", the payload still carries "videoText".
            textClip.Property["clipType"] = ClipContentType.videoText.ToString();
            // Filter builders pass a JsonActionBase to CommandModel.Add, while the clip builders
            // pass the command key and payload separately.
            model.Add(new JsonActionBase(MovieCommand.ADDFILTER, textClip));
            return model;
        }
    }
    #endregion

    #region 更改
    /// <summary>
    /// Payload for replacing a text clip; it carries both the old and the new index, so the clip's
    /// position can change in the same command.
    /// </summary>
    [DataContract]
    public class TextAlterContent
    {
        [DataMember]
        public int IndexNew { get; set; }
        [DataMember]
        public int IndexOld { get; set; }
        [DataMember]
        public string Resource { get; set; }
        [DataMember]
        public string VideoResource { get; set; }
        [DataMember]
        public string BlankLength { get; set; }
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
        public string Type { get; set; } = ClipType.videoText.ToString();
        [DataMember]
        public string MltService { get; set; } = "text";
        [DataMember]
        public string Action = BatchCommandType.replace.ToString();
        /// <summary>
        /// newIndex has no -1 default here and is used as given, while IndexOld comes from
        /// clipContent.Index. Example: a clip at 2 moved to 4 gives IndexOld 2 and IndexNew 4.
        /// </summary>
        public static CommandModel ToCommandObject(AddClipContent clipContent, int newIndex)
        {
            CommandModel model = new CommandModel();

            if (clipContent.RawModel.IsNotFound)
            {
                return model;
            }

            // Same side effect as in the add builder: clipContent.BlankLength is overwritten from
            // BeginTime.
            clipContent.BlankLength = clipContent.BeginTime.ToString();
            // Unlike the add payload, this one also copies VideoResource.
            TextAlterContent textClip = new TextAlterContent
            {
                IndexNew = newIndex,
                IndexOld = clipContent.Index,
                Resource = clipContent.Resource,
                VideoResource = clipContent.VideoResource,
                BlankLength = clipContent.BlankLength,
                ID = clipContent.ID,
                In = clipContent.In,
                Out = clipContent.Out,
                Title = clipContent.Title,
                TrackID = clipContent.TrackID
            };

            model.Add(MovieCommand.ALTER, textClip);

            return model;
        }
    }

    /// <summary>
    /// Replace counterpart of TextAddResizeFilter, built the same way but sent with the
    /// replaceFilter action under ALTERFILTER.
    /// </summary>
    [DataContract]
    public class TextAlterResizeFilter
    {
        [DataMember]
        public Dictionary<object, object> Property { get; set; }
        [DataMember]
        public string ClipID { get; set; }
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
        public int Index { get; set; } = -1;
        [DataMember]
        public string ClipType = ClipContentType.videoText.ToString();
        [DataMember]
        public string Action = BatchCommandType.replaceFilter.ToString();
        public static CommandModel ToCommandObject(AddClipContent clipContent, AddFilterContent filterContent)
        {
            CommandModel model = new CommandModel();

            if (clipContent.RawModel.IsNotFound)
            {
                return model;
            }

            // Again overwrites filterContent's In and Out with the clip's, so the replaced filter
            // follows the clip's current range.
            filterContent.In = clipContent.In;
            filterContent.Out = clipContent.Out;
            TextAlterResizeFilter textClip = new TextAlterResizeFilter
            {
                Property = new Dictionary<object, object>(),
                ClipID = filterContent.ClipID,
                ID = filterContent.ID,
                In = filterContent.In,
                Out = filterContent.Out,
                TrackID = filterContent.TrackID,
                Title = filterContent.Title,
            };

            foreach (var item in filterContent.Property)
            {
                textClip.Property[item.Key] = item.Value;
            }
            // Forced after the copy, overriding any clipType in the source properties.
            textClip.Property["clipType"] = ClipContentType.videoText.ToString();
            model.Add(new JsonActionBase(MovieCommand.ALTERFILTER, textClip));
            return model;
        }
    }
    #endregion

    #region 删除
    /// <summary>
    /// Payload for removing a filter, identified only by the filter's ID and its track.
    /// </summary>
    [DataContract]
    public class TextDeleteResizeFilter
    {
        [DataMember]
        public string FilterID { get; set; }
        [DataMember]
        public string TrackID { get; set; }
        [DataMember]
        public int Index { get; set; } = -1;
        /// <summary>
        /// Type is a fixed string that the builder does not set; the clip removal payloads below
        /// use "1".
        /// </summary>
        [DataMember]
        public string Type = "2";
        /// <summary>
        /// The private setter keeps Action at removeFilter outside this class.
        /// </summary>
        [DataMember]
        public string Action { get; private set; } = BatchCommandType.removeFilter.ToString();

        /// <summary>
        /// There is no IsNotFound check and no clip argument, so a removal action is always
        /// produced.
        /// </summary>
        public static CommandModel ToCommandObject(AddFilterContent filterContent)
        {
            CommandModel model = new CommandModel();
            TextDeleteResizeFilter c = new TextDeleteResizeFilter()
            {
                FilterID = filterContent.ID,
                TrackID = filterContent.TrackID,
            };

            model.Add(new JsonActionBase(MovieCommand.REMOVEFILTER, c));
            return model;
        }
    }


    #endregion

    #region 视频动态文字


    #region 替换
    /// <summary>
    /// Replace payload for text rendered as a video file: Type says videoText, while ClipType says
    /// video and MltService is avformat.
    /// </summary>
    [DataContract]
    public class TextVideoAlterContent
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
        public string ID { get; set; }
        [DataMember]
        public string In { get; set; }
        [DataMember]
        public string Out { get; set; }
        [DataMember]
        public string TrackID { get; set; }
        [DataMember]
        public string FpsLength { get; set; }
        /// <summary>
        /// The global-qualified name is needed because this class has its own string field called
        /// ClipType, which would otherwise be found first.
        /// </summary>
        [DataMember]
        public string Type { get; set; } = global::MovieMaker.Models.Model.EnumType.ClipType.videoText.ToString();
        [DataMember]
        public string MltService { get; set; } = "avformat";
        [DataMember]
        public string ClipType = ClipContentType.video.ToString();
        [DataMember]
        public string Action = BatchCommandType.replace.ToString();
        /// <summary>
        /// The -1 rule applies to IndexNew only. IndexOld is always clipContent.Index, so the
        /// default gives equal indexes: a clip at 3 with index -1 gets 3 and 3.
        /// </summary>
        public static CommandModel ToCommandObject(AddClipContent clipContent, int index = -1)
        {
            CommandModel model = new CommandModel();

            if (clipContent.RawModel.IsNotFound)
            {
                Application.Current?.GetService<ILog>()?.Log(LogType.ERROR, "Text:" + clipContent.RawModel.DisplayName + ",ID:" + clipContent.RawModel.ID + ", Not found.");
                return model;
            }

            // clipContent.BlankLength is overwritten here as well.
            clipContent.BlankLength = clipContent.BeginTime.ToString();

            // Resource comes from RawModel.PreviewPath instead of clipContent.Resource, and
            // FpsLength is the raw model's value as a string.
            TextVideoAlterContent textClip = new TextVideoAlterContent
            {
                IndexNew = index == -1 ? clipContent.Index : index,
                IndexOld = clipContent.Index,
                Resource = clipContent.RawModel.PreviewPath,
                BlankLength = clipContent.BlankLength,
                ID = clipContent.ID,
                In = clipContent.In,
                Out = clipContent.Out,
                TrackID = clipContent.TrackID,
                FpsLength = clipContent.RawModel.FpsLength.ToString()
            };

            model.Add(MovieCommand.ALTER, textClip);

            return model;
        }
    }
    #endregion
    #region 删除文字
    /// <summary>
    /// Payload for removing a text clip by clip ID and track. There is no source check, so a
    /// command is always produced.
    /// </summary>
    [DataContract]
    public class TextDeleteContent
    {
        [DataMember]
        public string TrackID { get; set; }
        [DataMember]
        public string ClipID { get; set; }
        [DataMember]
        public int Index { get; set; } = -1;
        [DataMember]
        public string Type = "1";
        /// <summary>
        /// The private setter keeps Action at remove outside this class.
        /// </summary>
        [DataMember]
        public string Action { get; private set; } = BatchCommandType.remove.ToString();
        public static CommandModel ToCommandObject(AddClipContent clipContent)
        {
            CommandModel model = new CommandModel();
            TextDeleteContent c = new TextDeleteContent()
            {
                ClipID = clipContent.ID,
                TrackID = clipContent.TrackID
            };
            model.Add(MovieCommand.REMOVE, c);
            return model;
        }
    }
    /// <summary>
    /// Same fields, defaults and builder as TextDeleteContent; only the type differs.
    /// </summary>
    [DataContract]
    public class TextVideoDeleteContent
    {
        [DataMember]
        public string TrackID { get; set; }
        [DataMember]
        public string ClipID { get; set; }
        [DataMember]
        public int Index { get; set; } = -1;
        [DataMember]
        public string Type = "1";
        [DataMember]
        public string Action { get; private set; } = BatchCommandType.remove.ToString();
        public static CommandModel ToCommandObject(AddClipContent clipContent)
        {
            CommandModel model = new CommandModel();
            TextVideoDeleteContent c = new TextVideoDeleteContent()
            {
                ClipID = clipContent.ID,
                TrackID = clipContent.TrackID
            };
            model.Add(MovieCommand.REMOVE, c);
            return model;
        }
    }
    #endregion
    #region 视频动态文字特效resizefilter
    /// <summary>
    /// Filter entry for video text that is appended to a list instead of being placed in a
    /// CommandModel.
    /// </summary>
    [DataContract]
    public class TextVideoResizeFilter
    {
        [DataMember]
        public int Index { get; set; } = -1;
        [DataMember]
        public Dictionary<object, object> Property { get; set; }
        [DataMember]
        public string ID { get; set; }
        [DataMember]
        public string ClipType { get; set; } = ClipContentType.videoText.ToString();
        [DataMember]
        public string Title { get; set; }
        public string Action = BatchCommandType.updateFilter.ToString();
        /// <summary>
        /// Appends exactly one entry to the caller's filters list, which must not be null. No clip
        /// is involved, so there is no not-found check and no In or Out.
        /// </summary>
        public static void AddResizeFilter(List<Object> filters, AddFilterContent filterContent)
        {
            TextVideoResizeFilter effectClip = new TextVideoResizeFilter
            {
                Property = new Dictionary<object, object>(),
                ID = filterContent.ID,
                Title = filterContent.Title
            };

            foreach (var item in filterContent.Property)
            {
                effectClip.Property[item.Key] = item.Value;
            }
            // clipType is forced to videoText after the copy, as in the other filter builders.
            effectClip.Property["clipType"] = ClipContentType.videoText.ToString();
            filters.Add(effectClip);
        }


    }
    #endregion

    #region 新建
    /// <summary>
    /// Add-side twin of TextVideoAlterContent, with a single Index instead of an old and new pair.
    /// </summary>
    [DataContract]
    public class TextVideoAddContent
    {
        [DataMember]
        public string Resource { get; set; }
        [DataMember]
        public string BlankLength { get; set; }
        [DataMember]
        public int Index { get; set; }
        [DataMember]
        public string ID { get; set; }
        [DataMember]
        public string In { get; set; }
        [DataMember]
        public string Out { get; set; }
        [DataMember]
        public string TrackID { get; set; }
        [DataMember]
        public string FpsLength { get; set; }
        [DataMember]
        public string Type { get; set; } = global::MovieMaker.Models.Model.EnumType.ClipType.videoText.ToString();
        [DataMember]
        public string MltService { get; set; } = "avformat";
        [DataMember]
        public string ClipType = ClipContentType.video.ToString();
        [DataMember]
        public string Action = BatchCommandType.add.ToString();

        /// <summary>
        /// Index follows the -1 rule. Resource and FpsLength come from the raw model rather than
        /// from clipContent.
        /// </summary>
        public static CommandModel ToCommandObject(AddClipContent clipContent, int index = -1)
        {
            CommandModel model = new CommandModel();

            // A missing source is logged and yields an empty model, as in TextAddContent.
            if (clipContent.RawModel.IsNotFound)
            {
                Application.Current?.GetService<ILog>()?.Log(LogType.ERROR, "Text:" + clipContent.RawModel.DisplayName + ",ID:" + clipContent.RawModel.ID + ", Not found.");
                return model;
            }

            // Writes BlankLength back onto the caller's clipContent before copying it.
            clipContent.BlankLength = clipContent.BeginTime.ToString();

            TextVideoAddContent textClip = new TextVideoAddContent
            {
                Resource = clipContent.RawModel.PreviewPath,
                BlankLength = clipContent.BlankLength,
                Index = index == -1 ? clipContent.Index : index,
                ID = clipContent.ID,
                In = clipContent.In,
                Out = clipContent.Out,
                TrackID = clipContent.TrackID,
                FpsLength = clipContent.RawModel.FpsLength.ToString()
            };

            model.Add(MovieCommand.ADD, textClip);

            return model;
        }
    }
    #endregion
    #endregion

    #region 文字水印

    /// <summary>
    /// Payload that adds a watermark filter built only from a clip, with no separate filter
    /// description.
    /// </summary>
    [DataContract]
    public class TextWatermarkAddFilter
    {
        [DataMember]
        public int Index { get; set; } = -1;
        [DataMember]
        public Dictionary<object, object> Property { get; set; }
        [DataMember]
        public string ClipID { get; set; }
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
        public string Action = BatchCommandType.addFilter.ToString();
        public static CommandModel ToCommandObject(AddClipContent clipContent)
        {
            CommandModel model = new CommandModel();

            if (clipContent.RawModel.IsNotFound)
            {
                return model;
            }

            // isInvert stays 0 when EffectJson has no such key.
            int isInvert = 0;

            if (clipContent.RawModel.EffectJson.ContainsKey("isInvert"))
            {
                // TryParse's result is ignored; on failure it sets isInvert to 0. For example "1"
                // gives "1", while "yes" gives "0".
                Int32.TryParse(clipContent.RawModel.EffectJson["isInvert"], out isInvert);
            }

            // The filter ID is derived from the clip ID, so clip "c7" gives "c7_watermark" and the
            // alter builder below targets the same filter. Property uses the clip's own Resource
            // and clipType video, not videoText.
            TextWatermarkAddFilter textClip = new TextWatermarkAddFilter
            {
                Property = new Dictionary<object, object>(){
                    {"mlt_service","watermark"},
                    {"resource",clipContent.Resource },
                    {"clipType",ClipContentType.video.ToString()},
                    {"isInvert",isInvert.ToString() }
                },
                ClipID = clipContent.ID,
                ID = clipContent.ID + "_watermark",
                In = clipContent.In,
                Out = clipContent.Out,
                TrackID = clipContent.TrackID,
                Title = "watermark",
            };

            model.Add(new JsonActionBase(MovieCommand.ADDFILTER, textClip));
            return model;
        }
    }

    /// <summary>
    /// Replace counterpart of TextWatermarkAddFilter: Property, IDs and range are built
    /// identically, and only Action and the MovieCommand key differ.
    /// </summary>
    [DataContract]
    public class TextWatermarkAlterFilter
    {
        [DataMember]
        public int Index { get; set; } = -1;
        [DataMember]
        public Dictionary<object, object> Property { get; set; }
        [DataMember]
        public string ClipID { get; set; }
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
        public string Action = BatchCommandType.replaceFilter.ToString();
        public static CommandModel ToCommandObject(AddClipContent clipContent)
        {
            CommandModel model = new CommandModel();

            if (clipContent.RawModel.IsNotFound)
            {
                return model;
            }
            int isInvert = 0;

            // Same isInvert parsing as in the add builder: a missing or unparsable value gives 0.
            if (clipContent.RawModel.EffectJson.ContainsKey("isInvert"))
            {
                Int32.TryParse(clipContent.RawModel.EffectJson["isInvert"], out isInvert);
            }

            TextWatermarkAlterFilter textClip = new TextWatermarkAlterFilter
            {
                Property = new Dictionary<object, object>(){
                    {"mlt_service","watermark"},
                    {"resource",clipContent.Resource },
                    {"clipType",ClipContentType.video.ToString()},
                    {"isInvert",isInvert.ToString()}
                },
                ClipID = clipContent.ID,
                ID = clipContent.ID + "_watermark",
                In = clipContent.In,
                Out = clipContent.Out,
                TrackID = clipContent.TrackID,
                Title = "watermark",
            };
            // Sent under ALTERFILTER so it replaces the watermark filter added earlier under the
            // same ID.
            model.Add(new JsonActionBase(MovieCommand.ALTERFILTER, textClip));
            return model;
        }
    }

    #endregion
}
