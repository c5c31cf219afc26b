/*
 * Builds the engine command batches for animation clips and their filters. Each batch is a
 * CommandModel of JsonActionBase entries that callers merge with Combine. Every builder first
 * writes derived timing, track IDs and clip IDs into the AddClipContent or AddFilterContent it is
 * given, and only then packages it, so the caller's objects end up holding exactly what was sent.
 * Clip-level actions are queued ahead of the actions for the clip's EffectIds. The alter path
 * parses the clip's In and Out as integers, so those strings must be numeric by the time it runs.
 */
using MovieMaker.Communication;
using MovieMaker.Models.JsonModels;
using MovieMaker.Models.Model.PropertyEditModel;
using System;
using System.Collections.Generic;
using System.Linq;
using MovieMaker.Infrastructure.Helpers;

namespace MovieMaker.ProjectService.TrackOper.Logic.Animation
{
    /// <summary>
    /// 动漫指令创建类
    /// </summary>
    class AnimationCmd
    {
        #region 添加指令

        /// <summary>
        /// 创建添加命令
        /// </summary>
        /// <param name="in_stClipContent"></param>
        /// <returns></returns>
        internal static CommandModel GetAddCommand(AddClipContent in_stClipContent)
        {
            CommandModel commandModel = new CommandModel();

            // Start, source range and padding are rewritten from BeginTime and Duration, not taken
            // from the caller; for BeginTime 120 and Duration 50 the clip is sent with BlankLength
            // "120", In "0" and Out "49".
            in_stClipContent.BlankLength = in_stClipContent.BeginTime.ToString();
            in_stClipContent.In = "0";
            int duration = in_stClipContent.Duration;
            in_stClipContent.Out = (duration - 1).ToString();

            // InsertClip is queued first, and the AddFilter entries for the clip's effects are
            // appended after it.
            commandModel.Add(new JsonActionBase(Models.MovieCommand.InsertClip, in_stClipContent));

            CommandModel filterCmd = GetAddEffectCommand(in_stClipContent);
            commandModel.Combine(filterCmd);

            return commandModel;
        }

        private static CommandModel GetAddEffectCommand(AddClipContent in_stClipContent)
        {
            var command = new CommandModel();

            foreach (var item in in_stClipContent.EffectIds)
            {
                // Every effect is bound to this clip's track and, below, to its ID, whatever
                // values it carried before.
                item.TrackID = in_stClipContent.TrackID;

                // Only effects that already carry a non-empty In get timing; they take the clip's
                // timeline BeginTime and EndTime, and the others keep their In and Out unchanged.
                if (!string.IsNullOrEmpty(item.In))
                {
                    item.In = in_stClipContent.BeginTime.ToString();
                    item.Out = in_stClipContent.EndTime.ToString();
                }

                item.ClipID = in_stClipContent.ID;
                CommandModel effectCmd = GetAddFilterCommand(item);
                command.Combine(effectCmd);
            }

            return command;
        }

        private static CommandModel GetAddFilterCommand(AddFilterContent in_stFilterContent)
        {
            var cmd = new CommandModel();
            // One filter becomes one AddFilter action, and the filter object itself is the
            // payload.
            cmd.Add(new JsonActionBase(Models.MovieCommand.AddFilter, in_stFilterContent));

            return cmd;
        }
        #endregion

        #region 删除指令

        /// <summary>
        /// 获取删除命令
        /// </summary>
        /// <param name="in_stClipContent"></param>
        /// <returns></returns>
        internal static CommandModel GetDeleteCommand(AddClipContent in_stClipContent)
        {
            // The removal is addressed by clip ID and track ID, with Index fixed at -1; the clip's
            // filters are not removed here, GetDeleteFilterCommand builds those.
            var content = new DeleteClipContent()
            {
                ClipID = in_stClipContent.ID,
                Index = -1,
                TrackID = in_stClipContent.TrackID
            };

            var command = new CommandModel();
            command.Add(new JsonActionBase(Models.MovieCommand.RemoveClip, content));

            return command;
        }

        internal static CommandModel GetDeleteCommand(List<AddClipContent> in_lstClipContent)
        {
            CommandModel commandModel = new CommandModel();

            // One RemoveClip per clip, in list order; an empty list yields an empty command.
            foreach (AddClipContent item in in_lstClipContent)
            {
                CommandModel command = GetDeleteCommand(item);
                commandModel.Combine(command);
            }

            return commandModel;
        }
        #endregion

        #region 修改指令

