/*
 * Builds and edits video and image clips on timeline tracks together with the filters attached to
 * them (effects, filters, motions, crop, color, LUT, resize, volume and fades), and for every
 * change returns a CommandModel that collects the command objects describing it. Clip state lives
 * in each clip's EffectIds list and AttributeInfo and is stored through the DbHelper contexts;
 * most methods change the in-memory clip first and then build commands from it, so the commands
 * describe the new state. An update is expressed as deleting the clip's filters, altering the
 * clip, then re-adding the filters. Timeline helpers compute new begin and end times for the
 * "Track1" segments after deletes, moves and speed changes and return them as TrackClipOperEntity
 * lists instead of applying them. Trim and speed helpers derive In/Out frames from material limits
 * and from the speed prefix kept in the clip's Resource string.
 */
using MovieMaker.LogFactory;
using MovieMaker.Models.Ext;
using MovieMaker.Models.Model.EnumType;
using EnumType = MovieMaker.Models.Model.EnumType;
using MovieMaker.Models.Model.PropertyEditModel;
using MovieMaker.Models.Model.PropertyEditModel.ClipAnimation;
using MovieMaker.Models.Model.PropertyEditModel.Lut3D;
using MovieMaker.Models.JsonModels;
using MovieMaker.Models.PropertyEffects;
using MovieMaker.ProjectService.Helper;
using MovieMaker.ProjectService.ProfessionalTrack.Logic.Track;
using MovieMaker.ProjectService.ProfessionalTrack.Logic.Media.Cmd;
using MovieMaker.Models;
using System;
using System.Collections.Generic;
using System.Linq;
using MovieMaker.Bll.Services;
using MovieMaker.DataBase.ProfessionalTrack.DbContext;
using System.Windows;
using MovieMaker.Common.Utls;
using MovieMaker.RatioService;
using System.IO;
using MovieMaker.Infrastructure.Helpers;
using MovieMaker.Communication;
using System.ComponentModel;
using MovieMaker.DependencyInjection;

namespace MovieMaker.ProjectService.ProfessionalTrack.Logic.Media
{
    /// <summary>
    /// Uses DbHelper and _logger from BaseLogic; Dispose disposes DbHelper, so an instance is not
    /// meant for use after Dispose. Several methods create short-lived TrackLogic or MediaLogic
    /// instances inside using blocks for one calculation.
    /// </summary>
    public class MediaLogic : BaseLogic, IDisposable
    {
        /// <summary>
        /// Resolved once in the constructor and used only by CheckMinScale to get the smallest
        /// scale allowed for a clip's media size and the current aspect ratio.
        /// </summary>
        private IElementConverter _elementConverter = null;

        public MediaLogic():base()
        {
            // The converter comes from the service container reached through Application.Current,
            // so every new MediaLogic, including the nested ones created in this class, performs
            // this lookup.
            _elementConverter = ApplicationServiceExtensions.GetService<IElementConverter>(Application.Current);
        }

        #region Effect


        /// <summary>
        /// 给片段添加特效
        /// </summary>
        /// <param name="clipContent"></param>
        /// <param name="material"></param>
        /// <returns></returns>
        public Tuple<AddFilterContent, CommandModel> AddEffect(AddClipContent clipContent, MaterialModel material)
        {
            // The new filter gets its In/Out window and resource speed from the material's effect
            // type before it is attached to the clip.
            var filterContent = CreateClipFilterContent(clipContent, material);

            // The filter is added to EffectIds before the command is built, so the clip's list and
            // the returned command describe the same state.
            clipContent.EffectIds.Add(filterContent);
            // Item1 hands the created filter back so the caller can keep it (for example to pass
            // it to the other AddEffect overload later); Item2 is the add command.
            return new Tuple<AddFilterContent, CommandModel>
                (filterContent, MediaEffectAdd.ToCommandObject(clipContent, filterContent));
        }

        /// <summary>
        /// 给片段添加特效
        /// </summary>
        /// <param name="clipContent"></param>
        /// <param name="filter"></param>
        /// <returns></returns>
        public CommandModel AddEffect(AddClipContent clipContent, AddFilterContent filter)
        {
            // Attaches an already built filter as is; unlike the material overload, its In/Out and
            // resource are not recalculated here.
            clipContent.EffectIds.Add(filter);
            return MediaEffectAdd.ToCommandObject(clipContent, filter);
        }

        /// <summary>
        /// 根据filter的ID删除特效
        /// </summary>
        /// <param name="clipContent"></param>
        /// <param name="filterId"></param>
        /// <returns></returns>
        public CommandModel DeleteEffect(AddClipContent clipContent, string filterId)
        {
            // When no filter has the given ID the result is an empty command rather than null, and
            // the clip is left unchanged.
            CommandModel command = new CommandModel();
            // Only the first filter with a matching ID is found, so if IDs repeat, one call
            // removes one filter.
            var filterContent = clipContent.EffectIds.FirstOrDefault(t => t.ID == filterId);
            if (filterContent == null)
            {

                return command;
            }
            command = DeleteEffect(clipContent, filterContent);
            return command;
        }

        /// <summary>
        /// 删除片段的特效
        /// </summary>
        /// <param name="clipContent"></param>
        /// <param name="filterContent"></param>
        /// <returns></returns>
        private CommandModel DeleteEffect(AddClipContent clipContent, AddFilterContent filterContent)
        {
            // Removal is by reference; the delete command is built from the removed filter object.
            clipContent.EffectIds.Remove(filterContent);
            return MediaEffectDelete.ToCommandObject(filterContent);
        }

        /// <summary>
        /// Property is a new dictionary holding the material's EffectJson entries, so later writes
        /// to Property, such as the "resource" rewrite, leave the material's EffectJson as it was.
        /// </summary>
        private AddFilterContent CreateClipFilterContent(AddClipContent clipContent, MaterialModel material)
        {
            AddFilterContent filterContent = new AddFilterContent
            {
                Title = material.EffectName,
                TrackID = clipContent.TrackID,
                ClipID = clipContent.ID,
                Index = clipContent.Index,
                RawModel = material,
                Property = material.EffectJson.ToDictionary(a => (object)a.Key, a => (object)a.Value)
            };

            // The timing depends on the clip's current In, Out and Duration, so it must run after
            // the clip has its final range.
            UpdateClipContentEffect(clipContent, filterContent);
            return filterContent;
        }

        /// <summary>
        /// 动态特效同开始/结束关联
        /// </summary>
        /// <param name="clipContent"></param>
        /// <param name="filterContent"></param>
        private void UpdateClipContentEffect(AddClipContent clipContent, AddFilterContent filterContent)
        {
            // Only Opening, Closing and Overlay materials get a window here; any other
            // VideoEffectType leaves the filter's In/Out and resource as they were.
            var material = filterContent.RawModel;
            if (material.VideoEffectType == EnumType.VideoEffectType.Opening)
            {
                UpdateEffectOpening(filterContent, clipContent, material);
            }
            else if (material.VideoEffectType == EnumType.VideoEffectType.Closing)
            {
                UpdateEffectClosing(filterContent, clipContent, material);
            }
            else if (material.VideoEffectType == EnumType.VideoEffectType.Overlay)
            {
                UpdateEffectOverlay(filterContent, clipContent, material);
            }
        }
        /// <summary>
        /// An opening effect starts at the clip's In and lasts the material's length, capped at the
        /// clip's Duration; for example In "100" and a capped length of 30 give In "100" and Out
        /// 100 + GetOut(30).
        /// </summary>
        private void UpdateEffectOpening(AddFilterContent filterContent, AddClipContent clipContent, MaterialModel material)
        {
            var effLength = TimeConverter.GetFPSLength(FrameUtil.ConvertToFrame(material.Duration));
            // Capping keeps the effect window inside the clip when the material is longer than the
            // clip.
            if (effLength > clipContent.Duration)
            {
                effLength = clipContent.Duration;
            }
            // int.Parse throws FormatException if the clip's In is not an integer string.
            var @in = int.Parse(clipContent.In);
            var @out = TimeConverter.GetOut(effLength);
            // A negative In is clamped to 0 before the offset is added, so Out is measured from
            // the clamped start.
            if (@in < 0)
            {
                @in = 0;
            }

            @out += @in;
            filterContent.In = @in.ToString();
            filterContent.Out = @out.ToString();
            SetResourceSpeed(filterContent, clipContent, material);
        }

        /// <summary>
        /// A closing effect ends at the clip's Out and starts the effect length earlier; for
        /// example Out "200" and a capped length of 30 give In 200 - GetOut(30), clamped to 0 when
        /// that would be negative.
        /// </summary>
        private void UpdateEffectClosing(AddFilterContent filterContent, AddClipContent clipContent, MaterialModel material)
        {
            var effLength = TimeConverter.GetFPSLength(FrameUtil.ConvertToFrame(material.Duration));
            if (effLength > clipContent.Duration)
            {
                effLength = clipContent.Duration;
            }
            var @out = int.Parse(clipContent.Out);
            var @in = @out - TimeConverter.GetOut(effLength);
            if (@in < 0)
            {
                @in = 0;
            }

            filterContent.In = @in.ToString();
            filterContent.Out = @out.ToString();
            SetResourceSpeed(filterContent, clipContent, material);
        }

        /// <summary>
        /// An overlay covers the whole clip from In to Out; parsing and formatting again turns the
        /// values into plain integer strings and throws on non-integer input.
        /// </summary>
        private void UpdateEffectOverlay(AddFilterContent filterContent, AddClipContent clipContent, MaterialModel material)
        {
            var @in = int.Parse(clipContent.In);
            var @out = int.Parse(clipContent.Out);
            filterContent.In = @in.ToString();
            filterContent.Out = @out.ToString();
        }

        /// <summary>
        /// 设置资源变速
        /// </summary>
        /// <param name="filterContent"></param>
        /// <param name="clipContent"></param>
        /// <param name="material"></param>
        private void SetResourceSpeed(AddFilterContent filterContent, AddClipContent clipContent, MaterialModel material)
        {
            // The speed stays 1 unless the clip is shorter than the material, in which case the
            // effect's resource is sped up to fit the clip.
            double speed = 1;

            // The original value is read from the material's EffectJson on every call, so repeated
            // calls (GetMediaEffectIdAddCommand runs this again on each rebuild) never stack one
            // speed prefix on another.
            if (material.EffectJson.TryGetValue("resource", out var resource))
            {
                var clipLength = clipContent.Duration;
                var materialLength = TimeConverter.GetFPSLength(FrameUtil.ConvertToFrame(material.Duration));
                // Example: a material of 60 frames on a clip of 30 frames gives speed
                // Math.Round(60 / 30.0, 6) = 2 and a resource of "{timewarpType}:2:{original
                // resource}"; multiplying by 1.0 makes the division floating point.
                if (clipLength < materialLength)
                {
                    speed = Math.Round(materialLength / (clipLength * 1.0), 6);
                    resource = $"{ClipResourceType.timewarpType}:{speed}:{resource}";
                }
                // When the clip is at least as long as the material the unchanged resource is
                // still written, overwriting any earlier prefixed value in Property.
                filterContent.Property["resource"] = resource;
            }
            else
            {
                // Without a "resource" key the filter's Property is left as copied and only an
                // error is logged; _logger may be null, in which case nothing is logged.
                _logger?.Log(LogType.Error, $"Filter ID:{filterContent.ID},Material EffectJson can not find resource.");
            }
        }

        #endregion

        #region Filter

        /// <summary>
        /// 给片段添加滤镜
        /// </summary>
        /// <param name="clipContent"></param>
        /// <param name="filter"></param>
        /// <returns></returns>
        public CommandModel AddFilter(AddClipContent clipContent, AddFilterContent filter)
        {
            // Attaches a prebuilt filter and returns the filter add command; no timing is
            // recalculated.
            clipContent.EffectIds.Add(filter);
            return MediaFilterAdd.ToCommandObject(clipContent, filter);
        }

