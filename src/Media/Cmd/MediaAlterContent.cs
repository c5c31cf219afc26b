/*
 * Turns one clip move into a single AlterContent command. The payload carries the clip's current
 * Index as IndexOld and the caller's newIndex as IndexNew, along with the clip's identity, timing
 * and source fields. If the clip's raw material is flagged as not found, it logs an error and
 * substitutes a language-specific placeholder image served by "freeimage". The placeholder's range
 * is recomputed from the clip's Duration. As with appending, BlankLength is also written back onto
 * the caller's clipContent.
 */
using System;
using System.Runtime.Serialization;
using System.Windows;
using MovieMaker.Communication;
using MovieMaker.Common.Utls;
using MovieMaker.DependencyInjection;
using MovieMaker.Infrastructure.Helpers;
using MovieMaker.LogFactory;
using MovieMaker.LogFactory.ITF;
using MovieMaker.Models;
using MovieMaker.Models.JsonModels;
using MovieMaker.Translation;

namespace MovieMaker.ProjectService.ProfessionalTrack.Logic.Media.Cmd
{
    [DataContract]
    public class MediaAlterContent
    {
        public static CommandModel ToCommandObject(AddClipContent clipContent, int newIndex)
        {
            var commandModel = new CommandModel();
            // Mutates the caller's clipContent: BlankLength becomes the text of BeginTime, for
            // example 40 becomes "40", before it is copied into the payload.
            clipContent.BlankLength = clipContent.BeginTime.ToString();
            var data = new MediaAlterContent()
            {
                Type = clipContent.Type,
                MltService = clipContent.MltService,
                IndexNew = newIndex,
                IndexOld = clipContent.Index,
                Resource = clipContent.Resource,
                BlankLength = clipContent.BlankLength,
                ID = clipContent.ID,
                In = clipContent.In,
                Out = clipContent.Out,
                Title = clipContent.Title,
                TrackID = clipContent.TrackID
            };
            //处理未找到的素材,替换成默认素材，等待下一次工程加载时，解决素材找不到的问题（写入comand就保存了，但外部素材在删除前是可以找到文件的，因此产生的不一致）
            if (clipContent.RawModel.IsNotFound)
            {
                // Logging is skipped silently when no ILog service is available; the resource
                // substitution below does not depend on it.
                Application.Current.GetService<ILog>()?.Log(LogType.Error, "Media:" + clipContent.RawModel.DisplayName + ",file:" + clipContent.RawModel.SourceFileAddress + ", Not found.", null);
                //数据库存在，但文件被删除
                data.Resource = System.IO.Path.Combine(PathUtils.ImagesAppPath, "not found.png");
                switch (LanguageLoader.GetCurrentLanguage()?.Alias ?? "en")
                {
                    // Only "ja" and "de" overwrite the default placeholder with their own image.
                    case "ja":
                        data.Resource = System.IO.Path.Combine(PathUtils.ImagesAppPath, "not found_ja.png");
                        break;
                    case "de":
                        data.Resource = System.IO.Path.Combine(PathUtils.ImagesAppPath, "not found_de.png");
                        break;
                    case "en":
                    default:
                        break;
                }
                data.MltService = "freeimage";
                data.In = "0";
                // In resets to "0" and Out comes from the clip's Duration, because the original
                // source range belonged to the missing file.
                data.Out = TimeConverter.GetOut(clipContent.Duration).ToString();
            }
            commandModel.Add(MovieCommand.AlterContent, data);
            return commandModel;
        }
        [DataMember] public int IndexNew { get; set; }
        [DataMember] public int IndexOld { get; set; }
        /// <summary>
        /// This is not taken from clipContent, so every payload reports Video unless a caller
        /// changes it afterwards.
        /// </summary>
        [DataMember] public string ClipType { get; set; } = ClipContentType.Video.ToString();
        [DataMember] public string Type { get; set; }
        [DataMember] public string MltService { get; set; }
        [DataMember] public string Resource { get; set; }
        [DataMember] public string BlankLength { get; set; }
        [DataMember] public string ID { get; set; }
        [DataMember] public string In { get; set; }
        [DataMember] public string Out { get; set; }
        [DataMember] public string Title { get; set; }
        [DataMember] public string TrackID { get; set; }
        /// <summary>
        /// Tags the payload as a move, matching the IndexOld to IndexNew change above.
        /// </summary>
        [DataMember] public string Action = BatchCommandType.Move.ToString();
    }
}
