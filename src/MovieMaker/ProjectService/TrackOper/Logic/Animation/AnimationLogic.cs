/*
 * Coordinates animation clips on the timeline. Each operation updates the stores reached through
 * the inherited _DbHelper and returns the engine commands that AnimationCmd builds for it. Public
 * methods delegate to private Add, Delete, Update, Move and Trim. A track change is done as a
 * delete under the old TrackID followed by an add under the new one, while same-track edits become
 * an AlterClip plus AlterFilter batch. New clips are built from a MaterialModel with one
 * "attribute" filter carrying flip, rotation, scale, position and alpha, which EditProperty later
 * rewrites. Trim and Move change BeginTime and EndTime in place before the command is built.
 */
using MovieMaker.Communication;
using MovieMaker.Models.JsonModels;
using MovieMaker.Models.Model.EnumType;
using MovieMaker.Models.Model.PropertyEditModel;
using MovieMaker.RatioService;
using System;
using System.Collections.Generic;
using System.Linq;
using MovieMaker.ProjectService.Helper;
using MovieMaker.Models;
using MovieMaker.Infrastructure.Helpers;
using MovieMaker.DependencyInjection;
using System.Windows;
using MovieMaker.ProjectService.TrackOper.Logic.Track;

namespace MovieMaker.ProjectService.TrackOper.Logic.Animation
{
    public class AnimationLogic : BaseLogic, IDisposable
    {
        const string hflip_Title = "hflip";
        const string vflip_Title = "vflip";
        const string rotate_Title = "rotate";
        /// <summary>
        /// Title of the single filter that CreateResizeFilterContent attaches and that EditProperty
        /// looks up by title.
        /// </summary>
        const string attribute_Title = "attribute";
        const string alpha_Title = "alpha";

        private IElementConverter _elementConverter;

        public AnimationLogic()
            : base()
        {
            // Resolved from the application's service provider at construction, so
            // Application.Current must exist when this logic object is created.
            _elementConverter = Application.Current.GetService<IElementConverter>();
        }

        #region 外部调用

        #region 添加枳片

        public CommandModel AddClip(AddClipContent in_stClipContent)
        {
            // Registers the clip in the animation store and returns its InsertClip plus AddFilter
            // batch.
            return this.Add(in_stClipContent);
        }

        public CommandModel AddClip(List<AddClipContent> in_lstClipContent)
        {
            CommandModel commandModel = new CommandModel();

            // Each clip is registered and turned into its own batch in list order; an empty list
            // yields an empty command.
            foreach (AddClipContent item in in_lstClipContent)
            {
                CommandModel command = this.AddClip(item);
                commandModel.Combine(command);
            }

            return commandModel;
        }

        public Tuple<AddClipContent, CommandModel> AddClipByMaterial(MaterialModel in_stMaterial, int in_iTime, int in_iDuration, int in_iLevel)
        {
            return this.Add(in_stMaterial, in_iTime, in_iDuration, in_iLevel);
        }

        public Tuple<AddClipContent, CommandModel> AddClipByMaterial(AddClipContent clipContent, int startTime, int duration, int level)
        {
            // The new clip reuses the source clip's material and resize properties, so it starts
            // with the same flip, rotation, scale, position and alpha.
            MaterialModel materialModel = clipContent.RawModel;
            ResizeEditPropertiesModel propertyModel = clipContent.GetProperty();

            AddClipContent newClip = CreateContent(materialModel, startTime, duration, level, propertyModel);

            CommandModel command = this.Add(newClip);

            return Tuple.Create(newClip, command);
        }

        internal List<AddClipContent> GetAnimationsSegments()
        {
            // Reads the stored animation segments straight from AnimationContext.
            return _DbHelper.AnimationContext.GetAnimationsSegments();
        }

        #endregion

        #region 删除枳片

        public CommandModel DeleteClip(AddClipContent in_stClipContent)
        {
            return this.Delete(in_stClipContent);
        }

        public CommandModel DeleteClip(List<AddClipContent> in_lstClipContent)
        {
            return this.Delete(in_lstClipContent);
        }
        #endregion

