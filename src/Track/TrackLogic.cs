/*
 * Works out where and how long clips may be placed, moved, trimmed or split on the timeline's
 * video and audio tracks, reading tracks and segments through the DbHelper contexts. Track ids are
 * a prefix plus a number: "Track1" is the main track, "Track2" and up are attach tracks, and audio
 * tracks are "AudioTrack0" and up, capped at 9 and 2 tracks. The Calc methods scan tracks from a
 * start index for one that is unlocked and free at the begin time, fall back to a new or existing
 * id, then shorten the clip to end before the next segment. Trim and split checks clamp requested
 * changes against source length, neighbours, transitions and a minimum frame count from
 * TimeConverter. Results come back through out parameters, and only the Add and Delete track
 * methods and Dispose write anything.
 */
using MovieMaker.DataBase;
using MovieMaker.DataBase.ProfessionalTrack.DbContext;
using MovieMaker.Models.Ext;
using MovieMaker.Models;
using MovieMaker.Models.JsonModels;
using MovieMaker.Models.Model.EnumType;
using MovieMaker.Models.Model.ProjectManagementModel.ProfessionalTrack;
using MovieMaker.ProjectService.ProfessionalTrack.Logic.Animation;
using MovieMaker.ProjectService.ProfessionalTrack.Logic.Text;
using MovieMaker.ProjectService.ProfessionalTrack.Logic.Transition;
using MovieMaker.ProjectService.Helper;
using System;
using System.Collections.Generic;
using System.Linq;
using MovieMaker.Infrastructure.Helpers;
using MovieMaker.Models.OperationFlow.ProfessionalEntity.Common;

namespace MovieMaker.ProjectService.ProfessionalTrack.Logic.Track
{
    /// <summary>
    /// 轨道逻辑
    /// </summary>
    public class TrackLogic : BaseLogic, IDisposable
    {
        /// <summary>
        /// Held only so that Dispose can release them together with DbHelper.
        /// </summary>
        private readonly AnimationLogic _animationLogic = new AnimationLogic();
        private readonly TextLogic _textLogic = new TextLogic();

        /// <summary>
        /// Prefix of every audio track id. FindClip tests it to tell audio ids from video ids, so
        /// video ids must not start with it.
        /// </summary>
        private const string AudioTrack = "AudioTrack";
        private const string AttachTrackName = "Track";

        /// <summary>
        /// Builds an audio track id from a level; level 1 gives "AudioTrack1".
        /// </summary>
        public string GetAudioTrackId(int level)
        {
            return $"{AudioTrack}{level}";
        }

        /// <summary>
        /// 计算加号逻辑添加音频素材
        /// </summary>
        /// <param name="beginTime"></param>
        /// <param name="duration"></param>
        /// <param name="trackId"></param>
        /// <param name="selectedAudioIds"></param>
        /// <param name="newTrackId"></param>
        /// <param name="newDuration"></param>
        /// <returns></returns>
        public bool CalcAudioPlusAdd(int beginTime, int duration, string trackId, string[] selectedAudioIds, out string newTrackId, out int newDuration)
        {
            newTrackId = trackId;
            newDuration = duration;
            var list = GetAllAudioTrack();
            // endTime is the last frame the new clip would cover. The overlap test below compares
            // both ends of the range against it.
            var endTime = beginTime + TimeConverter.GetOut(duration);
            var exist = false;
            foreach (var trackContent in list)
            {
                if (trackContent.IsLocked)
                {
                    continue;
                }

                var segments = GetAudioSegments(trackContent.ID);
                // Inclusive overlap test: a segment blocks the track if it lies inside the range,
                // covers beginTime or covers endTime. Equal frames count as contact. For a range
                // from 100 to 150, a segment from 150 to 300 blocks the track, and one from 151 to
                // 300 does not.
                bool find = segments.Any(s => !(s.BeginTime < beginTime || s.EndTime > endTime) || !(s.BeginTime > beginTime || s.EndTime < beginTime) || !(s.BeginTime > endTime || s.EndTime < endTime) || (s.BeginTime <= beginTime && s.EndTime >= endTime));
                if (!find)
                {
                    newTrackId = trackContent.ID;
                    exist = true;
                    break;
                }
            }
            if (exist)
            {
                return true;
            }
            // While fewer than GetAudioTrackMaxCount tracks exist, the new id is the next index.
            // With only AudioTrack0 present, it is "AudioTrack1".
            if (list.Count < GetAudioTrackMaxCount())
            {
                newTrackId = $"{AudioTrack}{list.Count}";
            }
            else
            {
                // With both audio tracks present, this takes the first selected clip that covers
                // beginTime, in order of track id and then start. It falls back to AudioTrack0, so
                // the add can land on a busy track.
                var clipContent = GetAudioSegments().OrderBy(s => s.TrackID).ThenBy(s => s.BeginTime).FirstOrDefault(s => selectedAudioIds.Contains(s.ID) && s.BeginTime <= beginTime && s.EndTime > beginTime);
                newTrackId = clipContent?.TrackID ?? GetAudioTrackId(0);
            }
            return
                !list.Where(s => s.IsLocked).Select(s => s.ID).Contains(newTrackId);
        }

        /// <summary>
        /// Drop-to-add runs in two steps. A track is chosen first, then the duration is fitted on
        /// that track. Either step failing cancels the add, and the out values then hold whatever
        /// that step left.
        /// </summary>
        public bool CalcAudioDragAdd(int beginTime, int duration, string trackId, out string newTrackId, out int newDuration)
        {
            newTrackId = trackId;
            newDuration = duration;
            var success = CalcAudioDragAddTrack(newTrackId, beginTime, newDuration, out newTrackId);
            if (!success) return false;
            var success2 = CalcAudioDragAddDuration(newTrackId, beginTime, newDuration, out newDuration);
            if (!success2) return false;
            return true;
        }

