/*
 * Turns edits to text clips on a timeline into batches of commands, and keeps the text clip store
 * in step. The public entry points (add, alter, move, trim, change track, delete) change the clip
 * model and the text context reached through DbHelper. Each then calls one of three builders,
 * which emit add, update or delete commands; an update batch deletes the parts and re-adds them at
 * the clip's index. Every builder sorts a clip into one of four kinds: bubble text (BubbleMaterial
 * set), plain text, video text or media text template. Each kind has its own content and resize
 * command classes. The resize filter is the effect titled "attribute": it is found by that title
 * in EffectIds, built from a dictionary specific to the kind, and edited in place before commands
 * are built from it.
 */
using MovieMaker.Common.Utls;
using MovieMaker.Communication;
using MovieMaker.DataBase.ProfessionalTrack.DbContext;
using MovieMaker.DependencyInjection;
using MovieMaker.Infrastructure.Helpers;
using MovieMaker.LogFactory;
using MovieMaker.Models;
using MovieMaker.Models.JsonModels;
using MovieMaker.Models.Model.EnumType;
using MovieMaker.Models.Model.PropertyEditModel;
using MovieMaker.Models.Model.Text;
using MovieMaker.ProjectService.ProfessionalTrack.Logic.Text.Cmd;
using MovieMaker.ProjectService.ProfessionalTrack.Logic.Track;
using MovieMaker.RatioService;
using MovieMaker.Translation;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows;

namespace MovieMaker.ProjectService.ProfessionalTrack.Logic.Text
{
    /// <summary>
    /// Keeps no clip state between calls. Every method works on the AddClipContent it is given and
    /// on the text context behind the base class's DbHelper, which Dispose releases.
    /// </summary>
    public class TextLogic : BaseLogic, IDisposable
    {
        /// <summary>
        /// Resolved once in the constructor; nothing else in this class assigns it.
        /// </summary>
        private IElementConverter _elementConverter;

        /// <summary>
        /// 编辑气泡文字样式
        /// </summary>
        /// <param name="clipContent"></param>
        /// <param name="bubbleMaterial"></param>
        /// <param name="srcResizeModel"></param>
        /// <param name="destResizeModel"></param>
        public void EditBubbleTextBackground(AddClipContent clipContent, MaterialModel bubbleMaterial, ResizeEditPropertiesModel srcResizeModel, ResizeEditPropertiesModel destResizeModel)
        {
            // The bubble material is stored before the null check below, so that check sees the
            // new value. Passing null leaves any existing resize filter untouched and creates
            // none.
            clipContent.BubbleMaterial = bubbleMaterial;

            // Only the first effect titled "attribute" is treated as the resize filter, here and
            // in every other lookup in this class.
            var resizeFilterContent = clipContent.EffectIds.FirstOrDefault(t => t.Title == "attribute");
            //resize filter不存在则添加一个
            if (resizeFilterContent == null && clipContent.BubbleMaterial != null)
            {
                // A newly created filter is already built from destResizeModel, and
                // resizeFilterContent stays null in this call, so the edit branch below is skipped
                // for it.
                CreateStickerTextResizeFilterContent(clipContent, destResizeModel);
            }

            // CheckNeedUpdate reports a change when scale X or Y, transform X or Y, either flip,
            // rotation or alpha differ; it ignores any other fields. For example, models that
            // differ only in Alpha (1 versus 0) give true, and the filter properties are replaced.
            if (srcResizeModel != null && destResizeModel != null && CheckNeedUpdate(srcResizeModel, destResizeModel) && resizeFilterContent != null)
            {
                //修改
                {
                    // The whole dictionary is replaced rather than merged, so keys that only the
                    // old dictionary held are dropped. Unlike the template and location edits,
                    // this method builds no command; ToUpdateTextCommand later re-adds the filter
                    // from this same object.
                    resizeFilterContent.Property = GetStickerTextDictionaryOfProperty(destResizeModel);
                }
            }
        }

        /// <summary>
        /// 生成贴纸类文本地 AddFilterContent
        /// </summary>
        /// <param name="clipContent"></param>
        /// <param name="resizeModel"></param>
        private void CreateStickerTextResizeFilterContent(AddClipContent clipContent, ResizeEditPropertiesModel resizeModel)
        {
            // Appends a sticker-style resize filter to the clip's effects without checking for an
            // existing "attribute" filter, so callers check before calling.
            List<AddFilterContent> effectIds = clipContent.EffectIds;
            Dictionary<object, object> dicProperty = GetStickerTextDictionaryOfProperty(resizeModel);
            AddFilterContent addFilterContent = CreateStickerTextResizeFilterContent(clipContent, "attribute", dicProperty);
            effectIds.Add(addFilterContent);
        }

        /// <summary>
        /// 获取ResizeFilter的字典属性
        /// </summary>
        /// <param name="resizeModel"></param>
        /// <returns></returns>
        private Dictionary<object, object> GetStickerTextDictionaryOfProperty(ResizeEditPropertiesModel resizeModel)
        {
            // For sticker text, width and height repeat the scale factors, and clipType is
            // included. Flips become "1" or "0" and numbers are formatted with string.Format. For
            // example, Scale_X 2, Rotate 90 and Flip_H true give "scale.x"="2", "width"="2",
            // "transition.fix_rotate_x"="90" and "avfilter.hflip"="1".
            Dictionary<object, object> dicProperty = new Dictionary<object, object>
            {
                { "avfilter.hflip", resizeModel.Flip_H ? "1" : "0" },
                { "avfilter.vflip", resizeModel.Flip_V ? "1" : "0" },
                { "transition.fix_rotate_x", string.Format("{0}", resizeModel.Rotate) },
                { "scale.x", string.Format("{0}", resizeModel.Scale_X) },
                { "scale.y", string.Format("{0}", resizeModel.Scale_Y) },
                { "transform.x", string.Format("{0}", resizeModel.Transform_X) },
                { "transform.y", string.Format("{0}", resizeModel.Transform_Y) },
                { "width", string.Format("{0}", resizeModel.Scale_X) },
                { "height", string.Format("{0}", resizeModel.Scale_Y) },
                { "alpha", string.Format("{0}", resizeModel.Alpha) },
                { "clipType", ClipContentType.Text.ToString() }
            };
            return dicProperty;
        }

