/*
 * Keeps audio clips on a track and turns each edit into a CommandModel of clip and volume-filter
 * commands, storing the clips in DbHelper.AudioContext. A clip's timing lives in the string In/Out
 * frame values, in BeginTime/EndTime and in BlankLength, which holds the clip's start on the
 * timeline. Its volume, fade-in and fade-out filters live in EffectIds. An effect edit runs in a
 * fixed order: build delete commands from the old EffectIds, rebuild EffectIds, then build add
 * commands from the new list. Speed and reverse are written into the Resource prefix and
 * MltService, and UpdateClipContentSource then recomputes SourceStart and SourceDuration from In,
 * Out and that prefix.
 */
using MovieMaker.Communication;
using MovieMaker.DataBase.ProfessionalTrack.DbContext;
using MovieMaker.Infrastructure.Helpers;
using MovieMaker.Models;
using MovieMaker.Models.Ext;
using MovieMaker.Models.JsonModels;
using MovieMaker.Models.Model.EnumType;
using MovieMaker.ProjectService.Helper;
using MovieMaker.ProjectService.ProfessionalTrack.Logic.Audio.Cmd;
using MovieMaker.ProjectService.ProfessionalTrack.Logic.Track;
using System;
using System.Collections.Generic;
using System.Linq;

namespace MovieMaker.ProjectService.ProfessionalTrack.Logic.Audio
{
    /// <summary>
    /// Declares no fields and its Dispose is empty, so every piece of clip state lives in the
    /// AddClipContent objects that callers pass in and in DbHelper.AudioContext.
    /// </summary>
    public class AudioLogic : BaseLogic, IDisposable
    {
        #region Common method

        #region To command
        /// <summary>
        /// The clip's add command is combined before its effect commands; ToDeleteCommand uses the
        /// reverse order and removes the effects before the clip.
        /// </summary>
        protected CommandModel ToAddCommand(AddClipContent clipContent)
        {
            CommandModel commandModel = new CommandModel();

            commandModel.Combine(AudioAddContent.ToCommandObject(clipContent));
            commandModel.Combine(ToAddAudioEffectCommand(clipContent));

            return commandModel;
        }

        protected CommandModel ToDeleteCommand(AddClipContent clipContent)
        {
            var commandModel = new CommandModel();

            commandModel.Combine(ToDeleteAudioEffectCommand(clipContent));
            commandModel.Combine(AudioDeleteContent.ToCommandObject(clipContent));

            return commandModel;
        }
        /// <summary>
        /// Effect commands are built in a fixed order: fade-in, then fade-out, then volume. Each is
        /// included only when EffectIds holds a filter with that exact title, so an empty EffectIds
        /// yields an empty CommandModel.
        /// </summary>
        protected CommandModel ToAddAudioEffectCommand(AddClipContent clipContent)
        {
            var commandModel = new CommandModel();

            AddVolumeFadeInCommand(clipContent, commandModel);
            AddVolumeFadeOutCommand(clipContent, commandModel);
            AddVolumeCommand(clipContent, commandModel);

            return commandModel;
        }

        /// <summary>
        /// Reads the clip's current EffectIds, so callers must build this before UpdateAudioFade or
        /// GetFadeUpdateCommand clears and rebuilds the list; built afterwards, it would describe
        /// the new filters instead of the ones to remove.
        /// </summary>
        protected CommandModel ToDeleteAudioEffectCommand(AddClipContent clipContent)
        {
            var commandModel = new CommandModel();

            DeleteVolumeFadeInCommand(clipContent, commandModel);
            DeleteVolumeFadeOutCommand(clipContent, commandModel);
            DeleteVolumeCommand(clipContent, commandModel);

            return commandModel;
        }

        private void AddVolumeCommand(AddClipContent clipContent, CommandModel command)
        {
            // Only the first filter titled exactly "volume" is used; the title match is ordinal
            // and case-sensitive.
            var volumeFilterContent = clipContent.EffectIds.FirstOrDefault(t => t.Title == "volume");
            if (volumeFilterContent != null)
            {
                command.Combine(VolumeAdd.ToCommandObject(clipContent, volumeFilterContent));
            }
        }

        private void DeleteVolumeCommand(AddClipContent clipContent, CommandModel command)
        {
            var volumeFilterContent = clipContent.EffectIds.FirstOrDefault(t => t.Title == "volume");
            if (volumeFilterContent != null)
            {
                command.Combine(VolumeDelete.ToCommandObject(clipContent, volumeFilterContent));
            }
        }

        private void AddVolumeFadeInCommand(AddClipContent clipContent, CommandModel command)
        {
            // The title is matched exactly as "volumefadein", the same string that UpdateAudioFade
            // and GetAudioEffect use for fade-in filters.
            var volumeFilterContentFadeIn = clipContent.EffectIds.FirstOrDefault(t => t.Title == "volumefadein");
            if (volumeFilterContentFadeIn != null)
            {
                command.Combine(VolumeFadeInAddFilter.ToCommandObject(clipContent, volumeFilterContentFadeIn));
            }
        }

        private void DeleteVolumeFadeInCommand(AddClipContent clipContent, CommandModel command)
        {
            var volumeFilterContentFadeIn = clipContent.EffectIds.FirstOrDefault(t => t.Title == "volumefadein");
            if (volumeFilterContentFadeIn != null)
            {
                command.Combine(VolumeFadeInDelete.ToCommandObject(clipContent, volumeFilterContentFadeIn));
            }
        }

        private void AddVolumeFadeOutCommand(AddClipContent clipContent, CommandModel command)
        {
            // The title is matched exactly as "volumefadeout", the same string that
            // UpdateAudioFade and GetAudioEffect use for fade-out filters.
            var volumeFilterContentFadeOut = clipContent.EffectIds.FirstOrDefault(t => t.Title == "volumefadeout");
            if (volumeFilterContentFadeOut != null)
            {
                command.Combine(VolumeFadeOutAdd.ToCommandObject(clipContent, volumeFilterContentFadeOut));
            }
        }