        /// <summary>
        /// 给片段添加滤镜
        /// </summary>
        /// <param name="clipContent"></param>
        /// <param name="material"></param>
        /// <returns></returns>
        public Tuple<AddFilterContent, CommandModel> AddFilter(AddClipContent clipContent, MaterialModel material)
        {
            // A filter from a material spans the whole clip: In and Out are the clip's own
            // strings, Index is -1 and ParentID is "0".
            var filter = new AddFilterContent
            {
                Title = material.EffectName,
                TrackID = clipContent.TrackID,
                Property = material.EffectJson.ToDictionary(a => (object)a.Key, a => (object)a.Value),
                Index = -1,
                RawModel = material,
                ParentID = "0",
                ClipID = clipContent.ID,
                In = clipContent.In,
                Out = clipContent.Out
            };

            // Attached before the command is built, as in AddEffect.
            clipContent.EffectIds.Add(filter);
            return new Tuple<AddFilterContent, CommandModel>
                (filter, MediaFilterAdd.ToCommandObject(clipContent, filter));
        }

        /// <summary>
        /// 根据filter的ID删除滤镜
        /// </summary>
        /// <param name="clipContent"></param>
        /// <param name="filterId"></param>
        /// <returns></returns>
        public CommandModel DeleteFilter(AddClipContent clipContent, string filterId)
        {
            CommandModel command = new CommandModel();
            // Missing IDs give an empty command and no change; only the first matching filter is
            // removed.
            var filterContent = clipContent.EffectIds.FirstOrDefault(t => t.ID == filterId);
            if (filterContent == null)
            {

                return command;
            }
            clipContent.EffectIds.Remove(filterContent);
            return MediaFilterDelete.ToCommandObject(filterContent);
        }

        #endregion

        #region Motion

        /// <summary>
        /// 为片段添加运镜
        /// </summary>
        /// <param name="clipContent"></param>
        /// <param name="material"></param>
        /// <returns></returns>
        public Tuple<AddFilterContent, CommandModel> AddMotion(AddClipContent clipContent, MaterialModel material)
        {
            // The result is a fresh CommandModel with the motion add command combined into it.
            CommandModel command = new CommandModel();

            // Built the same way as a material filter in AddFilter; only the command type differs.
            var filter = new AddFilterContent
            {
                Title = material.EffectName,
                TrackID = clipContent.TrackID,
                Property = material.EffectJson.ToDictionary(a => (object)a.Key, a => (object)a.Value),
                Index = -1,
                RawModel = material,
                ParentID = "0",
                ClipID = clipContent.ID,
                In = clipContent.In,
                Out = clipContent.Out
            };

            clipContent.EffectIds.Add(filter);
            // The motion command is built after the filter is attached to the clip.
            var addFilterCommand = MediaMotionAdd.ToCommandObject(clipContent, filter);
            command.Combine(addFilterCommand);

            return new Tuple<AddFilterContent, CommandModel>(filter, command);
        }

        /// <summary>
        /// 为片段添加运镜
        /// </summary>
        /// <param name="clipContent"></param>
        /// <param name="addFilterContent"></param>
        /// <returns></returns>
        public CommandModel AddMotion(AddClipContent clipContent, AddFilterContent addFilterContent)
        {
            // Attaches a prebuilt motion filter without recomputing its range.
            clipContent.EffectIds.Add(addFilterContent);
            return MediaMotionAdd.ToCommandObject(clipContent, addFilterContent);
        }

        /// <summary>
        /// 为指定片段移除运镜
        /// </summary>
        /// <param name="clipContent"></param>
        /// <param name="filterId"></param>
        /// <returns></returns>
        public CommandModel DeleteMotion(AddClipContent clipContent, string filterId)
        {
            // Empty command when the ID is not on the clip; otherwise the first match is removed
            // and a motion delete command returned.
            CommandModel command = new CommandModel();
            var filterContent = clipContent.EffectIds.FirstOrDefault(t => t.ID == filterId);
            if (filterContent == null)
            {

                return command;
            }

            clipContent.EffectIds.Remove(filterContent);
            command = MediaMotionDelete.ToCommandObject(filterContent);
            return command;
        }

        #endregion

        #region Clip animation

        /// <summary>
        /// Looks the clip up among the video and image segments of trackId; when it is not found
        /// the result is an empty command and no animation is added.
        /// </summary>
        public CommandModel AddClipAnimation(string id, string trackId, List<ClipAnimationPropertiesModel> animations)
        {
            AddClipContent content = FindClip(id, trackId);
            if (content == null)
            {

                return new CommandModel();
            }
            return AddClipAnimation(content, animations);
        }

        /// <summary>
        /// Each animation's AnimationMaterial goes through AddEffect, so it gets the opening,
        /// closing or overlay window of that material; only the combined commands are returned, not
        /// the new filters, and an empty list gives an empty command.
        /// </summary>
        public CommandModel AddClipAnimation(AddClipContent clipContent, List<ClipAnimationPropertiesModel> animations)
        {
            var command = new CommandModel();
            foreach (var animation in animations)
            {
                command.Combine(AddEffect(clipContent, animation.AnimationMaterial).Item2);
            }
            return command;
        }
        #endregion

        #region Command
        /// <summary>
        /// The clip add comes first and its filter and audio adds follow, so the filter commands
        /// come after the clip they belong to.
        /// </summary>
        protected CommandModel ToMediaAddCommand(AddClipContent clipContent)
        {
            CommandModel command = new CommandModel();
            command.Combine(MediaAddContent.ToCommandObject(clipContent));
            GetMediaEffectIdAddCommand(clipContent, command);
            return command;
        }

        /// <summary>
        /// Reverse order of ToMediaAddCommand: the filters and audio filters are deleted first, the
        /// clip last.
        /// </summary>
        protected CommandModel ToMediaDeleteCommand(AddClipContent clipContent)
        {
            CommandModel command = new CommandModel();
            GetMediaEffectIdDeleteCommand(clipContent, command);
            command.Combine(MediaDeleteContent.ToCommandObject(clipContent));
            return command;
        }

        /// <summary>
        /// An update is delete filters, alter clip, re-add filters; both filter passes skip the
        /// volume and fade filters, which stay attached across the alter.
        /// </summary>
        protected CommandModel ToMediaUpdateCommand(AddClipContent clipContent, int newIndex)
        {
            CommandModel command = new CommandModel();
            GetMediaEffectIdDeleteCommand(clipContent, command, true);
            command.Combine(MediaAlterContent.ToCommandObject(clipContent, newIndex));
            // The filters added back after the alter name the clip by its new index.
            clipContent.Index = newIndex;
            GetMediaEffectIdAddCommand(clipContent, command, true);
            return command;
        }

        /// <summary>
        /// 获取媒体对应的ID和操作类型
        /// </summary>
        /// <param name="clipContent"></param>
        /// <param name="command"></param>
        /// <param name="withOutAudio"></param>
        private void GetMediaEffectIdAddCommand(AddClipContent clipContent, CommandModel command, bool withOutAudio = false)
        {
            // The LUT filter is recognised by its ID matching AttributeInfo.LutFilter, because its
            // Title comes from Lut3dModel rather than a fixed name.
            var lutFilter = clipContent.AttributeInfo?.LutFilter;
            // The branches are tried in order: fixed titles ("attribute", "piceq", "Crop"), then
            // the LUT by ID, then the material type; an item that matches none produces no command
            // in this loop, and the volume and fade filters are added after it.
            foreach (var item in clipContent.EffectIds)
            {
                if (item.Title == "attribute")
                {
                    command.Combine(MediaResizeAdd.ToCommandObject(item));
                }
                else if (item.Title == "piceq")
                {
                    command.Combine(MediaColorAdd.ToCommandObject(clipContent, item));
                }
                else if (item.Title == "Crop")
                {
                    command.Combine(MediaCropAdd.ToCommandObject(item));
                }
                else if (lutFilter != null
                    && lutFilter.ID == item.ID)
                {
                    command.Combine(MediaLut3dAdd.ToCommandObject(clipContent, item));
                }
                else if (item.RawModel != null &&
                    item.RawModel._Type == MaterialType.EffectFilters)
                {
                    // The effect's In/Out and resource speed are recomputed from the clip's
                    // current range before the add command, so effects follow a clip that was
                    // trimmed or retimed.
                    UpdateClipContentEffect(clipContent, item);
                    command.Combine(MediaEffectAdd.ToCommandObject(clipContent, item));
                }
                else if (item.RawModel != null
                    && item.RawModel._Type == MaterialType.Filters)
                {
                    command.Combine(MediaFilterAdd.ToCommandObject(clipContent, item));
                }
                else if (item.RawModel != null
                    && item.RawModel._Type == MaterialType.Motions)
                {
                    command.Combine(MediaMotionAdd.ToCommandObject(clipContent, item));
                }
            }
            // Skipped for updates, where the audio filters stay in place.
            if (!withOutAudio)
            {
                GetAddAudioEffectCommand(clipContent, command);
            }
        }

        /// <summary>
        /// 删除片段关联的特效
        /// </summary>
        /// <param name="clipContent"></param>
        /// <param name="command"></param>
        private void GetMediaEffectIdDeleteCommand(AddClipContent clipContent, CommandModel command, bool withOutAudio = false)
        {
            // Mirrors GetMediaEffectIdAddCommand branch by branch so every filter that the add
            // pass would emit gets a matching delete.
            var lutFilter = clipContent.AttributeInfo?.LutFilter;
            foreach (var item in clipContent.EffectIds)
            {
                if (item.Title == "attribute")
                {
                    command.Combine(MediaResizeDelete.ToCommandObject(item));
                }
                else if (item.Title == "piceq")
                {
                    command.Combine(MediaColorDelete.ToCommandObject(item));
                }
                else if (item.Title == "Crop")
                {
                    command.Combine(MediaCropDelete.ToCommandObject(item));
                }
                else if (lutFilter != null
                    && lutFilter.ID == item.ID)
                {
                    command.Combine(MediaLut3dDelete.ToCommandObject(item));
                }
                else if (item.RawModel != null
                    && item.RawModel._Type == MaterialType.EffectFilters)
                {
                    // The effect's window is recomputed here too, so the filter object is changed
                    // before its delete command is built.
                    UpdateClipContentEffect(clipContent, item);
                    command.Combine(MediaEffectDelete.ToCommandObject(item));
                }
                else if (item.RawModel != null
                    && item.RawModel._Type == MaterialType.Filters)
                {
                    command.Combine(MediaFilterDelete.ToCommandObject(item));
                }
                else if (item.RawModel != null
                    && item.RawModel._Type == MaterialType.Motions)
                {
                    command.Combine(MediaMotionDelete.ToCommandObject(item));
                }
            }
            // Skipped for updates, matching the add pass.
            if (!withOutAudio)
            {
                GetDeleteAudioEffectCommand(clipContent, command);
            }
        }

        /// <summary>
        /// 获取添加音频特效的命令列表
        /// </summary>
        /// <param name="clipContent"></param>
        /// <returns></returns>
        private void GetAddAudioEffectCommand(AddClipContent clipContent, CommandModel command)
        {
            // Fade in, fade out, then volume; the delete helper below follows the same order.
            AddVolumeFadeInCommand(clipContent, command);          //淡入
            AddVolumeFadeOutCommand(clipContent, command);//淡出
            AddVolumeCommand(clipContent, command);  //音量
        }

        /// <summary>
        /// 获取删除音频特效的命令列表
        /// </summary>
        /// <param name="clipContent"></param>
        /// <param name="command"></param>
        private void GetDeleteAudioEffectCommand(AddClipContent clipContent, CommandModel command)
        {
            DeleteVolumeFadeInCommand(clipContent, command);          //淡入
            DeleteVolumeFadeOutCommand(clipContent, command);//淡出
            DeleteVolumeCommand(clipContent, command);  //音量
        }

        /// <summary>
        ///  音量添加
        /// </summary>
        /// <param name="clipContent"></param>
        private void AddVolumeCommand(AddClipContent clipContent, CommandModel command)
        {
            // Only the first filter titled volume is emitted; further ones get no command.
            var stVolumeContent = clipContent.EffectIds.FirstOrDefault((t) => t.Title == ClipEffectType.volume);
            if (stVolumeContent != null)
            {
                command.Combine(VolumeAdd.ToCommandObject(clipContent, stVolumeContent));
            }
        }
        /// <summary>
        ///  音量删除
        /// </summary>
        /// <param name="clipContent"></param>
        private void DeleteVolumeCommand(AddClipContent clipContent, CommandModel command)
        {
            var stVolumeContent = clipContent.EffectIds.FirstOrDefault((t) => t.Title == ClipEffectType.volume);
            if (stVolumeContent != null)
            {
                command.Combine(VolumeDelete.ToCommandObject(clipContent, stVolumeContent));
            }
        }