        /// <summary>
        /// 生成贴纸类文本的 AddFilterContent
        /// </summary>
        /// <param name="clipContent"></param>
        /// <param name="title"></param>
        /// <param name="property"></param>
        /// <returns></returns>
        private AddFilterContent CreateStickerTextResizeFilterContent(AddClipContent clipContent, string title, Dictionary<object, object> property)
        {
            // Setting clipType here makes sure the key is present even if a caller's dictionary
            // lacks it. For dictionaries from GetStickerTextDictionaryOfProperty it overwrites the
            // same value.
            property["clipType"] = ClipContentType.Text.ToString();
            // Index -1, the clip's TrackID and the clip's ID tie the filter to its owner. Sticker
            // filters get no In, Out or RawModel, unlike text video filters.
            AddFilterContent addFilterContent = new AddFilterContent()
            {
                Title = title,
                Property = property,
                Index = -1,
                TrackID = clipContent.TrackID,
                ClipID = clipContent.ID,
                ClipType = ClipContentType.Text.ToString(),
            };

            return addFilterContent;
        }

        /// <summary>
        /// 编辑模板文字样式
        /// </summary>
        /// <param name="clipContent"></param>
        /// <param name="srcResizeModel"></param>
        /// <param name="destResizeModel"></param>
        public CommandModel EditTemplateTextBackground(AddClipContent clipContent, ResizeEditPropertiesModel srcResizeModel, ResizeEditPropertiesModel destResizeModel)
        {
            // Returns an empty command when either model is null, when nothing relevant changed,
            // or when the clip has no resize filter; this method never creates one.
            CommandModel cmdModel = new CommandModel();
            if (srcResizeModel != null && destResizeModel != null && CheckNeedUpdate(srcResizeModel, destResizeModel))
            {
                var resizeFilterContent = clipContent.EffectIds.FirstOrDefault(t => t.Title == "attribute");
                if (resizeFilterContent != null)
                {
                    //修改
                    {
                        resizeFilterContent.Property = GetTemplateTextDictionaryOfProperty(destResizeModel);
                        // The properties are replaced first so that the alter command carries the
                        // new values.
                        var cmdEditResize = TemplateTextResizeAlter.ToCommandObject(clipContent, resizeFilterContent);
                        cmdModel.Combine(cmdEditResize);
                    }
                }
            }

            return cmdModel;
        }

        /// <summary>
        /// 生成模板文本的 AddFilterContent
        /// </summary>
        /// <param name="clipContent"></param>
        /// <param name="resizeModel"></param>
        private void CreateTemplateTextResizeFilterContent(AddClipContent clipContent, ResizeEditPropertiesModel resizeModel)
        {
            // Used when a media text template clip is created without a resize filter. It works
            // like the sticker creator but uses the template dictionary and does not check for an
            // existing filter.
            List<AddFilterContent> effectIds = clipContent.EffectIds;
            Dictionary<object, object> dicProperty = GetTemplateTextDictionaryOfProperty(resizeModel);
            AddFilterContent addFilterContent = CreateTemplateTextResizeFilterContent(clipContent, "attribute", dicProperty);
            effectIds.Add(addFilterContent);
        }

        /// <summary>
        /// 获取ResizeFilter的字典属性
        /// </summary>
        /// <param name="resizeModel"></param>
        /// <returns></returns>
        private Dictionary<object, object> GetTemplateTextDictionaryOfProperty(ResizeEditPropertiesModel resizeModel)
        {
            // Same keys and values as the sticker dictionary, including width and height taken
            // from the scale factors and the clipType entry.
            Dictionary<object, object> dicProperty = new Dictionary<object, object>
            {
                { "avfilter.hflip", resizeModel.Flip_H ? "1" : "0" },
                { "avfilter.vflip", resizeModel.Flip_V ? "1" : "0" },
                { "transition.fix_rotate_x", string.Format("{0}", resizeModel.Rotate) },
                { "scale.x", string.Format("{0}", resizeModel.Scale_X) },
                { "scale.y", string.Format("{0}", resizeModel.Scale_Y) },
                { "transform.x", string.Format("{0}", resizeModel.Transform_X) },
                { "transform.y", string.Format("{0}", resizeModel.Transform_Y) },
                { "width", string.Format("{0}", resizeModel.Scale_X) },
                { "height", string.Format("{0}", resizeModel.Scale_Y) },
                { "alpha", string.Format("{0}", resizeModel.Alpha) },
                { "clipType", ClipContentType.Text.ToString() }
            };
            return dicProperty;
        }

        /// <summary>
        /// 生成模板文本的 AddFilterContent
        /// </summary>
        /// <param name="clipContent"></param>
        /// <param name="title"></param>
        /// <param name="property"></param>
        /// <returns></returns>
        private AddFilterContent CreateTemplateTextResizeFilterContent(AddClipContent clipContent, string title, Dictionary<object, object> property)
        {
            // As with sticker filters, clipType is forced onto the dictionary, and the filter gets
            // no In, Out or RawModel.
            property["clipType"] = ClipContentType.Text.ToString();
            AddFilterContent addFilterContent = new AddFilterContent()
            {
                Title = title,
                Property = property,
                Index = -1,
                TrackID = clipContent.TrackID,
                ClipID = clipContent.ID,
                ClipType = ClipContentType.Text.ToString(),
            };

            return addFilterContent;
        }

