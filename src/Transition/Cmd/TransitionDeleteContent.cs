/*
 * Builds the payload for deleting a transition, which identifies the transition only by its ID and
 * the ID of its track. Type defaults to "0", TrackType to Transition, and Action to the Delete
 * batch command name. ToCommandObject wraps the payload in a new CommandModel under the
 * TransitionDelete command, without the not-found check the add path performs.
 */
namespace MovieMaker.ProjectService.ProfessionalTrack.Logic.Transition.Cmd
{
    using MovieMaker.Communication;
    using MovieMaker.Models;
    using MovieMaker.Models.JsonModels;
    using MovieMaker.Models.Model.EnumType;
    using System;
    using System.Runtime.Serialization;

    /// <summary>
    /// Transition 删除命令
    /// </summary>
    [DataContract]
    public class TransitionDeleteContent
    {
        /// <summary>
        /// Type
        /// </summary>
        [DataMember]
        public string Type { get; set; } = "0";

        /// <summary>
        /// 过渡属性
        /// </summary>
        [DataMember]
        public TransitionCategory TrackType { get; set; } = TransitionCategory.Transition;

        /// <summary>
        /// 转场ID
        /// </summary>
        [DataMember]
        public string TransitionID { get; set; }

        /// <summary>
        /// 轨道Id
        /// </summary>
        [DataMember]
        public string TrackID { get; set; }

        /// <summary>
        /// Action
        /// </summary>
        [DataMember]
        public string Action { get; set; } = BatchCommandType.Delete.ToString();

        /// <summary>
        /// Transition 转 CommandModel
        /// </summary>
        /// <param name="transitionContent">TransitionContent</param>
        /// <returns>CommandModel</returns>
        public static CommandModel ToCommandObject(TransitionContent transitionContent)
        {
            var cmd = new CommandModel();
            // Only ID and TrackID are taken from the content, so TrackType stays Transition
            // whatever category the content has.
            var cmdContent = new TransitionDeleteContent()
            {
                TransitionID = transitionContent.ID,
                TrackID = transitionContent.TrackID,
            };

            // Every call returns a command holding exactly this one delete entry.
            cmd.Add(MovieCommand.TransitionDelete, cmdContent);

            return cmd;
        }
    }
}