        /// <summary>
        /// 音效添加淡入效果
        /// </summary>
        /// <param name="clipContent"></param>
        private void AddVolumeFadeInCommand(AddClipContent clipContent, CommandModel command)
        {
            // Only the first fade-in filter is emitted.
            var stVolumeFadeInContent = clipContent.EffectIds.FirstOrDefault((t) => t.Title == ClipEffectType.volumefadein);
            if (stVolumeFadeInContent != null)
            {
                command.Combine(VolumeFadeInAdd.ToCommandObject(clipContent, stVolumeFadeInContent));
            }
        }

        /// <summary>
        /// 删除音频的淡入效果
        /// </summary>
        /// <param name="clipContent"></param>
        private void DeleteVolumeFadeInCommand(AddClipContent clipContent, CommandModel command)
        {
            var stVolumeFadeInContent = clipContent.EffectIds.FirstOrDefault((t) => t.Title == ClipEffectType.volumefadein);
            if (stVolumeFadeInContent != null)
            {
                command.Combine(VolumeFadeInDelete.ToCommandObject(clipContent, stVolumeFadeInContent));
            }
        }

        /// <summary>
        /// 音效添加淡出效果
        /// </summary>
        /// <param name="clipContent"></param>
        private void AddVolumeFadeOutCommand(AddClipContent clipContent, CommandModel command)
        {
            // Only the first fade-out filter is emitted.
            var stVolumeFadeOutContent = clipContent.EffectIds.FirstOrDefault((t) => t.Title == ClipEffectType.volumefadeout);
            if (stVolumeFadeOutContent != null)
            {
                command.Combine(VolumeFadeOutAdd.ToCommandObject(clipContent, stVolumeFadeOutContent));
            }

        }

        /// <summary>
        /// 删除音效添加淡出效果命令
        /// </summary>
        /// <param name="clipContent"></param>
        private void DeleteVolumeFadeOutCommand(AddClipContent clipContent, CommandModel command)
        {
            var stVolumeFadeOutContent = clipContent.EffectIds.FirstOrDefault((t) => t.Title == ClipEffectType.volumefadeout);
            if (stVolumeFadeOutContent != null)
            {
                command.Combine(VolumeFadeOutDelete.ToCommandObject(clipContent, stVolumeFadeOutContent));
            }
        }
        #endregion

        #region Main-Track

        /// <summary>
        /// 按时间获取其在主轨的开始时间
        /// </summary>
        /// <param name="destTime"></param>
        /// <param name="dragAdd">是拖拽添加的</param>
        /// <returns></returns>
        public int GetMainTrackAddTime(int destTime, bool dragAdd)
        {
            // If destTime falls inside a "Track1" clip, a drag into its first half snaps to that
            // clip's BeginTime and anything else goes right after its EndTime; for example a clip
            // at 100 with Duration 50 gives 100 for a drag at 120 (100 + 25 > 120) and EndTime + 1
            // for a drag at 130.
            int time = destTime;
            var clip = FindByTime(destTime, "Track1");
            if (clip != null)
            {
                // Duration / 2 is integer division, so for odd durations the midpoint rounds down.
                if (dragAdd && clip.BeginTime + clip.Duration / 2 > time)
                {
                    time = clip.BeginTime;
                }
                else
                {
                    time = clip.EndTime + 1;
                }
            }
            else
            {
                // With no clip at destTime the new clip is appended: the largest EndTime plus 1,
                // or 0 when the track has no video or image segments.
                time = GetMaxTime("Track1");
                if (time != 0)
                {
                    time += 1;
                }
            }
            return time;
        }

        public AddClipContent FindByTime(int time, string trackId)
        {
            List<AddClipContent> lstClipContent = GetSegments(trackId);

            // Both ends are inclusive and the first match in segment order wins.
            return lstClipContent.FirstOrDefault(t => t.BeginTime <= time && t.EndTime >= time);
        }


        public int GetMaxTime(string trackId)
        {
            List<AddClipContent> lstClipContent = GetSegments(trackId);
            if (lstClipContent.Count != 0)
            {
                // An empty track gives 0, the same value as a track whose clips all end at 0.
                return lstClipContent.Max(t => t.EndTime);
            }
            else
            {
                return 0;
            }
        }


        /// <summary>
        /// 查询片段
        /// </summary>
        /// <param name="id">片段ID</param>
        /// <param name="trackId">轨道Id</param>
        /// <returns></returns>
        public AddClipContent FindClip(string id, string trackId)
        {
            var clips = GetSegments(trackId);
            if (clips == null)
            {
                return null;
            }
            return clips.FirstOrDefault(t => t.ID == id);
        }

        /// <summary>
        /// 主轨删除，后面的片段向前移动
        /// </summary>
        /// <param name="lstClipContent">删除的片段</param>
        public List<TrackClipOperEntity> HandelMainTrackByDelete(List<AddClipContent> lstClipContent)
        {
            // Removes the deleted clips by ID and packs the rest from time 0 in list order, each
            // starting where the previous one's Duration ends; for example A(0, dur 50), B(50, dur
            // 30), C(80, dur 20) minus B gives A at 0 and C at 50.
            var result = new List<TrackClipOperEntity>();
            var lstAll = GetSegments("Track1");
            foreach (var clip in lstClipContent)
            {
                // ToList in GetSegments made a new list, so removing from it leaves the stored
                // track unchanged; the clips themselves are only changed by whoever applies the
                // returned operations.
                lstAll.RemoveAll(t => t.ID == clip.ID);
            }
            // 计算主轨时间变化
            int beginTime = 0;
            for (int i = 0; i < lstAll.Count; i++)
            {
                var clip = lstAll[i];
                int duration = clip.Duration;
                result.Add(new TrackClipOperEntity()
                {
                    Action = TrackClipOperAction.UpdateBeginEndTime,
                    ClipContent = clip,
                    BeginTime = beginTime,
                    EndTime = beginTime + TimeConverter.GetOut(duration)
                });
                beginTime += duration;
            }

            // Only clips whose BeginTime changes are returned; in the example A is dropped and
            // only C moves.
            return result.Where(t => t.BeginTime != t.ClipContent.BeginTime).ToList();
        }

        public AddClipContent FindMainTrackClip(string id)
        {
            var clips = GetSegments("Track1");
            if (clips == null)
            {
                return null;
            }
            return clips.FirstOrDefault(t => t.ID == id);
        }

        /// <summary>
        /// Picture clips are reset to In "0" and Out GetOut(Duration), keeping their In/Out tied to
        /// their timeline length before the update command is built.
        /// </summary>
        private CommandModel Update(AddClipContent clipContent, int index)
        {
            if (clipContent.RawModel.Category == MediaType.Pictures)
            {
                int duration = clipContent.Duration;
                clipContent.In = "0";
                clipContent.Out = TimeConverter.GetOut(duration).ToString();
            }

            // The update command is built before the clip's source fields are recalculated from
            // the new In/Out.
            var command = ToMediaUpdateCommand(clipContent, index);
            ClipHelper.CalculateMediaClipSource(clipContent);
            return command;
        }

        /// <summary>
        /// 剪映片段
        /// </summary>
        /// <param name="clipContent"></param>
        /// <returns></returns>
        public CommandModel AddClip(AddClipContent clipContent)
        {
            // The clip is stored in the media context before its add commands are built.
            DbHelper.MediaContext.Add(clipContent);
            return ToMediaAddCommand(clipContent);
        }

        /// <summary>
        /// 通过素材添加片段
        /// </summary>
        /// <param name="mediaEntity"></param>
        /// <returns></returns>
        private Tuple<AddClipContent, CommandModel> Add(AddMediaEntity mediaEntity)
        {
            // AddMaterialModel only forwards to CreateClipContent.
            var addMaterialModel = AddMaterialModel(mediaEntity);

            // The new clip is stored, then returned with its add command so the caller gets both.
            DbHelper.MediaContext.Add(addMaterialModel);
            return new Tuple<AddClipContent, CommandModel>(addMaterialModel, ToMediaAddCommand(addMaterialModel));
        }

        private CommandModel Delete(AddClipContent clipContent)
        {
            // The clip leaves the store first; the delete commands are then built from the
            // in-memory object and its EffectIds.
            DbHelper.MediaContext.Delete(clipContent);

            CommandModel command = ToMediaDeleteCommand(clipContent);
            return command;
        }

        private CommandModel Delete(List<AddClipContent> in_lstClipContent)
        {
            // Precondition: the list must not be empty, since Min on an empty sequence throws
            // InvalidOperationException.
            in_lstClipContent.Min(item => item.Index);

            CommandModel commandArray = new CommandModel();
            // Each clip is deleted and its commands appended in list order.
            foreach (var item in in_lstClipContent)
            {
                var command = Delete(item);
                commandArray.Combine(command);
            }
            return commandArray;
        }

        /// <summary>
        /// 为素材创建一个 片段
        /// </summary>
        /// <param name="mediaEntity"></param>
        /// <returns></returns>
        private AddClipContent AddMaterialModel(AddMediaEntity mediaEntity)
        {
            return CreateClipContent(mediaEntity);
        }