        /// <summary>
        /// 编辑位置缩放属性
        /// </summary>
        /// <param name="clipContent"></param>
        /// <param name="srcResizeModel"></param>
        /// <param name="destResizeModel"></param>
        public CommandModel EditLocationScale(AddClipContent clipContent, ResizeEditPropertiesModel srcResizeModel, ResizeEditPropertiesModel destResizeModel)
        {
            // Whatever kind of clip is passed in, this writes the text video dictionary, in which
            // width and height are fixed at "1" and there is no clipType. It returns an empty
            // command when there is no change, a model is null, or no filter exists.
            CommandModel cmdModel = new CommandModel();
            if (srcResizeModel != null && destResizeModel != null && CheckNeedUpdate(srcResizeModel, destResizeModel))
            {
                var resizeFilterContent = clipContent.EffectIds.FirstOrDefault(t => t.Title == "attribute");
                if (resizeFilterContent != null)
                {
                    //修改
                    {
                        resizeFilterContent.Property = GetTextVideoDictionaryOfProperty(clipContent, destResizeModel);
                        // TextAlterResizeFilter turns the edited filter into an alter command,
                        // which is merged into the returned batch.
                        var cmdEditResize = TextAlterResizeFilter.ToCommandObject(clipContent, resizeFilterContent);
                        cmdModel.Combine(cmdEditResize);
                    }
                }
            }

            return cmdModel;
        }

        /// <summary>
        /// 添加VideoText默认resize filter
        /// </summary>
        /// <param name="clipContent"></param>
        private void AddTextVideoDefaultResizeFilter(AddClipContent clipContent)
        {
            // Called from CreateClipContent when the clip has a video resource and no "attribute"
            // effect yet; it reads RawModel's Width and Height, so RawModel must be set.
            AddTextVideoResizeFilter(clipContent, clipContent.RawModel.Width, clipContent.RawModel.Height);
        }

        /// <summary>
        /// 添加VideoText的resize filter
        /// </summary>
        /// <param name="clipContent"></param>
        private AddFilterContent AddTextVideoResizeFilter(AddClipContent clipContent, int width, int height)
        {
            //没有resize filter就添加
            var resizeFilterContent = clipContent.EffectIds.FirstOrDefault(t => t.Title == "attribute");
            // Adds a filter only when none titled "attribute" exists, so repeated calls leave a
            // single one; the existing or new filter is returned.
            if (resizeFilterContent == null)
            {
                // An empty ResizeEditPropertiesModel supplies the default flips, scale, transform,
                // rotation and alpha.
                resizeFilterContent = CreateTextVideoResizeFilterContent(clipContent, new ResizeEditPropertiesModel() { });
                clipContent.EffectIds.Add(resizeFilterContent);
            }

            return resizeFilterContent;
        }

        /// <summary>
        /// 检测是否需要更新resize filter
        /// </summary>
        /// <param name="srcResize">原来的resize</param>
        /// <param name="destResize">新的resize</param>
        private bool CheckNeedUpdate(ResizeEditPropertiesModel srcResize, ResizeEditPropertiesModel destResize)
        {
            //只改变对应字段
            return destResize.Scale_X != srcResize.Scale_X ||
                destResize.Scale_Y != srcResize.Scale_Y ||
                destResize.Transform_X != srcResize.Transform_X ||
                destResize.Transform_Y != srcResize.Transform_Y ||
                destResize.Flip_H != srcResize.Flip_H ||
                destResize.Flip_V != srcResize.Flip_V ||
                destResize.Rotate != srcResize.Rotate ||
                destResize.Alpha != srcResize.Alpha;
        }

        /// <summary>
        /// 生成文字类地 AddFilterContent
        /// </summary>
        /// <param name="clipContent"></param>
        /// <param name="resizeModel"></param>
        /// <returns></returns>
        private AddFilterContent CreateTextVideoResizeFilterContent(AddClipContent clipContent, ResizeEditPropertiesModel resizeModel)
        {
            // Text video filters take the clip's In and Out, which the sticker and template
            // filters do not.
            Dictionary<object, object> dicProperty = GetTextVideoDictionaryOfProperty(clipContent, resizeModel);
            return CreateTextVideoFilterContent(clipContent, "attribute", dicProperty);
        }

        /// <summary>
        /// 获取ResizeFilter的字典属性
        /// </summary>
        /// <param name="clipContent"></param>
        /// <param name="resizeModel"></param>
        /// <returns></returns>
        private Dictionary<object, object> GetTextVideoDictionaryOfProperty(AddClipContent clipContent, ResizeEditPropertiesModel resizeModel)
        {
            // Width and height are fixed at "1" and there is no clipType entry, unlike the sticker
            // and template dictionaries.
            Dictionary<object, object> dicProperty = new Dictionary<object, object>
            {
                { "avfilter.hflip", resizeModel.Flip_H ? "1" : "0" },
                { "avfilter.vflip", resizeModel.Flip_V ? "1" : "0" },
                { "transition.fix_rotate_x", string.Format("{0}", resizeModel.Rotate) },
                { "scale.x", string.Format("{0}", resizeModel.Scale_X) },
                { "scale.y", string.Format("{0}", resizeModel.Scale_Y) },
                { "transform.x", string.Format("{0}", resizeModel.Transform_X) },
                { "transform.y", string.Format("{0}", resizeModel.Transform_Y) },
                { "width", string.Format("{0}", 1) },
                { "height", string.Format("{0}", 1) },
                { "alpha", string.Format("{0}", resizeModel.Alpha) }
            };
            return dicProperty;
        }

