/*
 * Builds `CommandModel` batches that alter, delete or add a transition. Each public entry point
 * branches on `RawModel.TransitionType`. A "Video" transition is handled as the clip in
 * `content.VideoTransition` together with its effect filters, and any other type is sent as a
 * single transition action. For video, adding and altering first check that the source file
 * exists; if it does not, they log a warning and return an empty command. Per-filter commands from
 * the Filter helpers are merged into the batch with `Combine`.
 */
using MovieMaker.Communication;
using MovieMaker.LogFactory;
using MovieMaker.LogFactory.ITF;
using MovieMaker.Models;
using MovieMaker.Models.JsonModels;
using System.IO;

namespace MovieMaker.ProjectService.TrackOper.Logic.Transition
{
    internal class TransitionCmd
    {
        #region 改
        internal static CommandModel GetAlterCommand(AddTransitionContent content, ILog logger)
        {
            CommandModel stCmd = new CommandModel();
            // Plain string equality, so the match is case-sensitive; for example, "video" takes
            // the non-video branch.
            if (content.RawModel.TransitionType == "Video")
            {
                if (File.Exists(content.RawModel.SourceFileAddress))
                {
                    AlterCommand(stCmd, content, content.VideoTransition);
                }
                else
                {
                    //记录不存在的视频转场
                    logger.Log(LogType.Warning, "Transition:" + content.RawModel.DisplayName + " Not Exit.");
                }
            }
            else
            {
                AlterCommand(stCmd, content);
            }

            return stCmd;
        }

        private static void AlterCommand(CommandModel stCmd, AddTransitionContent content)
        {
            stCmd.Add(MovieCommand.AlterTransition, content.ToAlterContent());
        }

        /// <summary>
        /// Deletes every effect filter, alters the clip, then re-adds the same filters in the same
        /// order. The filters are therefore rebuilt around the clip change rather than altered in
        /// place.
        /// </summary>
        private static void AlterCommand(CommandModel stCmd, AddTransitionContent addTransition, AddClipContent content)
        {
            //删除转场特效
            foreach (AddFilterContent addFilter in content.EffectIds)
            {
                stCmd.Combine(GetDeleteFilterCommand(addFilter), true);
            }

            // The clip is altered using its own current `In`, `Out` and `Index`.
            stCmd.Add(MovieCommand.AlterClip, content.ToAlterClip(content.In, content.Out, content.Index));

            //添加转场特效
            foreach (AddFilterContent addFilter in content.EffectIds)
            {
                stCmd.Combine(GetAddFilterCommand(content, addFilter), true);
            }
        }
        #endregion


        #region 删
        /// <summary>
        /// Unlike add and alter, there is no `File.Exists` check here, so a video transition is
        /// still removed after its source file has gone.
        /// </summary>
        internal static CommandModel GetDeleteCommand(AddTransitionContent content)
        {
            CommandModel stCmd = new CommandModel();
            if (content.RawModel.TransitionType == "Video")
            {
                DeleteCommand(stCmd, content.VideoTransition);
            }
            else
            {
                DeleteCommand(stCmd, content);
            }

            return stCmd;
        }

        private static void DeleteCommand(CommandModel stCmd, AddTransitionContent content)
        {
            // Only the transition's ID and track ID are needed to delete it.
            DeleteTransitionContent deleteTrans = new DeleteTransitionContent()
            {
                TransitionID = content.ID,
                TrackID = content.TrackID
            };
            stCmd.Add(MovieCommand.DeleteTransition, deleteTrans);
        }

        /// <summary>
        /// Filters are deleted before their clip, which is the reverse of the order used in
        /// `AddCommand`.
        /// </summary>
        private static void DeleteCommand(CommandModel stCmd, AddClipContent content)
        {
            //删除转场特效
            foreach (AddFilterContent addFilter in content.EffectIds)
            {
                stCmd.Combine(GetDeleteFilterCommand(addFilter), true);
            }

            DeleteClipContent deleteClip = new DeleteClipContent()
            {
                ClipID = content.ID,
                TrackID = content.TrackID,
                Index = -1
            };

            stCmd.Add(MovieCommand.DeleteClip, deleteClip);
        }
        #endregion

        #region 增
        internal static CommandModel GetAddCommand(AddTransitionContent content, ILog logger)
        {
            CommandModel stCmd = new CommandModel();
            if (content.RawModel.TransitionType == "Video")
            {
                if (File.Exists(content.RawModel.SourceFileAddress))
                {
                    AddCommand(stCmd, content.VideoTransition);
                }
                else
                {
                    //记录不存在的视频转场
                    logger.Log(LogType.Warning, "Transition:" + content.RawModel.DisplayName + " Not Exit.");
                }
            }
            else
            {
                AddCommand(stCmd, content);
            }

            return stCmd;
        }

        private static void AddCommand(CommandModel stCmd, AddTransitionContent content)
        {
            // The full add content is sent as-is, whereas altering sends the reduced form from
            // `ToAlterContent()`.
            stCmd.Add(new JsonActionBase(MovieCommand.AddTransition, content));
        }

        private static void AddCommand(CommandModel stCmd, AddClipContent videoTrans)
        {
            JsonActionBase json = new JsonActionBase(MovieCommand.AddClip, videoTrans);
            // The clip is added first and its filters after it.
            stCmd.Add(json);

            //添加转场特效
            foreach (AddFilterContent addFilter in videoTrans.EffectIds)
            {
                stCmd.Combine(GetAddFilterCommand(videoTrans, addFilter), true);
            }
        }
        #endregion


        #region Filter
        /// <summary>
        /// Returns null for a null filter, while `GetAddFilterCommand` returns an empty model in
        /// the same case.
        /// </summary>
        internal static CommandModel GetDeleteFilterCommand(AddFilterContent in_stFilterContent)
        {
            DeleteFilterContent filterContent = GetDeleteFilterContent(in_stFilterContent);
            if (filterContent == null)
            {
                return null;
            }

            CommandModel stCommand = new CommandModel();
            stCommand.Add(MovieCommand.DeleteFilter, filterContent);
            return stCommand;
        }

        private static DeleteFilterContent GetDeleteFilterContent(AddFilterContent in_stFilterContent)
        {
            if (in_stFilterContent == null)
            {
                return null;
            }
            // Copies the ID, track ID and index from the add content, so the delete targets the
            // same filter slot it was added at.
            return new DeleteFilterContent()
            {
                FilterID = in_stFilterContent.ID,
                TrackID = in_stFilterContent.TrackID,
                Index = in_stFilterContent.Index
            };
        }

        internal static CommandModel GetAddFilterCommand(AddClipContent in_stClipContent, AddFilterContent in_stFilterContent)
        {
            CommandModel stCommand = new CommandModel();
            if (in_stFilterContent == null)
            {
                return stCommand;
            }

            // The filter content is sent unchanged; `in_stClipContent` does not affect the result.
            stCommand.Add(new JsonActionBase(MovieCommand.AddFilter, in_stFilterContent));
            return stCommand;
        }
        #endregion
    }
}