        private void DeleteVolumeFadeOutCommand(AddClipContent clipContent, CommandModel command)
        {
            var volumeFilterContentFadeOut = clipContent.EffectIds.FirstOrDefault(t => t.Title == "volumefadeout");
            if (volumeFilterContentFadeOut != null)
            {
                command.Combine(VolumeFadeOutDelete.ToCommandObject(clipContent, volumeFilterContentFadeOut));
            }
        }
        #endregion


        #region Create
        /// <summary>
        /// Finds the insert index for a new clip as the index of the first clip that starts after
        /// startTime on the track the clip is added to.
        /// </summary>
        private int GetIndexByStartTime(int startTime, string trackId)
        {
            var segments = GetSegments(trackId);
            
            // With no clip starting after startTime, the new clip is appended at the end.
            var index = segments.Count;//默认在末尾

            DbHelper.AudioContext.Sort(trackId);
            // Returns the stored Index of the first clip in list order whose BeginTime is later
            // than startTime, not that clip's position in the list. Example: clips starting at 0,
            // 100 and 200 with Index 0, 1 and 2, and a startTime of 150, give 2.
            foreach (var clipContent in segments)
            {
                if (startTime < clipContent.BeginTime)
                {
                    index = clipContent.Index;
                    break;
                }
            }
            return index;
        }


        #endregion


        #region Function method

        public AddClipContent FindClip(string id, string trackId)
        {
            // Returns null when no clip on the track has this ID.
            return GetSegments(trackId).FirstOrDefault(t => t.ID == id);
        }

        public List<AddClipContent> GetSegments(string trackId)
        {
            return DbHelper.AudioContext.GetSegments<AddClipContent>(trackId);
        }
        #region Create

        /// <summary>
        /// The clip's timeline length equals clipOut - clipIn. Example: startTime 100, clipIn 10
        /// and clipOut 60 give BlankLength "100", BeginTime 100 and EndTime 150. Resource and
        /// MltService start as the plain preview path and "avformat"; AddAudio may overwrite them
        /// when a speed or reverse applies.
        /// </summary>
        private AddClipContent CreateClipContent(int index, int startTime,
            MaterialModel materialModel, string trackId, int clipIn,
            int clipOut)
        {
            AddClipContent result = new AddClipContent
            {
                In = clipIn.ToString(),
                Out = clipOut.ToString(),
                Title = materialModel.EffectName,
                Type = ClipType.Audio.ToString(),
                MltService = "avformat",
                Resource = materialModel.PreviewPath,
                TrackID = trackId,
                BlankLength = startTime.ToString(),
                Index = index,
                RawModel = materialModel,
                BeginTime = startTime,
                EndTime = startTime + clipOut - clipIn
            };

            return result;
        }
        #endregion

        /// <summary>
        /// Reads the clip's current fade and volume values back from EffectIds, fits them to the
        /// clip's current In/Out length, and rebuilds the filters through UpdateAudioFade.
        /// </summary>
        private void UpdateAudioFilter(AddClipContent audioClipContent , bool isSplit)
        {
            var clipDuration = int.Parse(audioClipContent.Out) - int.Parse(audioClipContent.In);

            int fadeIn;
            int fadeOut;
            double volume;

            GetAudioEffect(audioClipContent.EffectIds, out fadeIn, out fadeOut, out volume);

            // A split clip loses its fade-out here but keeps its fade-in, the reverse of
            // AddAudioEffects, which keeps only the fade-out.
            if (isSplit)
            {
                fadeOut = 0;
            }

            // The fade-in takes priority over the fade-out. Example with a duration of 100: fadeIn
            // 120 becomes 100 and fadeOut becomes 0; fadeIn 30 with fadeOut 90 cuts fadeOut to 70,
            // so the two never exceed the clip.
            if (fadeIn > clipDuration)
            {
                fadeIn = clipDuration;
                fadeOut = 0;
            }
            else if (fadeOut > clipDuration - fadeIn)
            {
                fadeOut = clipDuration - fadeIn;
            }

            // A fade shorter than 25 is set to 0, and UpdateAudioFade then adds no filter for it.
            if (fadeIn < 25)
            {
                fadeIn = 0;
            }

            if (fadeOut < 25)
            {
                fadeOut = 0;
            }

            // The gain is passed as text; UpdateAudioFade compares it with "1" to decide whether a
            // volume filter is needed at all.
            var volumeProperty = new VolumeProperty { Gain = volume.ToString() };
            UpdateAudioFade(audioClipContent, fadeIn, fadeOut, volumeProperty);

        }