        /// <summary>
        /// 创建片段
        /// </summary>
        /// <param name="mediaEntity"></param>
        /// <returns></returns>
        private AddClipContent CreateClipContent(AddMediaEntity mediaEntity)
        {
            // Builds a new clip from a material entity: frame range, resource with speed or
            // reverse prefix, timeline times, copied filters, rebuilt audio filters and a default
            // resize filter.
            var material = mediaEntity.Material;
            var speed = mediaEntity.Speed;
            var reverse = mediaEntity.Reverse;
            string trackId = mediaEntity.TrackId;
            int beginTime = mediaEntity.BeginTime;

            // In defaults to the material's In and Out to GetOut(material.FpsLength) when the
            // entity supplies none.
            int inFrame = mediaEntity.In ?? material.In;
            int outFrame = TimeConverter.GetOut(material.FpsLength);
            if (mediaEntity.Out != null)
            {
                outFrame = mediaEntity.Out.Value;
            }
            // The timeline end uses the range before picture rebasing; for example BeginTime 200,
            // In 10 and Out 109 give EndTime 299.
            int endTime = beginTime + outFrame - inFrame;
            // Pictures use the freeimage service, everything else avformat, unless the speed
            // handling below switches to timewarp.
            var mltService = material.Category == MediaType.Pictures ? ClipResourceType.freeimageType : ClipResourceType.avformatType;
            var resource = material.PreviewPath;
            string title = material.DisplayName;

            // Pictures keep their length but start at 0; In 10 and Out 109 become In 0 and Out 99,
            // and EndTime computed above is unchanged.
            if (material.Category == MediaType.Pictures)
            {
                int iLength = outFrame - inFrame;
                inFrame = 0;
                outFrame = iLength;
            }

            // Reverse wins over speed and gives "-{speed}:{path}" even at normal speed; otherwise
            // a non-normal speed gives "{speed}:{path}"; CalcMediaSpeedAndReverse reads the
            // leading "-" to detect reverse.
            if (reverse)
            {
                resource = $"-{speed}:{resource}";
                mltService = ClipResourceType.timewarpType;
            }
            else if (speed != ClipConstant.Speed1)
            {
                resource = $"{speed}:" + resource;
                mltService = ClipResourceType.timewarpType;
            }

            var clip = new AddClipContent()
            {
                In = inFrame.ToString(),
                Out = outFrame.ToString(),
                MltService = mltService,
                Resource = resource,
                Title = title,
                Type = ClipType.Video.ToString(),
                TrackID = trackId,
                RawModel = material,
                SourceStart = inFrame,
                SourceDuration = material.FpsLength,
                SourceSpeedTotalFrames = mediaEntity.SourceSpeedTotalFrames,
                BeginTime = beginTime,
                EndTime = endTime
            };

            // Key frames from the entity replace the clip's own only when the entity supplies
            // some.
            if (mediaEntity.KeyFrameBaseEntities != null)
            {
                clip.KeyFrameBaseEntities = mediaEntity.KeyFrameBaseEntities;
            }

            //添加默认属性的约束
            var attrFilter = mediaEntity.AttributeInfo?.LutFilter;
            if (mediaEntity.EffectIds != null)
            {
                if (clip.EffectIds == null)
                {
                    clip.EffectIds = new List<AddFilterContent>();
                }

                foreach (var item in mediaEntity.EffectIds)
                {
                    // A new dictionary per item holds that filter's properties; it is only used by
                    // the generic copy branch below.
                    var dic = new Dictionary<object, object>();
                    foreach (var i in item.Property)
                    {
                        dic[i.Key] = i.Value;
                    }

                    // Volume and fade filters are not copied; they are rebuilt after the loop from
                    // the entity's audio values so their frames fit the new clip's In/Out.
                    if (item.Title == ClipEffectType.volumefadein
                        || item.Title == ClipEffectType.volume
                        || item.Title == ClipEffectType.volumefadeout
                        )
                    {
                        //不添加音频相关的特效
                        continue;
                    }

                    // The LUT filter is copied onto this clip with the clip's IDs and recorded as
                    // AttributeInfo.LutFilter, with the entity's LUT3D label.
                    if (attrFilter != null && attrFilter.ID == item.ID)
                    {
                        AddFilterContent filterContent = CopyClipAttributeInfo("", attrFilter, clip);

                        clip.AttributeInfo.LUT3D = mediaEntity.LUT3D;
                        clip.AttributeInfo.LutFilter = filterContent;
                        clip.EffectIds.Add(filterContent);
                    }
                    else if (item.Title == ClipEffectType.piceq)
                    {
                        // A color filter is rebuilt from the entity's brightness, saturation and
                        // contrast rather than copied.
                        CreateColorFilter(clip, mediaEntity);
                    }
                    else
                    {
                        // Any other filter is copied with its own In/Out, Tag, FilterType,
                        // RawModel and ParentID and takes the new clip's track, ID and timeline
                        // range.
                        AddFilterContent filterContent = new AddFilterContent
                        {
                            Title = item.Title,
                            TrackID = clip.TrackID,
                            Property = dic,
                            Index = -1,
                            ClipID = clip.ID,
                            FilterType = item.FilterType,
                            Tag = item.Tag,
                            BeginTime = beginTime,
                            EndTime = endTime,
                            In = item.In,
                            Out = item.Out,
                            RawModel = item.RawModel,
                            ParentID = item.ParentID
                        };
                        clip.EffectIds.Add(filterContent);
                    }
                }

                // Audio filters are only rebuilt when the entity had filters at all; the gain is
                // passed on as its string form.
                ClipHelper.GetAudioEffect(mediaEntity.EffectIds, out var volumeFadeInOutValue, out var volumeValue, out var gainValue);
                var audioFilters = CreateAudioFadeInOutFilter(clip, volumeFadeInOutValue, volumeValue, gainValue.ToString());

                clip.EffectIds.AddRange(audioFilters);
            }
            // An explicit entity Type replaces the default video type, for example a muted clip.
            if (!string.IsNullOrEmpty(mediaEntity.Type))
            {
                clip.Type = mediaEntity.Type;
            }

            // A default resize filter is added when the entity brought none titled attribute.
            if (mediaEntity.EffectIds == null || !mediaEntity.EffectIds.Any(t => t.Title == ClipEffectType.attribute))
            {
                AddDefaultResizeFilter(clip);
            }
            // Source fields are computed last, after In/Out, resource and filters are final.
            ClipHelper.CalculateMediaClipSource(clip);
            return clip;
        }

        /// <summary>
        /// 创建颜色属性，如果AttributeInfo.FilterBsc没有，则加上，如果有，就不用添加
        /// </summary>
        /// 
        private void CreateColorFilter(AddClipContent clipContent, AddMediaEntity mediaEntity)
        {
            // No color filter is created unless the entity carries AttributeInfo with a FilterBsc,
            // even if its filter list had a piceq entry.
            if (mediaEntity.AttributeInfo != null)
            {
                if (clipContent.AttributeInfo == null)
                {
                    clipContent.AttributeInfo = new EffectAttributeModel();
                }
                if (mediaEntity.AttributeInfo.FilterBsc != null) //如果是添加颜色属性
                {
                    float brightness = mediaEntity.Brightness;
                    float saturation = mediaEntity.Saturation;
                    float contrast = mediaEntity.Contrast;


                    // The fixed ID "{clip ID}_b2" is the one ChangeColorEffect builds and removes
                    // by.
                    AddFilterContent filterContent = new AddFilterContent
                    {
                        ID = clipContent.ID + "_b2",
                        Title = ClipEffectType.piceq,
                        Index = -1,
                        ClipID = clipContent.ID,
                        TrackID = clipContent.TrackID,
                        RawModel = new MaterialModel
                        {
                            _Type = MaterialType.BCS
                        },
                        Property = new Dictionary<object, object>
                        {
                                { "av.contrast", BscUtil.ContrastConverter(contrast).ToString() },
                                { "av.brightness", BscUtil.BrightnessConverter(brightness).ToString() },
                                { "av.saturation", BscUtil.SaturationConverter(saturation).ToString() }
                        }
                    };
                    // AttributeInfo keeps the raw values; the filter Property holds the values
                    // after the BscUtil converters.
                    clipContent.AttributeInfo.Brightness = brightness;
                    clipContent.AttributeInfo.Saturation = saturation;
                    clipContent.AttributeInfo.Contrast = contrast;
                    clipContent.AttributeInfo.FilterBsc = filterContent;
                    clipContent.EffectIds.Add(filterContent);
                }
            }
        }
        /// <summary>
        /// 片段边界Filter
        /// </summary>
        /// <param name="in_strID"></param>
        /// <param name="in_stFilterContent"></param>
        /// <param name="in_stClipContent"></param>
        /// <returns></returns>
        private AddFilterContent CopyClipAttributeInfo(string in_strID, AddFilterContent in_stFilterContent, AddClipContent in_stClipContent)
        {
            // Property entries are copied into a new dictionary, the ID is set only when a
            // non-empty one is passed, and RawModel is shared by reference.
            AddFilterContent stFilterContent = new AddFilterContent();
            Dictionary<object, object> property = new Dictionary<object, object>();
            if (in_stFilterContent.Property != null)
            {
                foreach (var item in in_stFilterContent.Property)
                {
                    property[item.Key] = item.Value;
                }
            }
            if (!string.IsNullOrEmpty(in_strID))
            {
                stFilterContent.ID = in_strID;
            }
            stFilterContent.Index = -1;
            stFilterContent.ClipID = in_stClipContent.ID;
            stFilterContent.TrackID = in_stClipContent.TrackID;
            stFilterContent.Property = property;
            stFilterContent.Title = in_stFilterContent.Title;
            stFilterContent.RawModel = in_stFilterContent.RawModel;

            return stFilterContent;
        }
        /// <summary>
        /// 获取所有的带时长的媒体视频Clip
        /// </summary>
        /// <returns></returns>
        public List<AddClipContent> FindAllMediaClip(string trackId)
        {
            // Only video materials not marked IsNotFound are returned; RawModel is read for every
            // segment.
            var result = new List<AddClipContent>();
            var lstClipContent = GetSegments(trackId);

            result.AddRange(lstClipContent.FindAll(t => t.RawModel.Category == MediaType.Videos
                                                     && t.RawModel.IsNotFound == false));
            return result;
        }

        /// <summary>
        /// 获取所有的图片Clip
        /// </summary>
        /// <returns></returns>
        public List<AddClipContent> FindAllPicClip(string trackId)
        {
            // Only picture materials not marked IsNotFound are returned.
            var result = new List<AddClipContent>();
            var lstClipContent = GetSegments(trackId);

            result.AddRange(lstClipContent.FindAll(t => t.RawModel.Category == MediaType.Pictures
                                                     && t.RawModel.IsNotFound == false));
            return result;
        }


        /// <summary>
        /// Keeps only segments whose material type is Videos or Image and returns a new list on
        /// each call, so callers can remove from it without touching the stored track.
        /// </summary>
        private List<AddClipContent> GetSegments(string trackId)
        {
            return DbHelper.TrackContext.GetSegments<AddClipContent>(trackId)
                .Where(t => t.RawModel._Type == MaterialType.Videos || t.RawModel._Type == MaterialType.Image).ToList();
        }
        #endregion

        #region
        /// <summary>
        /// 根据clipId或得主轨的关联
        /// </summary>
        /// <param name="clipId"></param>
        /// <param name="trackId"></param>
        /// <returns></returns>
        public List<ContentBase> GetMainClipRelational(string clipId, string trackId)
        {
            // Searches only the video and image segments of trackId; a missing clip yields an
            // empty list.
            AddClipContent mainTrackClip = FindClip(clipId, trackId);
            return GetMainClipRelational(mainTrackClip);
        }

        /// <summary>
        /// 主轨片段关联
        /// </summary>
        /// <param name="clipContent"></param>
        /// <returns></returns>
        public List<ContentBase> GetMainClipRelational(AddClipContent clipContent)
        {
            List<ContentBase> lstRelational = new List<ContentBase>();
            // Only a "Track1" clip has relations: every segment on another track whose BeginTime
            // lies between the clip's BeginTime and EndTime inclusive; the query uses an empty
            // track ID and then drops "Track1".
            if (clipContent != null && clipContent.TrackID == "Track1")
            {
                int beginTime = clipContent.BeginTime;
                int endTime = clipContent.EndTime;
                var relational = DbHelper.TrackContext.GetSegments<ContentBase>("").Where(t => t.TrackID != "Track1").Where(t => t.BeginTime >= beginTime && t.BeginTime <= endTime);
                lstRelational.AddRange(relational);
            }
            return lstRelational;
        }
        #endregion
        #region MoveTrim
        /// <summary>
        /// 移动裁切
        /// </summary>
        /// <param name="clipContent"></param>
        /// <param name="beginTime"></param>
        /// <param name="endTime"></param>
        public CommandModel UpdateBeginEndTime(AddClipContent clipContent, int beginTime, int endTime)
        {
            // The times are set first so Update and its commands use them; the clip keeps its
            // Index.
            clipContent.BeginTime = beginTime;
            clipContent.EndTime = endTime;

            return Update(clipContent, clipContent.Index);
        }

        /// <summary>
        /// 移动裁切-片段
        /// </summary>
        /// <param name="clipContent">移动裁切的片段</param>
        /// <param name="index">裁切片段的Index</param>
        /// <param name="beginTime">裁切片段的开始时间</param>
        /// <param name="endTime">裁切片段的结束时间</param>
        /// <returns></returns>
        public CommandModel Move(AddClipContent clipContent, int index, int beginTime, int endTime)
        {
            // After updating with the new index the track is sorted so the stored order follows
            // the new times.
            clipContent.BeginTime = beginTime;
            clipContent.EndTime = endTime;
            var command = Update(clipContent, index);
            DbHelper.MediaContext.Sort(clipContent.TrackID);
            return command;
        }

        /// <summary>
        /// Returns the stored new clip together with its add command.
        /// </summary>
        public Tuple<AddClipContent, CommandModel> AddByMaterial(AddMediaEntity mediaEntity)
        {
            return Add(mediaEntity);
        }

        public CommandModel DeleteClip(List<AddClipContent> in_lstClipContent)
        {
            return Delete(in_lstClipContent);
        }
        public CommandModel DeleteClip(AddClipContent in_stClipContent)
        {
            return Delete(in_stClipContent);
        }

        /// <summary>
        /// Video and image segments starting at or after time, inclusive.
        /// </summary>
        public List<AddClipContent> GetTimeAfterClip(int time, string trackId)
        {
            var lstContent = GetSegments(trackId);

            return lstContent.Where(t => t.BeginTime >= time).ToList();
        }
        /// <summary>
        /// Every segment on the clip's track, of any kind, starting strictly after the clip's
        /// BeginTime is shifted by change, which may be negative; the clip itself is not included
        /// and nothing is applied here.
        /// </summary>
        public List<TrackClipOperEntity> UpdateAfterClipBeginEndTime(AddClipContent clipContent, int change)
        {
            List<TrackClipOperEntity> result = new List<TrackClipOperEntity>();
            IEnumerable<ContentBase> timeAfterClips = DbHelper.TrackContext.GetSegments<ContentBase>(clipContent.TrackID).Where(t => t.BeginTime > clipContent.BeginTime);
            foreach (ContentBase item in timeAfterClips)
            {
                int beginTime = item.BeginTime + change;
                int endTime = item.EndTime + change;
                result.Add(new TrackClipOperEntity()
                {
                    Action = TrackClipOperAction.UpdateBeginEndTime,
                    ClipContent = item,
                    BeginTime = beginTime,
                    EndTime = endTime
                });
            }
            return result;
        }