        /// <summary>
        /// 生成AddFilterContent
        /// </summary>
        /// <param name="clipContent"></param>
        /// <param name="in_strTitle"></param>
        /// <param name="in_dicProperty"></param>
        /// <returns></returns>
        private AddFilterContent CreateTextVideoFilterContent(AddClipContent clipContent, string in_strTitle, Dictionary<object, object> in_dicProperty)
        {
            // In and Out are copied from the clip when the filter is created; a later Trim updates
            // only the clip's Out, not these. RawModel gets a new empty MaterialModel, and
            // ClipType is left unset.
            AddFilterContent addFilterContent = new AddFilterContent()
            {
                Title = in_strTitle,
                In = clipContent.In,
                Out = clipContent.Out,
                Property = in_dicProperty,
                Index = -1,
                TrackID = clipContent.TrackID,
                ClipID = clipContent.ID,
                RawModel = new MaterialModel(),
            };

            return addFilterContent;
        }

        /// <summary>
        /// 新建字幕框
        /// </summary>
        /// <param name="clipContent"></param>
        /// <returns></returns>
        private CommandModel ToAddTextCommand(AddClipContent clipContent)
        {
            // Branches are tested in order. A bubble material takes precedence over any TextType.
            // Plain text covers an empty TextType or a template that is not a media template.
            // Video text comes next, then the media template. A clip that matches none gets an
            // empty batch.
            CommandModel cmdModelCollect = new CommandModel();
            //气泡字幕
            if (clipContent.BubbleMaterial != null)
            {
                // Bubble content is added at index -1, then the watermark filter, then the resize
                // filter if there is one, so the filters are added after the content they belong
                // to.
                var cmdContent = StickerTextAddContent.ToCommandObject(clipContent, -1);
                cmdModelCollect.Combine(cmdContent);
                var cmdMarkFilter = TextWatermarkAddFilter.ToCommandObject(clipContent);
                cmdModelCollect.Combine(cmdMarkFilter);
                var resizeFilterContent = clipContent.EffectIds.FirstOrDefault(t => t.Title == "attribute");
                if (resizeFilterContent != null)
                {
                    var cmdResizeFilter = StickerTextResizeAdd.ToCommandObject(clipContent, resizeFilterContent);
                    cmdModelCollect.Combine(cmdResizeFilter);
                }
            }
            //一般字幕
            else if (string.IsNullOrEmpty(clipContent.RawModel.TextType) ||
                (clipContent.RawModel.TextType.Equals(TextConstant._TextTemplate) &&
                !clipContent.RawModel.IsMediaTextTemplate()))
            {
                // Plain text gets only a content command; no watermark or resize filter is sent
                // for it.
                var cmdContent = TextAddContent.ToCommandObject(clipContent, -1);
                cmdModelCollect.Combine(cmdContent);
            }
            //视频字幕
            else if (clipContent.RawModel.IsVideoText())
            {
                //添加content
                var cmdModel = TextVideoAddContent.ToCommandObject(clipContent, -1);
                // Video text follows the bubble order: content first, then watermark, then resize
                // filter, using the generic text resize command.
                cmdModelCollect.Combine(cmdModel);
                var cmdMarkFilter = TextWatermarkAddFilter.ToCommandObject(clipContent);
                cmdModelCollect.Combine(cmdMarkFilter);

                var resizeFilter = clipContent.EffectIds.FirstOrDefault(t => t.Title == "attribute");
                if (resizeFilter != null)
                {
                    var cmdResizeFilter = TextAddResizeFilter.ToCommandObject(clipContent, resizeFilter);
                    cmdModelCollect.Combine(cmdResizeFilter);
                }
            }
            //新版本模板字幕
            else if (clipContent.RawModel.TextType.Equals(TextConstant._TextTemplate) && clipContent.RawModel.IsMediaTextTemplate())
            {
                // TextType is non-empty here, because an empty one was taken by the plain text
                // branch, so Equals is never called on null.
                var cmdModel = TemplateTextAddContent.ToCommandObject(clipContent, -1);
                cmdModelCollect.Combine(cmdModel);
                var cmdMarkFilter = TextWatermarkAddFilter.ToCommandObject(clipContent);
                cmdModelCollect.Combine(cmdMarkFilter);
                var resizeFilterContent = clipContent.EffectIds.FirstOrDefault(t => t.Title == "attribute");
                if (resizeFilterContent != null)
                {
                    var cmdEditResize = TemplateTextResizeAdd.ToCommandObject(clipContent, resizeFilterContent);
                    cmdModelCollect.Combine(cmdEditResize);
                }
            }

            return cmdModelCollect;
        }