        private bool CalcAudioDragAddTrack(string trackId, int beginTime, int duration, out string newTrackId)
        {
            newTrackId = string.Empty;
            // The drop target's number is its index in the audio track list, so "AudioTrack1"
            // starts the search at index 1. An id that is not the prefix plus digits makes
            // int.Parse throw.
            int index = int.Parse(trackId.Replace(AudioTrack, ""));
            var audios = GetAllAudioTrack();
            int endTime = beginTime + TimeConverter.GetOut(duration);
            bool exist = false;
            // Only tracks at or after the drop target are searched; earlier tracks are never
            // offered.
            for (int i = index; i < audios.Count; i++)
            {
                TrackContent track = audios[i];
                // This uses the same inclusive overlap test as CalcAudioPlusAdd, and skips locked
                // tracks as it does.
                if (track.IsLocked)
                {
                    continue;
                }
                bool find = GetAudioSegments(track.ID).Any(s => !(s.BeginTime < beginTime || s.EndTime > endTime) || !(s.BeginTime > beginTime || s.EndTime < beginTime) || !(s.BeginTime > endTime || s.EndTime < endTime) || (s.BeginTime <= beginTime && s.EndTime >= endTime));
                if (!find)
                {
                    newTrackId = track.ID;
                    exist = true;
                    break;
                }
            }

            if (exist)
            {
                return true;
            }
            // When nothing is free, this returns the next track id while fewer than two tracks
            // exist. Otherwise it keeps the drop target, and the duration step then shortens the
            // clip to fit; a locked drop target fails the add.
            newTrackId = audios.Count < GetAudioTrackMaxCount() ? $"{AudioTrack}{audios.Count}" : trackId;
            return !audios.Where(t => t.IsLocked).Select(t => t.ID).Contains(newTrackId);
        }

        /// <summary>
        /// Shortens the clip so that it ends before the first segment on the track whose start is
        /// at or after beginTime, taken in list order. It fails when the result is under the
        /// minimum frame count.
        /// </summary>
        private bool CalcAudioDragAddDuration(string trackId, int beginTime, int duration, out int newDuration)
        {
            newDuration = duration;
            // A segment that starts before beginTime but runs past it is not seen here. The track
            // step above has already made sure none covers beginTime when a free track was found.
            var segment = GetAudioSegments(trackId).FirstOrDefault(t => t.BeginTime >= beginTime);
            if (segment != null)
            {
                var end = beginTime + TimeConverter.GetOut(duration);
                var begin = TimeConverter.GetOut(segment.BeginTime);
                // The clip is cut only when its last frame reaches the following segment's start
                // as mapped by GetOut. The new length is then the frame count from beginTime up to
                // that point.
                if (end >= begin)
                {
                    newDuration = TimeConverter.GetFPSLength(begin - beginTime);
                }
            }
            return newDuration >= TimeConverter.GetMinFPS();
        }

