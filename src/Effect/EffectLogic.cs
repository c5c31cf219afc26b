/*
 * Manages effects placed on tracks. Each public operation updates the records behind
 * DbHelper.EffectContext or the caller's AddFilterContent, then returns the CommandModel that
 * mirrors the change. Adding stores the record and then builds an ADD command. Deleting looks the
 * record up by track and ID, removes it and builds a REMOVE command. Altering and trimming change
 * only BeginTime and EndTime on the caller's object and express the change as a REMOVE followed by
 * an ADD. Before each ADD, in-out and one-click video effects get a speed factor prefixed to their
 * resource, which maps the material's original length onto the placed duration.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using MovieMaker.Common.Utls;
using MovieMaker.Communication;
using MovieMaker.DataBase.ProfessionalTrack;
using MovieMaker.DataBase.ProfessionalTrack.DbContext;
using MovieMaker.Infrastructure.Helpers;
using MovieMaker.Models;
using MovieMaker.Models.Ext;
using MovieMaker.Models.JsonModels;
using MovieMaker.Models.Model.EnumType;
using MovieMaker.ProjectService.ProfessionalTrack.Logic.Effect.Cmd;

namespace MovieMaker.ProjectService.ProfessionalTrack.Logic.Effect;

public class EffectLogic : BaseLogic, IDisposable
{
    

    internal CommandModel GetTrackEffectAddCommand(AddFilterContent filterContent)
    {
        var command = new CommandModel();
        // The value from GetTrackID becomes the command's Level, while the command's TrackID is
        // the fixed string "maintractor".
        var trackId = filterContent.TrackID.GetTrackID();

        // This runs before the command is built so that ToCommandObject copies the adjusted
        // resource in filterContent.Property.
        SetTrackEffectResourceSpeed(filterContent, filterContent.Duration, filterContent.RawModel);

        command.Combine(TrackEffectAdd.ToCommandObject(filterContent, filterContent.ID, "maintractor", trackId), true);
       
        return command;
    }

    /// <summary>
    /// 得到删除滤镜内容Command
    /// </summary>
    /// <param name="filterContent"></param>
    /// <returns></returns>
    internal CommandModel GetDeleteTrackEffectCommand(AddFilterContent filterContent)
    {
        var command = new CommandModel();
        var trackId = filterContent.TrackID.GetTrackID();
        command.Combine(TrackEffectDelete.ToCommandObject(filterContent, filterContent.ID, "maintractor"), true);
        return command;
    }

    internal CommandModel AlterTrackEffectCommand(AddFilterContent filterContent)
    {
        var command = new CommandModel();
        // In and Out are the string forms of BeginTime and EndTime that the ADD command carries.
        // They are refreshed here because a trim or alter may have moved the times.
        filterContent.In = filterContent.BeginTime.ToString();
        filterContent.Out = filterContent.EndTime.ToString();
        // The REMOVE is combined before the ADD, so the effect with this ID is taken off before it
        // is placed again with the new range.
        command.Combine(GetDeleteTrackEffectCommand(filterContent), true);
        command.Combine(GetTrackEffectAddCommand(filterContent), true);
        return command;
    }

    private void SetTrackEffectResourceSpeed(AddFilterContent filterContent, int duration, MaterialModel material)
    {
        // Effects of any other type keep their resource unchanged.
        if (material.VideoEffectType == VideoEffectType.InOut
            || material.VideoEffectType == VideoEffectType.VideoOneClick)
        {
            // The resource is read from material.EffectJson, not from filterContent.Property, so
            // repeated alters start from the plain resource and never stack timewarp prefixes.
            var resource = material.EffectJson["resource"];
            //用的时候在设置，是为了保证值一定对应当前帧率
            var fpsOriginLength = TimeConverter.GetFPSLength(FrameUtil
                .ConvertToFrame(material.Duration));

            // For example, an original length of 100 placed with a duration of 50 gives speed 2
            // and a resource of "timewarp:2:" followed by the original value. When the two lengths
            // match, the plain resource is kept.
            if (duration != fpsOriginLength)
            {
                var speed = Math.Round((double)fpsOriginLength / duration, 6);
                resource = $"timewarp:{speed}:{resource}";
            }

            filterContent.Property["resource"] = resource;
        }
    }


    #region common

    /// <summary>
    ///     得到TrackEffect
    /// </summary>
    /// <param name="trackId"></param>
    /// <returns></returns>
    private List<AddFilterContent> GetSegments(string trackId)
    {
        // Returns the stored effect records for trackId; the lookups by ID below search this list.
        return DbHelper.EffectContext.GetSegments<AddFilterContent>(trackId);
    }

    #endregion

    #region TrackEffect

    public Tuple<AddFilterContent, CommandModel> AddTrackEffect(MaterialModel material, string trackId,
        int beginTime, int duration)
    {
        // EndTime is the start plus GetOut(duration), and In and Out hold the same two times as
        // strings.
        var end = beginTime + TimeConverter.GetOut(duration);

        var filter = new AddFilterContent
        {
            Title = material.EffectName,
            TrackID = trackId,
            Property = material.EffectJson.ToDictionary(a => (object)a.Key, a => (object)a.Value),
            Index = -1,
            In = beginTime.ToString(),
            Out = end.ToString(),
            BeginTime = beginTime,
            EndTime = end,
            RawModel = material,
            ParentID = "0",
        };

        // The record is stored before the command is built, so it is kept even when an unfound
        // material makes the command empty.
        DbHelper.EffectContext.Add(filter);
        var effectCommand = GetTrackEffectAddCommand(filter);
        
        return new Tuple<AddFilterContent, CommandModel>(filter, effectCommand);
    }

    public CommandModel AddTrackEffect(AddFilterContent filter)
    {
        // Stores a caller-built record as it is and returns its ADD command.
        DbHelper.EffectContext.Add(filter);
        return GetTrackEffectAddCommand(filter);
    }

    public CommandModel DeleteTrackEffect(string filterId, string trackId)
    {
        // Only the first record with a matching ID is deleted. With no match, nothing is deleted
        // and null is returned, so callers must handle a null command.
        var model = GetSegments(trackId).FirstOrDefault(t => t.ID == filterId);
        if (model != null)
        {
            DbHelper.EffectContext.Delete(model);
        }

        if (model != null)
        {
            return  GetDeleteTrackEffectCommand(model);
        }

        return null;
    }


    public AddFilterContent FindClip(string id, string trackId)
    {
        return GetSegments(trackId).FirstOrDefault(t => t.ID == id);
    }

    /// <summary>
    /// 获得特效的默认时长，如果没查到数据，设置为5s
    /// </summary>
    /// <param name="material"></param>
    /// <returns></returns>
    public int CalcTrackEffectDefaultDuration(MaterialModel material)
    {
        // Uses the same length computation as SetTrackEffectResourceSpeed, so an effect placed at
        // this default length needs no timewarp prefix.
        var fpsOriginLength = TimeConverter.GetFPSLength(FrameUtil
          .ConvertToFrame(material.Duration));

        // Lengths of 1 or less fall back to 125.
        if (fpsOriginLength > 1)
        {
            return fpsOriginLength;
        }
        else
        {
            return 125;
        }

    }

    #endregion

    #region Trim

    public CommandModel TrimClip(AddFilterContent filterContent, int alignment, int change)
    {
        return Trim(filterContent, alignment, change);
    }

    private CommandModel Trim(AddFilterContent filterContent, int alignment, int change)
    {
        // Alignment values other than LEFT and RIGHT leave the times unchanged, but a REMOVE and
        // ADD pair is still returned.
        switch (alignment)
        {
            case (int)TrimClipAlignment.LEFT:
                TrimSizeLeft(filterContent, change);
                break;
            case (int)TrimClipAlignment.RIGHT:
                TrimSizeRight(filterContent, change);
                break;
        }

        return AlterTrackEffectCommand(filterContent);
    }

    /// <summary>
    ///     左缩放素材
    /// </summary>
    /// <param name="filterContent">素材模型</param>
    /// <param name="change"></param>
    private void TrimSizeLeft(AddFilterContent filterContent, int change)
    {
        var oldStartPointToFrame = filterContent.BeginTime;
        var oldEndPointToFrame = filterContent.EndTime;

        // A positive change moves the start later and shortens the effect. If the length from
        // GetFPSLength would fall below GetMinFPS, the start is pinned at EndTime minus
        // GetOut(GetMinFPS()), so a left trim never moves the end.
        var tempStartPointMillSecond = oldStartPointToFrame + change;
        var tempDuration = TimeConverter.GetFPSLength(oldEndPointToFrame - tempStartPointMillSecond);
        if (tempDuration < TimeConverter.GetMinFPS())
            tempStartPointMillSecond =
                oldEndPointToFrame
                - TimeConverter.GetOut(TimeConverter.GetMinFPS());

        filterContent.BeginTime = tempStartPointMillSecond;
    }

    /// <summary>
    ///     右缩放素材
    /// </summary>
    /// <param name="filterContent">素材模型</param>
    /// <param name="change"></param>
    private void TrimSizeRight(AddFilterContent filterContent, int change)
    {
        var minDuration = TimeConverter.GetMinFPS();
        // Example: with BeginTime 100, EndTime 200 and GetOut(GetMinFPS()) returning 10, a change
        // of -150 gives 50. That is below the floor of 110, so EndTime becomes 110. A change of 30
        // gives 230.
        var minOut = filterContent.BeginTime
                     + TimeConverter.GetOut(minDuration);
        var calOut = filterContent.EndTime + change;
        filterContent.EndTime = Math.Max(calOut, minOut);
    }

    #endregion

    public CommandModel AlterTrackEffect(AddFilterContent filterContent, int beginTime, int endTime)
    {
        filterContent.BeginTime = beginTime;
        filterContent.EndTime = endTime;
        // Unlike trimming, the given times are taken as they are before the REMOVE and ADD pair is
        // built.
        return AlterTrackEffectCommand(filterContent);
    }

    public void Dispose()
    {
    }
}