        /// <summary>
        /// 生成修改字幕的命令
        /// </summary>
        /// <param name="clipContent"></param>
        /// <param name="index"></param>
        /// <returns></returns>
        private CommandModel ToUpdateTextCommand(AddClipContent clipContent, int index)
        {
            // Each kind is refreshed by deleting and re-adding rather than altering in place.
            // Deletes run watermark, then resize filter, then content; re-adds run content first,
            // then watermark, then resize filter.
            CommandModel cmdModelCollect = new CommandModel();
            //气泡字幕
            if (clipContent.BubbleMaterial != null)
            {
                //删除水印filter
                {
                    var cmdMarkFilter = TextWatermarkDeleteFilter.ToCommandObject(clipContent);
                    cmdModelCollect.Combine(cmdMarkFilter);
                }
                //删除resize filter
                var resizeFilterContent = clipContent.EffectIds.FirstOrDefault(t => t.Title == "attribute");
                {
                    if (resizeFilterContent != null)
                    {
                        // The same filter object is used for the delete and the re-add, so an edit
                        // made to its Property before this call, such as one from
                        // EditBubbleTextBackground, is what gets re-added.
                        var cmdResizeFilter = StickerTextResizeDelete.ToCommandObject(resizeFilterContent);
                        cmdModelCollect.Combine(cmdResizeFilter);
                    }
                }
                //删除content
                {
                    var cmdContent = StickerTextDeleteContent.ToCommandObject(clipContent);
                    cmdModelCollect.Combine(cmdContent);
                }
                //重新添加content
                {
                    // index places the re-added content: AlterClip and Trim pass the clip's own
                    // Index, while Move passes the one it is given.
                    var cmdContent = StickerTextAddContent.ToCommandObject(clipContent, index);
                    cmdModelCollect.Combine(cmdContent);
                }
                //重新添加水印filter
                {
                    var cmdMarkFilter = TextWatermarkAddFilter.ToCommandObject(clipContent);
                    cmdModelCollect.Combine(cmdMarkFilter);
                }
                //重新添加resize filter
                if (resizeFilterContent != null)
                {
                    var cmdResizeFilter = StickerTextResizeAdd.ToCommandObject(clipContent, resizeFilterContent);
                    cmdModelCollect.Combine(cmdResizeFilter);
                }
            }
            //一般字幕
            else if (string.IsNullOrEmpty(clipContent.RawModel.TextType) ||
                (clipContent.RawModel.TextType.Equals(TextConstant._TextTemplate) &&
                !clipContent.RawModel.IsMediaTextTemplate()))
            {
                //删除content
                {
                    // Plain text has no filters to cycle, only its content.
                    var cmdContent = TextDeleteContent.ToCommandObject(clipContent);
                    cmdModelCollect.Combine(cmdContent);
                }
                //重新添加content
                {
                    var cmdContent = TextAddContent.ToCommandObject(clipContent, index);
                    cmdModelCollect.Combine(cmdContent);
                }
            }
            //视频字幕
            else if (clipContent.RawModel.IsVideoText())
            {

                //删除水印filter
                {
                    // Video text cycles the same three parts as bubble text, using the video
                    // content commands and the generic text resize commands.
                    var cmdMarkFilter = TextWatermarkDeleteFilter.ToCommandObject(clipContent);
                    cmdModelCollect.Combine(cmdMarkFilter);
                }
                //删除resize filter
                var resizeFilter = clipContent.EffectIds.FirstOrDefault(t => t.Title == "attribute");
                {
                    if (resizeFilter != null)
                    {
                        var cmdResizeFilter = TextDeleteResizeFilter.ToCommandObject(resizeFilter);
                        cmdModelCollect.Combine(cmdResizeFilter);
                    }
                }
                //删除content
                {
                    var cmdContent = TextVideoDeleteContent.ToCommandObject(clipContent);
                    cmdModelCollect.Combine(cmdContent);
                }
                //重新添加content
                {
                    var cmdContent = TextVideoAddContent.ToCommandObject(clipContent, index);
                    cmdModelCollect.Combine(cmdContent);
                }
                //重新添加水印filter
                {
                    var cmdMarkFilter = TextWatermarkAddFilter.ToCommandObject(clipContent);
                    cmdModelCollect.Combine(cmdMarkFilter);
                }
                //重新添加resize filter
                if (resizeFilter != null)
                {
                    var cmdResizeFilter = TextAddResizeFilter.ToCommandObject(clipContent, resizeFilter);
                    cmdModelCollect.Combine(cmdResizeFilter);
                }
            }
            //新版本模板字幕
            else if (clipContent.RawModel.TextType.Equals(TextConstant._TextTemplate) && clipContent.RawModel.IsMediaTextTemplate())
            {
                //删除水印filter
                {
                    // Template text cycles the same three parts, with the template content and
                    // template resize commands.
                    var cmdMarkFilter = TextWatermarkDeleteFilter.ToCommandObject(clipContent);
                    cmdModelCollect.Combine(cmdMarkFilter);
                }
                //删除resize filter
                var resizeFilterContent = clipContent.EffectIds.FirstOrDefault(t => t.Title == "attribute");
                {
                    if (resizeFilterContent != null)
                    {
                        var cmdResizeFilter = TemplateTextResizeDelete.ToCommandObject(resizeFilterContent);
                        cmdModelCollect.Combine(cmdResizeFilter);
                    }
                }
                //删除content
                {
                    var cmdContent = TemplateTextDeleteContent.ToCommandObject(clipContent);
                    cmdModelCollect.Combine(cmdContent);
                }
                //重新添加content
                {
                    var cmdContent = TemplateTextAddContent.ToCommandObject(clipContent, index);
                    cmdModelCollect.Combine(cmdContent);
                }
                //重新添加水印filter
                {
                    var cmdMarkFilter = TextWatermarkAddFilter.ToCommandObject(clipContent);
                    cmdModelCollect.Combine(cmdMarkFilter);
                }
                //重新添加resize filter
                if (resizeFilterContent != null)
                {
                    var cmdResizeFilter = TemplateTextResizeAdd.ToCommandObject(clipContent, resizeFilterContent);
                    cmdModelCollect.Combine(cmdResizeFilter);
                }
            }

            return cmdModelCollect;
        }