        /// <summary>
        /// 根据时间戳查找片段
        /// </summary>
        /// <param name="time"></param>
        /// <returns></returns>
        public AddClipContent FindByTimeContainPlaceholderMedia(int time)
        {
            // Returns the first main-track video, placeholder included, whose range contains time
            // inclusively, or null.
            foreach (AddClipContent item in DbHelper.MainTrackContext.VideosWithPlaceholderMedia())
            {
                if (item.BeginTime <= time && item.EndTime >= time)
                {
                    return item;
                }
            }
            return null;
        }

        /// <summary>
        /// 根据最大进度计算是否可以裁切
        /// </summary>
        /// <param name="clipContent">片段</param>
        /// <param name="trimLeft">左侧裁切进度</param>
        /// <param name="trimRight">右侧裁切进度</param>
        /// <param name="leftChange">返回左侧真正的变化值</param>
        /// <param name="rightChange">返回右侧真正的变化值</param>
        /// <returns></returns>
        public bool CanTrimMainMedia(AddClipContent clipContent, int trimLeft, int trimRight, out int leftChange, out int rightChange)
        {
            // Both changes start at 0 and TrackLogic decides the allowed amounts from the clip's
            // speed-adjusted media length; the result is true when either side may move.
            leftChange = 0;
            rightChange = 0;
            var mediaLength = ClipHelper.GetSpeedPropertyLength(clipContent, 0, false);
            using (TrackLogic logic = new TrackLogic())
            {
                logic.CanTrim(clipContent, mediaLength, trimLeft, trimRight, out leftChange, out rightChange);
            }

            return leftChange != 0 || rightChange != 0;
        }

        public void Dispose()
        {
            // Disposes the helper, if any, that this instance was given.
            this.DbHelper?.Dispose();
        }

        /// <summary>
        /// 查找需要移动的数据信息
        /// </summary>
        /// <param name="clipContent">时间轴上的（主轨）片段数据</param>
        /// <param name="toTime">初始时间</param>
        /// <param name="toIndex">移动后的位置</param>
        /// <returns></returns>
        public List<TrackClipOperEntity> FindByMoveMainTrackMedia(AddClipContent clipContent, int toTime, out int toIndex)
        {
            // Repacks "Track1" from 0 with the moved clip placed next to the clip at toTime, or
            // the last clip when toTime is past the end; with no target, or a drop onto itself,
            // the result is empty and toIndex stays the clip's Index.
            var result = new List<TrackClipOperEntity>();
            var lstMediaClip = GetSegments("Track1");
            // maxTime is 0 for an empty track.
            int maxTime = lstMediaClip.Count == 0 ? 0 : lstMediaClip.Max(t => t.EndTime);
            var destClip = lstMediaClip.FirstOrDefault(t => t.BeginTime <= toTime && t.EndTime >= toTime);
            if (maxTime < toTime)
            {
                destClip = lstMediaClip.LastOrDefault();
            }

            toIndex = clipContent.Index;
            if (lstMediaClip.Count < 1 || destClip == null)
            {
                return result;
            }
            if (destClip.ID == clipContent.ID)
            {
                // 目标没变化
                return result;
            }

            lstMediaClip.RemoveAll(t => t.ID == clipContent.ID);
            // Forward means the target starts later than the moved clip, which then goes after the
            // target; otherwise it goes before it.
            bool forward = destClip.BeginTime > clipContent.BeginTime; //移动方向是往前。否则往后。
            int beginTime = 0;
            int index = 0;
            // Example with A(0, dur 50), B(50, dur 30), C(80, dur 20): moving C to time 10 (inside
            // A) packs C at 0, A at 20, B at 70 and gives toIndex 0; moving A to time 90 (inside
            // C) packs B at 0, C at 30, A at 50 and gives toIndex 2.
            for (int i = 0; i < lstMediaClip.Count; i++)
            {
                var clip = lstMediaClip[i];
                var oper = new TrackClipOperEntity()
                {
                    ClipContent = clip,
                    BeginTime = beginTime,
                    EndTime = beginTime + TimeConverter.GetOut(clip.Duration),
                    Action = TrackClipOperAction.UpdateBeginEndTime
                };

                // The entry is added before the target check because the backward branch changes
                // this entry's times afterwards.
                result.Add(oper);
                // 直接运算结束时间
                if (clip.ID == destClip.ID)
                {
                    if (forward)
                    {
                        // 接着目标素材
                        beginTime += clip.Duration;

                        result.Add(new TrackClipOperEntity()
                        {
                            ClipContent = clipContent,
                            BeginTime = beginTime,
                            EndTime = beginTime + TimeConverter.GetOut(clipContent.Duration),
                            Action = TrackClipOperAction.UpdateBeginEndTime
                        });

                        beginTime += clipContent.Duration;
                        index++;
                        toIndex = index;
                    }
                    else
                    {
                        // 目标结束时间为，拖拽时间开始时间+Duration
                        result.Add(new TrackClipOperEntity()
                        {
                            ClipContent = clipContent,
                            BeginTime = beginTime,
                            EndTime = beginTime + TimeConverter.GetOut(clipContent.Duration),
                            Action = TrackClipOperAction.UpdateBeginEndTime
                        });
                        beginTime += clipContent.Duration;


                        // 计算目标素材的时间
                        oper.BeginTime = beginTime;
                        // The target is pushed back by the moved clip's length, keeping its place
                        // in the result list.
                        oper.EndTime = beginTime + TimeConverter.GetOut(clip.Duration);
                        beginTime += clip.Duration;
                        toIndex = index;
                    }
                }
                else
                {
                    // 非目标素材结束时间计算
                    beginTime += clip.Duration;
                    index++;
                }
            }

            // Entries whose BeginTime does not change are dropped; the moved clip's own entry is
            // kept when it moves.
            return result.FindAll(t => t.BeginTime != t.ClipContent.BeginTime);
        }
        #endregion

        /// <summary>
        /// 追加占位片段
        /// </summary>
        public CommandModel AppendPlaceholder()
        {
            // Keeps one placeholder on the main track: no content on any track deletes it, an
            // empty main track adds one spanning the content length, otherwise the existing one is
            // resized.
            var trackMaxTime = DbHelper.GetTrackMaxTime();
            var mainTrackMaxTime = DbHelper.MainTrackContext.GetMaxTime();
            // The overall end time is turned into a length before it is used for the placeholder.
            var trackDuration = TimeConverter.GetFPSLength(trackMaxTime);
            if (trackMaxTime == 0)
            {
                return DeletePlaceholder();
            }
            if (mainTrackMaxTime == 0)
            {
                return AddPlaceholder(trackDuration);
            }
            else
            {
                return AlterPlaceholder(trackDuration);
            }
        }
        /// <summary>
        /// The placeholder is a picture clip of default.png from the app's images folder with In 0,
        /// Out duration - 1, Index 0, TrackID "Track0" and PlaceholderMedia set; its add command is
        /// built before it is stored.
        /// </summary>
        private CommandModel AddPlaceholder(int duration)
        {
            int inFrame = 0;
            int outFrame = duration - 1;
            string path = Path.Combine(PathUtils.ImagesAppPath, $"default.png");
            MaterialModel material = new MaterialModel { PreviewPath = path, ThumImagePath = path, Category = MediaType.Pictures };
            AddClipContent content = new AddClipContent
            {
                In = inFrame.ToString(),
                Out = outFrame.ToString(),
                Index = 0,
                MltService = ClipResourceType.freeimageType,
                Resource = material.PreviewPath,
                Title = material.DisplayName,
                Type = ClipType.Video.ToString(),
                TrackID = "Track0",
                RawModel = material,
                SourceStart = inFrame,
                SourceDuration = duration,
                PlaceholderMedia = true
            };
            var command = ToMediaAddCommand(content);
            DbHelper.MainTrackContext.AddVideos(content);
            return command;
        }
        private CommandModel AlterPlaceholder(int duration)
        {
            AddClipContent content = GetPlaceholder();
            // Nothing is done when there is no placeholder or its Duration already matches.
            if (content == null || content.Duration == duration)
            {
                return new CommandModel();
            }
            // The placeholder is stretched to the new length, updated in place, and then the main
            // track's start times are recalculated.
            content.In = "0";
            content.Out = (duration - 1).ToString();
            var command = ToMediaUpdateCommand(content, content.Index);
            DbHelper.MainTrackContext.UpdateAllStartTime();
            return command;
        }
        private AddClipContent GetPlaceholder()
        {
            // Returns the first main-track entry flagged PlaceholderMedia, which the main-track
            // context returns.
            return DbHelper.MainTrackContext.Find(t => t.PlaceholderMedia);
        }
        private CommandModel DeletePlaceholder()
        {
            AddClipContent content = GetPlaceholder();
            if (content == null)
            {
                return new CommandModel();
            }
            // The placeholder is removed from the store before its delete commands are built.
            DbHelper.MainTrackContext.Delete(content);
            return ToMediaDeleteCommand(content);
        }

        /// <summary>
        /// Changes the position and scale only when both models are given and any of their eight
        /// fields differ; the clip's first attribute filter gets a whole new Property from the
        /// destination model, and a clip without one gets an empty command.
        /// </summary>
        public CommandModel EditLocationScale(AddClipContent clipContent, ResizeEditPropertiesModel srcResizeModel,
            ResizeEditPropertiesModel destResizeModel)
        {
            var commandArray = new CommandModel();
            if (srcResizeModel != null && destResizeModel != null && CheckNeedUpdate(srcResizeModel, destResizeModel))
            {
                var filterResize = clipContent.EffectIds.FirstOrDefault(t => t.Title == ClipEffectType.attribute);
                if (filterResize != null)
                {
                    filterResize.Property = GetDictionaryOfProperty(clipContent, destResizeModel);
                    // Runs after the new Property is set so the minimum scale applies to the
                    // values just written.
                    CheckMinScale(clipContent, filterResize);
                    commandArray.Combine(MediaResizeAlter.ToCommandObject(filterResize));
                }
            }
            return commandArray;
        }
        private void CheckMinScale(AddClipContent clipContent, AddFilterContent filterContent)
        {
            // Uses the material's pixel size and the current aspect ratio to ask the converter for
            // the smallest allowed scale.
            var mediaSize = new Size(clipContent.RawModel.Width, clipContent.RawModel.Height);
            var propertyDic = filterContent.Property;
            // scale.x is stored as a string formatted by GetDictionaryOfProperty and is parsed
            // back with the current culture; scale.y is not read.
            var scaleX = double.Parse(propertyDic["scale.x"].ToString());
            var minScale = _elementConverter.CalcMediaMinScale(mediaSize, new Size(AspectRatio.RatioX, AspectRatio.RatioY));
            // A scale below the minimum sets both axes to the minimum X as double values; for
            // example scale.x 0.5 with a minimum of 0.8 sets both scale.x and scale.y to 0.8.
            if (scaleX < minScale.X)
            {
                scaleX = minScale.X;
                propertyDic["scale.x"] = scaleX;
                propertyDic["scale.y"] = scaleX;
            }
        }

        /// <summary>
        /// 追加媒体资源默认的大小
        /// </summary>
        /// <param name="clipContent"></param>
        private void AddDefaultResizeFilter(AddClipContent clipContent)
        {
            // Adds the default resize filter only when the clip has no attribute filter yet.
            AddResizeFilter(clipContent, clipContent.RawModel.Width, clipContent.RawModel.Height);
        }

        private AddFilterContent AddResizeFilter(AddClipContent clipContent, int width, int height)
        {
            var filterResize = clipContent.EffectIds.FirstOrDefault(t => t.Title == ClipEffectType.attribute);
            if (filterResize == null)
            {
                // A default ResizeEditPropertiesModel supplies the starting values.
                filterResize = CreateResizeFilterContent(clipContent, new ResizeEditPropertiesModel());
                clipContent.EffectIds.Add(filterResize);
            }

            return filterResize;
        }

