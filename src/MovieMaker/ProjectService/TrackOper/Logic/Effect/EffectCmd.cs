/*
 * Builds editor command batches that add or delete filters on a track. A delete is derived from
 * the same AddFilterContent used for the add, so its ID, track ID and index must still match the
 * editor's state.
 */
namespace MovieMaker.ProjectService.TrackOper.Logic.Effect
{
    using MovieMaker.Models;
    using MovieMaker.Models.JsonModels;
    using MovieMaker.Communication;
    using System.Collections.Generic;

    internal class EffectCmd
    {

        #region 添加特效
        internal static CommandModel GetEffectAddCommand(AddFilterContent in_stFilterContent)
        {
            CommandModel cmd = new CommandModel();
            cmd.Add(MovieCommand.EditorAddFilter, in_stFilterContent);
            return cmd;
        }

        #endregion

        #region 删除特效

        /// <summary>
        /// Copies only the filter ID, track ID and index; other fields of the add content are
        /// ignored.
        /// </summary>
        internal static CommandModel GetDeleteEffectCommand(AddFilterContent in_stAddFilter)
        {
            CommandModel cmd = new CommandModel();
            DeleteFilterContent stContent = new DeleteFilterContent()
            {
                FilterID = in_stAddFilter.ID,
                TrackID = in_stAddFilter.TrackID,
                Index = in_stAddFilter.Index
            };
            cmd.Add(MovieCommand.EditorDeleteFilter, stContent);
            return cmd;
        }

        internal static CommandModel GetDeleteEffectCommand(List<AddFilterContent> in_lstAddFilter)
        {
            CommandModel cmd = new CommandModel();
            // An empty list yields an empty command. Items are merged in list order.
            foreach (var item in in_lstAddFilter)
            {
                CommandModel tempCmd = GetDeleteEffectCommand(item);
                cmd.Combine(tempCmd, true);
            }
            return cmd;
        }

        #endregion
    }
}
