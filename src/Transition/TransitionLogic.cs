/*
 * Decides whether a transition can sit between two clips on a track, sizes it in frames, stores it
 * and builds the command models that add or remove it. Adding a transition looks up both clips,
 * runs CanApplyTransionType (which may switch the type and shorten the time) and falls back to
 * CanApplyTransion from the requested values. CreateTransitionContent then turns the accepted type
 * and time into In/Out frame counts and begin/end times, and Add(TransitionContent) stores the
 * result and builds the add command. Updates and edits emit a delete command followed by an add
 * command. All lookups and writes go through the shared DbHelper contexts, which Dispose releases.
 */
using MovieMaker.Communication;
using MovieMaker.DataBase.ProfessionalTrack.DbContext;
using MovieMaker.Infrastructure.Helpers;
using MovieMaker.LogFactory;
using MovieMaker.Models;
using MovieMaker.Models.JsonModels;
using MovieMaker.Models.Model.EnumType;
using MovieMaker.ProjectService.ProfessionalTrack.Logic.Media;
using MovieMaker.ProjectService.ProfessionalTrack.Logic.Transition.Cmd;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace MovieMaker.ProjectService.ProfessionalTrack.Logic.Transition
{
    /// <summary>
    /// 转场
    /// </summary>
    public class TransitionLogic : BaseLogic, IDisposable
    {
        /// <summary>
        /// Transition lengths in seconds, in ascending order. GetPreTransitionTime steps down this
        /// list one entry at a time when a transition does not fit.
        /// </summary>
        private static readonly double[] TransitionTimes = new double[] { 0.3, 0.5, 1.0, 1.5, 2.0 };
        /// <summary>
        /// Shortest transition time in seconds. Both checks reject any final time below it, and
        /// GetPreTransitionTime never returns less.
        /// </summary>
        private const double defaultMinDuration = 0.3;
        #region Commands
        /// <summary>
        /// 生成添加转场的命令
        /// </summary>
        /// <param name="transitionContent"></param>
        /// <returns></returns>
        private CommandModel ToAddTransitionCommand(TransitionContent transitionContent)
        {
            // The clips are looked up on the transition's own track. Their Index values overwrite
            // Index_A and Index_B, replacing any list positions that Add wrote earlier.
            List<AddClipContent> mediaList = DbHelper.TrackContext.GetSegments<AddClipContent>(transitionContent.TrackID);
            AddClipContent preClip = mediaList.FirstOrDefault(t => t.ID == transitionContent.ClipAID);
            AddClipContent nextClip = mediaList.FirstOrDefault(t => t.ID == transitionContent.ClipBID);
            if (preClip != null && nextClip != null)
            {
                transitionContent.Index_A = preClip.Index;
                transitionContent.Index_B = nextClip.Index;
                return TransitionAddContent.ToCommandObject(transitionContent);
            }
            else
            {
                // If either clip is missing, no command is built and the caller receives null
                // instead.
                _logger?.Log(LogType.Trace, $"Exec Transition UpdateBeginEndTime Can't find Transition A B Clip:clipA:{transitionContent.ClipAID},clipB:{transitionContent.ClipBID}", null);
                return null;
            }

        }
        /// <summary>
        /// 生成删除转场的命令
        /// </summary>
        /// <param name="transitionContent"></param>
        /// <returns></returns>
        private CommandModel ToDeleteTransitionCommand(TransitionContent transitionContent)
        {
            // The delete command is built from the transition alone, without looking up its clips.
            return TransitionDeleteContent.ToCommandObject(transitionContent);
        }
        #endregion
        #region AddTransition
        private CommandModel Delete(TransitionContent transitionContent)
        {
            // The transition is removed from the store before its command is built. The command
            // uses the same object that was passed in.
            DbHelper.TransitionContext.Delete(transitionContent);
            return ToDeleteTransitionCommand(transitionContent);
        }
        private Tuple<TransitionContent, CommandModel> Add(MaterialModel material, double transTime, TransitionType transitionType, string clipA, string clipB)
        {
            CommandModel commandModel = new CommandModel();
            // Clips are looked up with an empty track id, which is also GetAllTransition's
            // default, rather than with a specific track.
            var mediaList = DbHelper.TrackContext.GetSegments<AddClipContent>("");
            AddClipContent preClip = mediaList.FirstOrDefault(t => t.ID == clipA);
            AddClipContent nextClip = mediaList.FirstOrDefault(t => t.ID == clipB);
            if (preClip == null || nextClip == null)
            {
                return null;
            }

            // Working copies, so the changes the first check makes through ref can be thrown away
            // if that check fails.
            TransitionType tranType = transitionType;
            double tranTime = transTime;
            // The first check may turn a Transition into To or From and shorten the time. If it
            // fails, the requested values are restored and CanApplyTransion retries with the type
            // held fixed, so it can only shorten the time.
            if (!CanApplyTransionType(preClip, nextClip, ref tranType, ref tranTime))
            {
                tranType = transitionType;
                tranTime = transTime;
                if (!CanApplyTransion(preClip, nextClip, ref tranType, ref tranTime))
                {
                    return null;
                }
            }

            // The type and time passed here are the ones the accepted check settled on, so they
            // may differ from the request.
            TransitionContent transitionContent = CreateTransitionContent(preClip, nextClip, tranType, material, tranTime);
            // Null here means CalcTransitionInOutFromMaterial did not handle the type.
            if (transitionContent == null)
            {
                return null;
            }
            // Add stores the transition and builds its add command.
            commandModel = Add(transitionContent);
            return Tuple.Create(transitionContent, commandModel);
        }
        private CommandModel Add(TransitionContent transitionContent)
        {
            // The lookup is limited to the transition's own track, so clips on other tracks are
            // not found.
            var mediaList = DbHelper.TrackContext.GetSegments<AddClipContent>(transitionContent.TrackID);
            AddClipContent preClip = mediaList.Find(t => t.ID == transitionContent.ClipAID);
            AddClipContent nextClip = mediaList.Find(t => t.ID == transitionContent.ClipBID);

            // These are positions in the track list. ToAddTransitionCommand replaces them with the
            // clips' own Index values when it finds both clips.
            transitionContent.Index_A = mediaList.IndexOf(preClip);
            transitionContent.Index_B = mediaList.IndexOf(nextClip);

            // The transition is stored before the command is built. If a clip is missing, the
            // transition stays stored while the returned command is null.
            DbHelper.TransitionContext.Add(transitionContent);

            return ToAddTransitionCommand(transitionContent);
        }
        /// <summary>
        /// Ses the transion type.
        /// </summary>
        /// <returns><c>true</c>, if trans could be applyed, <c>false</c> otherwise.</returns>
        /// <param name="preItem">Previous item.</param>
        /// <param name="nextItem">Next item.</param>
        /// <param name="tranType">Tran type.</param>
        /// <param name="tranTime">Tran time.</param>
        private bool CanApplyTransion(AddClipContent preItem,
                                           AddClipContent nextItem,
                                           ref TransitionType tranType,
                                           ref double tranTime)
        {
            // Binds the check to the current DbHelper's transition store.
            return CanApplyTransion(DbHelper.TransitionContext, preItem, nextItem, ref tranType, ref tranTime);
        }

        private bool CanApplyTransionType(AddClipContent preItem,
                                               AddClipContent nextItem,
                                               ref TransitionType tranType,
                                               ref double tranTime)
        {
            // Binds the type-switching check to the current DbHelper's transition store.
            return CanApplyTransionType(DbHelper.TransitionContext, preItem, nextItem, ref tranType, ref tranTime);
        }

        /// <summary>
        /// Answers yes or no only. Any type or time the checks settle on is discarded.
        /// </summary>
        public bool CanApplyTransionType(string trackId, double tranTime, TransitionType in_transitionType, string clipA, string clipB)
        {
            return CanApplyTransionType(DbHelper.TrackContext, DbHelper.TransitionContext, trackId, tranTime, in_transitionType, clipA, clipB);
        }
        /// <summary>
        /// Runs the same two-stage check as Add, limited to one track. It returns false when either
        /// clip is missing from that track.
        /// </summary>
        private bool CanApplyTransionType(TrackContext trackContext, TransitionContext transitionContext, string trackId, double tranTime, TransitionType in_transitionType, string clipA, string clipB)
        {
            var mediaList = trackContext.GetSegments<AddClipContent>(trackId);
            AddClipContent preClip = mediaList.FirstOrDefault(t => t.ID == clipA);
            AddClipContent nextClip = mediaList.FirstOrDefault(t => t.ID == clipB);
            if (preClip == null || nextClip == null)
            {
                return false;
            }

            TransitionType type = in_transitionType;
            double time = tranTime;
            if (!CanApplyTransionType(transitionContext, preClip, nextClip, ref type, ref time))
            {
                type = in_transitionType;
                time = tranTime;
                if (!CanApplyTransion(transitionContext, preClip, nextClip, ref type, ref time))
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Ses the transion.
        /// </summary>
        /// <returns><c>true</c>, if transion was set, <c>false</c> otherwise.</returns>
        /// <param name="preItem">Previous item.</param>
        /// <param name="nextItem">Next item.</param>
        /// <param name="tranType">Tran type.</param>
        /// <param name="tranTime">Tran time.</param>
        private bool CanApplyTransion(TransitionContext context,
                                           AddClipContent preItem,
                                           AddClipContent nextItem,
                                           ref TransitionType tranType,
                                           ref double tranTime)
        {
            // Keeps the type fixed and only shortens the time. minTranduration is the number of
            // frames each clip must keep outside the new transition.
            bool result = true;
            int minTranduration = 3;
            int preDuration = preItem.Duration;
            int nextDuration = nextItem.Duration;

            // Existing transitions on the preceding clip's track. They are used to subtract the
            // frames that neighbouring transitions already take from each clip.
            var tranList = context.GetSegments<TransitionContent>(preItem.TrackID);
            if (preItem != null)
            {
                preDuration = preItem.Duration;
                // A first clip has no transition on its left. Otherwise, the transition whose
                // right clip is preItem already takes its Out frames from preItem.
                if (preItem.Index > 0)
                {
                    var preTrans = tranList.FirstOrDefault(t => t.ClipBID == preItem.ID);
                    if (preTrans != null)
                        preDuration -= int.Parse(preTrans.Out);
                }
            }
            if (nextItem != null)
            {
                nextDuration = nextItem.Duration;
                var nextIndex = nextItem.Index;
                // The transition whose left clip is nextItem already takes its In frames from it,
                // so only the remainder is free for the new transition.
                var nextTrans = tranList.FirstOrDefault(t => t.ClipAID == nextItem.ID);
                if (nextTrans != null)
                    nextDuration -= int.Parse(nextTrans.In);
            }

            double tranDuration = TimeConverter.ConverterToFrame(tranTime);
            // Frame count of the minimum time. A transition that already converts to fewer frames
            // cannot be shortened further.
            int minDur = (int)TimeConverter.ConverterToFrame(defaultMinDuration);
            int minDurPre = 0;
            int minDurNext = 0;
            switch (tranType)
            {
                // To takes the whole transition from the preceding clip.
                case TransitionType.To:
                    minDurPre = (int)TimeConverter.ConverterToFrame(tranTime);

                    // The clip must be strictly longer than the transition. For example, with 40
                    // free frames and a 38-frame transition, 2 frames remain, fewer than 3, so the
                    // time steps down.
                    if (preDuration <= minDurPre)
                        result = false;
                    else if (preDuration - minDurPre < minTranduration)
                    {
                        // The time steps down only while the transition is at least the minimum
                        // frame count and above 0.3 seconds. Each recursion lowers the time, so it
                        // ends at the floor.
                        if (minDurPre < minDur)
                            result = false;
                        else if (tranTime <= defaultMinDuration)
                            result = false;
                        else
                        {
                            tranTime = GetPreTransitionTime(tranTime);
                            result = CanApplyTransion(context, preItem, nextItem,
                                                      ref tranType,
                                                      ref tranTime);
                        }
                    }

                    break;
                case TransitionType.Transition:
                    // Transition splits the frames between both clips. If the full time is 25
                    // frames and half converts to 12, the preceding clip gives 12 and the
                    // following clip gives 13.
                    minDurPre = (int)TimeConverter.ConverterToFrame(tranTime / 2.0);
                    minDurNext = (int)(TimeConverter.ConverterToFrame(tranTime) - minDurPre);

                    // The minimum frame count is split the same way, so each side has its own
                    // lower bound.
                    var minDur1 = minDur / 2;
                    var minDur2 = minDur - minDur1;

                    // The preceding clip is checked first. The following clip is checked only if
                    // the preceding one has room.
                    if (preDuration - minDurPre < minTranduration)
                    {
                        // The time is shortened only while this side's share is at least its
                        // minimum. The recursion stops when the time equals 0.3 seconds.
                        if (minDurPre < minDur1)
                            result = false;
                        else if (tranTime == defaultMinDuration)
                            result = false;
                        else
                        {
                            tranTime = GetPreTransitionTime(tranTime);
                            result = CanApplyTransion(context, preItem, nextItem, ref tranType, ref tranTime);
                        }
                    }
                    else if (nextDuration - minDurNext < minTranduration)
                    {
                        // The following clip's share is tested against its half of the minimum,
                        // with the same stop at 0.3 seconds.
                        if (minDurNext < minDur2)
                            result = false;
                        else if (tranTime == defaultMinDuration)
                            result = false;
                        else
                        {
                            tranTime = GetPreTransitionTime(tranTime);
                            result = CanApplyTransion(context, preItem, nextItem, ref tranType, ref tranTime);
                        }
                    }

                    break;
                case TransitionType.From:
                    // From takes the whole transition from the following clip, mirroring the To
                    // case.
                    minDurNext = (int)TimeConverter.ConverterToFrame(tranTime);

                    if (nextDuration <= minDurNext)
                        result = false;
                    else if (nextDuration - minDurNext < minTranduration)
                    {
                        if (minDurNext < minDur)
                            result = false;
                        else if (tranTime <= defaultMinDuration)
                            result = false;
                        else
                        {
                            tranTime = GetPreTransitionTime(tranTime);
                            result = CanApplyTransion(context, preItem, nextItem,
                                                      ref tranType, ref tranTime);
                        }
                    }

                    break;
            }

            // Because tranTime is a ref parameter, the caller sees the shortened time even when
            // the result is false.
            return result && tranTime >= defaultMinDuration;
        }
        /// <summary>
        /// 获取默认的前一个转场时间
        /// </summary>
        /// <param name="time"></param>
        /// <returns></returns>
        private double GetPreTransitionTime(double time)
        {
            // Finds the requested time in TransitionTimes by exact match and returns the entry
            // before it. For example, 1.5 gives 1.0. Both 0.3 and any value not in the list, such
            // as 0.8, give 0.3.
            var transTime = time;
            int index = 0;
            for (int i = 0; i < TransitionTimes.Length; i++)
            {
                var tTime = TransitionTimes[i];
                if (time == tTime)
                {
                    index = i;
                    break;
                }
            }
            // Index 0 covers both the first entry and no match at all. Either way the result is
            // the minimum duration.
            if (index == 0)
                transTime = defaultMinDuration;
            else
                transTime = TransitionTimes[index - 1];

            return transTime;
        }

        /// <summary>
        /// 试着转换转场的方式
        /// </summary>
        /// <param name="context"></param>
        /// <param name="preItem"></param>
        /// <param name="nextItem"></param>
        /// <param name="tranType"></param>
        /// <param name="tranTime"></param>
        /// <returns></returns>
        private bool CanApplyTransionType(TransitionContext context,
                                               AddClipContent preItem,
                                               AddClipContent nextItem,
                                               ref TransitionType tranType,
                                               ref double tranTime)
{
            // Like CanApplyTransion, but it may change the type through ref as well as shorten the
            // time. The free frames on each clip are computed the same way.
            bool result = true;
            int minTranduration = 3;
            int preDuration = preItem.Duration;
            int nextDuration = nextItem.Duration;
            var tranList = context.GetSegments<TransitionContent>(preItem.TrackID);
            if (preItem != null)
            {
                preDuration = preItem.Duration;
                if (preItem.Index > 0)
                {
                    var preTrans = tranList.FirstOrDefault(t => t.ClipBID == preItem.ID);
                    if (preTrans != null)
                        preDuration -= int.Parse(preTrans.Out);
                }
            }
            if (nextItem != null)
            {
                nextDuration = nextItem.Duration;
                var nextIndex = nextItem.Index;
                var nextTrans = tranList.FirstOrDefault(t => t.ClipAID == nextItem.ID);
                if (nextTrans != null)
                    nextDuration -= int.Parse(nextTrans.In);
            }


            double tranDuration = TimeConverter.ConverterToFrame(tranTime);
            int minDur = (int)TimeConverter.ConverterToFrame(defaultMinDuration);
            switch (tranType)
            {
                case TransitionType.To:
                    // The preceding clip must be strictly longer than the whole transition.
                    if (preDuration <= tranDuration)
                        result = false;
                    else if (preDuration - tranDuration < minTranduration)
                    {
                        // The left clip would keep fewer than three frames. The time is shortened
                        // one step only when the right clip has more than three frames beyond the
                        // minimum transition. The recursion stops at defaultMinDuration, because
                        // GetPreTransitionTime never goes below it: there the check fails.
                        if (tranTime > defaultMinDuration && nextDuration - minDur > minTranduration)
                        {
                            tranTime = GetPreTransitionTime(tranTime);
                            result = CanApplyTransionType(context, preItem, nextItem,
                                                          ref tranType,
                                                          ref tranTime);
                        }
                        else
                            result = false;
                    }
                    break;
                case TransitionType.Transition:
                    // The first half goes to the preceding clip and the rest to the following
                    // clip, as in CanApplyTransion.
                    int preDur = (int)TimeConverter.ConverterToFrame(tranTime / 2.0);
                    int nextDur = (int)tranDuration - preDur;

                    var minDur1 = minDur / 2;

                    // If the preceding clip cannot keep three frames, the whole transition moves
                    // to the following clip as From and is rechecked with the same time. From and
                    // To never switch back, so at most one switch happens.
                    if (preDuration - preDur < minTranduration)
                    {
                        tranType = TransitionType.From;
                        result = CanApplyTransionType(context, preItem, nextItem, ref tranType, ref tranTime);
                    }
                    else if (nextDuration - nextDur < minTranduration)
                    {
                        // If only the following clip is short, the whole transition moves to the
                        // preceding clip as To.
                        tranType = TransitionType.To;
                        result = CanApplyTransionType(context, preItem, nextItem, ref tranType, ref tranTime);
                    }
                    break;
                case TransitionType.From:
                    // The following clip must be strictly longer than the whole transition.
                    if (nextDuration <= tranDuration)
                        result = false;
                    else if (nextDuration - tranDuration < minTranduration)
                    {
                        // The time steps down only while the following clip has more than three
                        // frames beyond the minimum transition.
                        if (nextDuration - minDur > minTranduration)
                        {
                            tranTime = GetPreTransitionTime(tranTime);
                            result = CanApplyTransionType(context, preItem, nextItem,
                                                          ref tranType, ref tranTime);
                        }
                        else
                            result = false;
                    }
                    break;
            }

            // The returned type and time are what Add and CreateTransitionOfProperty go on to
            // build with.
            return result && tranTime >= defaultMinDuration;
        }

        #endregion
        #region Operations
        /// <summary>
        /// 生成转场的默认的进出效果值, 转场所占总帧数为25帧/秒, 此处转场占两个素材的转场部分
        /// </summary>
        /// <param name="preClipContent"></param>
        /// <param name="nextClipContent"></param>
        /// <param name="tranType"></param>
        /// <param name="tranTime"></param>
        /// <param name="inVal"></param>
        /// <param name="outVal"></param>
        private bool CalcTransitionInOutFromMaterial(AddClipContent preClipContent, AddClipContent nextClipContent, TransitionType tranType, double tranTime, out double inVal, out double outVal)
        {
            // The out values start at zero, so To leaves Out at 0 and From leaves In at 0.
            inVal = 0;
            outVal = 0;
            switch (tranType)
            {
                case TransitionType.Transition:
                    // Seconds are multiplied by FPS and truncated. inVal takes half by integer
                    // division: 25 frames gives 12 in and 13 out.
                    int transitionDuration = (int)(tranTime * TimeConverter.FPS);
                    inVal = transitionDuration / 2;

                    // max1 is the preceding clip's frame span. A share longer than that is clamped
                    // to one frame less. For example, a span of 10 turns 12 into 9.
                    var max1 = int.Parse(preClipContent.Out) - int.Parse(preClipContent.In) + 1;
                    if (inVal > max1)
                        inVal = max1 - 1;

                    outVal = transitionDuration - inVal;
                    // The following clip's share is clamped the same way against that clip's span.
                    var max2 = int.Parse(nextClipContent.Out) - int.Parse(nextClipContent.In) + 1;
                    if (outVal > max2)
                        outVal = max2 - 1;

                    break;
                case TransitionType.To:
                    // All frames come from the preceding clip and are truncated.
                    inVal = (int)(tranTime * TimeConverter.FPS);

                    var max = int.Parse(preClipContent.Out) - int.Parse(preClipContent.In) + 1;
                    if (inVal > max)
                        inVal = max - 1;
                    break;

                case TransitionType.From:
                    // From rounds instead of truncating. With an FPS of 25, a 0.5-second time
                    // gives 12.5, which becomes 13 here but would be 12 in the To case.
                    outVal = (int)Math.Round(tranTime * TimeConverter.FPS, MidpointRounding.AwayFromZero);

                    var max3 = int.Parse(nextClipContent.Out) - int.Parse(nextClipContent.In) + 1;
                    if (outVal > max3)
                        outVal = max3 - 1;
                    break;
                default:
                    // For any other type, no frames are computed and the caller returns null.
                    return false;
            }
            return true;
        }
        private TransitionContent CreateTransitionContent(AddClipContent preClipContent, AddClipContent nextClipContent,
                   MaterialModel data, TransitionType tranType, double tranTime, int inVal, int outVal)
        {
            // The transition is anchored at the preceding clip's end. With EndTime 100, In 12 and
            // Out 13, it spans 89 to 113.
            int trackTime = preClipContent.EndTime;
            int trackEndTime = preClipContent.EndTime;
            // Both track ids come from the preceding clip. Property is a new dictionary copied
            // from the material's EffectJson.
            var newTransitionContent = new TransitionContent
            {
                TrackID = preClipContent.TrackID,
                In = inVal.ToString(),
                Out = outVal.ToString(),
                Index_A = preClipContent.Index,
                Index_B = nextClipContent.Index,
                Title = data.EffectName,
                TrackID_A = preClipContent.TrackID,
                TrackID_B = preClipContent.TrackID,
                TrackType = TransitionCategory.Transition,
                Property = data.EffectJson.ToDictionary(a => (object)a.Key, a => (object)a.Value),
                RawModel = data,
                TransitionType = tranType,
                BeginTime = trackTime - inVal + 1,
                EndTime = trackTime + outVal,
                ClipAID = preClipContent.ID,
                ClipBID = nextClipContent.ID,
                TranTime = tranTime
            };

            // Video materials replace the Property set built just above.
            CreateVideoTransition(newTransitionContent, data);
            return newTransitionContent;
        }

        private void CreateVideoTransition(TransitionContent transition, MaterialModel data)
        {
            // Applies only when the material's TransitionType string is exactly "Video".
            if (data.TransitionType == "Video")
            {
                transition.Title = ClipType.Video.ToString();
                // The effect data must contain a "resource" key, or the dictionary indexer throws.
                // Only that value survives into the new property set.
                string resource = transition.Property["resource"].ToString();
                var dict = new Dictionary<object, object>
                                    {
                                        {"a_track", "0"},
                                        {"b_track", "1"},
                                        {"factory", "loader"},
                                        {"resource", resource},
                                        {"mlt_service", transition.Title },
                                        {"fullpath", "1"}
                                    };
                // All other effect properties are dropped, and Title becomes the video clip type
                // name.
                transition.Property = dict;
            };
        }

        /// <summary>
        /// Creates the transition content. 转场是由两个素材的一部分组成
        /// </summary>
        /// <returns>The transition content.</returns>
        /// <param name="preClipContent">Previous clip content.</param>
        /// <param name="nextClipContent">Next clip content.</param>
        /// <param name="tranType">Tran type.</param>
        private TransitionContent CreateTransitionContent(AddClipContent preClipContent, AddClipContent nextClipContent,
                                                          TransitionType tranType, MaterialModel data, double tranTime)
        {
            //inVal && outVal : 帧数
            double inVal = 0;
            // Frame counts are whole numbers here, so the int casts below do not change them.
            double outVal = 0;
            // An unhandled type makes the whole creation return null.
            if (!CalcTransitionInOutFromMaterial(preClipContent, nextClipContent, tranType, tranTime, out inVal, out outVal))
                return null;

            return CreateTransitionContent(preClipContent, nextClipContent, data, tranType, tranTime, (int)inVal, (int)outVal);
        }
        #endregion

        /// <summary>
        /// 判断当前这个转场能不能移动
        /// </summary>
        /// <param name="transitionContent"></param>
        /// <param name="trackId"></param>
        /// <returns></returns>
        public bool CanMoveTransition(TransitionContent transitionContent, string trackId, string clipA, string clipB)
        {
            // The track's check looks the clips up and, as Add does, starts its second check
            // again from the stored type and time.
            return CanApplyTransionType(trackId, transitionContent.TranTime, transitionContent.TransitionType, clipA, clipB);
        }
        /// <summary>
        /// 查找单个转场(使用转场ID)
        /// </summary>
        /// <param name="transId"></param>
        /// <param name="trackId"></param>
        /// <returns></returns>
        public TransitionContent FindTransition(string transId, string trackId)
        {
            // Returns the first transition on the track with that ID, or null.
            return GetSegments(trackId).FirstOrDefault(t => t.ID == transId);
        }
        /// <summary>
        /// 通过素材的ID获取转场
        /// </summary>
        /// <param name="trackId"></param>
        /// <param name="clipAID">左侧素材的ID</param>
        /// <param name="clipBID">右侧素材的ID</param>
        /// <returns></returns>
        public TransitionContent FindTransition(string trackId, string clipAID, string clipBID)
        {
            // With neither clip given there is nothing to match, so the store is not read.
            if (string.IsNullOrEmpty(clipAID) && string.IsNullOrEmpty(clipBID))
                return null;

            var list = GetSegments(trackId);
            // With both ids, only the exact pair matches. With one id, the first transition on
            // that side is returned.
            if (!string.IsNullOrEmpty(clipBID) && !string.IsNullOrEmpty(clipAID))
                return list.Find(t => t.ClipAID == clipAID && t.ClipBID == clipBID);
            else if (!string.IsNullOrEmpty(clipBID))
                return list.Find(t => t.ClipBID == clipBID);
            else if (!string.IsNullOrEmpty(clipAID))
                return list.Find(t => t.ClipAID == clipAID);

            return null;
        }

        private List<TransitionContent> GetSegments(string trackId = "")
        {
            // The track id is passed straight through to the store, and the empty default is used
            // when listing all transitions.
            return DbHelper.TransitionContext.GetSegments<TransitionContent>(trackId);
        }

        /// <summary>
        /// 查询转场两侧的素材
        /// </summary>
        /// <param name="transition"></param>
        /// <returns></returns>
        public Tuple<AddClipContent, AddClipContent> FindTransitionABClip(TransitionContent transition)
        {
            //查询转场两边的素材
            using (MediaLogic mediaLogic = new MediaLogic())
            {
                // A separate MediaLogic does the lookup and is disposed afterwards. Either clip
                // may come back null.
                var preClip = mediaLogic.FindClip(transition.ClipAID, transition.TrackID);
                var nextClip = mediaLogic.FindClip(transition.ClipBID, transition.TrackID);
                return Tuple.Create(preClip, nextClip);
            }
        }

        /// <summary>
        /// 获取一个工程文件所有转场
        /// </summary>
        /// <param name="trackId"></param>
        /// <returns></returns>
        public List<TransitionContent> GetAllTransition(string trackId = "")
        {
            // Returns the store's list for the given track id, with an empty id by default.
            return GetSegments(trackId);
        }
        /// <summary>
        /// 更新转场的起止时间
        /// </summary>
        /// <param name="transition">Transition.</param>
        /// <param name="beginTime">Begin time.</param>
        /// <param name="endTime">End time.</param>
        public CommandModel UpdateBeginEndTime(TransitionContent transition, int beginTime, int endTime)
        {
            CommandModel commandModel = new CommandModel();

            // The passed object is changed in place. Nothing here writes to TransitionContext.
            transition.BeginTime = beginTime;
            transition.EndTime = endTime;

            // The delete command is combined before the add command, so the pair removes the old
            // transition and then adds it back with the new times.
            commandModel.Combine(ToDeleteTransitionCommand(transition));
            commandModel.Combine(ToAddTransitionCommand(transition));
            return commandModel;
        }

        /// <summary>
        /// 删除一个转场
        /// </summary>
        /// <param name="in_stTransitionContent">In st transition content.</param>
        public CommandModel DeleteTransition(TransitionContent in_stTransitionContent)
        {
            // Delete removes the transition from the store and returns the delete command.
            return Delete(in_stTransitionContent);
        }

        /// <summary>
        /// 添加一个转场
        /// </summary>
        /// <param name="material">素材</param>
        /// <param name="transitionType">转场类型</param>
        public Tuple<TransitionContent, CommandModel> AddTransition(MaterialModel material, double _tranTime, TransitionType transitionType, string clipA, string clipB)
        {
            // Returns null when a clip is missing, no check passes or the type is unhandled.
            return Add(material, _tranTime, transitionType, clipA, clipB);
        }

        /// <summary>
        /// 添加一个转场到专业模式.
        /// </summary>
        /// <returns>转场的命令.</returns>
        /// <param name="transitionContent">转场.</param>
        public CommandModel AddTransition(TransitionContent transitionContent)
        {
            // Stores an already built transition and returns its add command.
            return Add(transitionContent);
        }

        public string CreateThumbImage(MaterialModel material)
        {
            // The stored path is returned unchanged when the file exists.
            var thumbnailPath = material.ThumImagePath;
            if (!File.Exists(thumbnailPath))
            {
                // Split always yields at least one piece. The text after the last "Configs" is
                // appended to the app's config path, so ".../Configs/x/t.png" becomes that path
                // plus "/x/t.png". Without "Configs", the whole path is appended.
                var list = thumbnailPath.Split(new[] { "Configs" }, StringSplitOptions.None);
                if (list != null && list.Length > 0)
                {
                    var name = list[list.Length - 1];
                    thumbnailPath = MovieMaker.Common.Utls.PathUtils.ConfigAppPath + name;
                }
            }

            return thumbnailPath;
        }

        public void Dispose()
        {
            // Releases the shared contexts. This instance must not be used for lookups afterwards.
            DbHelper?.Dispose();
        }

        public CommandModel EditProperty(TransitionContent srcTransitionContent, TransitionContent destTransitionContent)
        {
            // Clip positions here come from MediaContext, while ToAddTransitionCommand later reads
            // Index from TrackContext.
            var mediaList = DbHelper.MediaContext.GetSegments<AddClipContent>(srcTransitionContent.TrackID);
            AddClipContent preClip = mediaList.FirstOrDefault(t => t.ID == srcTransitionContent.ClipAID);
            srcTransitionContent.Index_A = mediaList.IndexOf(preClip);
            AddClipContent nextClip = mediaList.FirstOrDefault(t => t.ID == srcTransitionContent.ClipBID);
            srcTransitionContent.Index_B = mediaList.IndexOf(nextClip);

            // The source takes the destination's values. The destination takes the source's ID so
            // both commands refer to the same transition.
            srcTransitionContent.Title = destTransitionContent.Title;
            srcTransitionContent.In = destTransitionContent.In;
            srcTransitionContent.Out = destTransitionContent.Out;
            srcTransitionContent.TranTime = destTransitionContent.TranTime;
            srcTransitionContent.TransitionType = destTransitionContent.TransitionType;
            srcTransitionContent.RawModel = destTransitionContent.RawModel;
            srcTransitionContent.BeginTime = destTransitionContent.BeginTime;
            srcTransitionContent.EndTime = destTransitionContent.EndTime;
            srcTransitionContent.Property = destTransitionContent.Property;

            destTransitionContent.ID = srcTransitionContent.ID;

            CommandModel commandModel = new CommandModel();
            // The source is deleted before the destination is added. Only the objects and commands
            // change here, not TransitionContext.
            commandModel.Combine(ToDeleteTransitionCommand(srcTransitionContent));
            commandModel.Combine(ToAddTransitionCommand(destTransitionContent));
            return commandModel;
        }

        public TransitionContent CreateTransitionOfProperty(TransitionContent transitionContent, double duration, TransitionType transitionType)
        {
            Tuple<AddClipContent, AddClipContent> tuple = null;
            // A separate TransitionLogic finds the clips and is disposed after use, which disposes
            // its own DbHelper.
            using (TransitionLogic transitionLogic = new TransitionLogic())
            {
                tuple = transitionLogic.FindTransitionABClip(transitionContent);
            }
            if (tuple.Item1 == null || tuple.Item2 == null)
            {
                return null;
            }
            TransitionType type = transitionType;
            double time = duration;
            // Runs the same two-stage check as Add, starting the fallback again from the requested
            // duration and type.
            if (!CanApplyTransionType(tuple.Item1, tuple.Item2, ref type, ref time))
            {
                type = transitionType;
                time = duration;
                if (!CanApplyTransion(tuple.Item1, tuple.Item2, ref type, ref time))
                {
                    return null;
                }
            }

            // The result is built from the checked type and time and the original material, but it
            // is not stored and no command is built for it.
            return CreateTransitionContent(tuple.Item1, tuple.Item2, type, transitionContent.RawModel, time);
        }
    }
}