        /// <summary>
        /// 删除文本
        /// </summary>
        /// <param name="clipContent"></param>
        /// <returns></returns>
        private CommandModel ToDeleteTextCommand(AddClipContent clipContent)
        {
            // Removal runs the filters first and the content last, the reverse of the add order.
            // Here video text is tested before plain text, so a clip without a bubble material for
            // which IsVideoText is true is handled as video text.
            CommandModel cmdModelCollect = new CommandModel();
            //气泡字幕
            if (clipContent.BubbleMaterial != null)
            {
                var resizeFilter = clipContent.EffectIds.FirstOrDefault(t => t.Title == "attribute");
                if (resizeFilter != null)
                {
                    var cmdResizeFilter = StickerTextResizeDelete.ToCommandObject(resizeFilter);
                    cmdModelCollect.Combine(cmdResizeFilter);
                }
                var cmdMarkFilter = TextWatermarkDeleteFilter.ToCommandObject(clipContent);
                cmdModelCollect.Combine(cmdMarkFilter);
                var cmdContent = StickerTextDeleteContent.ToCommandObject(clipContent);
                cmdModelCollect.Combine(cmdContent);
            }
            //视频字幕
            else if (clipContent.RawModel.IsVideoText())
            {
                var resizeFilterContent = clipContent.EffectIds.FirstOrDefault(t => t.Title == "attribute");
                if (resizeFilterContent != null)
                {
                    var cmdResizeFilter = TextDeleteResizeFilter.ToCommandObject(resizeFilterContent);
                    cmdModelCollect.Combine(cmdResizeFilter);
                }
                var cmdMarkFilter = TextWatermarkDeleteFilter.ToCommandObject(clipContent);
                cmdModelCollect.Combine(cmdMarkFilter);
                var cmdContent = TextVideoDeleteContent.ToCommandObject(clipContent);
                cmdModelCollect.Combine(cmdContent);
            }
            //一般字幕
            else if (string.IsNullOrEmpty(clipContent.RawModel.TextType) ||
                (clipContent.RawModel.TextType.Equals(TextConstant._TextTemplate) &&
                !clipContent.RawModel.IsMediaTextTemplate()))
            {
                //删除content
                var cmdContent = TextDeleteContent.ToCommandObject(clipContent);
                cmdModelCollect.Combine(cmdContent);
            }
            //新版本模板字幕
            else if (clipContent.RawModel.TextType.Equals(TextConstant._TextTemplate) && clipContent.RawModel.IsMediaTextTemplate())
            {
                var resizeFilterContent = clipContent.EffectIds.FirstOrDefault(t => t.Title == "attribute");
                if (resizeFilterContent != null)
                {
                    var cmdResizeFilter = TemplateTextResizeDelete.ToCommandObject(resizeFilterContent);
                    cmdModelCollect.Combine(cmdResizeFilter);
                }
                var cmdMarkFilter = TextWatermarkDeleteFilter.ToCommandObject(clipContent);
                cmdModelCollect.Combine(cmdMarkFilter);
                var cmdContent = TemplateTextDeleteContent.ToCommandObject(clipContent);
                cmdModelCollect.Combine(cmdContent);
            }

            return cmdModelCollect;
        }

        /// <summary>
        /// 找出对应的字幕
        /// </summary>
        /// <param name="id"></param>
        /// <param name="trackId"></param>
        /// <returns></returns>
        public AddClipContent FindClip(string id, string trackId)
        {
            // Reads the segments of trackId from the text context and returns the first whose ID
            // matches, or null when none matches.
            return GetTextSegments(trackId).FirstOrDefault(t => t.ID == id);
        }

        /// <summary>
        /// 判断字幕剪辑是否存在
        /// </summary>
        /// <param name="clipContent"></param>
        /// <returns></returns>
        public bool Exists(AddClipContent clipContent)
        {
            // Delegates entirely to the text context.
            return DbHelper.TextContext.Exists(clipContent);
        }

        /// <summary>
        /// 添加字幕剪辑
        /// </summary>
        /// <param name="clipContent"></param>
        /// <returns></returns>
        private CommandModel Add(AddClipContent clipContent)
        {
            CommandModel cmdModel = new CommandModel();
            // The clip is stored before its add commands are built; both steps use the same clip
            // object.
            DbHelper.TextContext.Add(clipContent);
            CommandModel createResult = ToAddTextCommand(clipContent);
            cmdModel.Combine(createResult);
            return cmdModel;
        }

        /// <summary>
        /// 通过素材添加字幕剪辑
        /// </summary>
        /// <param name="material"></param>
        /// <param name="bubbleMaterial"></param>
        /// <param name="beginTime"></param>
        /// <param name="duration"></param>
        /// <param name="trackId"></param>
        /// <param name="effectIds"></param>
        /// <returns></returns>
        private Tuple<AddClipContent, CommandModel> Add(MaterialModel material, MaterialModel bubbleMaterial, int beginTime, int duration, string trackId, List<AddFilterContent> effectIds)
        {
            // Creates a new clip with a fresh id, stores it, and returns it together with its add
            // commands so the caller gets the generated clip.
            AddClipContent addClipContent = CreateClipContent(material, bubbleMaterial, beginTime, duration, trackId, effectIds);
            CommandModel cmdModel = Add(addClipContent);
            return Tuple.Create(addClipContent, cmdModel);
        }

        /// <summary>
        /// 删除字幕剪辑
        /// </summary>
        /// <param name="clipContent"></param>
        /// <returns></returns>
        private CommandModel Delete(AddClipContent clipContent)
        {
            // The store entry is removed first; the delete commands are then built from the passed
            // object, which this method does not change.
            DbHelper.TextContext.Delete(clipContent);
            return ToDeleteTextCommand(clipContent);
        }