        /// <summary>
        /// 比较resize是否有变化
        /// </summary>
        /// <param name="srcResize"></param>
        /// <param name="destResize"></param>
        /// <returns></returns>
        private bool CheckNeedUpdate(ResizeEditPropertiesModel srcResize, ResizeEditPropertiesModel destResize)
        {
            // Any single differing field is enough to trigger an update.
            return destResize.Scale_X != srcResize.Scale_X
                || destResize.Scale_Y != srcResize.Scale_Y
                || destResize.Transform_X != srcResize.Transform_X
                || destResize.Transform_Y != srcResize.Transform_Y
                || destResize.Flip_H != srcResize.Flip_H
                || destResize.Flip_V != srcResize.Flip_V
                || destResize.Rotate != srcResize.Rotate
                || destResize.Alpha != srcResize.Alpha;
        }

        private AddFilterContent CreateResizeFilterContent(AddClipContent clipContent, ResizeEditPropertiesModel resizeModel)
        {
            var dic = GetDictionaryOfProperty(clipContent, resizeModel);
            return CreateFilterContent(clipContent, ClipEffectType.attribute, dic);
        }

        private Dictionary<object, object> GetDictionaryOfProperty(AddClipContent clipContent, ResizeEditPropertiesModel resizeModel)
        {
            // Each call returns a new dictionary, so EditLocationScale replaces the filter's whole
            // Property instead of editing it.
            Dictionary<object, object> dic = new Dictionary<object, object>();
            dic.Add("avfilter.hflip", resizeModel.Flip_H ? "1" : "0");
            dic.Add("avfilter.vflip", resizeModel.Flip_V ? "1" : "0");
            dic.Add("transition.fix_rotate_x", $"{resizeModel.Rotate}");
            dic.Add("scale.x", $"{resizeModel.Scale_X}");
            dic.Add("scale.y", $"{resizeModel.Scale_Y}");
            dic.Add("transform.x", $"{resizeModel.Transform_X}");
            dic.Add("transform.y", $"{resizeModel.Transform_Y}");
            // The width and height entries are fixed to "1" for every resize filter.
            dic.Add("width", "1");  //代码写死的默认页面尺寸为1,ps
            dic.Add("height", "1");  //代码写死的默认页面尺寸为1,ps
            dic.Add("alpha", $"{resizeModel.Alpha}");
            dic["clipType"] = ClipContentType.EffectFilters.ToString();
            return dic;
        }

        private AddFilterContent CreateFilterContent(AddClipContent clipContent, string in_strTitle, Dictionary<object, object> in_dicProperty)
        {
            // The clipType entry is written into the passed dictionary as well, so the caller's
            // dictionary is changed.
            in_dicProperty["clipType"] = ClipContentType.EffectFilters.ToString();
            AddFilterContent content = new AddFilterContent
            {
                Title = in_strTitle,
                Property = in_dicProperty,
                Index = -1,
                TrackID = clipContent.TrackID,
                ClipID = clipContent.ID,
                RawModel = new MaterialModel(),
                ClipType = ClipContentType.EffectFilters.ToString()
            };
            return content;
        }


        /// <summary>
        /// Only slowing a clip down can make it longer: if the new length would run into the next
        /// clip, every later clip on the track is shifted by the overlap; faster speeds, a failed
        /// speed calculation or no next clip give an empty list, and nothing is applied here.
        /// </summary>
        public List<TrackClipOperEntity> FinMediaOperBySpeed(AddClipContent clipContent, double speed, int srcSpeedLength, int speedLength, bool reverse)
        {
            List<TrackClipOperEntity> lstResult = new List<TrackClipOperEntity>();
            double currentSpeed = ClipHelper.GetSpeed(clipContent.Resource);

            if (speed < currentSpeed)
            {
                var result = CalcMediaSpeedAndReverse(clipContent, speed, srcSpeedLength, speedLength, reverse);
                if (result == null)
                {
                    // 不能快放。
                    return lstResult;
                }

                var @in = result.Item1;
                // The new length is taken from the recalculated source range; for example Item1 20
                // and Item2 169 give GetFPSLength(149), and EndTime is BeginTime plus GetOut of
                // that.
                var outFrame = TimeConverter.GetFPSLength(result.Item2 - @in);
                int endTime = clipContent.BeginTime + TimeConverter.GetOut(outFrame);
                using (var logic = new TrackLogic())
                {
                    var clips = logic.GetSegments(clipContent.TrackID).ToList();
                    // The next clip is the first one in the list starting after the clip's current
                    // EndTime.
                    var next = clips.FirstOrDefault(t => t.BeginTime > clipContent.EndTime);
                    if (next == null)
                    {
                        return lstResult;
                    }
                    else
                    {
                        // An end before the next clip's start means the longer clip still fits.
                        if (endTime < next.BeginTime)
                        {
                            // 不需要处理
                            return lstResult;
                        }
                        // The shift is the overlap turned into a length with GetFPSLength.
                        var change = TimeConverter.GetFPSLength(endTime - next.BeginTime);
                        clips.ForEach(t =>
                        {
                            // All clips starting after this clip's BeginTime move by the same
                            // amount, not only the next one.
                            if (t.BeginTime > clipContent.BeginTime)
                            {
                                lstResult.Add(new TrackClipOperEntity()
                                {
                                    Action = TrackClipOperAction.UpdateBeginEndTime,
                                    ClipContent = t,
                                    BeginTime = t.BeginTime + change,
                                    EndTime = t.EndTime + change
                                });
                            }
                        });
                        return lstResult;
                    }
                }
            }
            return lstResult;
        }

        /// <summary>
        /// Replaces the color filter: any existing one is removed with a delete command, and a new
        /// one is added only if a value is non-zero; all three at zero leaves only the delete, and
        /// AttributeInfo always keeps the raw values given.
        /// </summary>
        public CommandModel ChangeColorEffect(AddClipContent in_stClipContent, float in_fBrightness, float in_fSaturation, float in_fContrast)
        {
            var commandArray = new CommandModel();
            // 根据参数构建EffetAttribute
            AddFilterContent stFilterContent = in_stClipContent.AttributeInfo.FilterBsc;
            in_stClipContent.AttributeInfo.Brightness = in_fBrightness;
            in_stClipContent.AttributeInfo.Saturation = in_fSaturation;
            in_stClipContent.AttributeInfo.Contrast = in_fContrast;
            if (stFilterContent != null)
            {
                var command = MediaColorDelete.ToCommandObject(stFilterContent);
                commandArray.Combine(command);
                in_stClipContent.AttributeInfo.FilterBsc = null;
                // Removal is by ID so the list entry goes even if it is a different object with
                // the same ID.
                in_stClipContent.EffectIds.RemoveAll(t => t.ID == stFilterContent.ID);
            }

            if (in_fBrightness != 0 || in_fSaturation != 0 || in_fContrast != 0)
            {
                //是否需要新加色彩效果
                stFilterContent = new AddFilterContent
                {
                    ID = in_stClipContent.ID + "_b2",
                    Title = ClipEffectType.piceq,
                    Index = -1,
                    ClipID = in_stClipContent.ID,
                    TrackID = in_stClipContent.TrackID,
                    RawModel = new MaterialModel
                    {
                        _Type = MaterialType.BCS
                    },
                    Property = new Dictionary<object, object>
                        {
                            { "av.contrast", BscUtil.ContrastConverter(in_fContrast).ToString() },
                            { "av.brightness", BscUtil.BrightnessConverter(in_fBrightness).ToString() },
                            { "av.saturation", BscUtil.SaturationConverter(in_fSaturation).ToString() }
                        }
                };

                in_stClipContent.AttributeInfo.FilterBsc = stFilterContent;
                in_stClipContent.EffectIds.Add(stFilterContent);
                var command = MediaColorAdd.ToCommandObject(in_stClipContent, stFilterContent);
                commandArray.Combine(command);
            }
            return commandArray;
        }

        /// <summary>
        /// An existing LUT filter is deleted for NoneLut or otherwise altered in place with a new
        /// Property; with no existing filter one is created unless the label is NoneLut, in which
        /// case nothing changes.
        /// </summary>
        public CommandModel ChangeLutEffect(AddClipContent in_stClipContent, string in_strLutLabel, string in_strLutSource)
        {
            var commandArray = new CommandModel();
            AddFilterContent stFilterContent = in_stClipContent.AttributeInfo.LutFilter;
            if (stFilterContent != null)    //如果在该片段直接修改
            {
                if (in_strLutLabel == CubeLUTFilesService.NoneLut)
                {
                    var command = MediaLut3dDelete.ToCommandObject(stFilterContent);
                    commandArray.Combine(command);
                    in_stClipContent.AttributeInfo.LUT3D = CubeLUTFilesService.NoneLut;
                    in_stClipContent.AttributeInfo.LutFilter = null;
                    in_stClipContent.EffectIds.RemoveAll(t => t.ID == stFilterContent.ID);
                }
                else
                {
                    Lut3dModel stLut3dModel = new Lut3dModel();
                    stLut3dModel.AvFile = in_strLutSource;
                    // The LUT settings are turned into an object-keyed dictionary that replaces
                    // the filter's whole Property.
                    var lut = stLut3dModel.ToDictionaryByDataMember().ToDictionary(k => (object)k.Key, k => k.Value);
                    stFilterContent.Property = lut;
                    stFilterContent.Title = stLut3dModel.Title;
                    var command = MediaLut3dAlter.ToCommandObject(in_stClipContent, stFilterContent);
                    commandArray.Combine(command);
                    in_stClipContent.AttributeInfo.LUT3D = in_strLutLabel;
                }
            }
            else
            {
                if (in_strLutLabel != CubeLUTFilesService.NoneLut)
                {
                    Lut3dModel lut3dModel = new Lut3dModel();
                    lut3dModel.AvFile = in_strLutSource;
                    var value = lut3dModel.ToDictionaryByDataMember().ToDictionary(k => (object)k.Key, k => k.Value);
                    stFilterContent = new AddFilterContent
                    {
                        Index = in_stClipContent.Index,
                        TrackID = in_stClipContent.TrackID,
                        Property = value,
                        Title = lut3dModel.Title,
                        RawModel = new MaterialModel { _Type = MaterialType.BCS }
                    };
                    // The new filter gets the clip's Index and track and is recorded as
                    // AttributeInfo.LutFilter, which is how later rebuilds recognise it by ID.
                    var command = MediaLut3dAdd.ToCommandObject(in_stClipContent, stFilterContent);
                    commandArray.Combine(command);
                    in_stClipContent.AttributeInfo.LutFilter = stFilterContent;
                    in_stClipContent.AttributeInfo.LUT3D = in_strLutLabel;
                    in_stClipContent.EffectIds.Add(stFilterContent);
                }
            }
            return commandArray;
        }
        /// <summary>
        /// 变化功能：
        /// 1.片段是否有裁切，
        /// 1.1.先处理裁切的逻辑：如果裁切是第一次，整个逻辑是按当前逻辑走，如果是后续裁切，则删除之前的裁切
        /// 之前存在问题，如果连续做了多次裁切，但未保存，当前逻辑会加很多命令行进来，dolly执行，会加很多无用的裁切
        /// </summary>
        /// <param name="clipContent"></param>
        /// <param name="ratioMode"></param>
        /// <param name="left"></param>
        /// <param name="top"></param>
        /// <param name="right"></param>
        /// <param name="bottom"></param>
        /// <param name="cropMaxInfo"></param>
        public CommandModel ChangeCrop(AddClipContent clipContent, string ratioMode, string left, string top, string right, string bottom, string cropMaxInfo)
        {
            // The old crop is always deleted first, so repeated crops before a save leave one crop
            // filter rather than a chain.
            var commandArray = new CommandModel();
            var delCommand = DeleteCrop(clipContent);
            commandArray.Combine(delCommand);

            // Any empty side means the crop is only removed.
            if (string.IsNullOrEmpty(left) ||
                string.IsNullOrEmpty(top) ||
                string.IsNullOrEmpty(right) ||
                string.IsNullOrEmpty(bottom))
            {
                return commandArray;
            }

            var filterContent = CreateCropFilterContent(clipContent, ratioMode, left, top, right, bottom, cropMaxInfo);
            clipContent.EffectIds.Add(filterContent);
            commandArray.Combine(MediaCropAdd.ToCommandObject(filterContent));
            return commandArray;
        }


