/*
 * Keyframes are kept at two levels. Each clip (AddClipContent) has its own keyframes, keyed by
 * offset from the clip start and by type, and each track has a flat list keyed by FrameIndex. The
 * clip update methods reconcile a clip's stored list with a new one by offset and type.
 * UpdateClipCustomAnimationKeyFrameModel then calls UpdateAllTrackTransition, which clears the
 * track list and rebuilds it from every qualifying video clip's custom animation keyframes plus
 * placeholder frames around each clip. Data is reached through DbHelper, which Dispose releases.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using MovieMaker.Communication;
using MovieMaker.Models;
using MovieMaker.Models.JsonModels;
using MovieMaker.Models.Model.KeyFrameModel;

namespace MovieMaker.ProjectService.ProfessionalTrack.Logic.TrackKeyFrame
{
    public class TrackKeyFrameLogic : BaseLogic, IDisposable
    {
        /// <summary>
        /// Appends without checking for an entry of the same type and frame, so repeated calls
        /// leave duplicates; the next UpdateAllTrackTransition clears this list anyway.
        /// </summary>
        public void Add(string trackId, KeyFrameBaseEntity keyFrameBaseEntity)
        {
            DbHelper.TrackContext.GetTrackById(trackId).KeyFrameBaseEntities.Add(keyFrameBaseEntity);
        }

        /// <summary>
        /// Matches by KeyFrameType and FrameIndex only, so every entry of that type at that frame
        /// is removed, placeholders included, and the other fields of the passed entity are
        /// ignored.
        /// </summary>
        public void Delete(string trackId, KeyFrameBaseEntity keyFrameBaseEntity)
        {
            DbHelper.TrackContext.GetTrackById(trackId).KeyFrameBaseEntities.RemoveAll(s =>
                s.KeyFrameType == keyFrameBaseEntity.KeyFrameType && s.FrameIndex == keyFrameBaseEntity.FrameIndex);
        }

        /// <summary>
        /// 更新所有关键帧模型
        /// </summary>
        /// <param name="trackId">轨道标识</param>
        public CommandModel UpdateAllCustomAnimationKeyFrame(string trackId)
        {
            // Returns a new CommandModel with no fields set here, and UpdateAllTrackTransition
            // passes that value on to its callers.
            var commandModel = new CommandModel();

            return commandModel;
        }

        /// <summary>
        /// 更新片段关键帧模型
        /// </summary>
        /// <param name="clipContent">视频片段</param>
        /// <param name="newKeyFrameBaseEntities">关键帧集合</param>
        public CommandModel UpdateClipCustomAnimationKeyFrameModel(AddClipContent clipContent,
            List<CustomAnimationKeyFrameEntity> newKeyFrameBaseEntities)
        {
            // Each new keyframe is matched to an old one by offset and type. For example, with old
            // offsets {0, 10} and new offsets {10, 20} of the same type, 10 is updated in place,
            // 20 is appended, and the removal below drops 0.
            foreach (var newKeyFrameBaseEntity in newKeyFrameBaseEntities)
            {
                // 根据相对时间查找关键帧,如果存在则更新,不存在则新增
                var oldKeyFrameBaseEntity = clipContent.KeyFrameBaseEntities.FirstOrDefault(s =>
                    s.FrameOffsetFromBegin == newKeyFrameBaseEntity.FrameOffsetFromBegin &&
                    s.KeyFrameType == newKeyFrameBaseEntity.KeyFrameType);
                if (oldKeyFrameBaseEntity != null)
                {
                    // The old object is kept and only Left, Top, Width and Height are copied onto
                    // it, and only for custom animation keyframes that differ by Equals.
                    if (oldKeyFrameBaseEntity.KeyFrameType == KeyFrameType.CustomAnimation &&
                        !oldKeyFrameBaseEntity.Equals(newKeyFrameBaseEntity))
                    {
                        if (oldKeyFrameBaseEntity is CustomAnimationKeyFrameEntity keyFrameEntity)
                        {
                            keyFrameEntity.Left = newKeyFrameBaseEntity.Left;
                            keyFrameEntity.Top = newKeyFrameBaseEntity.Top;
                            keyFrameEntity.Width = newKeyFrameBaseEntity.Width;
                            keyFrameEntity.Height = newKeyFrameBaseEntity.Height;
                        }
                    }
                }
                else
                {
                    clipContent.KeyFrameBaseEntities.Add(newKeyFrameBaseEntity);
                }
            }

            // 如果在关键帧集合(旧)里面已经存在,但是在关键帧集合(新)里面不存在,则删除
            clipContent.KeyFrameBaseEntities.RemoveAll(s => newKeyFrameBaseEntities.All(o =>
                o.FrameOffsetFromBegin != s.FrameOffsetFromBegin || o.KeyFrameType != s.KeyFrameType));
            // The clip has changed, so the whole keyframe list of the clip's track is rebuilt.
            return UpdateAllTrackTransition(clipContent.TrackID);
        }

        public CommandModel UpdateClipKeyFrameEntity(AddClipContent newClipContent)
        {
            // The stored clip is found by ID among the AddClipContent segments of the track the
            // new clip names; if none matches, nothing changes.
            var oldClipContent =
                DbHelper.MediaContext.GetSegments<AddClipContent>(newClipContent.TrackID)
                    .FirstOrDefault(t => t.ID == newClipContent.ID);
            if (oldClipContent != null)
            {
                //1 应该是只处理不存在;因为针对旧跟新的其他字段已经再clip里面处理
                var keyFrameEntities = newClipContent.KeyFrameBaseEntities.Where(s =>
                    oldClipContent.KeyFrameBaseEntities.All(o => o.FrameOffsetFromBegin != s.FrameOffsetFromBegin
                                                                 || o.KeyFrameType != s.KeyFrameType)).ToList();
                // Only keyframes whose offset and type no old keyframe has are added; changed
                // values at existing offsets are not merged here.
                if (keyFrameEntities.Any())
                {
                    oldClipContent.KeyFrameBaseEntities.AddRange(keyFrameEntities);
                }

                // The removal uses the same test the other way round: old keyframes that no new
                // keyframe matches by offset and type are removed.
                oldClipContent.KeyFrameBaseEntities.RemoveAll(s => newClipContent.KeyFrameBaseEntities.All(o =>
                    o.FrameOffsetFromBegin != s.FrameOffsetFromBegin || o.KeyFrameType != s.KeyFrameType));
            }

            // null is returned whether or not the stored clip was found.
            return null;
        }

        /// <summary>
        /// 更新轨道过渡
        /// </summary>
        /// <param name="trackId">轨道标识</param>
        public CommandModel UpdateAllTrackTransition(string trackId)
        {
            var track = DbHelper.TrackContext.GetTrackById(trackId);
            // Clearing first makes each rebuild start from scratch, so entries added through Add
            // or left over from an earlier rebuild do not survive; the Count check only skips
            // Clear when the list is already empty.
            if (track.KeyFrameBaseEntities.ToList().Count != 0)
            {
                track.KeyFrameBaseEntities.Clear();
            }

            // 获取所有片段
            var clipContents = track.Segments.Where(s =>
            {
                // Only video segments holding an AddClipContent with at least one custom animation
                // keyframe take part. Sorting by BeginTime makes the clips add frames in timeline
                // order, and the existence checks below depend on that order.
                if (s.Type == MaterialType.Video && s.Content is AddClipContent content)
                {
                    return content.KeyFrameBaseEntities.Any(keyFrameBaseEntity =>
                        keyFrameBaseEntity.KeyFrameType == KeyFrameType.CustomAnimation);
                }

                return false;
            }).Select(s => s.Content as AddClipContent).Where(s => s != null).OrderBy(s => s.BeginTime).ToList();

            foreach (var clipContent in clipContents)
            {
                // Only custom animation keyframes, sorted by offset, so index 0 is the first of
                // them and the last index the final one in the clip.
                var oldKeyFrameBaseEntities = clipContent.KeyFrameBaseEntities
                    .Where(s => s.KeyFrameType == KeyFrameType.CustomAnimation)
                    .OrderBy(s => s.FrameOffsetFromBegin).ToList();
                var oldKeyFrameBaseEntitiesCount = oldKeyFrameBaseEntities.Count;
                for (var i = 0; i < oldKeyFrameBaseEntitiesCount; i++)
                {
                    var frameModelBase = oldKeyFrameBaseEntities[i];
                    if (frameModelBase.KeyFrameType == KeyFrameType.CustomAnimation
                        && frameModelBase is CustomAnimationKeyFrameEntity keyFrameEntity)
                    {
                        // FrameIndex has to be set here, from the clip's BeginTime, before the
                        // comparisons below read it.
                        keyFrameEntity.SetFrameIndex(clipContent.BeginTime);

                        // The first keyframe brings up to two placeholders before it: a default
                        // frame (0, 0, 100, 100) one frame before the clip, and a copy of its own
                        // position at BeginTime when its offset is not 0.
                        if (i == 0)
                        {
                            // 开头前后帧 虚拟出一帧
                            var preSplitFrame = clipContent.BeginTime - 1;
                            // Skipped when the clip starts at frame 0, or when any entry already
                            // sits on that frame, such as the placeholder at EndTime + 1 from a
                            // preceding clip that ends two frames earlier.
                            if (preSplitFrame >= 0)
                            {
                                if (!track.KeyFrameBaseEntities.Exists(s => s.FrameIndex == preSplitFrame))
                                {
                                    var preKeyFrame = new CustomAnimationKeyFrameEntity()
                                    {
                                        IsPlaceholder = true,
                                        FrameOffsetFromBegin = 0,
                                        Left = 0,
                                        Top = 0,
                                        Width = 100,
                                        Height = 100,
                                        FrameIndex = clipContent.BeginTime - 1
                                    };
                                    track.KeyFrameBaseEntities.Add(preKeyFrame);
                                }
                            }

                            // 片段开头存在关键
                            // 开头前虚拟出一帧关键帧;
                            if (keyFrameEntity.FrameOffsetFromBegin != 0)
                            {
                                var beginKeyFrame = new CustomAnimationKeyFrameEntity()
                                {
                                    IsPlaceholder = true,
                                    FrameOffsetFromBegin = 0,
                                    Left = keyFrameEntity.Left,
                                    Top = keyFrameEntity.Top,
                                    Width = keyFrameEntity.Width,
                                    Height = keyFrameEntity.Height,
                                    FrameIndex = clipContent.BeginTime
                                };
                                track.KeyFrameBaseEntities.Add(beginKeyFrame);
                            }

                            // 如果存在虚拟化关键帧则替换
                            if (track.KeyFrameBaseEntities.Exists(s =>
                                s.FrameIndex == keyFrameEntity.FrameIndex && s.IsPlaceholder &&
                                s.KeyFrameType == KeyFrameType.CustomAnimation))
                            {
                                track.KeyFrameBaseEntities.RemoveAll(s =>
                                    s.FrameIndex == keyFrameEntity.FrameIndex && s.IsPlaceholder &&
                                    s.KeyFrameType == KeyFrameType.CustomAnimation);
                            }

                            track.KeyFrameBaseEntities.Add(keyFrameEntity);
                        }

                        // With a single keyframe, both this block and the first-keyframe block
                        // run, and the i > 0 block does not, so the keyframe is added once.
                        if (i == oldKeyFrameBaseEntitiesCount - 1)
                        {
                            // This is the clip length in frames. For example, BeginTime 100 and
                            // EndTime 200 give 100, so a last keyframe at offset 80 gets a copy
                            // placeholder at frame 200.
                            var clipEndTime =
                                clipContent.EndTime - clipContent.BeginTime;
                            // 片段结尾不存在帧数
                            if (keyFrameEntity.FrameOffsetFromBegin != clipEndTime)
                            {
                                var endKeyFrame = new CustomAnimationKeyFrameEntity()
                                {
                                    IsPlaceholder = true,
                                    FrameOffsetFromBegin = 0,
                                    Left = keyFrameEntity.Left,
                                    Top = keyFrameEntity.Top,
                                    Width = keyFrameEntity.Width,
                                    Height = keyFrameEntity.Height,
                                    FrameIndex = clipContent.EndTime
                                };
                                track.KeyFrameBaseEntities.Add(endKeyFrame);
                            }

                            // A default placeholder one frame after the clip end is always added,
                            // with no check for an entry already on that frame.
                            var nextSplitFrame = new CustomAnimationKeyFrameEntity()
                            {
                                IsPlaceholder = true,
                                FrameOffsetFromBegin = 0,
                                Left = 0,
                                Top = 0,
                                Width = 100,
                                Height = 100,
                                FrameIndex = clipContent.EndTime + 1
                            };
                            track.KeyFrameBaseEntities.Add(nextSplitFrame);
                        }

                        // The first keyframe was already added in the i == 0 block, so every later
                        // one is added here, after any clip-end placeholders.
                        if (i > 0)
                        {
                            track.KeyFrameBaseEntities.Add(keyFrameEntity);
                        }
                    }
                }
            }

            // A separate instance does the final call and is disposed afterwards, which calls
            // Dispose on its DbHelper when that is not null.
            using (var logic = new TrackKeyFrameLogic())
            {
                return logic.UpdateAllCustomAnimationKeyFrame(trackId);
            }
        }

        /// <summary>
        /// 真实释放
        /// </summary>
        public void Dispose()
        {
            // The null-conditional call makes Dispose do nothing when DbHelper is null.
            DbHelper?.Dispose();
        }
    }
}
