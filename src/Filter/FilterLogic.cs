/*
 * Manages filters placed on tracks in the same way EffectLogic manages effects, but against
 * DbHelper.FilterContext and without any resource speed adjustment. Each operation changes the
 * stored records or the caller's AddFilterContent and returns the CommandModel that mirrors the
 * change. That is an ADD after storing, a REMOVE after deleting, and a REMOVE followed by an ADD
 * after the time range is trimmed or altered. Dispose disposes DbHelper, which the store
 * operations go through.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using MovieMaker.Communication;
using MovieMaker.DataBase.ProfessionalTrack;
using MovieMaker.DataBase.ProfessionalTrack.DbContext;
using MovieMaker.Infrastructure.Helpers;
using MovieMaker.Models;
using MovieMaker.Models.Ext;
using MovieMaker.Models.JsonModels;
using MovieMaker.Models.Model.EnumType;
using MovieMaker.ProjectService.ProfessionalTrack.Logic.Filter.Cmd;

namespace MovieMaker.ProjectService.ProfessionalTrack.Logic.Filter;

public class FilterLogic : BaseLogic, IDisposable
{
    internal CommandModel GetTrackFilterAddCommand(AddFilterContent filterContent)
    {
        var command = new CommandModel();
        // As with effects, this value becomes the command's Level, and the track named in the
        // command is the fixed string "maintractor".
        var trackId = filterContent.TrackID.GetTrackID();
        command.Combine(TrackFilterAdd.ToCommandObject(filterContent, filterContent.ID, "maintractor", trackId), true);
        return command;
    }

    /// <summary>
    /// 得到删除滤镜内容Command
    /// </summary>
    /// <param name="filterContent"></param>
    /// <returns></returns>
    internal CommandModel GetDeleteTrackFilterCommand(AddFilterContent filterContent)
    {
        var command = new CommandModel();
        var trackId = filterContent.TrackID.GetTrackID();
        command.Combine(TrackFilterDelete.ToCommandObject(filterContent, filterContent.ID, "maintractor"), true);
        return command;
    }

    internal CommandModel AlterTrackFilterCommand(AddFilterContent filterContent)
    {
        var command = new CommandModel();
        // Refreshes the string In and Out carried by the ADD from the possibly moved BeginTime and
        // EndTime. The REMOVE then goes ahead of the ADD, so the filter with this ID is removed
        // before it is added again with the new range.
        filterContent.In = filterContent.BeginTime.ToString();
        filterContent.Out = filterContent.EndTime.ToString();
        command.Combine(GetDeleteTrackFilterCommand(filterContent), true);
        command.Combine(GetTrackFilterAddCommand(filterContent), true);
        return command;
    }

    public AddFilterContent FindClip(string id, string trackId)
    {
        // Returns the first stored filter on trackId with this ID, or null if there is none.
        return GetSegments(trackId).FirstOrDefault(t => t.ID == id);
    }

    public CommandModel TrimClip(AddFilterContent filterContent, int alignment, int change)
    {
        return Trim(filterContent, alignment, change);
    }

    public Tuple<AddFilterContent, CommandModel> AddTrackFilter(MaterialModel material, string trackId,
        int beginTime, int duration)
    {
        // The end is the start plus GetOut(duration). The material's effect JSON is copied into a
        // new dictionary so that edits to Property leave the material untouched.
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
            ParentID = "0"
        };
        // The record is stored before the command is built, so it is kept even when an unfound
        // material makes the command empty.
        DbHelper.FilterContext.Add(filter);

        var filterCommand = GetTrackFilterAddCommand(filter);

        return new Tuple<AddFilterContent, CommandModel>(filter, filterCommand);
    }

    public CommandModel AddTrackEffect(AddFilterContent filter)
    {
        // Stores a caller-built record as it is in the filter store and returns its filter ADD
        // command.
        DbHelper.FilterContext.Add(filter);
        return GetTrackFilterAddCommand(filter);
    }

    public CommandModel DeleteTrackFilter(string filterId, string trackId)
    {
        // Deletes only the first match. With no match, nothing is deleted and null is returned
        // instead of a command.
        var model = GetSegments(trackId).FirstOrDefault(t => t.ID == filterId);
        if (model != null)
        {
            DbHelper.FilterContext.Delete(model);
        }

        if (model != null)
        {
            return GetDeleteTrackFilterCommand(model);
        }

        return null;
    }

    public CommandModel AlterTrackFilter(AddFilterContent filterContent, int beginTime, int endTime)
    {
        // Takes the new times as given, without the minimum-length clamping that trimming applies.
        filterContent.BeginTime = beginTime;
        filterContent.EndTime = endTime;
        return AlterTrackFilterCommand(filterContent);
    }

    /// <summary>
    /// 得到TrackFilter
    /// </summary>
    /// <param name="trackId"></param>
    /// <returns></returns>
    private List<AddFilterContent> GetSegments(string trackId)
    {
        return DbHelper.FilterContext.GetSegments<AddFilterContent>(trackId);
    }

    public void Dispose()
    {
        // The null-conditional call lets an instance whose DbHelper is null still be disposed.
        DbHelper?.Dispose();
    }

    #region Trim

    private CommandModel Trim(AddFilterContent filterContent, int alignment, int change)
    {
        // Other alignment values leave the times alone but still return a REMOVE and ADD pair.
        switch (alignment)
        {
            case (int)TrimClipAlignment.LEFT:
                TrimSizeLeft(filterContent, change);
                break;
            case (int)TrimClipAlignment.RIGHT:
                TrimSizeRight(filterContent, change);
                break;
        }

        return AlterTrackFilterCommand(filterContent);
    }

    /// <summary>
    /// 左缩放素材
    /// </summary>
    /// <param name="filterContent">素材模型</param>
    /// <param name="change"></param>
    private void TrimSizeLeft(AddFilterContent filterContent, int change)
    {
        var oldStartPointToFrame = filterContent.BeginTime;
        var oldEndPointToFrame = filterContent.EndTime;

        // Moves only the start; a positive change shortens the filter from the left. If the length
        // GetFPSLength reports falls below GetMinFPS, the start is set to EndTime minus
        // GetOut(GetMinFPS()).
        var tempStartPointMillSecond = oldStartPointToFrame + change;
        var tempDuration = TimeConverter.GetFPSLength(oldEndPointToFrame - tempStartPointMillSecond);
        if (tempDuration < TimeConverter.GetMinFPS())
        {
            tempStartPointMillSecond =
                oldEndPointToFrame
                - TimeConverter.GetOut(TimeConverter.GetMinFPS());
        }

        filterContent.BeginTime = tempStartPointMillSecond;
    }

    /// <summary>
    /// 右缩放素材
    /// </summary>
    /// <param name="filterContent">素材模型</param>
    /// <param name="change"></param>
    private void TrimSizeRight(AddFilterContent filterContent, int change)
    {
        var minDuration = TimeConverter.GetMinFPS();
        // Moves only the end, and never below BeginTime plus GetOut(GetMinFPS()). For example,
        // with BeginTime 0, EndTime 300 and a floor of 20, a change of -290 sets EndTime to 20
        // rather than 10.
        var minOut = filterContent.BeginTime
                     + TimeConverter.GetOut(minDuration);
        var calOut = filterContent.EndTime + change;
        filterContent.EndTime = Math.Max(calOut, minOut);
    }

    #endregion
}