        #region 修剪片段
        /// <summary>
        /// 片段修剪
        /// </summary>
        /// <param name="in_stClipContent"></param>
        /// <param name="in_iAlignment"></param>
        /// <param name="in_iChange"></param>
        /// <returns></returns>
        public CommandModel TrimClip(AddClipContent in_stClipContent, int in_iAlignment, int in_iChange)
        {
            return this.Trim(in_stClipContent, in_iAlignment, in_iChange);
        }
        #endregion

        #region 修改
        /// <summary>
        /// 修枳片
        /// </summary>
        /// <param name="in_stClipContent"></param>
        /// <returns></returns>
        public CommandModel AlterClip(AddClipContent in_stClipContent, string in_strTrackId = "")
        {
            return Update(in_stClipContent, in_strTrackId);
        }

        public CommandModel MoveClip(AddClipContent in_stClipContent, int in_iStartTime, string in_strTrack)
        {
            return Move(in_stClipContent, in_iStartTime, in_strTrack);
        }

        public CommandModel AlterTrack(AddClipContent in_stClipContent, int in_iTrackLevel)
        {
            // The target track ID is derived from the level with TrackUtil.GetTextTrackID, the
            // same mapping CreateContent uses.
            var trackId = TrackUtil.GetTextTrackID(in_iTrackLevel);

            var cmd = new CommandModel();
            // The delete must be built before TrackID is overwritten, because its RemoveClip and
            // RemoveFilter payloads read the clip's current TrackID; the add then re-registers the
            // clip and rewrites its timing from BeginTime and Duration.
            cmd.Combine(this.DeleteClip(in_stClipContent));

            in_stClipContent.TrackID = trackId;

            cmd.Combine(this.AddClip(in_stClipContent));

            return cmd;
        }
        #endregion

        public bool Exists(AddClipContent in_stClipContent)
        {
            return _DbHelper.AnimationContext.Exists(in_stClipContent);
        }

        public void Dispose()
        {
            // The null-conditional call makes Dispose a no-op when no helper was set.
            _DbHelper?.Dispose();
        }
        #endregion

        #region 添加枳片

        private CommandModel Add(AddClipContent in_stClipContent)
        {
            var cmd = new CommandModel();

            // The clip is recorded in AnimationContext before its command batch is built.
            _DbHelper.AnimationContext.Add(in_stClipContent);

            CommandModel command = AnimationCmd.GetAddCommand(in_stClipContent);
            cmd.Combine(command);

            return cmd;
        }

        private Tuple<AddClipContent, CommandModel> Add(MaterialModel in_stMaterial, int in_iTime, int in_iDuration, int in_iLevel)
        {
            // Material-based clips start from a default ResizeEditPropertiesModel, so their
            // attribute filter carries that model's default values.
            var newContent = this.CreateContent(in_stMaterial, in_iTime, in_iDuration, in_iLevel, new ResizeEditPropertiesModel());

            var command = this.Add(newContent);

            return Tuple.Create(newContent, command);
        }
        #endregion

        #region 删除枳片

        private CommandModel Delete(AddClipContent in_stClipContent)
        {
            // Removal from the store goes through TextContext.
            _DbHelper.TextContext.Delete(in_stClipContent);

            var cmdDelete = new CommandModel();
            // RemoveFilter actions for the clip's effects are queued ahead of its RemoveClip.
            cmdDelete.Combine(AnimationCmd.GetDeleteFilterCommand(in_stClipContent));
            cmdDelete.Combine(AnimationCmd.GetDeleteCommand(in_stClipContent));

            return cmdDelete;
        }

        private CommandModel Delete(List<AddClipContent> in_lstClipContent)
        {
            CommandModel commandModel = new CommandModel();
            // The whole list is removed in one call, and each item then also passes through the
            // single-clip Delete, which builds its filter and clip removals in list order.
            _DbHelper.TextContext.Delete(in_lstClipContent);

            foreach (var item in in_lstClipContent)
            {
                CommandModel command = this.Delete(item);
                commandModel.Combine(command);
            }

            return commandModel;
        }
        #endregion

        #region 添加枳片辅助