        /// <summary>
        /// 创建字幕剪辑
        /// </summary>
        /// <param name="material"></param>
        /// <param name="bubbleMaterial"></param>
        /// <param name="beginTime"></param>
        /// <param name="duration"></param>
        /// <param name="trackId"></param>
        /// <param name="effectIds"></param>
        /// <returns></returns>
        private AddClipContent CreateClipContent(MaterialModel material, MaterialModel bubbleMaterial, int beginTime, int duration, string trackId, List<AddFilterContent> effectIds)
        {
            // A new GUID names both the clip and its HTML resource in the temporary cache folder.
            string id = Guid.NewGuid().ToString();
            string resource = Path.Combine(PathUtils.TempFilesCachPath, $"{id}.HTML");
            int blank = beginTime;
            // In is "0" and Out is the converted duration, so the clip plays from its start. For
            // example, beginTime 1000 and GetOut(duration) returning 250 give BlankLength "1000",
            // Out "250", BeginTime 1000 and EndTime 1250.
            int slotLength = TimeConverter.GetOut(duration);
            string videoResource = "";
            // Only video text materials get a VideoResource, taken from the preview path. A
            // non-empty one later triggers the default video resize filter.
            if (material.IsVideoText())
            {
                videoResource = material.PreviewPath;
            }

            AddClipContent addClipContent = new AddClipContent
            {
                ID = id,
                BlankLength = blank.ToString(),
                In = "0",
                Out = slotLength.ToString(),
                Title = material.EffectName,
                Resource = resource,
                VideoResource = videoResource,
                Type = ClipType.Text.ToString(),
                MltService = "text",
                Index = -1,
                TrackID = trackId,
                RawModel = material,
                BeginTime = blank,
                EndTime = blank + slotLength,
                BubbleMaterial = bubbleMaterial,
            };

            // Each supplied effect is cloned into a new filter with its own property dictionary,
            // so later changes to the clone's dictionary leave the source effect's dictionary
            // alone. The property values themselves are carried over as they are.
            if (effectIds != null)
            {
                foreach (var item in effectIds)
                {
                    Dictionary<object, object> dicClone = new Dictionary<object, object>();
                    foreach (var prop in item.Property)
                    {
                        dicClone[prop.Key] = prop.Value;
                    }
                    // ClipID starts as the source effect's ID but is overwritten below with the
                    // new clip's ID; TrackID is overwritten too, so the clone belongs to the new
                    // clip.
                    var clip = new AddFilterContent
                    {
                        Title = item.Title,
                        TrackID = item.TrackID,
                        Property = dicClone,
                        Index = -1,
                        ClipID = item.ID,
                        FilterType = item.FilterType,
                        Tag = item.Tag,
                        In = item.In,
                        Out = item.Out,
                        RawModel = item.RawModel,
                        ParentID = item.ParentID,
                    };
                    clip.ClipID = addClipContent.ID;
                    clip.TrackID = addClipContent.TrackID;
                    addClipContent.EffectIds.Add(clip);
                }
            }

            // Three default checks follow, and each adds a resize filter only if no "attribute"
            // effect exists yet. Since each checks again, the first that fires decides the
            // dictionary kind: video text first, then bubble, then media template. A cloned
            // "attribute" effect prevents all three.
            if (!String.IsNullOrEmpty(addClipContent.VideoResource))
            {
                //用户添加特效没有添加Resize filter
                if (addClipContent.EffectIds.All(t => t.Title != "attribute"))
                {
                    //添加媒体字幕时添加默认的resize filter
                    AddTextVideoDefaultResizeFilter(addClipContent);
                }
            }
            if (addClipContent.BubbleMaterial != null)
            {
                //用户添加特效没有添加Resize filter
                if (addClipContent.EffectIds.All(t => t.Title != "attribute"))
                {
                    CreateStickerTextResizeFilterContent(addClipContent, new ResizeEditPropertiesModel());
                }
            }
            // Media text templates get a template-style resize filter built from default values.
            if (addClipContent.RawModel.IsMediaTextTemplate())
            {
                if (addClipContent.EffectIds.All(t => t.Title != "attribute"))
                {
                    CreateTemplateTextResizeFilterContent(addClipContent, new ResizeEditPropertiesModel());
                }
            }

            return addClipContent;
        }

        /// <summary>
        /// 修改字幕剪辑
        /// </summary>
        /// <param name="clipContent"></param>
        /// <returns></returns>
        private CommandModel Update(AddClipContent clipContent, int index, string trackId = "")
        {
            CommandModel cmdModel = new CommandModel();
            // A track change happens only for a non-empty trackId that differs from the clip's
            // own; otherwise the clip stays on its track and is refreshed by delete and re-add
            // commands.
            if (!String.IsNullOrEmpty(trackId) && trackId != clipContent.TrackID)
            {
                // DeleteClip runs while TrackID still names the old track; the new id is assigned
                // only after that, to the clip and its filters. Reordering these steps would delete
                // from the wrong track.
                CommandModel deleteResult = DeleteClip(clipContent);
                cmdModel.Combine(deleteResult);
                clipContent.TrackID = trackId;
                clipContent.EffectIds.ForEach(t => t.TrackID = trackId);
                // AddClip stores the clip again under its new track and builds fresh add commands,
                // so the batch holds the full removal followed by the full addition.
                CommandModel createResult = AddClip(clipContent);
                cmdModel.Combine(createResult);
            }
            else
            {
                // This branch does not touch the store; it only emits commands.
                CommandModel updateResult = ToUpdateTextCommand(clipContent, index);
                cmdModel.Combine(updateResult);
            }
            return cmdModel;
        }

        #region ITextLogic 成员

        public TextLogic()
        {
            // Resolves the converter from the services attached to Application.Current, which WPF
            // leaves null when no Application object exists, so construction depends on a running
            // application.
            this._elementConverter = ApplicationServiceExtensions.GetService<IElementConverter>(Application.Current);
        }

        public CommandModel AddClip(AddClipContent clipContent)
        {
            // Stores the clip and returns its add commands.
            return Add(clipContent);
        }

        public Tuple<AddClipContent, CommandModel> AddClipByMaterial(MaterialModel material, MaterialModel bubbleMaterial, int beginTime, int duration, string trackId, List<AddFilterContent> effectIds)
        {
            // Returns the created clip along with the commands, since its id and default filters
            // are only produced inside.
            return Add(material, bubbleMaterial, beginTime, duration, trackId, effectIds);
        }