        private AddFilterContent CreateCropFilterContent(AddClipContent clipContent, string ratioMode, string left, string top, string right, string bottom, string cropMaxInfo)
        {
            var propertyDictionary = new Dictionary<object, object>();
            // The crop values are passed on as the given strings, with cropMaxInfo stored next to
            // them.
            propertyDictionary["mlt_service"] = ClipEffectType.crop;
            propertyDictionary["argument"] = "0";
            propertyDictionary["left"] = left;
            propertyDictionary["top"] = top;
            propertyDictionary["right"] = right;
            propertyDictionary["bottom"] = bottom;

            propertyDictionary["cropMaxInfo"] = cropMaxInfo;

            // The ID is "{clip ID}_{crop}", Tag keeps the ratio mode, and FilterType crop is what
            // DeleteCrop searches for.
            AddFilterContent filterContent = new AddFilterContent
            {
                ID = clipContent.ID + $"_{ClipEffectType.crop}",
                Title = ClipEffectType.Crop,
                Index = clipContent.Index,
                TrackID = clipContent.TrackID,
                Property = propertyDictionary,
                FilterType = FilterType.crop.ToString(),
                Tag = ratioMode,
                RawModel = clipContent.RawModel,
                ClipID = clipContent.ID
            };

            return filterContent;
        }

        public CommandModel DeleteCrop(AddClipContent clipContent)
        {
            var commandArray = new CommandModel();
            // Only the first crop-type filter is removed per call.
            var targetCrop = clipContent.EffectIds.Find(t => t.FilterType == FilterType.crop.ToString());
            if (targetCrop != null)
            {
                clipContent.EffectIds.Remove(targetCrop);
                var command = MediaCropDelete.ToCommandObject(targetCrop);
                commandArray.Combine(command);
            }
            return commandArray;
        }

        /// <summary>
        /// A gain of 0 mutes the clip; any other gain unmutes it, unless isTrim is set, and then
        /// rebuilds the volume and fade filters for that gain and fade lengths.
        /// </summary>
        public CommandModel ChangeAudioProperties(AddClipContent clipContent, double in_dGain, int in_iFadeIn, int in_iFadeOut, bool isTrim = false)
        {
            var commandArray = new CommandModel();
            if (in_dGain == 0)
            {
                var muteCommand = ChangeAudioMute(clipContent, true);
                commandArray.Combine(muteCommand);
            }
            else
            {
                if (!isTrim)
                {
                    var unmuteCommand = ChangeAudioMute(clipContent, false);
                    commandArray.Combine(unmuteCommand);
                }
                var fadeUpdateCommand = GetFadeUpdateCommand(clipContent, in_iFadeIn, in_iFadeOut, in_dGain.ToString());
                commandArray.Combine(fadeUpdateCommand);
            }
            return commandArray;
        }

        /// <summary>
        /// Returns null, not an empty command, when the clip already has the requested type;
        /// otherwise the Type changes and the clip is altered under its current Index.
        /// </summary>
        public CommandModel ChangeAudioMute(AddClipContent clipContent, bool in_bMute)
        {
            //原来的状态和这次设置的状态一致的话return null
            ClipType clipType = in_bMute ? ClipType.Mute : ClipType.Video;
            if (clipContent.Type == clipType.ToString())
            {
                return null;
            }
            clipContent.Type = clipType.ToString();
            //只需要更新clip的type属性，相关特效留着
            var clipAlterCommand = MediaAlterContent.ToCommandObject(clipContent, clipContent.Index);

            var commandArray = new CommandModel();
            commandArray.Combine(clipAlterCommand);

            //volumefadein,volume,volumefadeout 是没有资源类型的，所以有特殊处理
            if (in_bMute)   //如果mute，把volume的 fadein fadeout去掉
            {
                var volume = clipContent.EffectIds.FirstOrDefault(a => a.Title.Equals(ClipEffectType.volume, StringComparison.OrdinalIgnoreCase));
                if (volume != null)
                {
                    var effectCommand = VolumeDelete.ToCommandObject(clipContent, volume);
                    commandArray.Combine(effectCommand);
                }

                var volumeFadeIn = clipContent.EffectIds.FirstOrDefault(a => a.Title.Equals(ClipEffectType.volumefadein, StringComparison.OrdinalIgnoreCase));
                if (volumeFadeIn != null)
                {
                    var effectCommand = VolumeFadeInDelete.ToCommandObject(clipContent, volumeFadeIn);
                    commandArray.Combine(effectCommand);
                }
                var volumeFadeOut = clipContent.EffectIds.FirstOrDefault(a => a.Title.Equals(ClipEffectType.volumefadeout, StringComparison.OrdinalIgnoreCase));
                if (volumeFadeOut != null)
                {
                    var effectCommand = VolumeFadeOutDelete.ToCommandObject(clipContent, volumeFadeOut);
                    commandArray.Combine(effectCommand);
                }
            }
            return commandArray;
        }

        /// <summary>
        /// Removes the first fade-in, volume and fade-out filters from the clip with delete
        /// commands, then adds the new ones built from the given values; a null clip gives null.
        /// </summary>
        private CommandModel GetFadeUpdateCommand(AddClipContent clipContent, int fadeIn, int fadeOut, string in_strGain)
        {
            if (clipContent == null)
            {
                return null;
            }
            var commandArray = new CommandModel();
            var volumeFadeInProperty = clipContent.EffectIds.FirstOrDefault((t) => t.Title == ClipEffectType.volumefadein);
            if (volumeFadeInProperty != null)
            {
                clipContent.EffectIds.Remove(volumeFadeInProperty);
                commandArray.Combine(VolumeFadeInDelete.ToCommandObject(clipContent, volumeFadeInProperty));
            }

            var volumeProperty = clipContent.EffectIds.FirstOrDefault((t) => t.Title == ClipEffectType.volume);
            if (volumeProperty != null)
            {
                clipContent.EffectIds.Remove(volumeProperty);
                commandArray.Combine(VolumeDelete.ToCommandObject(clipContent, volumeProperty));
            }

            var volumeFadeOutProperty = clipContent.EffectIds.FirstOrDefault((t) => t.Title == ClipEffectType.volumefadeout);
            if (volumeFadeOutProperty != null)
            {
                clipContent.EffectIds.Remove(volumeFadeOutProperty);
                commandArray.Combine(VolumeFadeOutDelete.ToCommandObject(clipContent, volumeFadeOutProperty));
            }

            // The new filters depend on the clip's current In/Out, so callers set the range before
            // calling this.
            var audioFilters = CreateAudioFadeInOutFilter(clipContent, fadeIn, fadeOut, in_strGain);

            foreach (var filter in audioFilters)
            {
                clipContent.EffectIds.Add(filter);
                if (filter.Title == ClipEffectType.volumefadein)
                {
                    commandArray.Combine(VolumeFadeInAdd.ToCommandObject(clipContent, filter));
                }
                else if (filter.Title == ClipEffectType.volume)
                {
                    commandArray.Combine(VolumeAdd.ToCommandObject(clipContent, filter));
                }
                else if (filter.Title == ClipEffectType.volumefadeout)
                {
                    commandArray.Combine(VolumeFadeOutAdd.ToCommandObject(clipContent, filter));
                }
            }

            return commandArray;

        }

        /// <summary>
        /// Fade in covers In to In + max(0, fadeIn - 1) and fade out covers max(Out - max(0,
        /// fadeOut - 1), In) to Out; for example In 10, Out 109, fadeIn 25 and fadeOut 30 give
        /// 10–34 and 80–109.
        /// </summary>
        private List<AddFilterContent> CreateAudioFadeInOutFilter(AddClipContent clipContent, int fadeIn, int fadeOut, string in_strGain)
        {
            List<AddFilterContent> lstAudioFilter = new List<AddFilterContent>();


            int in_iClipIn = int.Parse(clipContent.In);
            // This variable holds the clip's Out frame, not a length.
            int iLength = int.Parse(clipContent.Out);

            int txtFadeInBegin = in_iClipIn;
            int txtFadeInEnd = in_iClipIn + Math.Max(0, fadeIn - 1);//比如fade in设置为1，也是有一个发生区间的，等于一个关键帧



            // Clamping to In keeps a fade out longer than the clip from starting before the clip.
            int txtFadeOutBegin = Math.Max(iLength - Math.Max(0, fadeOut - 1), in_iClipIn);
            int txtFadeOutEnd = iLength;
            // A fade of 0 or 1 frame gives equal begin and end, so no fade-in filter is created.
            if (fadeIn != 0 && txtFadeInBegin != txtFadeInEnd)
            {
                var fadeInPropertyModel = new VolumeFadeInProperty { End = in_strGain }.ToDictionaryByDataMember();
                var lutDictionary = fadeInPropertyModel.ToDictionary(k => (object)k.Key, k => k.Value);
                AddFilterContent contentInfoFadeIn = new AddFilterContent
                {
                    In = txtFadeInBegin.ToString(),
                    Out = txtFadeInEnd.ToString(),
                    Title = ClipEffectType.volumefadein,
                    TrackID = clipContent.TrackID,
                    Index = -1,
                    ClipID = clipContent.ID,
                    RawModel = clipContent.RawModel,
                    Property = lutDictionary
                };

                lstAudioFilter.Add(contentInfoFadeIn);
            }
            Dictionary<object, object> volumeClipDic = new Dictionary<object, object>();
            volumeClipDic["gain"] = in_strGain;
            // Gain "1" and "0" create no volume filter; any other gain string does, with empty In
            // and Out.
            if (in_strGain != "1" && in_strGain != "0")
            {
                AddFilterContent stVolumeContent = new AddFilterContent
                {
                    In = string.Empty,
                    Out = string.Empty,
                    Title = ClipEffectType.volume,
                    TrackID = clipContent.TrackID,
                    Index = -1,
                    ClipID = clipContent.ID,
                    Property = volumeClipDic,
                    RawModel = clipContent.RawModel
                };
                lstAudioFilter.Add(stVolumeContent);
            }

            var volumeFadeOutPropertyModel = new VolumeFadeOutProperty { Gain = in_strGain }.ToDictionaryByDataMember();
            var muteFadeOutDictionary = volumeFadeOutPropertyModel.ToDictionary(k => (object)k.Key, k => k.Value);

            // Same rule as the fade in: 0 or 1 frame of fade creates no filter.
            if (fadeOut != 0 && txtFadeOutBegin != txtFadeOutEnd)
            {
                AddFilterContent contentFadeOut = new AddFilterContent
                {
                    In = txtFadeOutBegin.ToString(),
                    Out = txtFadeOutEnd.ToString(),
                    Title = ClipEffectType.volumefadeout,
                    TrackID = clipContent.TrackID,
                    Index = -1,
                    ClipID = clipContent.ID,
                    RawModel = clipContent.RawModel,
                    Property = muteFadeOutDictionary
                };
                lstAudioFilter.Add(contentFadeOut);
            }
            return lstAudioFilter;
        }

        /// <summary>
        /// True when CalcMediaSpeedAndReverse finds a valid range for the new speed and direction.
        /// </summary>
        public bool CheckCanSetSpeed(AddClipContent in_stClipContent, double in_dSpeed, int srcMaxLength, int newMaxLength, bool in_bReverse)
        {
            var result = CalcMediaSpeedAndReverse(in_stClipContent, in_dSpeed, srcMaxLength, newMaxLength, in_bReverse);
            return result != null;
        }

