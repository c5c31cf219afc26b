/*
 * Builds the payload for adding a transition: a data-contract object that mirrors a
 * TransitionContent's two track/index pairs, clip IDs, timing, title and track ID, with Action
 * defaulting to the Add batch command name. The static ToCommandObject copies those fields, copies
 * the content's property entries into a new dictionary, and stores the object under the
 * TransitionAdd command in a new CommandModel. If the raw model is flagged as not found, it logs
 * an error and returns an empty command instead.
 */
namespace MovieMaker.ProjectService.ProfessionalTrack.Logic.Transition.Cmd
{
    using MovieMaker.Communication;
    using MovieMaker.DependencyInjection;
    using MovieMaker.LogFactory;
    using MovieMaker.LogFactory.ITF;
    using MovieMaker.Models;
    using MovieMaker.Models.JsonModels;
    using System.Collections.Generic;
    using System.Runtime.Serialization;
    using System.Windows;

    /// <summary>
    /// Transition 新增命令
    /// </summary>
    [DataContract]
    public class TransitionAddContent
    {
        /// <summary>
        /// Action
        /// </summary>
        [DataMember]
        public string Action { get; set; } = BatchCommandType.Add.ToString();

        /// <summary>
        /// 轨道 A id
        /// </summary>
        [DataMember]
        public string TrackID_A { get; set; }

        /// <summary>
        /// 素材索引 A
        /// </summary>
        [DataMember]
        public int Index_A { get; set; }

        /// <summary>
        /// 轨道 B Id
        /// </summary>
        [DataMember]
        public string TrackID_B { get; set; }

        /// <summary>
        /// 素材索引 B
        /// </summary>
        [DataMember]
        public int Index_B { get; set; }

        /// <summary>
        /// 转场类别
        /// </summary>
        [DataMember]
        public Models.Model.EnumType.TransitionCategory TrackType { get; set; }

        /// <summary>
        /// Property
        /// </summary>
        [DataMember]
        public Dictionary<dynamic, dynamic> Property { get; set; }

        /// <summary>
        /// 素材 A ID
        /// </summary>
        [DataMember]
        public string ClipAID { get; set; }

        /// <summary>
        /// 素材 B ID
        /// </summary>
        [DataMember]
        public string ClipBID { get; set; }

        /// <summary>
        /// ID
        /// </summary>
        [DataMember]
        public string ID { get; set; }

        /// <summary>
        /// 开始时间
        /// </summary>
        [DataMember]
        public string In { get; set; }

        /// <summary>
        /// 结束时间
        /// </summary>
        [DataMember]
        public string Out { get; set; }

        /// <summary>
        /// 标题
        /// </summary>
        [DataMember]
        public string Title { get; set; }

        /// <summary>
        /// 轨道 ID
        /// </summary>
        [DataMember]
        public string TrackID { get; set; }

        /// <summary>
        /// 内容对象转为 命令对象
        /// </summary>
        /// <param name="transitionContent">转场模型</param>
        /// <returns>CommandModel</returns>
        public static CommandModel ToCommandObject(TransitionContent transitionContent)
        {
            // The command is created before the check so that both paths return a CommandModel and
            // never null. Callers receive an empty one when the transition's raw model is missing.
            var cmd = new CommandModel();
            // RawModel must be non-null here, since it is dereferenced without a check.
            if (transitionContent.RawModel.IsNotFound)
            {
                // Because of the null-conditional call, nothing is logged and no exception is
                // raised when no ILog service is registered. The message carries the display name
                // and ID for tracing.
                Application.Current.GetService<ILog>()?.Log(LogType.Error, $"Transition:{transitionContent.RawModel.DisplayName},ID:{transitionContent.RawModel.ID}, Not found.", null);
                return cmd;
            }

            // Property gets its own new dictionary rather than the content's reference, so adding
            // or removing keys later on either side leaves the other unchanged.
            TransitionAddContent cmdAdd = new TransitionAddContent()
            {
                TrackID_A = transitionContent.TrackID_A,
                Index_A = transitionContent.Index_A,
                TrackID_B = transitionContent.TrackID_B,
                Index_B = transitionContent.Index_B,
                TrackType = transitionContent.TrackType,
                Property = new Dictionary<dynamic, dynamic>(),
                ClipAID = transitionContent.ClipAID,
                ClipBID = transitionContent.ClipBID,
                ID = transitionContent.ID,
                In = transitionContent.In,
                Out = transitionContent.Out,
                Title = transitionContent.Title,
                TrackID = transitionContent.TrackID,
            };

            // Entries are copied through the indexer, so a repeated key overwrites instead of
            // throwing. A null Property on the content would make this loop throw.
            foreach (var item in transitionContent.Property)
            {
                cmdAdd.Property[item.Key] = item.Value;
            }

            // The payload is registered under the TransitionAdd command key, which is how the
            // receiver tells it apart from the delete payload.
            cmd.Add(MovieCommand.TransitionAdd, cmdAdd);
            return cmd;
        }
    }
}