        /// <summary>
        /// 获取修改命令
        /// </summary>
        /// <param name="in_stClipContent"></param>
        /// <param name="in_iTotalDuration"></param>
        /// <returns></returns>
        internal static CommandModel GetUpdateCommand(AddClipContent in_stClipContent, int in_iTotalDuration = 0)
        {
            // The offset is added to the stored BeginTime, so the clip is shifted permanently;
            // AnimationLogic passes 0, which leaves the start as it is.
            in_stClipContent.BeginTime = in_stClipContent.BeginTime + in_iTotalDuration;
            int startTime = in_stClipContent.BeginTime;
            // The clip is re-sent with In 0 and Out computed from Duration by
            // TimeConverter.GetOut, so any earlier source offset is replaced.
            int endTime = TimeConverter.GetOut(in_stClipContent.Duration);
            return GetUpdateCommand(in_stClipContent, startTime, 0, endTime, in_stClipContent.Index);
        }

        private static CommandModel GetUpdateCommand(AddClipContent in_stClipContent, int in_iStartTime, int in_iNewIn, int in_iNewOut, int in_iIndex)
        {
            var commandModel = new CommandModel();

            in_stClipContent.BeginTime = in_iStartTime;
            // BlankLength is kept equal to the start time, as in the add path.
            in_stClipContent.BlankLength = in_iStartTime.ToString();
            var alterClip = in_stClipContent.ToAlterClip(in_iNewIn.ToString(), in_iNewOut.ToString(), in_iIndex);
            // In, Out and Index are copied back from the AlterClip payload before GetEffectCommand
            // runs, because that method parses the clip's In and Out; running it earlier would
            // send the old values to the filters.
            in_stClipContent.In = alterClip.In;
            in_stClipContent.Out = alterClip.Out;
            in_stClipContent.Index = alterClip.Index;
            commandModel.Add(Models.MovieCommand.AlterClip, alterClip);

            var effectCommand = GetEffectCommand(in_stClipContent);
            commandModel.Combine(effectCommand);

            return commandModel;
        }

        private static CommandModel GetEffectCommand(AddClipContent in_stClipContent)
        {
            var cmd = new CommandModel();
            // int.Parse throws FormatException if In or Out is empty or not an integer.
            int in_ = int.Parse(in_stClipContent.In);
            int out_ = int.Parse(in_stClipContent.Out);

            foreach (var item in in_stClipContent.EffectIds)
            {
                item.ClipID = in_stClipContent.ID;
                // Effects receive the clip's source In and Out here, not its timeline BeginTime
                // and EndTime as in the add path, and again only when they already have an In.
                CommandModel alterCmd = GetAlterEffectCommand(item, in_stClipContent.TrackID, in_, out_);
                cmd.Combine(alterCmd);
            }

            return cmd;
        }
        #endregion

        #region 删除滤镜指令

        internal static CommandModel GetDeleteFilterCommand(AddClipContent in_stClipContent)
        {
            var cmd = new CommandModel();

            foreach (var item in in_stClipContent.EffectIds)
            {
                // Each effect is tied to this clip's ID before its RemoveFilter action is built.
                item.ClipID = in_stClipContent.ID;
                CommandModel deleteFilter = GetDeleteFilterCommand(item);
                cmd.Combine(deleteFilter);
            }

            return cmd;
        }

        internal static CommandModel GetDeleteFilterCommand(AddFilterContent in_stFilterContent)
        {
            DeleteFilterContent deleteContent = GetDeleteFilterContent(in_stFilterContent);

            // A null filter gives null rather than an empty command, and callers combining the
            // result receive that null.
            if (deleteContent == null)
            {
                return null;
            }

            var cmd = new CommandModel();
            cmd.Add(Models.MovieCommand.RemoveFilter, deleteContent);

            return cmd;
        }

        private static DeleteFilterContent GetDeleteFilterContent(AddFilterContent in_stFilterContent)
        {
            if (in_stFilterContent == null)
            {
                return null;
            }

            // The filter is addressed by its own ID together with its track and index.
            return new DeleteFilterContent()
            {
                FilterID = in_stFilterContent.ID,
                TrackID = in_stFilterContent.TrackID,
                Index = in_stFilterContent.Index
            };
        }
        #endregion

        private static CommandModel GetAlterEffectCommand(AddFilterContent in_stFilterContent, string in_strTrackID, int in_iNewIn, int in_iNewOut)
        {
            var cmd = new CommandModel();

            // The track is overwritten with the clip's track before the in/out check and before
            // AlterFilter is queued.
            in_stFilterContent.TrackID = in_strTrackID;

            if (!string.IsNullOrEmpty(in_stFilterContent.In))
            {
                in_stFilterContent.In = in_iNewIn.ToString();
                in_stFilterContent.Out = in_iNewOut.ToString();
            }

            cmd.Add(Models.MovieCommand.AlterFilter, in_stFilterContent.ToAlterContent());

            return cmd;
        }

        internal static CommandModel GetAlterEffectCommand(IList<AddFilterContent> filterContentList)
        {
            var cmd = new CommandModel();

            // Unlike the private overload, each filter is sent in its current state without any
            // timing or track rewrite, one AlterFilter per item in list order.
            foreach (var item in filterContentList)
            {
                cmd.Add(Models.MovieCommand.AlterFilter, item.ToAlterContent());
            }

            return cmd;
        }
    }
}