        /// <summary>
        /// 创建片段
        /// </summary>
        /// <param name="materialModel">素材</param>
        /// <param name="startTime">开始时间</param>
        /// <param name="duration">片段时长</param>
        /// <param name="level">层级</param>
        /// <param name="propertyModel">属性编辑对象，这里仅做抠图属性编辑</param>
        /// <returns>新的Content</returns>
        private AddClipContent CreateContent(MaterialModel materialModel, int startTime, int duration, int level, ResizeEditPropertiesModel propertyModel)
        {
            // The level picks the track, In comes from the material and Out from GetOut(duration);
            // for example, In 0, Out 49 and startTime 100 give EndTime 149.
            string trackID = TrackUtil.GetTextTrackID(level);
            int in_ = materialModel.In;
            int out_ = TimeConverter.GetOut(duration);

            // Loop is 1 unless the material's Loop is false, and BlankLength mirrors the start
            // time just as AnimationCmd sets it.
            AddClipContent newContent = new AddClipContent()
            {
                In = in_.ToString(),
                Out = out_.ToString(),
                TrackID = trackID,
                Type = ClipType.Animation.ToString(),
                RawModel = materialModel,
                Title = materialModel.DisplayName,
                Resource = materialModel.PreviewPath,
                MltService = "avformat",
                BlankLength = startTime.ToString(),
                Index = -1,
                Loop = materialModel.Loop != false ? 1 : 0,
                BeginTime = startTime,
                EndTime = startTime + (out_ - in_)
            };
            //特效
            var resizeFilterContentList = this.CreateResizeFilterContent(newContent, propertyModel);
            // EffectIds holds the one attribute filter, which EditProperty later finds by its
            // title.
            newContent.EffectIds.AddRange(resizeFilterContentList);
            return newContent;
        }

        /// <summary>
        /// 创建大小编辑滤镜
        /// </summary>
        /// <param name="clipContent"></param>
        /// <param name="resizeModel"></param>
        /// <returns></returns>
        private IList<AddFilterContent> CreateResizeFilterContent(
            AddClipContent clipContent, ResizeEditPropertiesModel resizeModel)
        {
            var effectIds = new List<AddFilterContent>();

            // The property map is built from the resize model alone; see GetDictionaryOfProperty.
            var dicAttri = this.GetDictionaryOfProperty(clipContent, resizeModel);
            var content_attr = this.CreateFilterContent(clipContent, attribute_Title, dicAttri);

            effectIds.Add(content_attr);

            return effectIds;
        }

        /// <summary>
        /// 获取Property
        /// </summary>
        /// <param name="clipContent"></param>
        /// <param name="resizeModel"></param>
        /// <returns></returns>
        private Dictionary<object, object> GetDictionaryOfProperty(AddClipContent clipContent, ResizeEditPropertiesModel resizeModel)
        {
            // Flips are sent as "1" or "0" and every other value is formatted with string.Format
            // under the current culture; width and height repeat Scale_X and Scale_Y, so a scale
            // change updates both pairs of keys.
            return new Dictionary<object, object>()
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
                { "alpha", string.Format("{0}", resizeModel.Alpha) }
            };
        }

        /// <summary>
        /// 创建滤镜内容
        /// </summary>
        /// <param name="in_stClipContent"></param>
        /// <param name="in_strTitle"></param>
        /// <param name="in_dicProperty"></param>
        /// <returns></returns>
        private AddFilterContent CreateFilterContent(AddClipContent in_stClipContent, string in_strTitle,
            Dictionary<object, object> in_dicProperty)
        {
            // BlankLength, Out and In must parse as integers, or int.Parse throws before the
            // filter is created.
            int blank = int.Parse(in_stClipContent.BlankLength);
            int out_ = int.Parse(in_stClipContent.Out);
            int in_ = int.Parse(in_stClipContent.In);

            // The filter is tied to the clip by ClipID and TrackID, with Index -1 and no In or Out
            // set here.
            var filter_attribute = new AddFilterContent()
            {
                Title = in_strTitle,
                Property = in_dicProperty,
                Index = -1,
                TrackID = in_stClipContent.TrackID,
                ClipID = in_stClipContent.ID,
            };

            return filter_attribute;
        }
        #endregion