        public CommandModel AlterClip(AddClipContent clipContent)
        {
            // Uses the clip's own Index and no trackId, so this overload never moves a clip to
            // another track.
            return Update(clipContent, clipContent.Index);
        }

        public CommandModel DeleteClip(AddClipContent clipContent)
        {
            // Also used by Update and AlterTrack as the first half of a move to another track.
            return Delete(clipContent);
        }

        public CommandModel TrimClip(AddClipContent clipContent, int alignment, int change)
        {
            // alignment picks the side to trim, and change is the signed shift applied to that
            // side's time.
            return Trim(clipContent, alignment, change);
        }

        #endregion

        /// <summary>
        /// Returns the text context's segments for trackId, typed as AddClipContent; the empty
        /// default is passed through as it is.
        /// </summary>
        internal List<AddClipContent> GetTextSegments(string trackId = "")
        {
            return DbHelper.TextContext.GetSegments<AddClipContent>(trackId);
        }

        /// <summary>
        /// 修改字幕开始时间
        /// </summary>
        /// <param name="clipContent"></param>
        /// <returns></returns>
        public CommandModel AlterClip(AddClipContent clipContent, int beginTime, int endTime, string trackId = "")
        {
            // The times are set before Update so that the re-added content carries them; In is
            // reset to "0" and Out is recomputed from Duration.
            clipContent.BeginTime = beginTime;
            clipContent.EndTime = endTime;
            clipContent.In = "0";
            clipContent.Out = TimeConverter.GetOut(clipContent.Duration).ToString();
            // Because trackId is passed on, this overload can also move the clip to another track
            // through Update's delete and re-add branch.
            return Update(clipContent, clipContent.Index, trackId);
        }

        public CommandModel AlterTrack(AddClipContent clipContent, int trackLevel)
        {
            // The track id comes from the level, and the clip is always deleted and re-added, even
            // when the level maps to its current track.
            string trackId = TrackLogic.GetTextTrackId(trackLevel);
            CommandModel cmdModel = new CommandModel();
            cmdModel.Combine(DeleteClip(clipContent));
            // The new track id is set after DeleteClip and before AddClip, on the clip and on
            // every one of its filters.
            clipContent.TrackID = trackId;
            clipContent.EffectIds.ForEach(t => t.TrackID = trackId);
            cmdModel.Combine(AddClip(clipContent));
            return cmdModel;
        }

        public void Dispose()
        {
            // The null-conditional call skips disposal when the base class holds no DbHelper.
            DbHelper?.Dispose();
        }

        public CommandModel Move(AddClipContent clipContent, int index, int beginTime, int endTime)
        {
            // The clip's own TrackID is passed on, so Update never takes its track-change branch
            // here; the move becomes a delete and a re-add at the new index.
            clipContent.BeginTime = beginTime;
            clipContent.EndTime = endTime;
            clipContent.In = "0";
            clipContent.Out = TimeConverter.GetOut(clipContent.Duration).ToString();
            var resultCmd = Update(clipContent, index, clipContent.TrackID);
            // The track's stored segments are sorted after Update has built its commands.
            DbHelper.TextContext.Sort(clipContent.TrackID);

            return resultCmd;
        }

        #region Trim

        private CommandModel Trim(AddClipContent clipContent, int alignment, int change)
        {
            // alignment is compared with the TrimClipAlignment values. Any other value changes no
            // times, but Out is still recomputed and an update is still emitted.
            switch (alignment)
            {
                case (int)TrimClipAlignment.LEFT:
                    TrimSizeLeft(clipContent, change);
                    break;
                case (int)TrimClipAlignment.RIGHT:
                    TrimSizeRight(clipContent, change);
                    break;
            }
            // Out is recomputed from Duration after either trim so that the re-added content
            // matches the new length.
            clipContent.Out = TimeConverter.GetOut(clipContent.Duration).ToString();
            // No store call is made here; only the update commands carry the trim.
            return ToUpdateTextCommand(clipContent, clipContent.Index);
        }

        private void TrimSizeLeft(AddClipContent clipContent, int change)
        {
            // A left trim moves only the start; the end stays where it is, and BlankLength follows
            // the new start.
            int oldBeginTime = clipContent.BeginTime;
            int oldEndTime = clipContent.EndTime;
            int newBeginTime = oldBeginTime + change;
            // If the remaining span converts to fewer frames than the minimum, the start is pulled
            // back to leave exactly the minimum. For example, begin 1000, end 2000 and change 950
            // give newBeginTime 1950; if a span of 50 is below GetMinFPS frames, the start becomes
            // 2000 minus GetOut(GetMinFPS()).
            if (TimeConverter.GetFPSLength(oldEndTime - newBeginTime) < TimeConverter.GetMinFPS())
            {
                newBeginTime = oldEndTime - TimeConverter.GetOut(TimeConverter.GetMinFPS());
            }
            clipContent.BlankLength = newBeginTime.ToString();
            clipContent.BeginTime = newBeginTime;
        }

        private void TrimSizeRight(AddClipContent clipContent, int change)
        {
            // A right trim moves only the end, which never falls below BeginTime plus the minimum
            // frame count converted by GetOut; BlankLength is not changed.
            int minLength = TimeConverter.GetMinFPS();
            int minIndex = clipContent.BeginTime + TimeConverter.GetOut(minLength);
            int endTime = clipContent.EndTime + change;

            // For example, begin 1000, end 2000 and change -1500 give endTime 500; if
            // GetOut(GetMinFPS()) returns 40, minIndex is 1040 and EndTime becomes 1040.
            clipContent.EndTime = Math.Max(endTime, minIndex);
        }

        #endregion
    }
}