        /// <summary>
        /// With no matching filter the results stay at 0, 0 and gain 1. A fade length is counted
        /// inclusively as Out - In + 1, the inverse of UpdateAudioFade, which writes Out = In +
        /// fade - 1. Example: a fade-in filter with In 100 and Out 124 gives 25. When several
        /// filters share a title, the last one wins.
        /// </summary>
        public void GetAudioEffect(IList<AddFilterContent> filterContentList,out int fadeIn , out int fadeOut, out double volume)
        {
            fadeIn = 0;
            fadeOut = 0;
            volume = 1;

            foreach (var filterContent in filterContentList)
            {
                switch (filterContent.Title)
                {
                    case "volumefadein":
                        fadeIn = int.Parse(filterContent.Out) - int.Parse(filterContent.In) + 1;
                        break;
                    case "volume":
                        // The gain is read from the "gain" entry of the filter's Property and
                        // parsed as a double.
                        volume = Double.Parse(filterContent.Property["gain"].ToString());
                        break;
                    case "volumefadeout":
                        fadeOut = int.Parse(filterContent.Out) - int.Parse(filterContent.In) + 1;
                        break;
                }
            }
        }
        /// <summary>
        /// Clears EffectIds and rebuilds up to three filters in timeline coordinates offset by
        /// BlankLength. Example: BlankLength 100, In 0, Out 200, fadeIn 25 and fadeOut 50 give a
        /// fade-in over 100..124, a fade-out over 251..300 and, when the gain is not "1", a volume
        /// filter over 124..251. The fade boundaries are shared as filter edges.
        /// </summary>
        private void UpdateAudioFade(AddClipContent audioContent, int fadeIn, int fadeOut, VolumeProperty volumeProperty)
        {
            var blankLength = int.Parse(audioContent.BlankLength);
            audioContent.EffectIds.Clear();

            var fadeInStartTimeTemp = blankLength ;
            // Math.Max keeps a zero fade from ending before it starts; a fade of 1 ends where it
            // starts and is skipped by the check below.
            var fadeInEndTimeTemp = blankLength + Math.Max(0, fadeIn - 1);

            var clipIn = int.Parse(audioContent.In);
            var clipOut = int.Parse(audioContent.Out);

            // The fade-out ends at the clip's last timeline frame, BlankLength + Out - In, and
            // starts fadeOut - 1 frames before that.
            var fadeOutStartTimeTemp = blankLength + clipOut - Math.Max(0, fadeOut - 1) - clipIn;
            var fadeOutEndTimeTemp = blankLength + clipOut - clipIn;
            if (fadeIn != 0 && fadeInStartTimeTemp != fadeInEndTimeTemp)
            {
                // The fade-in's End value is set to the clip's gain, so the fade rises to the
                // chosen volume rather than to unity.
                var fadeInDictionaryValue = new VolumeFadeInProperty { End = volumeProperty.Gain }.ToDictionaryByDataMember();
                var dicVolumeFadeIn = fadeInDictionaryValue.ToDictionary(k => (object)k.Key, k => k.Value);
                var audioFilterContentFadeIn = new AddFilterContent
                {
                    In = fadeInStartTimeTemp.ToString(),
                    Out = fadeInEndTimeTemp.ToString(),
                    Title = "volumefadein",
                    TrackID = audioContent.TrackID,
                    Index = -1,
                    RawModel = audioContent.RawModel,
                    Property = dicVolumeFadeIn
                };
                audioContent.EffectIds.Add(audioFilterContentFadeIn);
            }

            var volumeDictionaryValue = volumeProperty.ToDictionaryByDataMember();

            var dicVolume = volumeDictionaryValue.ToDictionary(k => (object)k.Key, k => k.Value);
            // A gain of exactly "1" needs no volume filter, so none is added and only the fades,
            // if any, remain.
            if (volumeProperty.Gain != "1")
            {
                var audioFilterContentVolume = new AddFilterContent
                {
                    In = fadeInEndTimeTemp.ToString(),
                    Out = fadeOutStartTimeTemp.ToString(),
                    Title = "volume",
                    TrackID = audioContent.TrackID,
                    Index = -1,
                    Property = dicVolume,
                    RawModel = audioContent.RawModel,
                };
                audioContent.EffectIds.Add(audioFilterContentVolume);
            }

            if (fadeOut != 0 && fadeOutStartTimeTemp != fadeOutEndTimeTemp)
            {
                // The fade-out's Gain is set to the clip's gain, so the fade starts from the
                // chosen volume.
                var fadeOutDictionaryValue = new VolumeFadeOutProperty { Gain = volumeProperty.Gain }.ToDictionaryByDataMember();
                var dicVolumeFadeOut = fadeOutDictionaryValue.ToDictionary(k => (object)k.Key, k => k.Value);
                var audioFilterContentFadeOut = new AddFilterContent
                {
                    In = fadeOutStartTimeTemp.ToString(),
                    Out = fadeOutEndTimeTemp.ToString(),
                    Title = "volumefadeout",
                    TrackID = audioContent.TrackID,
                    Index = -1,
                    RawModel = audioContent.RawModel,
                    Property = dicVolumeFadeOut
                };
                audioContent.EffectIds.Add(audioFilterContentFadeOut);
            }
        }

        /// <summary>
        /// Yields begin/end-time moves for the clips that follow, and only when a lower speed
        /// lengthens the clip into the next clip. Nothing is changed here; the caller applies the
        /// returned entries.
        /// </summary>
        public List<AudioOperEntity> FinAudioOperBySpeed(AddClipContent clipContent, double speed, int maxLength)
        {
            var lstResult = new List<AudioOperEntity>();

            var clipSpeed = ClipHelper.GetSpeed(clipContent.Resource);
            // Only a speed below the clip's current speed can lengthen it; otherwise the list
            // stays empty.
            if (speed < clipSpeed)
            {
                var speedDuration = GetAudioSpeedDuration(clipContent, speed, maxLength);
                var endTime = clipContent.BeginTime + TimeConverter.GetOut(speedDuration);

                var segments = GetSegments(clipContent.TrackID);

                // The clip to check is the first one in list order that begins after this clip's
                // current EndTime; with none, nothing needs to move.
                var followClip = segments.FirstOrDefault(t => t.BeginTime > clipContent.EndTime);
                if (followClip == null)
                {
                    return lstResult;
                }
                else if (endTime < followClip.BeginTime)
                {
                    return lstResult;
                }
                else
                {
                    // Every clip that begins after this clip is shifted by the same overlap, so
                    // the gaps between the later clips are kept.
                    var change = TimeConverter.GetFPSLength(endTime - followClip.BeginTime);
                    segments.ForEach(t =>
                    {
                        if (t.BeginTime > clipContent.BeginTime)
                        {
                            lstResult.Add(new AudioOperEntity()
                            {
                                Action = AudioOperAction.UpdateBeginTime,
                                ClipContent = t,
                                BeginTime = t.BeginTime + change,
                                EndTime = t.EndTime + change
                            });
                        }
                    });
                }
            }

            return lstResult;
        }
        #endregion

        #region Update method
        /// <summary>
        /// Update begintime or endtime
        /// </summary>
        /// <param name="clipContent">音频clipContent</param>
        /// <param name="beginTime">开始时间</param>
        /// <param name="endTime">结束时间</param>
        /// <returns></returns>
        public CommandModel UpdateBeginEndTime(AddClipContent clipContent, int beginTime, int endTime)
        {
            var moveIndex = CalcSameTrackMoveIndex(clipContent, beginTime, endTime);
            clipContent.BeginTime = beginTime;
            clipContent.EndTime = endTime;

            var command = new CommandModel();

            command.Combine(ToDeleteAudioEffectCommand(clipContent));
            // Important: 时间更新后更新BlankLength
            clipContent.BlankLength = clipContent.BeginTime.ToString();
            command.Combine(AudioAlterContent.ToCommandObject(clipContent, moveIndex));

            // UpdateAudioFilter places the rebuilt filters from the BlankLength set just above, so
            // it must run after that assignment and after the delete commands are built.
            UpdateAudioFilter(clipContent, false);

            command.Combine(ToAddAudioEffectCommand(clipContent));

            //排序
            DbHelper.AudioContext.Sort(clipContent.TrackID);

            return command;
        }

