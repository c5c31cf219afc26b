/*
 * Manages motion effect filters. Each filter is stored as an AddFilterContent in
 * DbHelper.MotionContext, and every change is turned into CommandModel actions. Adding stores the
 * content and emits an add command. Deleting looks the filter up by ID among the track's segments,
 * removes it and emits a delete command. Altering and trimming first change BeginTime/EndTime in
 * place. They then rewrite the In/Out strings from those times and emit a delete followed by an
 * add for the same filter ID. Trimming clamps each edge so the filter never becomes shorter than
 * TimeConverter's minimum.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using MovieMaker.Models.JsonModels;
using MovieMaker.DataBase.ProfessionalTrack.DbContext;
using MovieMaker.Models;
using MovieMaker.Infrastructure.Helpers;
using MovieMaker.Communication;
using MovieMaker.ProjectService.ProfessionalTrack.Logic.Motion.Cmd;
using MovieMaker.Models.Ext;
using MovieMaker.Models.Model.EnumType;

namespace MovieMaker.ProjectService.ProfessionalTrack.Logic.Motion
{
    public class MotionLogic : BaseLogic, IDisposable
    {
        #region AddTrackMotion
        internal CommandModel GetTrackMotionAddCommand(AddFilterContent filterContent)
        {
            CommandModel cmd = new CommandModel();

            var trackId = filterContent.TrackID.GetTrackID();

            // The converted track number is passed as the level argument, and "maintractor"
            // becomes the serialized TrackID.
            cmd.Combine(TrackMotionAdd.ToCommandObject(filterContent, filterContent.ID, "maintractor", trackId));

            return cmd;
        }
        #endregion

        #region DeleteTrackMotion
        internal CommandModel GetTrackMotionDeleteCommand(AddFilterContent filterContent)
        {
            CommandModel cmd = new CommandModel();

            var trackId = filterContent.TrackID.GetTrackID();

            // The delete payload addresses "maintractor" with the filter's own ID, matching the
            // TrackID used by the add command.
            cmd.Combine(TrackMotionDelete.ToCommandObject(filterContent, filterContent.ID, "maintractor"));

            return cmd;
        }
        #endregion

        #region AlterTrackMotion
        /// <summary>
        /// 修改動態效果方法指令集
        /// </summary>
        /// <param name="filterContent">要修改的方法</param>
        internal CommandModel AlterTrackMotionCommand(AddFilterContent filterContent)
        {
            CommandModel temp = new CommandModel();

            // The add payload copies the In/Out strings, not the numeric times, so they must be
            // refreshed here. Otherwise edited times would never reach the re-added filter.
            filterContent.In = filterContent.BeginTime.ToString();
            filterContent.Out = filterContent.EndTime.ToString();

            // Removal is listed before addition, so the filter's old state is removed before it is
            // re-added under the same ID.
            temp.Combine(GetTrackMotionDeleteCommand(filterContent));
            temp.Combine(GetTrackMotionAddCommand(filterContent));

            return temp;
        }
        #endregion

        #region Trim
        /// <summary>
        /// 裁切
        /// </summary>
        public CommandModel TrimClip(AddFilterContent filterContent, int alignment, int change)
        {
            return this.Trim(filterContent, alignment, change);
        }
        #endregion

        #region FindClip
        public AddFilterContent FindClip(string id, string trackId)
        {
            // Returns null when no segment on the track has the given ID.
            return this.GetSegments(trackId).FirstOrDefault(t => t.ID == id);
        }
        #endregion

        #region AddTrackMotion
        public Tuple<AddFilterContent, CommandModel> AddTrackMotion(MaterialModel material, string trackId, int beginTime, int duration)
        {
            // Duration is converted by TimeConverter.GetOut before being added, so endTime is in
            // the same unit as beginTime.
            var endTime = beginTime + TimeConverter.GetOut(duration);

            var filterContent = new AddFilterContent()
            {
                Title = material.EffectName,
                TrackID = trackId,
                Property = material.EffectJson.ToDictionary(a => (object)a.Key, a => (object)a.Value),
                Index = -1,
                In = beginTime.ToString(),
                Out = endTime.ToString(),
                BeginTime = beginTime,
                EndTime = endTime,
                RawModel = material,
                ParentID = "0"
            };
            

            // The content is stored before the command is built; building the command does not
            // write to MotionContext.
            DbHelper.MotionContext.Add(filterContent);

            var cmd = this.GetTrackMotionAddCommand(filterContent);

            return Tuple.Create(filterContent, cmd);
        }

        public CommandModel AddTrackMotion(AddFilterContent filterContent)
        {
            DbHelper.MotionContext.Add(filterContent);

            return this.GetTrackMotionAddCommand(filterContent);
        }
        #endregion

        #region
        public CommandModel DeleteTrackMotion(string filterId, string trackId)
        {
            // Only filters on the given track are searched, so an ID that exists on another track
            // is not found here.
            AddFilterContent deleteMotion = this.GetSegments(trackId).FirstOrDefault(t => t.ID == filterId);

            if (deleteMotion != null)
            {
                DbHelper.MotionContext.Delete(deleteMotion);
            }

            // Returns null instead of an empty CommandModel when nothing matched, so callers must
            // check for null before combining.
            return (deleteMotion != null) ? this.GetTrackMotionDeleteCommand(deleteMotion) : null;
        }
        #endregion

        #region  AlterTrackMotion
        /// <summary>
        /// 修改動態效果
        /// </summary>
        public CommandModel AlterTrackMotion(AddFilterContent filterContent, int beginTime, int endTime)
        {
            // Mutates the passed object in place; the new times reach the commands through
            // AlterTrackMotionCommand's In/Out refresh.
            filterContent.BeginTime = beginTime;
            filterContent.EndTime = endTime;

            return this.AlterTrackMotionCommand(filterContent);
        }
        #endregion

        private List<AddFilterContent> GetSegments(string trackId)
        {
            return DbHelper.MotionContext.GetSegments<AddFilterContent>(trackId);
        }
        public void Dispose()
        {

        }
        #region Trim
        private CommandModel Trim(AddFilterContent filterContent, int alignment, int change)
        {
            // Any alignment other than LEFT or RIGHT leaves the times unchanged, but a
            // delete-plus-add command is still returned.
            switch (alignment)
            {
                case (int)TrimClipAlignment.LEFT:
                    this.TrimSizeLeft(filterContent, change);
                    break;
                case (int)TrimClipAlignment.RIGHT:
                    this.TrimSizeRight(filterContent, change);
                    break;
            }

            return this.AlterTrackMotionCommand(filterContent);
        }
        /// <summary>
        /// 左趁修改,右邊不動
        /// 須調整in跟長度
        /// </summary>
        private void TrimSizeLeft(AddFilterContent filterContent, int change)
        {

            int start = filterContent.BeginTime;
            int end = filterContent.EndTime;

            // A positive change moves the start later and shortens the filter. For example, begin
            // 100, end 500 and change 50 give tempStart 150.
            int tempStart = start + change;
            //計算檔案長度是否小於標準長度
            if (TimeConverter.GetFPSLength(end - tempStart) < TimeConverter.GetMinFPS())
            {
                // Pins the start to exactly the minimum length before end, so the right edge stays
                // fixed even when the change would overshoot.
                tempStart = end - TimeConverter.GetOut(TimeConverter.GetMinFPS());
            }

            filterContent.BeginTime = tempStart;

        }
        /// <summary>
        /// 右邊修改,左邊不動
        /// 須調整out跟長度
        /// </summary>
        private void TrimSizeRight(AddFilterContent filterContent, int change)
        {

            int minFPS = TimeConverter.GetMinFPS();
            // The earliest allowed end is the start plus the minimum length converted back into
            // time units.
            int minLimit = filterContent.BeginTime + TimeConverter.GetOut(minFPS);
            //距離長度
            int right = filterContent.EndTime + change;
            // The end never moves before minLimit, so shrinking past the minimum stops at the
            // minimum length.
            filterContent.EndTime = Math.Max(right, minLimit);
        }
        #endregion
    }
}