        #region 修枳片辅助
        /// <summary>
        /// 修改枳片
        /// </summary>
        /// <param name="in_stClipContent"></param>
        /// <param name="in_strTrackId">轨道id</param>
        /// <returns></returns>
        private CommandModel Update(AddClipContent in_stClipContent, string in_strTrackId = "")
        {
            var cmd = new CommandModel();

            // A layer change needs a non-empty track ID that differs from the current one; an
            // empty or identical ID falls through to an in-place update with no time offset.
            bool isChangeLayer = !string.IsNullOrEmpty(in_strTrackId) && in_strTrackId != in_stClipContent.TrackID;

            if (isChangeLayer)
            {
                // The delete is built while TrackID still names the old track; only then is
                // TrackID switched and the clip re-added.
                cmd.Combine(this.DeleteClip(in_stClipContent));

                in_stClipContent.TrackID = in_strTrackId;

                cmd.Combine(this.AddClip(in_stClipContent));
            }
            else
            {
                cmd.Combine(AnimationCmd.GetUpdateCommand(in_stClipContent, 0));
            }

            return cmd;
        }


        private CommandModel Move(AddClipContent in_stClipContent, int in_iStartTime, string in_strTrack)
        {
            CommandModel commandModel = new CommandModel();

            string originalTrackId = in_stClipContent.TrackID;
            var track = _DbHelper.TrackContext.GetTrackById(in_strTrack);

            // An unknown target track returns an empty command before any field of the clip is
            // changed.
            if (track == null)
            {
                return commandModel;
            }

            // EndTime is inclusive: a clip with Duration 50 moved to start 200 gets EndTime 249.
            var totalDuration = in_stClipContent.Duration - 1;
            in_stClipContent.BeginTime = in_iStartTime;
            in_stClipContent.EndTime = in_stClipContent.BeginTime + totalDuration;
            in_stClipContent.BlankLength = in_stClipContent.BeginTime.ToString();
            int timelineDuration = 0;
            // TrackLogic is created only to read the timeline's maximum time and is disposed right
            // after.
            using (TrackLogic trackLogic = new TrackLogic())
            {
                timelineDuration = trackLogic.GetMaxTime();
            }

            // EndTime is capped at the timeline maximum, so with a maximum of 230 the example
            // above ends at 230; BeginTime is not capped.
            if (in_stClipContent.EndTime > timelineDuration)
            {
                in_stClipContent.EndTime = timelineDuration;
            }

            // The requested ID is compared but track.ID is assigned. Different tracks go through
            // delete plus add, while the same track goes through AlterClip, which calls Update
            // with an empty track ID and so reaches GetUpdateCommand.
            if (originalTrackId != in_strTrack)
            {
                CommandModel deleteCmd = this.DeleteClip(in_stClipContent);
                commandModel.Combine(deleteCmd);

                in_stClipContent.TrackID = track.ID;

                CommandModel addCmd = this.AddClip(in_stClipContent);
                commandModel.Combine(addCmd);
            }
            else
            {
                CommandModel alterCmd = this.AlterClip(in_stClipContent);
                commandModel.Combine(alterCmd);
            }

            return commandModel;
        }
        #endregion

        #region 修改属性
        /// <summary>
        /// 序列图属性编辑
        /// </summary>
        /// <param name="clipContent">当前Content</param>
        /// <param name="srcResizeModel">剪裁前属性对象</param>
        /// <param name="destResizeModel">剪裁后属性对象</param>
        /// <returns></returns>
        public CommandModel EditProperty(AddClipContent clipContent, ResizeEditPropertiesModel srcResizeModel, ResizeEditPropertiesModel destResizeModel)
        {
            CommandModel cmd = null;
            // Returns null, not an empty command, when either model is null, nothing changed, or
            // the clip has no attribute filter; callers must handle null.
            if (srcResizeModel != null && destResizeModel != null && CheckNeedUpdate(srcResizeModel, destResizeModel))
            {
                AddFilterContent content_Attribute = clipContent.EffectIds.FirstOrDefault(t => t.Title == attribute_Title);
                if (content_Attribute != null)
                {
                    // The whole property map is replaced from destResizeModel and only that filter
                    // is sent as AlterFilter; clip timing is untouched.
                    content_Attribute.Property = this.GetDictionaryOfProperty(clipContent, destResizeModel);

                    cmd = new CommandModel();
                    cmd.Add(Models.MovieCommand.AlterFilter, content_Attribute.ToAlterContent());
                }
            }

            return cmd;
        }