        /// <summary>
        /// Works out where the clip will sit once it has new times, without touching the stored
        /// clips: it makes lightweight copies in which only this clip carries the new times, sorts
        /// them by BeginTime and returns this clip's position. Example: clips at 0, 100 and 200,
        /// with the first moved to 150, sort as 100, 150, 200 and return 1. OrderBy is stable, so
        /// clips with equal times keep their track order.
        /// </summary>
        private int CalcSameTrackMoveIndex(AddClipContent clipContent, int beginTime, int endTime)
        {
            var lstResult = DbHelper.AudioContext.GetSegments<AddClipContent>(clipContent.TrackID).Select(t =>
             {
                 if (t.ID == clipContent.ID)
                 {
                     AddClipContent clipTemp = new AddClipContent()
                     {
                         ID = t.ID,
                         BeginTime = beginTime,
                         EndTime = endTime,
                         Index = t.Index
                     };
                     return clipTemp;
                 }
                 else
                 {
                     AddClipContent clipTemp = new AddClipContent()
                     {
                         ID = t.ID,
                         BeginTime = t.BeginTime,
                         EndTime = t.EndTime,
                         Index = t.Index
                     };
                     return clipTemp;
                 }
             }).OrderBy(t => t.BeginTime).ToList();

            var temp = lstResult.FirstOrDefault(t => t.ID == clipContent.ID);

            // Gives -1 when no clip on the track has this ID.
            return lstResult.IndexOf(temp);
        }

        #endregion