        /// <summary>
        /// 计算媒体速度对应的位置
        /// </summary>
        /// <param name="in_stClipContent"></param>
        /// <param name="in_dSpeed"></param>
        /// <param name="srcMaxLength">原始最大时长 = srcClipIn + sourceDuration。</param>
        /// <param name="newMaxLength">新的最大时长 = 原始最大时长 * 新速 / 老速</param>
        /// <param name="in_bReverse"></param>
        /// <returns></returns>
        public Tuple<int, int, int, int, string, string> CalcMediaSpeedAndReverse(AddClipContent in_stClipContent, double in_dSpeed, int srcMaxLength, int newMaxLength, bool in_bReverse)
        {
            // Both stay 0, so the shortening check below amounts to comparing the new length with
            // GetMinFPS.
            int iClipIn = 0;      // 设定的 inframe
            int iClipOut = 0;     // 设定的 outframe

            string strMltService = ClipResourceType.timewarpType;
            string strResource = in_stClipContent.Resource;
            // The current speed is read from the clip's Resource prefix.
            double baseSpeed = ClipHelper.GetSpeed(strResource);

            var sourceStart = in_stClipContent.SourceStart;
            var sourceLength = in_stClipContent.SourceDuration;

            // 表示变化后的sourceStart、sourceMaxLength 标识，新数据的sourceStart 与 sourceLength。
            int newSourceStart = 0;
            int newSourceLength = 0;

            // Reverse 取反
            bool isResponseReverse = strResource.StartsWith("-");
            if (in_bReverse)
            {
                isResponseReverse = !isResponseReverse;
                // 将片段的 [in - out] 区间自动转换为素材区间
                int in1 = int.Parse(in_stClipContent.In);
                int out1 = int.Parse(in_stClipContent.Out);

                // out frame 不用减去1
                newSourceStart = Math.Max(srcMaxLength - out1 - 1, 0);
                newSourceLength = Math.Max(srcMaxLength - in1 - 1, 0);
                var responseTotal = TimeConverter.GetFPSLength(newSourceLength - newSourceStart);
                // 素材真实速度
                double actualSpeed = ClipHelper.CalculationActualSpeed(in_stClipContent.RawModel.FpsLength, baseSpeed);
                sourceStart = (int)(newSourceStart * actualSpeed);
                sourceLength = (int)Math.Round(responseTotal * actualSpeed, MidpointRounding.AwayFromZero);
            }

            // At a new speed the source start and length are divided by it and truncated; for
            // example SourceStart 100 and SourceDuration 200 at speed 2 give 50 and 100, so the
            // new range is 50 to 149, then clamped to the material's In and newMaxLength - 1.
            if (baseSpeed != in_dSpeed)
            {
                // 先决定左边还是右边，向右
                var length = (int)(sourceLength / in_dSpeed);
                var leftLength = (int)(sourceStart / in_dSpeed);
                var newTotalLength = length + leftLength;

                // A range shorter than the minimum frame count cannot be set and the result is
                // null.
                if (length < iClipIn + iClipOut + TimeConverter.GetMinFPS())
                {
                    // 不能缩短
                    return null;
                }

                newSourceStart = leftLength;
                newSourceLength = newTotalLength - 1;

                // 将结果放在ClipContent中，用于变化转换中计算
                var inFrame = in_stClipContent.RawModel.In;
                var outFrame = newMaxLength - 1;
                if (newSourceStart < inFrame)
                {
                    newSourceStart = inFrame;
                }
                if (newSourceLength > outFrame)
                {
                    newSourceLength = outFrame;
                }
            }

            // The resource is rebuilt from the material path each time, so prefixes never stack;
            // reverse keeps timewarp even at speed 1, and only normal forward speed goes back to
            // the plain path with avformat.
            strResource = $"{in_dSpeed}:{in_stClipContent.RawModel.PreviewPath}";
            if (isResponseReverse)
            {
                strResource = "-" + strResource;
            }
            else if (in_dSpeed == ClipConstant.Speed1)
            {
                strResource = in_stClipContent.RawModel.PreviewPath;
                strMltService = ClipResourceType.avformatType;
            }

            // Item1 and Item2 are the new start and end, Item3 and Item4 the source start and
            // length used, Item5 the service and Item6 the resource.
            return Tuple.Create(newSourceStart, newSourceLength, sourceStart, sourceLength, strMltService, strResource);
        }

        public CommandModel SetMediaSpeedAndReverse(AddClipContent clipContent, int newIn, int newOut, int speedLength, string mltService, string resource, bool reverse, ref int inFrame, ref int outFrame)
        {
            // The ref values are only reset to 0 here.
            inFrame = 0;
            outFrame = 0;

            clipContent.In = newIn.ToString();
            clipContent.Out = newOut.ToString();
            clipContent.Resource = resource;
            clipContent.MltService = mltService;
            // EndTime follows the new range directly: BeginTime + (newOut - newIn).
            clipContent.EndTime = clipContent.BeginTime + (newOut - newIn);
            clipContent.SourceSpeedTotalFrames = speedLength;

            // Reversed clips recompute their source range from the new In/Out before the update
            // command.
            if (reverse)
            {
                // 反转需要自动转换为素材的source范围
                ClipHelper.CalculateMediaClipSource(clipContent);
            }
            var commandArray = new CommandModel();
            commandArray.Combine(ToMediaUpdateCommand(clipContent, clipContent.Index));

            return commandArray;

        }

        /// <summary>
        /// 变速带动的fadein和fadeout的变化
        /// </summary>
        /// <param name="clipContent"></param>
        /// <param name="speed">目标变速</param>
        /// <param name="srcMaxLength">原始最大帧数</param>
        /// <param name="newMaxLength">更改速率后的最大帧数</param>
        /// <param name="reverse">是否反向</param>
        /// <returns></returns>
        public Tuple<AudioEditPropertiesModel, AudioEditPropertiesModel> CalcAudioFadeInOutBySetSpeed(AddClipContent clipContent,
            double speed, int srcMaxLength, int newMaxLength, bool reverse)
        {
            Tuple<int, int, int, int, string, string> result;
            // A separate MediaLogic does the calculation and is disposed afterwards, so its own
            // DbHelper is disposed with it.
            using (MediaLogic logic = new MediaLogic())
            {
                // newIn, newOut都是指素材帧数，帧数为【0，length-1】
                result = logic.CalcMediaSpeedAndReverse(clipContent, speed,
                    srcMaxLength, newMaxLength, reverse);
                if (result == null)
                {
                    return null;
                }
            }

            var newIn = result.Item1;
            var newOut = result.Item2;
            // Item1 and Item2 are the new In/Out in material frames from 0 to length - 1; the fade
            // values are derived from them.
            return ClipHelper.CalcFadeInOutByClipInOut(clipContent, newIn, newOut, true);
        }


        /// <summary>
        /// 移动裁切片段的方法
        /// 移动的时候会更新开始时间
        /// </summary>
        /// <param name="clipContent"></param>
        /// <param name="beginTime"></param>
        /// <param name="trimLeft"></param>
        /// <param name="trimRight"></param>
        public CommandModel MoveTrimClip(AddClipContent clipContent, int beginTime, int trimLeft, int trimRight)
        {
            // BeginTime is set and EndTime given a first value from the old Duration; both the
            // range and EndTime are then replaced from the trim result.
            clipContent.BeginTime = beginTime;
            clipContent.EndTime = beginTime + TimeConverter.GetOut(clipContent.Duration);
            var result = TrimSize(clipContent, trimLeft, trimRight);
            var @in = result.Item1;
            var @out = result.Item2;

            var totalDuration = @out - @in;
            clipContent.EndTime = clipContent.BeginTime + totalDuration;
            clipContent.In = @in.ToString();
            clipContent.Out = @out.ToString();
            ClipHelper.CalculateMediaClipSource(clipContent);
            // The new index is the clip's position among the track's video and image segments
            // before sorting.
            var index = GetSegments(clipContent.TrackID).IndexOf(clipContent);
            var command = ToMediaUpdateCommand(clipContent, index);
            DbHelper.MediaContext.Sort(clipContent.TrackID);
            return command;
        }

        public CommandModel TrimMainClip(AddClipContent clipContent, int trimLeft, int trimRight)
        {
            // A main-track trim keeps BeginTime and moves only EndTime to BeginTime + (Out - In).
            Tuple<int, int> result = TrimSize(clipContent, trimLeft, trimRight);
            int @in = result.Item1;
            int @out = result.Item2;
            int totalDuration = @out - @in;

            clipContent.In = @in.ToString();
            clipContent.Out = @out.ToString();
            clipContent.EndTime = clipContent.BeginTime + totalDuration;
            ClipHelper.CalculateMediaClipSource(clipContent);
            return ToMediaUpdateCommand(clipContent, clipContent.Index);
        }

        /// <summary>
        /// 辅轨裁切片段的方法。
        /// 辅轨裁切的方法和主轨裁切不一样的地方是会计算更新开始时间
        /// </summary>
        /// <param name="clipContent"></param>
        /// <param name="trimLeft"></param>
        /// <param name="trimRight"></param>
        public CommandModel TrimAttachClip(AddClipContent clipContent, int trimLeft, int trimRight)
        {
            // An attached-track trim on the left keeps EndTime and moves BeginTime; otherwise
            // BeginTime stays and EndTime moves, for example Begin 100, End 199, In 0, Out 99 and
            // trimLeft 20 give In 20 and BeginTime 199 - 79 = 120.
            Tuple<int, int> result = TrimSize(clipContent, trimLeft, trimRight);
            int @in = result.Item1;
            int @out = result.Item2;
            int totalDuration = @out - @in;
            // 计算辅轨信息
            if (trimLeft != 0)
            {
                // 1、修改开始
                clipContent.BeginTime = clipContent.EndTime - totalDuration;
            }
            else
            {
                // 2、修改结束
                clipContent.EndTime = clipContent.BeginTime + totalDuration;
            }
            // 修改媒体信息
            clipContent.In = @in.ToString();
            clipContent.Out = @out.ToString();
            ClipHelper.CalculateMediaClipSource(clipContent);
            return ToMediaUpdateCommand(clipContent, clipContent.Index);
        }

        /// <summary>
        /// 根据媒体限制以及原始请求裁切计算出符合条件变换的 In 与 Out。
        /// </summary>
        /// <param name="clipContent"></param>
        /// <param name="trimLeft"></param>
        /// <param name="trimRight"></param>
        /// <returns></returns>
        internal Tuple<int, int> TrimSize(AddClipContent clipContent, int trimLeft, int trimRight)
        {
            // The material's limits are divided by the current speed; for example In 0 and
            // FpsLength 300 at speed 2 give a lowest In of 0 and a highest Out of Math.Round(150)
            // - 1 = 149.
            var materialIn = clipContent.RawModel.In;
            var materialLength = clipContent.RawModel.FpsLength;

            var speed = ClipHelper.GetSpeed(clipContent.Resource);
            materialIn = (int)(materialIn / speed);
            // +1 是长度，materialLength是长度位置
            materialLength = (int)Math.Round(materialLength / speed, 0, MidpointRounding.AwayFromZero) - 1;

            // 图片的
            if (clipContent.RawModel.Category == MediaType.Pictures)
            {
                // Pictures have no material end: the highest Out is 749 on "Track1" and 14999999
                // on other tracks.
                if (clipContent.TrackID == "Track1")
                {
                    materialLength = 749;
                }
                else
                {
                    materialLength = 14999999;
                }
            }


            var @in = int.Parse(clipContent.In);
            var @out = int.Parse(clipContent.Out);
            // The trim amounts are added to the current range; negative values extend the left
            // side or shorten the right side.
            var toIn = @in + trimLeft;
            var toOut = @out + trimRight;
            // Pictures are rebased to start at 0 with the trimmed length kept.
            if (clipContent.RawModel.Category == MediaType.Pictures)
            {
                int newLength = toOut - toIn;
                toIn = 0;
                toOut = newLength;
            }
            // The trimmed range is clamped to the material limits, so a trim past either end stops
            // at that end.
            if (toIn < materialIn)
            {
                toIn = materialIn;
            }
            if (toOut > materialLength)
            {
                toOut = materialLength;
            }
            return Tuple.Create(toIn, toOut);
        }

        /// <summary>
        /// 媒体指定In Out的时候带动的fadein和fadeout的变化
        /// </summary>
        /// <param name="clipContent"></param>
        /// <returns></returns>
        public Tuple<AudioEditPropertiesModel, AudioEditPropertiesModel> CalcAudioFadeInOutBySetTrim(AddClipContent clipContent, int iIn, int iOut, bool bFadeOut = true)
        {
            // Passes the given range straight to ClipHelper; bFadeOut is passed on unchanged.
            var newIn = iIn;
            var newOut = iOut;
            return ClipHelper.CalcFadeInOutByClipInOut(clipContent, newIn, newOut, bFadeOut);
        }
    }
}