        /// <summary>
        /// 检查属性是否需要更新
        /// </summary>
        /// <param name="srcResize"></param>
        /// <param name="destResize"></param>
        /// <returns></returns>
        private bool CheckNeedUpdate(ResizeEditPropertiesModel srcResize, ResizeEditPropertiesModel destResize)
        {
            // A difference in any of the eight resize fields, compared with != one by one,
            // triggers an update.
            return destResize.Scale_X != srcResize.Scale_X
                || destResize.Scale_Y != srcResize.Scale_Y
                || destResize.Transform_X != srcResize.Transform_X
                || destResize.Transform_Y != srcResize.Transform_Y
                || destResize.Flip_H != srcResize.Flip_H
                || destResize.Flip_V != srcResize.Flip_V
                || destResize.Rotate != srcResize.Rotate
                || destResize.Alpha != srcResize.Alpha;
        }
        #endregion

        #region 修枳片
        private CommandModel Trim(AddClipContent clipContent, int alignment, int change)
        {
            // Alignment 0 trims the start and 1 the end; other values leave the clip unchanged but
            // still produce an update command.
            switch (alignment)
            {
                case (int)TrimClipAlignment.LEFT://0--左裁剪
                    this.TrimSizeLeft(clipContent, change);
                    break;
                case (int)TrimClipAlignment.RIGHT://1--右裁剪 
                    this.TrimSizeRight(clipContent, change);
                    break;
            }

            // The update re-sends the clip with In 0 and Out from Duration, plus the AlterFilter
            // actions for its effects.
            return AnimationCmd.GetUpdateCommand(clipContent, 0);
        }
        /// <summary>
        /// 左段裁剪
        /// </summary>
        /// <param name="clipContent"></param>
        /// <param name="change"></param>
        private void TrimSizeLeft(AddClipContent clipContent, int change)
        {
            int beginTime = clipContent.BeginTime;
            int endTime = clipContent.EndTime;

            // change is added to the start, so positive values shorten the clip from the left;
            // BeginTime 100 with change 20 gives 120.
            int afterBeginTime = beginTime + change;

            //避免在裁剪过程中，播放头滑动时显示闪黑现象
            if (TimeConverter.GetFPSLength(endTime - afterBeginTime) < TimeConverter.GetMinFPS())
            {
                // If fewer than GetMinFPS frames would remain, the start is pulled back so that
                // the clip keeps the minimum length ending at EndTime.
                afterBeginTime = endTime - TimeConverter.GetOut(TimeConverter.GetMinFPS());
            }

            // The new start is applied only if MediaContext has a media item at that time;
            // otherwise the clip keeps its start, and a left trim never changes EndTime.
            var canTrim = _DbHelper.MediaContext.GetMediaItemByTime(afterBeginTime) != null;
            if (canTrim)
            {
                clipContent.BlankLength = afterBeginTime.ToString();
                clipContent.BeginTime = afterBeginTime;
            }
        }

        /// <summary>
        ///  右段裁剪
        /// </summary>
        /// <param name="clipContent"></param>
        /// <param name="change"></param>
        private void TrimSizeRight(AddClipContent clipContent, int change)
        {
            //避免在裁剪过程中，播放头滑动时显示闪黑现象
            int minDuration = TimeConverter.GetMinFPS();
            // minEndTime is the earliest end that keeps the minimum length after BeginTime.
            int minEndTime = clipContent.BeginTime + TimeConverter.GetOut(minDuration);

            int afterEndTime = clipContent.EndTime + change;
            // For BeginTime 100, EndTime 150 and change -80 the result would be 70, so EndTime
            // becomes minEndTime; unlike the left trim there is no media check, and BlankLength
            // stays the same.
            clipContent.EndTime = Math.Max(afterEndTime, minEndTime);
        }
        #endregion
    }
}