        #region
        /// <summary>
        /// TrackLogic first adjusts the trim to the clip's speed and source limits. The result is
        /// then trimmed further so that the clip does not run into its list neighbours. Returns
        /// false when TrackLogic rejects the trim or when both changes end up as zero.
        /// </summary>
        public bool CanTrim(AddClipContent clipContent, int leftChanged, int rightChanged,
            out int newLeftChanged, out int newRightChanged)
        {
            var clipSpeedProperty = ClipHelper.GetSpeedPropertyLength(clipContent);
            using (TrackLogic trackLogic = new TrackLogic())
            {
                if (!trackLogic.CanTrim(clipContent, clipSpeedProperty, leftChanged, rightChanged,
                    out newLeftChanged, out newRightChanged))
                {
                    return false;
                }
            }

            var clipContentList = GetSegments(clipContent.TrackID);
            // The neighbours are taken by list position, so this relies on the track's segments
            // being in timeline order.
            var index = clipContentList.IndexOf(clipContent);
            AddClipContent leftClipContent = null;
            if (index - 1 >= 0)
            {
                leftClipContent = clipContentList[index - 1];
            }

            AddClipContent rightClipContent = null;
            if (index + 1 < clipContentList.Count)
            {
                rightClipContent = clipContentList[index + 1];
            }

            // Only a leftward extension (a negative change) can reach the left neighbour. The
            // change is then reduced by how far the new begin would run into that neighbour's
            // EndTime, converted with TimeConverter.GetFPSLength.
            if (leftClipContent != null && newLeftChanged < 0)
            {
                var leftBeginTime = clipContent.BeginTime + newLeftChanged;
                if (leftBeginTime <= leftClipContent.EndTime)
                {
                    var newLeftEndTime = TimeConverter.GetFPSLength(leftClipContent.EndTime);
                    newLeftChanged += newLeftEndTime - leftBeginTime;
                }
            }

            // Only a rightward extension (a positive change) can reach the right neighbour; the
            // change is cut back so the new end stops at that neighbour's BeginTime, converted
            // with TimeConverter.GetOut.
            if (rightClipContent != null && newRightChanged > 0)
            {
                var rightEndTime = clipContent.EndTime + newRightChanged;
                if (rightEndTime > rightClipContent.BeginTime)
                {
                    var newRightEndTime = TimeConverter.GetOut(rightClipContent.BeginTime);
                    newRightChanged += newRightEndTime - rightEndTime;
                }
            }

            if (newLeftChanged == 0 && newRightChanged == 0)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// 添加音频
        /// </summary>
        /// <param name="startTime">音频的开始时间</param>
        /// <param name="materialModel">音频素材</param>
        /// <param name="trackId">音频的轨道id</param>
        /// <param name="clipIn">in点</param>
        ///  <param name="duration">持续时间</param>
        /// <param name="speed">速度</param>
        /// <param name="reverse">反转</param>
        /// <param name="filterContentList">滤镜集合</param>
        /// <param name="isSplit">是否为分割出的音频</param>
        public Tuple<AddClipContent, CommandModel> AddAudio(int startTime, MaterialModel materialModel, string trackId,
            int clipIn,int duration, double speed, bool reverse, List<AddFilterContent> filterContentList = null, bool isSplit = false)
        {
            var index = GetIndexByStartTime(startTime, trackId);

            if (duration < TimeConverter.GetMinFPS())
                return null;

            // Out is derived from the duration with TimeConverter.GetOut, so In/Out and duration
            // are converted rather than simply added.
            var clipOut = clipIn + TimeConverter.GetOut(duration);
            var clipContent = CreateClipContent(index, startTime, materialModel, trackId, clipIn, clipOut);
            AddAudioEffects(clipContent, filterContentList, isSplit);
            UpdateResourceAndMltService(clipContent, speed, reverse);

            return Tuple.Create(clipContent, AddAudio(clipContent));
        }

        /// <summary>
        /// The clip is stored and its add command built before UpdateClipContentSource fills
        /// SourceStart and SourceDuration from In/Out and the speed encoded in Resource.
        /// </summary>
        public CommandModel AddAudio(AddClipContent audioClipContent)
        {
            DbHelper.AudioContext.Add(audioClipContent);
            var command = ToAddCommand(audioClipContent);
            UpdateClipContentSource(audioClipContent);
            return command;
        }

        /// <summary>
        /// Leaves EffectIds untouched when no filters are supplied; otherwise the fade and volume
        /// values are read from the given list and rebuilt against the new clip's own timing.
        /// </summary>
        private void AddAudioEffects(AddClipContent audioClipContent, IList<AddFilterContent> filterContentList, bool isSplit)
        {
            if (filterContentList == null || filterContentList.Count == 0)
            {
                return;
            }

            int fadeIn;
            int fadeOut;
            double volume;
            GetAudioEffect(filterContentList, out fadeIn, out fadeOut, out volume);
            
            // For a split clip the fade-in is dropped and the fade-out is capped at the clip's
            // length, converted with GetFPSLength.
            if (isSplit)
            {
                var clipIn = int.Parse(audioClipContent.In);
                var clipOut = int.Parse(audioClipContent.Out);
                var duration = clipOut - clipIn;
                var clipDuration = TimeConverter.GetFPSLength(duration);
                if (fadeOut > clipDuration)
                {
                    fadeOut = clipDuration;
                }

                fadeIn = 0;
            }

            var volumeProperty = new VolumeProperty { Gain = volume.ToString() };
            UpdateAudioFade(audioClipContent, fadeIn, fadeOut, volumeProperty);
        }

        public CommandModel DeleteAudio(AddClipContent audioClipContent)
        {
            // The clip is removed from storage first; the delete commands are still built from the
            // clip's own EffectIds, which this leaves unchanged.
            DbHelper.AudioContext.Delete(audioClipContent);
            return ToDeleteCommand(audioClipContent);
        }

        /// <summary>
        /// Shifts In and Out by the two changes and places the clip at beginTime with the new
        /// length. Example: In 10 and Out 110 with changes +5 and -10 give In 15, Out 100 and
        /// EndTime beginTime + 85. Filters are not rebuilt here, so their positions are not updated
        /// for the new times.
        /// </summary>
        public CommandModel MoveTrimAudio(AddClipContent clipContent, int beginTime, int leftChanged, int rightChanged)
        {
            var newInTemp = int.Parse(clipContent.In) + leftChanged;
            var newOutTemp = int.Parse(clipContent.Out) + rightChanged;

            var diffTemp = newOutTemp - newInTemp;

            clipContent.In = newInTemp.ToString();
            clipContent.Out = newOutTemp.ToString();
            var moveIndex = CalcSameTrackMoveIndex(clipContent, beginTime, beginTime+diffTemp);
            clipContent.BeginTime = beginTime;
            clipContent.EndTime = beginTime+diffTemp;

            UpdateClipContentSource(clipContent);

            var command = AudioAlterContent.ToCommandObject(clipContent, moveIndex);
            DbHelper.AudioContext.Sort(clipContent.TrackID);
            return command;
        }

        /// <summary>
        /// The left trim is applied before the right one; each returns an alter command at the
        /// clip's stored Index. The source range is recomputed once after both.
        /// </summary>
        public CommandModel TrimAudio(AddClipContent audioClipContent, int leftChanged, int rightChanged)
        {
            var command = new CommandModel();
            if (leftChanged != 0)
            {               
                command.Combine(Trim(audioClipContent, (int)TrimClipAlignment.LEFT, leftChanged));
            }

            if (rightChanged != 0)
            {              
                command.Combine(Trim(audioClipContent, (int)TrimClipAlignment.RIGHT, rightChanged));
            }

            UpdateClipContentSource(audioClipContent);

            return command;
        }

        /// <summary>
        /// Re-fits the clip's existing fades to its current length through UpdateAudioFilter, with
        /// delete commands built before the rebuild and add commands after it.
        /// </summary>
        public CommandModel UpdateAudioEffects(AddClipContent audioClipContent , bool isSplit)
        {
            var command = new CommandModel();
            command.Combine(ToDeleteAudioEffectCommand(audioClipContent));
            UpdateAudioFilter(audioClipContent,isSplit);
            command.Combine(ToAddAudioEffectCommand(audioClipContent));

            return command;
        }

        /// <summary>
        /// Update fadein fadeout and volume
        /// </summary>
        /// <param name="audioClipContent">音频源</param>
        /// <param name="fadeIn">淡入的时长</param>
        /// <param name="fadeOut">淡出的时长</param>
        /// <param name="volume">音量值</param>
        /// <returns></returns>
        public CommandModel UpdateAudioEffects(AddClipContent audioClipContent, int fadeIn, int fadeOut, double volume)
        {
            var command = new CommandModel();
            command.Combine(ToDeleteAudioEffectCommand(audioClipContent));

            var volumeProperty = new VolumeProperty { Gain = volume.ToString() };
            UpdateAudioFade(audioClipContent, fadeIn, fadeOut, volumeProperty);

            command.Combine(ToAddAudioEffectCommand(audioClipContent));

            return command;
        }

        /// <summary>
        /// 更新速度
        /// </summary>
        /// <param name="audioClipContent">音频</param>
        /// <param name="maxLength"></param>
        /// <param name="speed"></param>
        /// <param name="realSpeed">实际倍速</param>
        /// <param name="reverse"></param>
        public CommandModel SpeedAudio(AddClipContent audioClipContent, int maxLength, double speed, double realSpeed, bool reverse)
        {
            var command = new CommandModel();
            SetSpeedAndReverse(audioClipContent, maxLength, speed, realSpeed, reverse);
            command.Combine(AudioAlterContent.ToCommandObject(audioClipContent, audioClipContent.Index));

            return command;
        }

        #endregion

        #region Volume
        public void Dispose()
        {

        }

        /// <summary>
        /// Scans the fixed track "AudioTrack0" whatever the clip's TrackID, with this clip taken
        /// out of a copy of the list. The left clip is the last one that contains startTime; the
        /// right clip is the first one that begins after startTime and no later than endTime, and
        /// the scan stops there.
        /// </summary>
        private void GetAudioClipAdjacent(AddClipContent audioClipContent, int startTime, int endTime, out AddClipContent leftAudioClip, out AddClipContent rightAudioClip)
        {
            leftAudioClip = null;
            rightAudioClip = null;
            var audioClipContentList = new List<AddClipContent>();
            audioClipContentList.AddRange(DbHelper.AudioContext.GetSegments<AddClipContent>("AudioTrack0"));
            audioClipContentList.Remove(audioClipContent);
            foreach (var clipContent in audioClipContentList)
            {
                var clipBeginTime = clipContent.BeginTime;
                var clipEndTime = clipContent.EndTime;
                if (startTime >= clipBeginTime && startTime <= clipEndTime)
                {
                    leftAudioClip = clipContent;
                }
                if (startTime < clipBeginTime && endTime >= clipBeginTime)
                {
                    rightAudioClip = clipContent;
                    return;
                }
            }

        }

        /// <summary>
        /// Removes the moving clip from the list passed in, so the caller's list is changed. For
        /// each other clip that overlaps the range [startTime, endTime] it plans a delete or a
        /// resize, and clips wholly outside the range are left out of the result.
        /// </summary>
        private List<AudioOperEntity> GetTrimAndDelete(AddClipContent audioClipContent, int startTime, int endTime, List<AddClipContent> audioClipContentList)
        {
            List<AudioOperEntity> lstResult = new List<AudioOperEntity>();

            audioClipContentList.Remove(audioClipContent);

            int minFPs = TimeConverter.GetMinFPS();
            foreach (var clipContent in audioClipContentList)
            {
                var clipBeginTime = clipContent.BeginTime;
                var clipEndTime = clipContent.EndTime;
                // A clip that contains startTime is cut back to end at startTime. Example: a clip
                // beginning at 100 with Duration 200 and a startTime of 150 gives Change 50 - 200
                // = -150. When less than the minimum frame length would remain, the clip is
                // deleted instead.
                if (startTime <= clipEndTime && startTime >= clipBeginTime)
                {
                    var diffStartTime = startTime - clipBeginTime;
                    if (diffStartTime < minFPs)
                    {
                        lstResult.Add(new AudioOperEntity()
                        {
                            Action = AudioOperAction.Delete,
                            ClipContent = clipContent
                        });
                    }
                    else
                    {
                        var change = diffStartTime - clipContent.Duration;
                        lstResult.Add(new AudioOperEntity()
                        {
                            Action = AudioOperAction.UpdateEndTime,
                            ClipContent = clipContent,
                            Change = change
                        });
                    }

                }
                else if (startTime < clipBeginTime && endTime >= clipBeginTime)
                {
                    var diffEndTime = clipEndTime - endTime;
                    if (diffEndTime < minFPs)
                    {
                        lstResult.Add(new AudioOperEntity()
                        {
                            Action = AudioOperAction.Delete,
                            ClipContent = clipContent
                        });
                    }
                    else
                    {
                        var change = clipContent.Duration - diffEndTime;
                        lstResult.Add(new AudioOperEntity()
                        {
                            Action = AudioOperAction.UpdateBeginTime,
                            ClipContent = clipContent,
                            Change = change
                        });
                    }
                }
            }

            return lstResult;
        }

        /// <summary>
        /// The gain is turned into text, and the fades are applied as given, without clamping.
        /// </summary>
        public CommandModel ChangeAudioProperties(AddClipContent in_stClipContent, double in_dGain, int in_iFadeIn, int in_iFadeOut)
        {
            VolumeProperty propTemp = new VolumeProperty
            {
                Gain = in_dGain.ToString()
            };
            return GetFadeUpdateCommand(in_stClipContent, in_iFadeIn, in_iFadeOut, propTemp);
        }

        /// <summary>
        /// Does the same rebuild as UpdateAudioFade, but wraps it in delete and add commands and
        /// sorts the track first. The delete commands must be built before EffectIds is cleared.
        /// </summary>
        private CommandModel GetFadeUpdateCommand(AddClipContent audioContent, int fadeIn, int fadeOut, VolumeProperty volumeProperty)
        {
            var command = new CommandModel();

            var blankLength = int.Parse(audioContent.BlankLength);
            DbHelper.AudioContext.Sort(audioContent.TrackID);

            command.Combine(ToDeleteAudioEffectCommand(audioContent));
            audioContent.EffectIds.Clear();

            var fadeInStartTimeTemp = blankLength;
            var fadeInEndTimeTemp = blankLength + Math.Max(0, fadeIn - 1);

            var clipIn = int.Parse(audioContent.In);
            var clipOut = int.Parse(audioContent.Out);

            //特效
            var fadeOutStartTimeTemp = blankLength + clipOut - Math.Max(0, fadeOut - 1) - clipIn;
            var fadeOutEndTimeTemp = blankLength + clipOut - clipIn;
            if (fadeIn != 0 && fadeInStartTimeTemp != fadeInEndTimeTemp)
            {
                var fadeInDictionaryValue = new VolumeFadeInProperty { End = volumeProperty.Gain }.ToDictionaryByDataMember();
                var dicVolumeFadeIn = fadeInDictionaryValue.ToDictionary(k => (object)k.Key, k => k.Value);
                var audioFilterContentFadeIn = new AddFilterContent
                {
                    In = fadeInStartTimeTemp.ToString(),
                    Out = fadeInEndTimeTemp.ToString(),
                    Title = "volumefadein",
                    TrackID = audioContent.TrackID,
                    Index = -1,
                    RawModel = audioContent.RawModel,
                    Property = dicVolumeFadeIn
                };
                audioContent.EffectIds.Add(audioFilterContentFadeIn);
            }

            var volumeDictionaryValue = volumeProperty.ToDictionaryByDataMember();

            var dicVolume = volumeDictionaryValue.ToDictionary(k => (object)k.Key, k => k.Value);
            if (volumeProperty.Gain != "1")
            {
                var audioFilterContentVolume = new AddFilterContent
                {
                    In = fadeInEndTimeTemp.ToString(),
                    Out = fadeOutStartTimeTemp.ToString(),
                    Title = "volume",
                    TrackID = audioContent.TrackID,
                    Index = -1,
                    Property = dicVolume,
                    RawModel = audioContent.RawModel,
                };
                audioContent.EffectIds.Add(audioFilterContentVolume);
            }

            if (fadeOut != 0 && fadeOutStartTimeTemp != fadeOutEndTimeTemp)
            {
                var fadeOutDictionaryValue = new VolumeFadeOutProperty { Gain = volumeProperty.Gain }.ToDictionaryByDataMember();
                var dicVolumeFadeOut = fadeOutDictionaryValue.ToDictionary(k => (object)k.Key, k => k.Value);
                var audioFilterContentFadeOut = new AddFilterContent
                {
                    In = fadeOutStartTimeTemp.ToString(),
                    Out = fadeOutEndTimeTemp.ToString(),
                    Title = "volumefadeout",
                    TrackID = audioContent.TrackID,
                    Index = -1,
                    RawModel = audioContent.RawModel,
                    Property = dicVolumeFadeOut
                };
                audioContent.EffectIds.Add(audioFilterContentFadeOut);
            }
            command.Combine(ToAddAudioEffectCommand(audioContent));

            return command;
        }
        #endregion

        #region SpeedTime
        public bool CheckUseSpeed(AddClipContent audioClipContent, double speed)
        {
            // The length at the new speed is SourceDuration / speed, truncated to an int; a speed
            // that would leave less than the minimum frame length is refused.
            var maxOutTime = TimeConverter.GetOut((int)(audioClipContent.SourceDuration / speed));

            if (maxOutTime < TimeConverter.GetMinFPS())
            {
                return false;
            }
            return true;
        }



        /// <summary>
        /// Maps the source range to the sped-up timeline: In is SourceStart / speed rounded away
        /// from zero, and the length is SourceDuration / speed truncated. Example: SourceStart 100
        /// and SourceDuration 300 at speed 2 give In 50 and a length of 150 before GetOut. Out, and
        /// the total frame count at this speed, are both capped at maxLength.
        /// </summary>
        private void SetSpeed(AddClipContent audioClipContent, double speed, int maxLength)
        {
            var sourceStart = audioClipContent.SourceStart;
            var sourceDuration = audioClipContent.SourceDuration;

            var newIn_frame = (int)Math.Round(sourceStart / speed, MidpointRounding.AwayFromZero);
            var newDuration_frame = (int)(sourceDuration / speed);
            var newOut_frame = newIn_frame + TimeConverter.GetOut(newDuration_frame);
            if (newOut_frame > maxLength)
            {
                newOut_frame = maxLength;
            }

            audioClipContent.In = $"{newIn_frame}";
            audioClipContent.Out = $"{newOut_frame}";

            var sourceSpeedTotalFrames_frame = (int)(audioClipContent.RawModel.FpsLength / speed);
            audioClipContent.SourceSpeedTotalFrames = sourceSpeedTotalFrames_frame > maxLength ? maxLength: sourceSpeedTotalFrames_frame;
            // EndTime follows the new In/Out length, with BeginTime kept, so the clip grows or
            // shrinks from its left edge.
            audioClipContent.EndTime = audioClipContent.BeginTime + newOut_frame - newIn_frame;
        }

        /// <summary>
        /// Does the same arithmetic as SetSpeed without changing the clip, and returns the
        /// resulting length converted with GetFPSLength.
        /// </summary>
        internal int GetAudioSpeedDuration(AddClipContent audioClipContent, double speed, int maxLength)
        {
            var sourceStart = audioClipContent.SourceStart;
            var sourceDuration = audioClipContent.SourceDuration;

            var newIn_frame = (int)Math.Round(sourceStart / speed, MidpointRounding.AwayFromZero);
            var newDuration_frame = (int)(sourceDuration / speed);
            var newOut_frame = newIn_frame + TimeConverter.GetOut(newDuration_frame);

            if (newOut_frame > maxLength)
            {
                newOut_frame = maxLength;
            }

            return TimeConverter.GetFPSLength(newOut_frame - newIn_frame);
        }

        /// <summary>
        /// The old reverse flag is read from Resource before UpdateResourceAndMltService overwrites
        /// it, so this order is required. When the flag flips, SourceStart is mirrored inside the
        /// material so that the same stretch of audio is kept when played backwards.
        /// </summary>
        private void SetSpeedAndReverse(AddClipContent audioClipContent, int maxLength, double setSpeed, double speed, bool reverse)
        {
            var isReverse = GetIsReverse(audioClipContent.Resource);
            if (!isReverse.Equals(reverse))
            {
                var sourceStart = audioClipContent.SourceStart;
                var sourceDuration = audioClipContent.SourceDuration;
                var end_ms = sourceStart + TimeConverter.GetOut(sourceDuration);
                sourceStart = TimeConverter.GetOut(audioClipContent.RawModel.FpsLength) - end_ms;
                audioClipContent.SourceStart = sourceStart;
            }

            // Timing uses speed, the realSpeed passed in by SpeedAudio, while the Resource prefix
            // uses setSpeed.
            SetSpeed(audioClipContent, speed, maxLength);
            UpdateResourceAndMltService(audioClipContent, setSpeed, reverse);
        }

        /// <summary>
        /// 更新资源信息
        /// </summary>
        /// <param name="audioClipContent">音频对象</param>
        /// <param name="speed">倍率</param>
        /// <param name="reverse">是否反向</param>
        private void UpdateResourceAndMltService(AddClipContent audioClipContent, double speed, bool reverse)
        {
            var resource = audioClipContent.RawModel.PreviewPath;

            if (speed != 1)
            {
                resource = $@"{(reverse ? "-" : "")}{speed}:{resource}";
            }
            else
            {
                resource = (reverse ? "-1:" : "") + resource;
            }

            audioClipContent.Resource = resource;
            audioClipContent.MltService = (speed == 1 && !reverse) ? "avformat" : "timewarp";
        }

        public bool GetIsReverse(string resource)
        {
            // A Resource is reversed when it starts with "-", which matches the prefix written by
            // UpdateResourceAndMltService.
            return resource.StartsWith("-");
        }

        /// <summary>
        /// Parses the text before the first ':' after dropping a leading '-'. Example: "-2:path"
        /// gives 2. When that text is not a number, as with a bare path without a prefix, the speed
        /// is 1.
        /// </summary>
        public double GetSpeedValue(string resource)
        {
            var reverse = GetIsReverse(resource);
            var split = resource.Split(':');
            if (split.Length > 0)
            {
                var firstValue = split[0];
                if (reverse)
                {
                    firstValue = firstValue.TrimStart('-');
                }

                double speed;
                if (double.TryParse(firstValue, out speed))
                {
                    return speed;
                }
            }

            return 1;
        }

        private void UpdateClipContentSource(AddClipContent clipContent)
        {
            var speed = GetSpeedValue(clipContent.Resource);
            CalculateSource(clipContent, speed);
        }

        /// <summary>
        /// Converts the timeline In/Out back to source frames. SourceStart is In times the actual
        /// speed, truncated, and SourceDuration is the converted length times the actual speed,
        /// rounded away from zero.
        /// </summary>
        private void CalculateSource(AddClipContent clipContent, double speed)
        {
            var sourceIn = int.Parse(clipContent.In);
            var sourceDuration = TimeConverter.GetFPSLength(int.Parse(clipContent.Out) - sourceIn);
            var actualSpeed = CalculationActualSpeed(clipContent.RawModel.FpsLength, speed);
            clipContent.SourceStart = (int)(sourceIn * actualSpeed);
            clipContent.SourceDuration = (int)Math.Round(sourceDuration * actualSpeed, MidpointRounding.AwayFromZero);
        }

        /// <summary>
        /// Yields the speed that the whole material really plays at once its length is rounded to
        /// whole frames, rounded to two decimals. Example: FpsLength 1000 at speed 7 gives
        /// round(142.86) = 143 frames, and 1000 / 143 = 6.99.
        /// </summary>
        private double CalculationActualSpeed(int fpsLength, double speed)
        {
            var newFpsLength = Math.Round(fpsLength / speed, MidpointRounding.AwayFromZero);
            return Math.Round(fpsLength / newFpsLength, 2);
        }
        /// <summary>
        /// 从左右裁剪
        /// </summary>
        /// <param name="audioClipContent">音频数据</param>
        /// <param name="alignment">0表示为左，1位右</param>
        /// <param name="changed">裁剪长度</param>
        /// <returns></returns>
        private CommandModel Trim(AddClipContent audioClipContent, int alignment, int changed)
        {
            var newIn = 0;
            var newOut = 0;

            // A left trim keeps the right edge fixed: only In changes, and BeginTime is moved so
            // that EndTime stays put.
            if (alignment == (int)TrimClipAlignment.LEFT) //如果从左边
            {
                TrimLeft(audioClipContent, changed, out newIn, out newOut);
                var durationTemp = newOut - newIn;
                audioClipContent.In = newIn.ToString();
                audioClipContent.BeginTime = audioClipContent.EndTime - durationTemp;
            }
            else
            {
                // A right trim keeps the left edge fixed: only Out changes, and EndTime moves with
                // the new length.
                TrimRight(audioClipContent, changed, out newIn, out newOut);
                var durationTemp = newOut - newIn;
                audioClipContent.Out = newOut.ToString();
                audioClipContent.EndTime = audioClipContent.BeginTime + durationTemp;
            }

            return AudioAlterContent.ToCommandObject(audioClipContent, audioClipContent.Index);
        }

        /// <summary>
        /// 从左边裁剪
        /// </summary>
        /// <param name="audioClipContent">音频数据</param>
        /// <param name="changed">裁剪时长</param>
        /// <param name="newIn">新的in</param>
        /// <param name="newOut">新的out</param>
        private void TrimLeft(AddClipContent audioClipContent, int changed, out int newIn, out int newOut)
        {
            // A positive change shortens the clip from the left; it is ignored when the result
            // would fall below the clip's minimum length. A negative change lengthens the clip,
            // clamped so that neither the timeline begin nor In goes below 0.
            var minLength = ClipHelper.GetClipContentMinFPS(audioClipContent);
            newIn = int.Parse(audioClipContent.In);
            newOut = int.Parse(audioClipContent.Out);

            if (changed > 0)
            {
                var newDuration = audioClipContent.Duration - changed;
                if (newDuration >= minLength)
                {
                    newIn = newOut - TimeConverter.GetOut(newDuration);
                }
            }
            else
            {
                // Here changed is negative, so subtracting it lengthens the clip.
                var newDuration = audioClipContent.Duration - changed;
                var newBeginTime = audioClipContent.EndTime - TimeConverter.GetOut(newDuration);

                newBeginTime = Math.Max(0, newBeginTime);
                newDuration = TimeConverter.GetFPSLength(audioClipContent.EndTime - newBeginTime);

                newIn = Math.Max(newOut - TimeConverter.GetOut(newDuration), 0);
            }
        }

        /// <summary>
        /// 从右边裁剪
        /// </summary>
        /// <param name="audioClipContent">音频数据</param>
        /// <param name="changed">裁剪时长</param>
        /// <param name="newIn">新的in</param>
        /// <param name="newOut">新的out</param>
        private void TrimRight(AddClipContent audioClipContent, int changed, out int newIn, out int newOut)
        {
            var fpsLength = audioClipContent.RawModel.FpsLength;
            var speed = ClipHelper.GetSpeed(audioClipContent.Resource);
            // The material's total length at the current speed is FpsLength / speed, truncated to
            // an int.
            var totalDuration = (int)(fpsLength / speed);

            var minLength = ClipHelper.GetClipContentMinFPS(audioClipContent);
            newIn = int.Parse(audioClipContent.In);
            newOut = int.Parse(audioClipContent.Out);

            // Extending right is capped where Out reaches the end of the material at the current
            // speed. For example, fpsLength 1000 at speed 2 allows Out up to 499.
            if (changed > 0)
            {
                var newDuration = audioClipContent.Duration + changed;
                if (newDuration > totalDuration - newIn)
                {
                    newDuration = totalDuration - newIn;
                }

                newOut = newIn + TimeConverter.GetOut(newDuration);
            }
            else
            {
                // A shrink that would fall below the minimum length is ignored, and Out is left as
                // it was.
                var newDuration = audioClipContent.Duration + changed;
                if (newDuration >= minLength)
                {
                    newOut = newIn + TimeConverter.GetOut(newDuration);
                }
            }
        }
        #endregion
    }
}
#endregion
