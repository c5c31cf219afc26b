/*
 * Defines the DataContract payloads for adding and altering animation clips and for adding their
 * resize filter. Each static ToCommandObject copies fields from an AddClipContent, and for the
 * filter from an AddFilterContent, into a new payload. It then adds that payload to a fresh
 * CommandModel. When RawModel.IsNotFound is set, every builder returns an empty command, and only
 * the clip add logs a warning. The Action field carries the BatchCommandType name for each
 * payload.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Windows;
using MovieMaker.Communication;
using MovieMaker.DependencyInjection;
using MovieMaker.LogFactory;
using MovieMaker.LogFactory.ITF;
using MovieMaker.Models;
using MovieMaker.Models.JsonModels;
using MovieMaker.Models.Model.EnumType;

namespace MovieMaker.ProjectService.ProfessionalTrack.Logic.Animation.Cmd
{
	#region 数据提交结构
	/// <summary>
	/// AnimationAdd json结构
	/// </summary>
	[DataContract]
	public class AnimationAddContent
	{
		[DataMember]
		public string Resource { get; set; }

		[DataMember]
		public string BlankLength { get; set; }

		[DataMember]
		public int Index { get; set; }

		[DataMember]
		public int Loop { get; set; }

		/// <summary>
		/// ToCommandObject never sets Type or MltService, so they are always serialized with these
		/// defaults.
		/// </summary>
		[DataMember]
		public string Type { get; set; } = ClipType.VIDEO.ToString();

		[DataMember]
		public string MltService { get; set; } = "avformat";

		[DataMember]
		public string ID { get; set; }

		[DataMember]
		public string In { get; set; }

		[DataMember]
		public string Out { get; set; }

		[DataMember]
		public string Title { get; set; }

		[DataMember]
		public string TrackID { get; set; }

		/// <summary>
		/// Action is a field rather than a property, but it is serialized the same way.
		/// </summary>
		[DataMember]
		public string Action = BatchCommandType.AnimationAdd.ToString();

		public static CommandModel ToCommandObject(AddClipContent clipContent)
		{
			CommandModel action = new CommandModel();
			// When the material is missing, the clip add is dropped after a warning. The resize
			// filter builder makes the same check, so the batch ends up with neither command.
			if (clipContent.RawModel.IsNotFound)
			{
				var log = Application.Current.GetService<ILog>();
				log?.Log(LogType.WARN, string.Concat("Animation:", clipContent.RawModel.DisplayName, ",ID:", clipContent.RawModel.ID, ", Not found."));
				return action;
			}

			// BlankLength is written back onto the caller's clip from BeginTime before it is
			// copied, so any BlankLength the caller set is replaced.
			clipContent.BlankLength = clipContent.BeginTime.ToString();
			//// 添加clip
			var clip = new AnimationAddContent()
			{
				Resource = clipContent.Resource,
				BlankLength = clipContent.BlankLength,
				Index = clipContent.Index,
				Loop = clipContent.Loop,
				ID = clipContent.ID,
				In = clipContent.In,
				Out = clipContent.Out,
				Title = clipContent.Title,
				TrackID = clipContent.TrackID
			};

			// The payload is queued with AddAnimationQueue on the new command.
			action.Add(MovieCommand.AddAnimationQueue, clip);

			return action;
		}
	}

	/// <summary>
	/// AnimationAddResize json结构
	/// </summary>
	[DataContract]
	public class AnimationResizeAdd
	{
		[DataMember]
		public int Index { get; set; } = -1;

		[DataMember]
		public Dictionary<object, object> Property { get; set; }

		[DataMember]
		public string ClipID { get; set; }

		[DataMember]
		public string ID { get; set; }

		[DataMember]
		public string Title { get; set; }

		[DataMember]
		public string TrackID { get; set; }

		/// <summary>
		/// This default is never overridden, and the property dictionary's clipType is set to the
		/// same value below.
		/// </summary>
		[DataMember]
		public string ClipType { get; set; } = ClipContentType.动画.ToString();

		[DataMember]
		public string Action = BatchCommandType.AnimationResizeAdd.ToString();

		/// <summary>
		/// 创建Resize命令
		/// </summary>
		/// <param name="clipContent">片段素材</param>
		/// <param name="filterContent">滤镜内容</param>
		/// <returns>返回命令</returns>
		public static CommandModel ToCommandObject(AddClipContent clipContent, AddFilterContent filterContent)
		{
			CommandModel action = new CommandModel();
			if (clipContent.RawModel.IsNotFound)
			{
				return action;
			}

			// Index stays -1. The properties are copied into a new dictionary, so the clipType
			// overwrite below leaves the filter's own dictionary, which holds VIDEOClip,
			// unchanged.
			AnimationResizeAdd content = new AnimationResizeAdd()
			{
				Property = new Dictionary<object, object>(),
				ClipID = filterContent.ClipID,
				ID = filterContent.ID,
				Title = filterContent.Title,
				TrackID = filterContent.TrackID,
			};

			foreach (var item in filterContent.Property)
			{
				content.Property[item.Key] = item.Value;
			}

			content.Property["clipType"] = ClipContentType.动画.ToString();
			// Unlike the clip add, the filter payload is wrapped in a JsonActionBase before it is
			// added.
			action.Add(new JsonActionBase(MovieCommand.AddVideo_ResizeTransformFilter, content));

			return action;
		}
	}

	/// <summary>
	/// AnimationAlter json结构
	/// </summary>
	[DataContract]
	public class AnimationAlterContent
	{
		[DataMember]
		public int IndexNew { get; set; }

		[DataMember]
		public int IndexOld { get; set; }

		[DataMember]
		public string Resource { get; set; }

		[DataMember]
		public string BlankLength { get; set; }

		[DataMember]
		public int Loop { get; set; }

		/// <summary>
		/// Type, MltService and ClipType are not set by ToCommandObject, so they always carry these
		/// defaults.
		/// </summary>
		[DataMember]
		public string Type { get; set; } = MovieMaker.Models.Model.EnumType.ClipType.VIDEO.ToString();

		[DataMember]
		public string MltService { get; set; } = "avformat";

		[DataMember]
		public string ID { get; set; }

		[DataMember]
		public string In { get; set; }

		[DataMember]
		public string Out { get; set; }

		[DataMember]
		public string Title { get; set; }

		[DataMember]
		public string TrackID { get; set; }

		[DataMember]
		public string ClipType { get; set; } = MovieMaker.Models.JsonModels.ClipContentType.VIDEOClip.ToString();

		[DataMember]
		public string Action = BatchCommandType.AnimationAlter.ToString();

		public static CommandModel ToCommandObject(AddClipContent clipContent, int newIndex)
		{
			CommandModel action = new CommandModel();
			if (clipContent.RawModel.IsNotFound)
			{
				return action;
			}

			// As with the clip add, BlankLength on the caller's clip is rebuilt from BeginTime
			// before it is copied.
			clipContent.BlankLength = clipContent.BeginTime.ToString();
			//// Alter新旧位置不一致时修改位置(包括更换轨道)
			var clip = new AnimationAlterContent()
			{
				IndexNew = newIndex,
				IndexOld = clipContent.Index,
				Resource = clipContent.Resource,
				BlankLength = clipContent.BlankLength,
				Loop = clipContent.Loop,
				ID = clipContent.ID,
				In = clipContent.In,
				Out = clipContent.Out,
				Title = clipContent.Title,
				TrackID = clipContent.TrackID
			};

			// The payload is queued with EditQueue on the new command.
			action.Add(MovieCommand.EditQueue, clip);

			return action;
		}
	}
	#endregion 数据提交结构
}
