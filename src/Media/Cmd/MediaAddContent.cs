/*
 * Turns one clip into a single Append command for the timeline. It copies the clip's identity,
 * timing and source fields from AddClipContent into a serializable payload. When the clip's raw
 * material is flagged as not found, it logs an error and points the payload at a placeholder image
 * for the current UI language instead, served by "freeimage". The placeholder is stamped over a
 * range computed from the clip's Duration. The caller's AddClipContent is also changed, because
 * BlankLength is written back onto it.
 */
using System;
using System.IO;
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
    public class MediaAddContent
    {
        public static CommandModel ToCommandObject(AddClipContent clipContent)
        {
            var commandModel = new CommandModel();
            // BlankLength is written onto the caller's clipContent as well as copied into the
            // payload, so the input object is mutated; a BeginTime of 25 becomes "25".
            clipContent.BlankLength = clipContent.BeginTime.ToString();
            var data = new MediaAddContent()
            {
                Type = clipContent.Type,
                MltService = clipContent.MltService,
                Resource = clipContent.Resource,
                BlankLength = clipContent.BlankLength,
                Index = clipContent.Index,
                ID = clipContent.ID,
                In = clipContent.In,
                Out = clipContent.Out,
                Title = clipContent.Title,
                TrackID = clipContent.TrackID
            };
            //处理未找到的素材,替换成默认素材，等待下一次工程加载时，解决素材找不到的问题（写入comand就保存了，但外部素材在删除前是可以找到文件的，因此产生的不一致）
            if (clipContent.RawModel.IsNotFound)
            {
                // The null-conditional call means nothing is logged if no ILog service is
                // registered, but the substitution below still happens.
                Application.Current.GetService<ILog>()?.Log(LogType.Error, "Media:" + clipContent.RawModel.DisplayName + ",file:" + clipContent.RawModel.SourceFileAddress + ", Not found.", null);
                //数据库存在，但文件被删除
                switch (LanguageLoader.GetCurrentLanguage()?.Alias ?? "en")
                {
                    // The language alias picks the placeholder file; a null current language is
                    // treated as "en", and any alias not listed here falls to the default English
                    // image.
                    case "ja":
                        data.Resource = System.IO.Path.Combine(PathUtils.ImagesAppPath, "not found_ja.png");
                        break;
                    case "de":
                        data.Resource = System.IO.Path.Combine(PathUtils.ImagesAppPath, "not found_de.png");
                        break;
                    case "en":
                    default:
                        data.Resource = System.IO.Path.Combine(PathUtils.ImagesAppPath, "not found.png");
                        break;
                }
                // The missing file's own In/Out no longer apply, so In restarts at "0" and Out is
                // recomputed from the clip's Duration, keeping the placeholder as long as the
                // clip.
                data.MltService = "freeimage";
                data.In = "0";
                data.Out = TimeConverter.GetOut(clipContent.Duration).ToString();
            }
            commandModel.Add(MovieCommand.Append, data);
            return commandModel;
        }
        [DataMember] public string Type { get; set; }
        [DataMember] public string MltService { get; set; }
        [DataMember] public string Resource { get; set; }
        [DataMember] public string BlankLength { get; set; }
        [DataMember] public int Index { get; set; }
        [DataMember] public string ID { get; set; }
        [DataMember] public string In { get; set; }
        [DataMember] public string Out { get; set; }
        [DataMember] public string Title { get; set; }
        [DataMember] public string TrackID { get; set; }
        /// <summary>
        /// Serialized with the payload so the receiver can tell this append apart from other batch
        /// actions.
        /// </summary>
        [DataMember] public string Action = BatchCommandType.CreateAppend.ToString();
    }
}