        /// <summary>
        /// 计算音频轨道移动素材
        /// </summary>
        /// <param name="clipContent"></param>
        /// <param name="beginTime"></param>
        /// <param name="trackId"></param>
        /// <param name="newBeginTime"></param>
        /// <param name="newTrackId"></param>
        /// <param name="trimLeft"></param>
        /// <param name="trimRight"></param>
        /// <returns></returns>
        public bool CalcAudioClipMove(ContentBase clipContent, int beginTime, string trackId, out int newBeginTime, out string newTrackId, out int trimLeft, out int trimRight)
        {
            // Negative drops snap to frame 0. If the clip already starts at 0, it stays on its own
            // track with no trim.
            if (beginTime < 0)
            {
                beginTime = 0;
                if (clipContent.BeginTime == 0)
                {
                    newBeginTime = clipContent.BeginTime;
                    newTrackId = clipContent.TrackID;
                    trimLeft = 0;
                    trimRight = 0;
                    return true;
                }
            }
            // endTime keeps the clip's current length, measured from the requested start.
            var endTime = beginTime + (clipContent.EndTime - clipContent.BeginTime);
            newBeginTime = beginTime;
            newTrackId = string.Empty;
            trimLeft = 0;
            trimRight = 0;
            int id = trackId.GetAudioTrackID();
            var audioTracks = GetAllAudioTrack();
            // The clip's own segment is removed first so that it does not block its own new
            // position. A track is taken when it is unlocked and nothing covers beginTime, and
            // trimRight then shortens the clip if it runs into the next segment. trimRight is
            // zero or negative.
            for (int i = id; i < audioTracks.Count; i++)
            {
                var audioTrack = audioTracks[i];
                if (audioTrack.IsLocked)
                {
                    continue;
                }
                var segments = GetAudioSegments(audioTrack.ID).ToList();
                if (audioTrack.ID == clipContent.TrackID)
                {
                    segments.RemoveAll(t => t.ID == clipContent.ID);
                }
                // Any remaining segment whose span contains beginTime, ends included, rules the
                // track out, and the search moves on to the next track.
                var contentBase = segments.FirstOrDefault(t => beginTime >= t.BeginTime && beginTime <= t.EndTime);
                if (contentBase == null)
                {
                    contentBase = segments.FirstOrDefault(t => t.BeginTime > beginTime);
                    if (contentBase != null && endTime >= contentBase.BeginTime)
                    {
                        var tempOut = TimeConverter.GetOut(contentBase.BeginTime);
                        // trimRight is GetOut of the next segment's start minus the clip's end, so
                        // the moved clip stops before that segment.
                        trimRight = tempOut - endTime;
                    }
                    newTrackId = audioTrack.ID;
                    break;
                }
            }
            if (string.IsNullOrEmpty(newTrackId))
            {
                // No track was free. Below the cap, a new track id is returned with no trim; at
                // the cap the clip stays on the requested track.
                newTrackId = audioTracks.Count < GetAudioTrackMaxCount() ? $"{AudioTrack}{audioTracks.Count}" : trackId;
                if (audioTracks.Count == GetAudioTrackMaxCount())
                {
                    // At the cap, the trim is worked out on the requested track, skipping the
                    // moving clip. A segment already covering beginTime there is not checked.
                    var segments = GetAudioSegments(newTrackId).ToList();
                    segments.RemoveAll(t => t.ID == clipContent.ID);
                    var contentBase = segments.FirstOrDefault(t => t.BeginTime > beginTime);
                    if (contentBase != null && endTime >= contentBase.BeginTime)
                    {
                        var tempOut = TimeConverter.GetOut(contentBase.BeginTime);
                        trimRight = tempOut - endTime;
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// Returns the first audio segment on the track that starts strictly after time, or null.
        /// </summary>
        public ContentBase FirstAudioClipAfterTime(int time, string trackId)
        {
            return GetAudioSegments(trackId).FirstOrDefault(t => t.BeginTime > time);
        }

        /// <summary>
        /// Returns the first audio clip whose span contains time, ends included, or null.
        /// </summary>
        public AddClipContent GetCurrentTimeAudioClip(int time, string trackId)
        {
            return GetAudioSegments(trackId).FirstOrDefault(t => t.BeginTime <= time && t.EndTime >= time);
        }

        /// <summary>
        /// Creates the next audio track, or returns null once the cap is reached.
        /// </summary>
        public TrackContent AddAudioTrack()
        {
            var count = DbHelper.AudioTrackContext.Count;
            // New audio tracks stop at GetAudioTrackMaxCount. The new track's level equals its
            // index, and its id is "AudioTrack<count>".
            if (count >= GetAudioTrackMaxCount())
            {
                return null;
            }
            var track = DbHelper.AudioTrackContext.Add(TrackType.AudioTrack, $"{AudioTrack}{count}", count, false);
            return track;
        }

        /// <summary>
        /// Adds a track object that was built elsewhere, without the cap check done by the overload
        /// above.
        /// </summary>
        public void AddAudioTrack(TrackContent track)
        {
            DbHelper.AudioTrackContext.Add(track);
        }

        public void DeleteAudioTrack(TrackContent track)
        {
            DbHelper.AudioTrackContext.Delete(track);
        }

        /// <summary>
        /// 获取某一音频轨道上的素材，当 trackId = "" 时，查找所有音频轨道
        /// </summary>
        /// <returns></returns>
        public List<AddClipContent> GetAudioSegments(string trackId = "")
        {
            return DbHelper.AudioTrackContext.GetSegments<AddClipContent>(trackId);
        }

        public List<TrackContent> GetAllAudioTrack()
        {
            return DbHelper.AudioTrackContext.AudioTracks;
        }

        public int GetAudioTrackCount()
        {
            return DbHelper.AudioTrackContext.Count;
        }

        /// <summary>
        /// True while the video track count is below 9.
        /// </summary>
        public bool CanAddTrack()
        {
            return DbHelper.TrackContext.Count < GetMaterialTrackMaxCount();
        }

        /// <summary>
        /// Ids that start with the audio prefix are looked up among audio segments, and all others
        /// among video segments. Returns null if no segment on that track has the id.
        /// </summary>
        public ContentBase FindClip(string id, string trackId)
        {
            IEnumerable<ContentBase> segments;
            if (!trackId.StartsWith(AudioTrack))
            {
                segments = this.GetSegments(trackId);
            }
            else
            {
                segments = GetAudioSegments(trackId);
            }

            return segments.FirstOrDefault(t => t.ID == id);
        }

        /// <summary>
        /// 获取同一轨道上时间点以后的一个片段
        /// </summary>
        /// <param name="time"></param>
        /// <param name="trackId"></param>
        /// <param name="excludeId"></param>
        /// <returns></returns>
        public ContentBase FirstClipAfterTime(int time, string trackId, string excludeId = "")
        {
            var segments = GetSegmentsWithoutTransition(trackId);
            if (!string.IsNullOrEmpty(excludeId))
            {
                return segments.FirstOrDefault(t => t.BeginTime >= time && t.ID != excludeId);
            }

            return segments.FirstOrDefault(t => t.BeginTime >= time);
        }

        /// <summary>
        /// 获取同一轨道上时间点以后的所有素材
        /// </summary>
        /// <param name="time"></param>
        /// <param name="trackId"></param>
        /// <returns></returns>
        public List<ContentBase> FindAfterTimeContent(int time, string trackId)
        {
            return GetSegments(trackId).Where(t => t.BeginTime >= time).ToList();
        }

        public List<TrackContent> GetAllVideoTrack()
        {
            return DbHelper.TrackContext.VideoTracks;
        }

        /// <summary>
        /// The new level is one more than the current video track count, so with Track1 to Track3
        /// present the new track is Track4.
        /// </summary>
        public TrackContent Add()
        {
            int level = DbHelper.TrackContext.VideoTracks.Count + 1;
            return Add(level);
        }

        private TrackContent Add(int level)
        {
            return CreateTrackContent(level);
        }

        public int GetVideoTrackCount()
        {
            return DbHelper.TrackContext.VideoTracks.Count;
        }

        /// <summary>
        /// 添加视频轨道
        /// </summary>
        /// <param name="trackContent">视频轨道数据</param>
        /// <returns></returns>
        public TrackContent Add(TrackContent trackContent)
        {
            return DbHelper.TrackContext.Add(trackContent);
        }

        private TrackContent CreateTrackContent(int level)
        {
            // Video track ids come from GetTextTrackId, which gives the same "Track<level>" form
            // as GetVideoTrackId.
            var id = GetTextTrackId(level);
            return DbHelper.TrackContext.Add(TrackType.VideoTrack, id, level, false);
        }

        /// <summary>
        /// 删除一条视频轨道
        /// </summary>
        /// <param name="trackContent"></param>
        public void Delete(TrackContent trackContent)
        {
            DbHelper.TrackContext.Delete(trackContent);
        }

        /// <summary>
        /// 获取 素材，时间正序排序
        /// </summary>
        /// <param name="trackId">轨道ID，不传时查找所有轨道</param>
        /// <returns></returns>
        public IEnumerable<ContentBase> GetSegments(string trackId = "")
        {
            return DbHelper.TrackContext.GetSegments<ContentBase>(trackId);
        }

        /// <summary>
        /// 获取某个素材
        /// </summary>
        /// <param name="clipIds"></param>
        /// <returns></returns>
        public IList<ContentBase> GetClipContentList(string[] clipIds)
        {
            var trackClips = new List<ContentBase>();

            var trackClipContent = DbHelper.TrackContext.GetSegments<ContentBase>("").Where(s => clipIds.Contains(s.ID)).ToList();
            if (trackClipContent.Any())
            {
                trackClips.AddRange(trackClipContent);
            }
            
            var audioClipContent = DbHelper.AudioTrackContext.GetSegments<ContentBase>("").Where(s => clipIds.Contains(s.ID)).ToList();
            if (audioClipContent.Any())
            {
                trackClips.AddRange(audioClipContent);
            }

            return (trackClips);
        }

        /// <summary>
        /// 获取某一视频轨道上的素材(无转场)
        /// </summary>
        /// <param name="trackId"></param>
        /// <returns></returns>
        public IEnumerable<ContentBase> GetSegmentsWithoutTransition(string trackId = "")
        {
            var type = typeof(TransitionContent);
            // The exact type is compared, so only objects whose runtime type is TransitionContent
            // itself are filtered out.
            return GetSegments(trackId).Where((t) => t.GetType() != type);
        }

        /// <summary>
        /// Video tracks are searched before audio tracks. Null means the id names neither.
        /// </summary>
        public TrackContent GetTrackContentByTrackId(string trackId)
        {
            var videoTrack = DbHelper.TrackContext.VideoTracks.FirstOrDefault(s => s.ID == trackId);
            if (videoTrack != null)
            {
                return videoTrack;
            }

            var audioTrack = DbHelper.AudioTrackContext.AudioTracks.FirstOrDefault(s => s.ID == trackId);
            return audioTrack;
        }

        /// <summary>
        /// Predicts where a clip would sit in start order on its own video track if it were moved
        /// to beginTime and endTime. Light copies are built with the new times put in for the moved
        /// clip, and then sorted. For example, A at 0 to 99, B at 100 to 199 and C at 200 to 299,
        /// with A moved to 150, sort to B, A, C and give index 1. If the clip is not on its track,
        /// the result is -1.
        /// </summary>
        public int CalcSameTrackMoveIndex(AddClipContent clipContent, int beginTime, int endTime)
        {
            int presetIndex = 0;
            var segments = DbHelper.TrackContext.GetSegments<AddClipContent>(clipContent.TrackID).Select(
                t =>
                {
                    if (t.ID == clipContent.ID)
                    {
                        var model = new AddClipContent
                        {
                            ID = t.ID,
                            BeginTime = beginTime,
                            EndTime = endTime,
                            Index = t.Index
                        };
                        return model;
                    }
                    else
                    {
                        var model = new AddClipContent
                        {
                            ID = t.ID,
                            BeginTime = t.BeginTime,
                            EndTime = t.EndTime,
                            Index = t.Index
                        };
                        return model;
                    }
                }).OrderBy(t => t.BeginTime).ToList();
            var clip = segments.FirstOrDefault(t => t.ID == clipContent.ID);
            presetIndex = segments.IndexOf(clip);

            return presetIndex;
        }

        /// <summary>
        /// Reports whether any empty track other than the main track Track1 and the first audio
        /// track AudioTrack0 exists. Those two are never counted as removable.
        /// </summary>
        public bool CanDeleteEmptyTrack()
        {
            var videoTracks = GetAllVideoTrack();
            videoTracks.RemoveAll(t => t.ID == "Track1");
            foreach (var videoTrack in videoTracks)
            {
                if (!GetSegments(videoTrack.ID).Any())
                {
                    //找到空的轨道
                    return true;
                }
            }

            var audioTracks = GetAllAudioTrack();
            audioTracks.RemoveAll(t => t.ID == "AudioTrack0");
            foreach (var audioTrack in audioTracks)
            {
                if (!GetAudioSegments(audioTrack.ID).Any())
                {
                    //找到空的轨道
                    return true;
                }
            }

            return false;
        }

        public string GetVideoTrackId(int level)
        {
            return $"{AttachTrackName}{level}";
        }

        /// <summary>
        /// 计算加号逻辑添加附轨素材
        /// </summary>
        /// <param name="beginTime"></param>
        /// <param name="duration"></param>
        /// <param name="trackId"></param>
        /// <param name="selectedIds"></param>
        /// <param name="newTrackId"></param>
        /// <param name="newDuration"></param>
        /// <returns></returns>
        public bool CalcAttachPlusAdd(int beginTime, int duration, string trackId, string[] selectedIds, out string newTrackId, out int newDuration)
        {
            newTrackId = string.Empty;
            newDuration = duration;
            var list = GetAllVideoTrack();
            // Track1 is removed, so list holds only attach tracks. With the cap of 9, a full set
            // is 8 attach tracks, which is why 8 is tested below.
            list.RemoveAll(t => t.ID == "Track1");
            foreach (var trackContent in list)
            {
                if (trackContent.IsLocked)
                {
                    continue;
                }

                var segments = GetSegments(trackContent.ID).ToList();
                var segment = segments.FirstOrDefault(t => beginTime >= t.BeginTime && beginTime <= t.EndTime);
                if (segment == null)
                {
                    //获取区间内的片
                    var endTime = beginTime + TimeConverter.GetOut(duration);
                    // This lookup includes transitions, because it uses GetSegments.
                    segment = segments.FirstOrDefault(t => t.BeginTime >= beginTime);
                    if (segment != null && endTime >= segment.BeginTime)
                    {
                        //会压素材走后续逻辑
                        if (trackContent.Level != GetMaterialTrackMaxCount())
                        {
                            continue;
                        }
                        else
                        {
                            //当前已经是第9条轨道了，这里需要处理时长
                            newTrackId = trackContent.ID;
                            // On the last track, the clip is cut to end one frame before the next
                            // segment. For beginTime 100 and a segment at 130, the length is
                            // GetFPSLength(29). The add fails if that is under the minimum.
                            newDuration = TimeConverter.GetFPSLength(segment.BeginTime - 1 - beginTime);
                            return newDuration >= TimeConverter.GetMinFPS();
                        }
                    }

                    newTrackId = trackContent.ID;
                    return true;
                }
            }

            // The query is lazy, so it reads the track list again each time Contains runs on it.
            var lockedVideoTrackIds = GetAllVideoTrack().Where(s => s.IsLocked).Select(s => s.ID);
            // No unlocked attach track was free at beginTime, so a track is picked here.
            if (string.IsNullOrEmpty(newTrackId))
            {
                // A full set of attach tracks means no new one can be created. The clip then goes
                // to the track of the single selected clip at beginTime, or to the last track if
                // there are zero or several such clips.
                if (list.Count == 8)
                {
                    var trackClipContents = GetSegments().Where(t => t.TrackID != "Track1"
                                                                     && !lockedVideoTrackIds.Contains(t.TrackID)
                                                                     && t.BeginTime <= beginTime
                                                                     && t.EndTime >= beginTime
                                                                     && t.RawModel._Type != MaterialType.Transition
                                                                     && selectedIds.Any(s => s == t.ID)).ToList();
                    if (trackClipContents.Count() == 1)
                    {
                        //第9轨道刚刚好只有一个轨道上存在一个满足要求的片段
                        newTrackId = trackClipContents.First().TrackID;
                    }
                    else
                    {
                        newTrackId = $"{AttachTrackName}{GetMaterialTrackMaxCount()}";
                    }
                }
                else
                {
                    // The next attach id is the count plus 2, because numbering starts at Track2.
                    // With Track2 and Track3 present it gives Track4.
                    newTrackId = $"{AttachTrackName}{list.Count + 2}";
                }
            }
            if (!string.IsNullOrEmpty(newTrackId))
            {
                if (lockedVideoTrackIds.Contains(newTrackId))
                {
                    return false;
                }
                return CalcAttachPlusAddDuration(newTrackId, beginTime, newDuration, out newDuration);
            }

            return false;
        }

        /// <summary>
        /// Drag-to-add on attach tracks: the track is chosen first, then the duration is fitted on
        /// it. Either step failing cancels the add.
        /// </summary>
        public bool CalcAttachDragAdd(int beginTime, int duration, string trackId, out string newTrackId, out int newDuration)
        {
            newTrackId = trackId;
            newDuration = duration;
            var success1 = CalcAttachDragAddTrack(newTrackId, beginTime, out newTrackId);
            if (!success1) return false;
            var success2 = CalcAttachDragAddDuration(newTrackId, beginTime, newDuration, out newDuration);
            if (!success2) return false;

            return true;
        }

        private bool CalcAttachDragAddTrack(string trackId, int beginTime, out string newTrackId)
        {
            newTrackId = string.Empty;
            // GetTrackID() - 2 converts a track number to an index in the list with Track1
            // removed. For example, Track3 gives index 1, which is Track3 if the list is in order.
            int index = string.IsNullOrEmpty(trackId) ? 0 : trackId.GetTrackID() - 2;
            if (index < 0)
            {
                index = 0;
            }

            var tracks = GetAllVideoTrack();
            tracks.RemoveAll(t => t.ID == "Track1");
            // Only coverage of beginTime is checked here; a segment starting later is left to the
            // duration step to handle.
            for (int i = index; i < tracks.Count; i++)
            {
                TrackContent track = tracks[i];
                var segments = GetSegments(track.ID);
                bool find = segments.FirstOrDefault(t => beginTime >= t.BeginTime && beginTime <= t.EndTime) != null;
                if (!find && !track.IsLocked)
                {
                    newTrackId = track.ID;
                    return true;
                }
            }

            if (string.IsNullOrEmpty(newTrackId))
            {
                // With all 8 attach tracks present, the drop target is kept even though it is busy
                // at beginTime.
                if (tracks.Count == 8)
                {
                    newTrackId = trackId;
                }
                else
                {
                    newTrackId = $"{AttachTrackName}{tracks.Count + 2}";
                }
            }
            
            var tmpTrack = newTrackId;
            var track2 = tracks.FirstOrDefault(t => t.ID == tmpTrack);
            // The add fails when the result is the main track, or when it is an existing locked
            // attach track.
            if(tmpTrack == "Track1" || (track2 != null && track2.IsLocked))
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Works the same way as the audio duration step, except that transitions are ignored when
        /// looking for the following clip.
        /// </summary>
        private bool CalcAttachDragAddDuration(string trackId, int beginTime, int duration, out int newDuration)
        {
            newDuration = duration;
            var segment = GetSegmentsWithoutTransition(trackId).FirstOrDefault(t => t.BeginTime >= beginTime);
            if (segment != null)
            {
                var end = beginTime + TimeConverter.GetOut(duration);
                var begin = TimeConverter.GetOut(segment.BeginTime);
                if (end >= begin)
                {
                    newDuration = TimeConverter.GetFPSLength(begin - beginTime);
                }
            }
            return newDuration >= TimeConverter.GetMinFPS();
        }

        /// <summary>
        /// Fits the duration for a plus-button add. When a clip already starts exactly at
        /// beginTime, the clip after it decides the limit, and the cut is its start minus beginTime
        /// with no GetOut or GetFPSLength mapping. For beginTime 100 and a next clip at 160, the
        /// length becomes 60.
        /// </summary>
        private bool CalcAttachPlusAddDuration(string trackId, int beginTime, int duration, out int newDuration)
        {
            newDuration = duration;
            var segments = GetSegmentsWithoutTransition(trackId);
            var segment = segments.FirstOrDefault(t => t.BeginTime >= beginTime);
            if (segment != null)
            {
                if (segment.BeginTime == beginTime)
                {
                    var segment2 = segments.FirstOrDefault(t => t.BeginTime > beginTime);
                    if (segment2 != null)
                    {
                        //总长度超出，时间修正
                        if (beginTime + TimeConverter.GetOut(duration) > segment2.BeginTime)
                        {
                            newDuration = segment2.BeginTime - beginTime;
                        }
                    }
                    return newDuration >= TimeConverter.GetMinFPS();
                }
                var end = beginTime + TimeConverter.GetOut(duration);
                var begin = TimeConverter.GetOut(segment.BeginTime);
                if (end >= begin)
                {
                    newDuration = TimeConverter.GetFPSLength(begin - beginTime);
                }
            }
            return newDuration >= TimeConverter.GetMinFPS();
        }

        /// <summary>
        /// 计算附轨道移动素材
        /// </summary>
        /// <param name="clipContent"></param>
        /// <param name="beginTime"></param>
        /// <param name="trackId"></param>
        /// <param name="sliceRelational"></param>轨道和轨道之间是否相加减
        /// <param name="newBeginTime"></param>
        /// <param name="newTrackId"></param>
        /// <param name="trimLeft"></param>
        /// <param name="trimRight"></param>
        /// <returns></returns>
        public bool CalcAttachClipMove(ContentBase clipContent, int beginTime, string trackId, bool sliceRelational, out int newBeginTime, out string newTrackId, out int trimLeft, out int trimRight)
        {
            // Unlike the audio move, a negative start is clamped to 0 and the search still runs.
            if (beginTime < 0)
            {
                beginTime = 0;
            }

            var endTime = beginTime + (clipContent.EndTime - clipContent.BeginTime);
            newBeginTime = beginTime;
            newTrackId = string.Empty;
            trimLeft = 0;
            trimRight = 0;
            // GetTrackID() - 2 maps to the attach-only list, which starts with Track2; Track1
            // maps to its start.
            int index = string.IsNullOrEmpty(trackId) ? 0 : Math.Max(0, trackId.GetTrackID() - 2);
            var tracks = GetAllVideoTrack();
            tracks.RemoveAll(t => t.ID == "Track1");

            for (int i = index; i < tracks.Count; i++)
            {
                var track = tracks[i];
                if (track.IsLocked)
                {
                    continue;
                }

                var segments = GetSegments(track.ID).ToList();
                if (track.ID == clipContent.TrackID)
                {
                    segments.RemoveAll(t => t.ID == clipContent.ID);
                }
                var segment = segments.FirstOrDefault(t => beginTime >= t.BeginTime && beginTime <= t.EndTime);
                if (segment == null)
                {
                    segment = segments.FirstOrDefault(t => t.BeginTime > beginTime);
                    if (segment != null && endTime >= segment.BeginTime)
                    {
                        var tempOut = TimeConverter.GetOut(segment.BeginTime);
                        trimRight = tempOut - endTime;
                    }
                    newTrackId = track.ID;
                    return true;
                }

                // When sliceRelational is set and a main-track clip is dragged onto an attach
                // track, a segment starting within the clip's current span does not block that
                // track. The track is taken with no trim.
                if (sliceRelational && clipContent.TrackID == "Track1" && segment.BeginTime >= clipContent.BeginTime && segment.BeginTime <= clipContent.EndTime)
                {
                    //轨道一放到了附轨上
                    newTrackId = track.ID;
                    return true;
                }
            }

            if (string.IsNullOrEmpty(newTrackId))
            {
                if (tracks.Count == 8)
                {
                    return false;
                }
                else
                {
                    newTrackId = $"{AttachTrackName}{tracks.Count + 2}";
                }
            }
            return true;
        }

        /// <summary>
        /// 获取轨道音频素材
        /// </summary>
        /// <param name="frame"></param>
        /// <param name="withoutAudio"></param> 不需要查询音频素材
        /// <returns>素材列表</returns>
        public List<ContentBase> GetFrameClip(int frame, bool withoutAudio = false)
        {
            var contents = new List<ContentBase>();
            if (DbHelper != null)
            {
                var allContents = new List<ContentBase>();
                allContents.AddRange(DbHelper.MediaContext.GetSegments<AddClipContent>(""));
                allContents.AddRange(DbHelper.TextContext.GetSegments<AddClipContent>(""));
                allContents.AddRange(DbHelper.AnimationContext.GetSegments<AddClipContent>(""));
                allContents.AddRange(DbHelper.FilterContext.GetSegments<AddFilterContent>(""));
                allContents.AddRange(DbHelper.EffectContext.GetSegments<AddFilterContent>(""));
                allContents.AddRange(DbHelper.MotionContext.GetSegments<AddFilterContent>(""));
                if (!withoutAudio)
                    allContents.AddRange(DbHelper.AudioContext.GetSegments<AddClipContent>(""));
                contents.AddRange(allContents.Where((clip) => frame >= clip.BeginTime && frame <= clip.EndTime));
            }
            return contents;
        }

        /// <summary>
        /// 获取最大时间,这个时间和播放器的时长是相同的
        /// </summary>
        /// <returns></returns>
        public int GetMaxTime()
        {
            // Returns 0 when there is no DbHelper or main track context, and otherwise the main
            // track's length.
            return DbHelper?.MainTrackContext == null ? 0 : DbHelper.MainTrackContext.GetMaxTime();
        }

        /// <summary>
        /// Forwards to CanTrimOfClipContent; maxDurationOfSpeed is the speed-adjusted source length
        /// used as the cap for videos.
        /// </summary>
        public bool CanTrim(AddClipContent clipContent, int maxDurationOfSpeed, int leftChanged, int rightChanged, out int newLeftChanged, out int newRightChanged)
        {
            return CanTrimOfClipContent(clipContent, maxDurationOfSpeed, leftChanged, rightChanged, out newLeftChanged, out newRightChanged);
        }

        /// <summary>
        /// 计算修剪片段
        /// </summary>
        /// <param name="clipContent"></param>
        /// <param name="maxFpsLength"></param>
        /// <param name="leftChanged"></param>
        /// <param name="rightChanged"></param>
        /// <param name="newLeftChanged"></param>
        /// <param name="newRightChanged"></param>
        /// <returns></returns>
        private bool CanTrimOfClipContent(AddClipContent clipContent, int maxFpsLength, int leftChanged, int rightChanged, out int newLeftChanged, out int newRightChanged)
        {
            var maxFps = maxFpsLength;
            // Pictures have no source length, so their maximum is a fixed value, 750 on the main
            // track and 14999999 elsewhere. Videos use the speed-adjusted length passed in. The
            // maximum caps the out point and the extension to the left of a picture.
            if (clipContent.RawModel.Category == MediaType.Pictures)
            {
                if (clipContent.TrackID == "Track1")
                {
                    maxFps = 750;
                }
                else
                {
                    maxFps = 14999999;
                }
            }

            // The minimum length grows by the frames taken up by this clip's incoming and outgoing
            // transitions, so a trim cannot cut into them.
            var minClipFPS = ClipHelper.GetClipContentMinFPS(clipContent);

            //转场特殊处理-添加转场影响宽度,计算时一定要把转场宽度计算进来
            if (clipContent.RawModel.Category == MediaType.Videos || clipContent.RawModel.Category == MediaType.Pictures)
            {
                var fpsCount = GetTransitionDuration(clipContent, out _, out _);
                minClipFPS += fpsCount;
            }
            //原始修剪状态
            var inFrame1 = int.Parse(clipContent.In);
            var outFrame1 = int.Parse(clipContent.Out);

            var calcInFrame = inFrame1;
            var calcOutFrame = outFrame1;

            // Example for a video: In 10, Out 100 and leftChanged -20 give -10, which is clamped
            // to 0, so newLeftChanged is -10.
            if (leftChanged != 0)
            {
                calcInFrame += leftChanged;
                if (calcInFrame < 0)
                {
                    if (clipContent.RawModel.Category == MediaType.Pictures)
                    {
                        var clipFps = TimeConverter.GetFPSLength(calcOutFrame - calcInFrame);
                        if (clipFps > maxFps)
                        {
                            clipFps = maxFps;
                        }
                        // For a picture dragged past its start, In is moved left by the amount the
                        // length may grow, up to maxFps. The length therefore stops at the cap
                        // instead of the In frame stopping at 0.
                        calcInFrame = inFrame1 + TimeConverter.GetFPSLength(outFrame1 - inFrame1) - clipFps;
                    }
                    else
                    {
                        calcInFrame = 0;
                    }
                }
                else if (TimeConverter.GetFPSLength(calcOutFrame - calcInFrame) < minClipFPS)
                {
                    calcInFrame = calcOutFrame - TimeConverter.GetOut(minClipFPS);
                }
            }

            //右边 = 总时长 - pics.TrimRight     out < 总时长
            if (rightChanged != 0)
            {
                // The Out frame is capped at GetOut(maxFps). The length floor is applied only when
                // the cap did not apply, and it uses the length measured before capping.
                calcOutFrame += rightChanged;
                var maxOutFrame = TimeConverter.GetOut(maxFps);
                var lenFrame = TimeConverter.GetFPSLength(calcOutFrame - calcInFrame);
                if (calcOutFrame > maxOutFrame)
                {
                    calcOutFrame = maxOutFrame;
                }
                else if (lenFrame < minClipFPS)
                {
                    calcOutFrame = calcInFrame + TimeConverter.GetOut(minClipFPS);
                }
            }
            newLeftChanged = calcInFrame - inFrame1;
            newRightChanged = calcOutFrame - outFrame1;
            return newLeftChanged != 0 || newRightChanged != 0;
        }

        /// <summary>
        /// 计算是否可以修剪附轨视频、图片
        /// </summary>
        /// <param name="clipContent"></param>
        /// <param name="trimLeft"></param>
        /// <param name="trimRight"></param>
        /// <param name="leftChange"></param>
        /// <param name="rightChange"></param>
        /// <returns></returns>
        private bool CanTrimAttachMedia(AddClipContent clipContent, int trimLeft, int trimRight, out int leftChange, out int rightChange)
        {
            leftChange = 0;
            rightChange = 0;
            var maxFpsLength = ClipHelper.GetSpeedPropertyLength(clipContent, 0D, false);
            // The bool from CanTrim is not used; only the adjusted changes carry forward.
            CanTrim(clipContent, maxFpsLength, trimLeft, trimRight, out leftChange, out rightChange);
            var segments = GetSegmentsWithoutTransition(clipContent.TrackID).ToList();
            var index = segments.IndexOf(clipContent);
            var beginTime = clipContent.BeginTime + leftChange;
            if (beginTime < 0)
            {
                leftChange = 0 - clipContent.BeginTime;
            }

            var endTime = clipContent.EndTime + rightChange;
            if (leftChange != 0 && index - 1 >= 0)
            {
                var oldLeft = segments[index - 1];
                // Touching the left neighbour counts as overlap. The start moves to GetFPSLength
                // of that neighbour's EndTime, and leftChange is worked out again from it.
                if (beginTime <= oldLeft.EndTime)
                {
                    beginTime = TimeConverter.GetFPSLength(oldLeft.EndTime);
                    leftChange = beginTime - clipContent.BeginTime;
                }
            }

            if (rightChange != 0 && index + 1 < segments.Count)
            {
                var oldRight = segments[index + 1];
                endTime = clipContent.EndTime + rightChange;
                // Reaching the right neighbour's start counts as overlap. The end snaps to GetOut
                // of that start.
                if (endTime >= oldRight.BeginTime)
                {
                    endTime = TimeConverter.GetOut(oldRight.BeginTime);
                    rightChange = endTime - clipContent.EndTime;
                }
            }
            var length = TimeConverter.GetFPSLength(endTime - beginTime);
            if (length < TimeConverter.GetMinFPS())
            {
                return false;
            }

            return leftChange != 0 || rightChange != 0;
        }

        /// <summary>
        /// 计算是否可以修剪附轨素材元素
        /// </summary>
        /// <param name="clipContent"></param>
        /// <param name="leftChange"></param>
        /// <param name="rightChange"></param>
        /// <param name="newLeftChange"></param>
        /// <param name="newRightChange"></param>
        /// <returns></returns>
        private bool CanTrimAttachElement(ContentBase clipContent, int leftChange, int rightChange, out int newLeftChange, out int newRightChange)
        {
            newLeftChange = leftChange;
            newRightChange = rightChange;
            var segments = GetSegmentsWithoutTransition(clipContent.TrackID).ToList();
            var index = segments.IndexOf(clipContent);
            int beginValue, endValue;
            if (newRightChange != 0 && index + 1 < segments.Count)
            {
                //右侧修剪
                var oldRightClipContent = segments[index + 1];

                endValue = clipContent.EndTime + newRightChange;
                if (endValue >= oldRightClipContent.BeginTime)
                {
                    endValue = TimeConverter.GetOut(oldRightClipContent.BeginTime);
                    newRightChange = endValue - clipContent.EndTime;
                }
            }

            if (newLeftChange != 0 && index - 1 >= 0)
            {
                //左侧
                var oldLeftClipContent = segments[index - 1];

                beginValue = clipContent.BeginTime + newLeftChange;
                if (beginValue <= oldLeftClipContent.EndTime)
                {
                    beginValue = TimeConverter.GetFPSLength(oldLeftClipContent.EndTime);
                    newLeftChange = beginValue - clipContent.BeginTime;
                }
            }

            // The start is clamped to frame 0 after the neighbour check, so a start pushed below
            // zero becomes a change to 0.
            beginValue = clipContent.BeginTime + newLeftChange;
            if (beginValue < 0)
            {
                beginValue = 0;
                newLeftChange = beginValue - clipContent.BeginTime;
            }
            endValue = clipContent.EndTime + newRightChange;
            var length = TimeConverter.GetFPSLength(endValue - beginValue);
            if (length < TimeConverter.GetMinFPS())
            {
                return false;
            }

            return clipContent.BeginTime != beginValue || clipContent.EndTime != endValue;
        }

        /// <summary>
        /// 附轨素材是否能修剪
        /// </summary>
        /// <param name="clipContent"></param>
        /// <param name="leftChange"></param>
        /// <param name="rightChange"></param>
        /// <param name="newLeftChange"></param>
        /// <param name="newRightChange"></param>
        /// <returns></returns>
        public bool AttachElementCanTrim(ContentBase clipContent, int leftChange, int rightChange, out int newLeftChange, out int newRightChange)
        {
            // Videos and pictures go through the media path, which also applies source-length
            // limits. Everything else goes through the neighbour-only path.
            if (clipContent.RawModel.Category == MediaType.Videos || clipContent.RawModel.Category == MediaType.Pictures)
            {
                return CanTrimAttachMedia(clipContent as AddClipContent, leftChange, rightChange, out newLeftChange, out newRightChange);
            }

            return CanTrimAttachElement(clipContent, leftChange, rightChange, out newLeftChange, out newRightChange);
        }

        /// <summary>
        /// 获取当前片段入场转场 出场转场的时长
        /// </summary>
        /// <param name="clipContent"></param>
        /// <param name="inFrame"></param>
        /// <param name="outFrame"></param>
        /// <returns></returns>
        private int GetTransitionDuration(AddClipContent clipContent, out int inFrame, out int outFrame)
        {
            inFrame = 0; outFrame = 0;
            if (clipContent != null)
            {
                var segments = DbHelper.TransitionContext.GetSegments<TransitionContent>("");
                var transitionIn = segments.Find((t) => t.ClipBID == clipContent.ID);
                if (transitionIn != null)
                {
                    switch (transitionIn.TransitionType)
                    {
                        case TransitionType.InTransition:
                            inFrame = int.Parse(transitionIn.Out);
                            break;
                        case TransitionType.Fitting:
                            inFrame = int.Parse(transitionIn.Out);
                            break;
                    }
                }
                var transitionOut = segments.Find((t) => t.ClipAID == clipContent.ID);
                if (transitionOut != null)
                {
                    switch (transitionOut.TransitionType)
                    {
                        case TransitionType.OutTransition:
                            outFrame = int.Parse(transitionOut.In);
                            break;
                        case TransitionType.InTransition:
                            outFrame = int.Parse(transitionOut.In);
                            break;
                    }
                }

            }
            return inFrame + outFrame;
        }

        /// <summary>
        /// 计算当前素材是否可分割
        /// </summary>
        /// <param name="splitTime">修剪时间</param>
        /// <returns></returns>
        public bool CanShowSplit(int splitTime)
        {
            var tracks = new List<TrackContent>();
            tracks.AddRange(DbHelper.TrackContext.VideoTracks);
            tracks.AddRange(DbHelper.AudioTrackContext.AudioTracks);
            var unlockedTrackIds = tracks.Where(s => !s.IsLocked).Select(s => s.ID);

            return GetFrameClip(splitTime).Where(s =>
                    unlockedTrackIds.Contains(s.TrackID) && !s.RawModel.IsNotFound)
                .ToList().Any(clipContent => CheckCanSplit(splitTime, clipContent));
        }

        /// <summary>
        /// Picks the minimum piece length by material type and then checks both halves. Video-type
        /// clips also give their transition frames, and other types use the plain minimum with no
        /// transition frames.
        /// </summary>
        public bool CheckCanSplit(int splitTime, ContentBase clipContent)
        {
            var inFrame = 0; var outFrame = 0;
            var minFPS = TimeConverter.GetMinFPS();
            switch (clipContent.RawModel._Type)
            {
                case MaterialType.Media:
                case MaterialType.Videos:
                case MaterialType.Image:
                    minFPS = GetVideoImageMinFps(clipContent, out inFrame, out outFrame);
                    break;
                case MaterialType.Audio:
                case MaterialType.Record:
                    minFPS = GetAudioMinFps(clipContent);
                    break;
            }

            return CheckCanSplit(splitTime, clipContent.BeginTime, clipContent.EndTime, minFPS, inFrame, outFrame);
        }

        /// <summary>
        /// 获取视频图片素材最小片段数
        /// </summary>
        /// <param name="clipContent"></param>
        /// <returns></returns>
        private int GetVideoImageMinFps(ContentBase clipContent, out int inFrame, out int outFrame)
        {
            var minFPS = 0;
            inFrame = 0; outFrame = 0;
            var minFps = TimeConverter.GetMinFPS();
            if (!(clipContent is AddClipContent content))
                return minFPS;

            GetTransitionDuration(content, out inFrame, out outFrame);
            if (content.RawModel.Category != MediaType.Videos)
            {
                minFPS = minFps;
                return minFPS;
            }

            var speed = ClipHelper.GetSpeed(content.Resource);
            minFPS = (int)Math.Floor(minFps / speed);
            if (minFPS < minFps)
            {
                minFPS = minFps;
            }

            return minFPS;
        }

        /// <summary>
        /// Follows the same speed rule as the video case, without transition frames.
        /// </summary>
        private int GetAudioMinFps(ContentBase clipContent)
        {
            var minFPS = 0;
            var minFps = TimeConverter.GetMinFPS();
            if (!(clipContent is AddClipContent content))
                return minFPS;

            var speed = ClipHelper.GetSpeed(content.Resource);
            minFPS = (int)Math.Floor(minFps / speed);
            if (minFPS < minFps)
            {
                minFPS = minFps;
            }

            return minFPS;
        }

        /// <summary>
        /// Both pieces must reach minFPS. The left piece runs from beginTime to GetOut(splitTime)
        /// minus the incoming transition frames, and the right piece from splitTime to endTime
        /// minus the outgoing ones.
        /// </summary>
        private bool CheckCanSplit(int splitTime, int beginTime, int endTime, int minFPS, int inFrame = 0, int outFrame = 0)
        {
            if (TimeConverter.GetFPSLength(TimeConverter.GetOut(splitTime) - beginTime - inFrame) < minFPS)
            {
                return false;
            }
            if (TimeConverter.GetFPSLength(endTime - splitTime - outFrame) < minFPS)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Decides what to do with the non-transition clip at time on a track when everything after
        /// time is cut. If the piece from its start to GetOut(time) is under the minimum, the clip
        /// and both of its transitions are deleted. Otherwise the clip is trimmed to end there and
        /// one transition is deleted. An empty entity means no clip covers time.
        /// </summary>
        public SegmentsByAddClipContentEntity FindTrimDeleteSegmentsByAddClipContent(int time, string trackId)
        {
            var entity = new SegmentsByAddClipContentEntity();
            var typeTransition = typeof(TransitionContent);
            var clipContent = GetSegments(trackId).Where(t => t.GetType() != typeTransition).FirstOrDefault(t => t.BeginTime <= time && t.EndTime >= time);
            if (clipContent != null)
            {
                var begin = clipContent.BeginTime;
                var end = TimeConverter.GetOut(time);
                var fpsCount = TimeConverter.GetFPSLength(end - begin);

                using (var transitionLogic = new TransitionLogic())
                {
                    if (fpsCount < TimeConverter.GetMinFPS())
                    {
                        entity.DeleteSegment = clipContent;
                        var transition_In = transitionLogic.FindTransition(trackId, clipContent.ID, "");
                        if (transition_In != null)
                        {
                            entity.DeleteTransitions.Add(transition_In);
                        }

                        var transition_Out = transitionLogic.FindTransition(trackId, "", clipContent.ID);
                        if (transition_Out != null)
                        {
                            entity.DeleteTransitions.Add(transition_Out);
                        }
                    }
                    else
                    {
                        entity.TrimSegment = clipContent;
                        // TrimRight is the distance from the current end back to the new end,
                        // measured from GetOut(time).
                        entity.TrimRight = end - clipContent.EndTime;
                        //找到转场
                        var transition_Out = transitionLogic.FindTransition(trackId, clipContent.ID, "");
                        if (transition_Out != null)
                        {
                            entity.DeleteTransitions.Add(transition_Out);
                        }
                    }
                }
            }

            return entity;
        }

        /// <summary>
        /// Releases the shared DbHelper from the base class as well as the two helper logic
        /// objects.
        /// </summary>
        public void Dispose()
        {
            DbHelper?.Dispose();
            _animationLogic?.Dispose();
            _textLogic?.Dispose();
        }
        
        public static string GetTextTrackId(int level)
        {
            return $"Track{level}";
        }

        /// <summary>
        /// 9 video tracks means Track1 plus 8 attach tracks, which gives the value 8 tested in the
        /// attach methods.
        /// </summary>
        public static int GetMaterialTrackMaxCount() => 9;
        public static int GetAudioTrackMaxCount() => 2;
    }
}
