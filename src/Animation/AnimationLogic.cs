/*
 * Builds the timeline records for animation clips and turns each edit into a CommandModel batch,
 * keeping DbHelper.AnimationContext in step with it. The edits are add, clone, delete, move, trim,
 * retrack and resize. A clip created here carries an "attribute" filter in EffectIds that holds
 * its resize and transform properties. Every clip command is wrapped with the matching filter
 * command, which is found by that title. Add and Delete change the store first and then build the
 * command. Most public methods change the passed AddClipContent in place and return the command
 * without sending it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using MovieMaker.Communication;
using MovieMaker.DataBase.ProfessionalTrack.DbContext;
using MovieMaker.DependencyInjection;
using MovieMaker.Infrastructure.Helpers;
using MovieMaker.Models;
using MovieMaker.Models.JsonModels;
using MovieMaker.Models.Model.EnumType;
using MovieMaker.Models.Model.PropertyEditModel;
using MovieMaker.ProjectService.Helper;
using MovieMaker.ProjectService.ProfessionalTrack.Logic.Animation.Cmd;
using MovieMaker.RatioService;
using static MovieMaker.Communication.CommandModelExtension;

namespace MovieMaker.ProjectService.ProfessionalTrack.Logic.Animation
{
	/// <summary>
	/// Dispose disposes DbHelper, so each instance should be disposed once the caller has finished
	/// its edits.
	/// </summary>
	public class AnimationLogic : BaseLogic, IDisposable
	{
		/// <summary>
		/// Resolved once in the constructor and used only by CheckMinScale to get the smallest
		/// allowed scale.
		/// </summary>
		private IElementConverter _elementConverter;

		public AnimationLogic()
		{
			// The service is looked up at construction, so IElementConverter must already be
			// registered when this logic is created.
			_elementConverter = Application.Current.GetService<IElementConverter>();
		}

		#region 方法
		/// <summary>
		/// 添加action对象
		/// </summary>
		/// <param name="clipContent">片段对象</param>
		/// <returns>action对象</returns>
		protected CommandModel ToAddCommand(AddClipContent clipContent)
		{
			// The clip add is combined before the filter add, so the batch lists the clip before
			// the filter that names it through ClipID.
			CommandModel action = new CommandModel();

			//// 添加clip
			action.Combine(AnimationAddContent.ToCommandObject(clipContent));

			//// 添加缩放命令
			AddResizeFilter(clipContent, action);

			return action;
		}

		/// <summary>
		/// 删除action对象
		/// </summary>
		/// <param name="clipContent">片段对象</param>
		/// <returns>action对象</returns>
		protected CommandModel ToDeleteCommand(AddClipContent clipContent)
		{
			// This is the reverse of ToAddCommand: the filter delete goes first and the clip
			// delete second.
			CommandModel action = new CommandModel();

			//// 删除ResizeFilter
			DeleteResizeFilter(clipContent, action);

			//// 删除clip
			action.Combine(AnimationDeleteContent.ToCommandObject(clipContent));

			return action;
		}

		/// <summary>
		/// 转换成修改action对象
		/// </summary>
		/// <param name="clipContent">片段对象</param>
		/// <param name="newIndex">新的Index</param>
		/// <returns>action对象</returns>
		protected CommandModel ToAlterClipCommand(AddClipContent clipContent, int newIndex)
		{
			CommandModel action = new CommandModel();

			// An alter is sent as filter delete, then clip alter, then filter add, so the filter
			// is recreated with the clip's current TrackID and properties.
			DeleteResizeFilter(clipContent, action);

			//// 修改clip
			action.Combine(AnimationAlterContent.ToCommandObject(clipContent, newIndex));

			AddResizeFilter(clipContent, action);

			return action;
		}

		/// <summary>
		/// 修改resize滤镜
		/// </summary>
		/// <param name="clipContent">clip对象</param>
		/// <param name="command">命令</param>
		private void ToAlterResizeFilterCommand(AddClipContent clipContent, CommandModel command)
		{
			// Only the first filter titled "attribute" is used. If there is none, the command is
			// left unchanged.
			var filter = clipContent.EffectIds.FirstOrDefault(t => t.Title == "attribute");
			if (filter != null)
			{
				command.Combine(AnimationResizeAlter.ToCommandObject(clipContent, filter));
			}
		}

		/// <summary>
		/// 删除resize滤镜
		/// </summary>
		/// <param name="clipContent">片段对象</param>
		/// <param name="command">命令</param>
		private void DeleteResizeFilter(AddClipContent clipContent, CommandModel command)
		{
			var filter = clipContent.EffectIds.FirstOrDefault(t => t.Title == "attribute");
			if (filter != null)
			{
				command.Combine(AnimationResizeDelete.ToCommandObject(filter));
			}
		}

		/// <summary>
		/// 添加Resize滤镜
		/// </summary>
		/// <param name="clipContent">片段对象</param>
		/// <param name="command">命令</param>
		private void AddResizeFilter(AddClipContent clipContent, CommandModel command)
		{
			var filter = clipContent.EffectIds.FirstOrDefault(t => t.Title == "attribute");
			if (filter != null)
			{
				command.Combine(AnimationResizeAdd.ToCommandObject(clipContent, filter));
			}
		}

		/// <summary>
		/// 查找
		/// </summary>
		/// <param name="id">片段ID</param>
		/// <param name="trackId">轨道ID</param>
		/// <returns>返回查找到的片段对象,没有返回null</returns>
		public AddClipContent FindClip(string id, string trackId = "")
		{
			// An empty trackId is passed straight to GetSegments. The first segment whose ID
			// matches is returned, or null if none matches.
			return GetAnimationsSegments(trackId).FirstOrDefault(t => t.ID == id);
		}
		#endregion

		#region 业务
		/// <summary>
		/// 添加Animation片段
		/// </summary>
		/// <param name="clipContent">片段信息</param>
		/// <returns>命令和解析的model</returns>
		private CommandModel Add(AddClipContent clipContent)
		{
			// The record is stored before the command is built. ToAddCommand itself never touches
			// the store.
			DbHelper.AnimationContext.Add(clipContent);
			return ToAddCommand(clipContent);
		}

		/// <summary>
		/// 通过materialModel添加片段
		/// </summary>
		/// <param name="material">Model</param>
		/// <param name="beginTime">开始时间</param>
		/// <param name="duration">持续时间</param>
		/// <param name="trackId">TrackID</param>
		/// <returns>命令和解析的model</returns>
		private Tuple<AddClipContent, CommandModel> Add(MaterialModel material, int beginTime, int duration, string trackId)
		{
			//// 创建Model
			AddClipContent clipContent = CreateContent(material, beginTime, duration, trackId, new ResizeEditPropertiesModel());

			// The new clip is stored in AnimationContext and its add commands are built in the
			// same step.
			CommandModel command = Add(clipContent);

			return Tuple.Create(clipContent, command);
		}
		#endregion

		#region Animation片段逻辑
		/// <summary>
		/// 删除Animation片段
		/// </summary>
		/// <param name="clipContent">片段信息</param>
		/// <returns>命</returns>
		private CommandModel Delete(AddClipContent clipContent)
		{
			// The record is removed from the store first; the clip and filter delete commands are
			// then built from the detached object.
			DbHelper.AnimationContext.Delete(clipContent);
			return ToDeleteCommand(clipContent);
		}

		/// <summary>
		/// 创建片段
		/// </summary>
		/// <param name="materialModel">素材对象</param>
		/// <param name="startTime">开始时间</param>
		/// <param name="duration">持续时间</param>
		/// <param name="trackId">轨道ID</param>
		/// <param name="propertyModel">片段属性对象</param>
		private AddClipContent CreateContent(MaterialModel materialModel, int startTime, int duration, string trackId, ResizeEditPropertiesModel propertyModel)
		{
			// Example: with material In = 10, start = 50 and GetOut(duration) = 100, Out is "100"
			// and EndTime is 50 + 100 - 10 = 140. Index -1 marks the clip as not yet placed. Loop
			// becomes 1 unless materialModel.Loop equals false.
			AddClipContent clipContent = new AddClipContent()
			{
				Index = -1,

				In = materialModel.In.ToString(),

				Out = TimeConverter.GetOut(duration).ToString(),

				TrackID = trackId,
				Type = ClipType.VIDEO.ToString(),
				RawModel = materialModel,
				Title = materialModel.DisplayName,
				Resource = materialModel.PreviewPath,
				MltService = "avformat",
				BlankLength = startTime.ToString(),
				Loop = materialModel.Loop != false ? 1 : 0,
				BeginTime = startTime,
				EndTime = startTime + TimeConverter.GetOut(duration) - materialModel.In
			};

			// The filters are built after the clip object exists, so they copy its TrackID and ID.
			var filterList = CreateResizeFilterContent(clipContent, propertyModel);

			clipContent.EffectIds.AddRange(filterList);

			return clipContent;
		}

		/// <summary>
		/// 修改clip片段属性
		/// </summary>
		/// <param name="clipContent">片段对象</param>
		/// <param name="in_strTrackId">新trackID</param>
		/// <param name="index">Index</param>
		/// <returns>CommandModel</returns>
		private CommandModel Update(AddClipContent clipContent, string in_strTrackId = "", int index = -1)
		{
			CommandModel command = new CommandModel();
			// A real track change is sent as a delete followed by an add rather than an alter, and
			// the index argument is ignored on that path.
			if (!string.IsNullOrEmpty(in_strTrackId) && in_strTrackId != clipContent.TrackID)
			{
				// DeleteClip and AddClip also remove and re-add the record in the store, not only
				// the commands.
				command.Combine(DeleteClip(clipContent));

				// TrackID, the clip's and its filters', must change between the delete and the add,
				// or the add lands back on the old track.
				clipContent.TrackID = in_strTrackId;
				clipContent.EffectIds.ForEach(t => t.TrackID = in_strTrackId);
				command.Combine(AddClip(clipContent));
			}
			else
			{
				// An index of -1 means the clip keeps its current Index as the new position.
				command.Combine(ToAlterClipCommand(clipContent, index == -1 ? clipContent.Index : index));
			}

			return command;
		}
		#endregion

		#region 片段外部访问属性或方法
		/// <summary>
		/// Clip添加
		/// </summary>
		/// <param name="in_stClipContent">片段对象</param>
		/// <returns>CommandModel</returns>
		public CommandModel AddClip(AddClipContent in_stClipContent)
		{
			return Add(in_stClipContent);
		}

		/// <summary>
		/// Clip添加
		/// </summary>
		/// <param name="material">素材model对象</param>
		/// <param name="beginTime">开始时间</param>
		/// <param name="duration">持续时长</param>
		/// <param name="trackId">轨道Id</param>
		/// <returns>CommandModel</returns>
		public Tuple<AddClipContent, CommandModel> AddClipByMaterial(MaterialModel material, int beginTime, int duration, string trackId)
		{
			return Add(material, beginTime, duration, trackId);
		}

		/// <summary>
		/// 克隆动画
		/// </summary>
		/// <param name="clipContent">片段素材model对象</param>
		/// <param name="startTime">开始时间(轨道开始时间)</param>
		/// <param name="duration">持续时长(如果copy使用in到out)</param>
		/// <param name="trackId">轨道id</param>
		/// <returns>CommandModel</returns>
		public Tuple<AddClipContent, CommandModel> AddClipByMaterial(AddClipContent clipContent, int startTime, int duration, string trackId)
		{
			// A clone reuses the source clip's material and reads its current resize properties
			// through ClipHelper.GetProperty, so the new clip's "attribute" filter starts with the
			// same transform.
			var material = clipContent.RawModel;

			ResizeEditPropertiesModel propertyModel = ClipHelper.GetProperty(clipContent);

			//// 创建Model
			AddClipContent newClipContent = CreateContent(material, startTime, duration, trackId, propertyModel);

			CommandModel command = Add(newClipContent);

			return Tuple.Create(newClipContent, command);
		}

		/// <summary>
		/// An empty trackId is passed through as it is; what it selects is decided by GetSegments.
		/// </summary>
		internal List<AddClipContent> GetAnimationsSegments(string trackId = "")
		{
			AnimationsDbContext dbContext = DbHelper.AnimationContext;
			return dbContext.GetSegments<AddClipContent>(trackId);
		}

		/// <summary>
		/// Clip删除
		/// </summary>
		/// <param name="in_stClipContent">片段对象</param>
		/// <returns>CommandModel</returns>
		public CommandModel DeleteClip(AddClipContent in_stClipContent)
		{
			return Delete(in_stClipContent);
		}

		/// <summary>
		/// Clip裁剪
		/// </summary>
		/// <param name="in_stClipContent">片段对象</param>
		/// <param name="in_iAlignment">对齐方式</param>
		/// <param name="in_iChange">改变值</param>
		/// <returns>CommandModel</returns>
		public CommandModel TrimClip(AddClipContent in_stClipContent, int in_iAlignment, int in_iChange)
		{
			// See Trim: only the LEFT and RIGHT alignment values change the clip's times.
			return Trim(in_stClipContent, in_iAlignment, in_iChange);
		}

		/// <summary>
		/// Animation Clip片段修改
		/// </summary>
		/// <param name="clipContent">片段对象</param>
		/// <param name="beginTime">开始时间</param>
		/// <param name="endTime">结束时间</param>
		/// <param name="trackId">切换轨道的TrackId</param>
		/// <returns>command</returns>
		public CommandModel AlterClip(AddClipContent clipContent, int beginTime, int endTime, string trackId = "")
		{
			// The new times are written to the caller's object in place. In is reset to "0" and
			// Out is recomputed from Duration before any command is built.
			clipContent.BeginTime = beginTime;
			clipContent.EndTime = endTime;
			clipContent.In = "0";
			clipContent.Out = TimeConverter.GetOut(clipContent.Duration).ToString();

			// With the default empty trackId, Update takes the alter path and keeps the clip's
			// current Index.
			return Update(clipContent, trackId);
		}
		#endregion

		/// <summary>
		/// 释放资源
		/// </summary>
		public void Dispose()
		{
			// The null-conditional call lets Dispose run even when DbHelper is null.
			DbHelper?.Dispose();
		}

		/// <summary>
		/// 拖动片段
		/// </summary>
		/// <param name="clipContent">片段对象</param>
		/// <param name="index">index</param>
		/// <param name="beginTime">开始时间</param>
		/// <param name="endTime">结束时间</param>
		/// <returns>命令</returns>
		public CommandModel Move(AddClipContent clipContent, int index, int beginTime, int endTime)
		{
			clipContent.BeginTime = beginTime;
			clipContent.EndTime = endTime;
			clipContent.In = "0";
			clipContent.Out = TimeConverter.GetOut(clipContent.Duration).ToString();

			// Passing the clip's own TrackID makes Update always take the alter path with the
			// requested index.
			CommandModel command = Update(clipContent, clipContent.TrackID, index);

			// The track's segments are sorted in the store only after the alter command has been
			// built from the clip's current Index.
			DbHelper.AnimationContext.Sort(clipContent.TrackID);
			return command;
		}

		/// <summary>
		/// 动画位移大小修改
		/// </summary>
		/// <param name="clipContent">片段</param>
		/// <param name="srcResizeModel">变换前属性</param>
		/// <param name="destResizeModel">变换后属性</param>
		/// <returns>命令</returns>
		public CommandModel EditLocationScale(AddClipContent clipContent, ResizeEditPropertiesModel srcResizeModel, ResizeEditPropertiesModel destResizeModel)
		{
			CommandModel command = new CommandModel();

			// If either model is null or none of the compared fields differ, an empty command is
			// returned.
			if (srcResizeModel != null && destResizeModel != null && CheckNeedUpdate(srcResizeModel, destResizeModel))
			{
				var filterContent = clipContent.EffectIds.FirstOrDefault(t => t.Title == "attribute");
				if (filterContent != null)
				{
					// The filter's whole property dictionary is replaced, and CheckMinScale may
					// then rewrite its scale entries before the alter command reads them.
					filterContent.Property = GetDictionaryOfProperty(destResizeModel);

					//// 检查比例设置是否满足最小比例限制
					CheckMinScale(clipContent, filterContent);

					//// 修改Animation preview
					ToAlterResizeFilterCommand(clipContent, command);
				}
			}

			return command;
		}

		/// <summary>
		/// 检查最小比例是否满足
		/// </summary>
		/// <param name="clipContent">clip片段</param>
		/// <param name="filterContent">ResizeFilter</param>
		private void CheckMinScale(AddClipContent clipContent, AddFilterContent filterContent)
		{
			// The minimum scale comes from the material's pixel size and the project AspectRatio.
			Size modelSize = new Size(clipContent.RawModel.Width, clipContent.RawModel.Height);
			var property = filterContent.Property;
			// Throws if "scale.x" is missing or its text does not parse as a double under the
			// current culture.
			double scaleX = double.Parse(property["scale.x"].ToString());

			Point point = _elementConverter.CalcAnimationMinScale(modelSize, new Size(AspectRatio.RatioX, AspectRatio.RatioY));

			// Only X is compared with the minimum, and Y, width and height are then forced to the
			// same value. Example: scale.x "0.2" with point.X = 0.5 sets all four entries to 0.5.
			if (scaleX < point.X)
			{
				scaleX = point.X;
				property["scale.x"] = scaleX;
				property["scale.y"] = scaleX;
				property["width"] = scaleX;
				property["height"] = scaleX;
			}
		}

		/// <summary>
		/// 确认是否需要修改属性
		/// </summary>
		/// <param name="srcResize">原始比例属性</param>
		/// <param name="destResize">修改后属性</param>
		/// <returns>是否需要修改属性</returns>
		private bool CheckNeedUpdate(ResizeEditPropertiesModel srcResize, ResizeEditPropertiesModel destResize)
		{
			// Returns true when any one of the eight transform fields differs.
			return destResize.Scale_X != srcResize.Scale_X ||
				destResize.Scale_Y != srcResize.Scale_Y ||
				destResize.Transform_X != srcResize.Transform_X ||
				destResize.Transform_Y != srcResize.Transform_Y ||
				destResize.Flip_H != srcResize.Flip_H ||
				destResize.Flip_V != srcResize.Flip_V ||
				destResize.Rotate != srcResize.Rotate ||
				destResize.Alpha != srcResize.Alpha;
		}

		/// <summary>
		/// 创建Resize滤镜
		/// </summary>
		/// <param name="clipContent">clip素材对象</param>
		/// <param name="resizeModel">Resize对象</param>
		/// <returns>滤镜对象列表</returns>
		private IList<AddFilterContent> CreateResizeFilterContent(AddClipContent clipContent, ResizeEditPropertiesModel resizeModel)
		{
			// The list always holds exactly one filter, titled "attribute", which the command
			// builders look up by that title.
			var filterList = new List<AddFilterContent>();

			Dictionary<object, object> property = GetDictionaryOfProperty(resizeModel);

			var attributeFilter = CreateResizeFilterContent(clipContent, "attribute", property);
			filterList.Add(attributeFilter);

			return filterList;
		}

		/// <summary>
		/// 获取轨道属性字典
		/// </summary>
		/// <param name="resizeModel">resize尺度属性</param>
		/// <returns>字典</returns>
		private Dictionary<object, object> GetDictionaryOfProperty(ResizeEditPropertiesModel resizeModel)
		{
			// Width and height repeat the scale values. A flip is "1" only when the flag equals
			// true, so a null flag gives "0".
			return new Dictionary<object, object>
			{
				{ "avfilter.hflip", resizeModel.Flip_H == true ? "1" : "0" },
				{ "avfilter.vflip", resizeModel.Flip_V == true ? "1" : "0" },
				{ "transition.fix_rotate_x", $"{resizeModel.Rotate}"},
				{ "scale.x", $"{resizeModel.Scale_X}" },
				{ "scale.y", $"{resizeModel.Scale_Y}" },
				{ "transform.x", $"{resizeModel.Transform_X}" },
				{ "transform.y", $"{resizeModel.Transform_Y}" },
				{ "width",  $"{resizeModel.Scale_X}" },
				{ "height", $"{resizeModel.Scale_Y}" },
				{ "alpha", $"{resizeModel.Alpha}"},
				{ "clipType", ClipContentType.VIDEOClip.ToString() },
			};
		}

		/// <summary>
		/// 创建Resize滤镜内容
		/// </summary>
		/// <param name="clipContent">clip素材对象</param>
		/// <param name="title">滤镜标题</param>
		/// <param name="property">滤镜属性</param>
		/// <returns>滤镜内容</returns>
		private AddFilterContent CreateResizeFilterContent(AddClipContent clipContent, string title, Dictionary<object, object> property)
		{
			// This writes into the caller's dictionary, overwriting any clipType it already held.
			property["clipType"] = ClipContentType.VIDEOClip.ToString();
			// TrackID and ClipID are copied at creation, so a later track change has to update the
			// filter as well, as Update does.
			var resizeFilter = new AddFilterContent()
			{
				Title = title,
				Property = property,
				Index = -1,
				TrackID = clipContent.TrackID,
				ClipID = clipContent.ID,
				ClipType = ClipContentType.VIDEOClip.ToString()
			};

			return resizeFilter;
		}

		/// <summary>
		/// Clip裁剪
		/// </summary>
		/// <param name="clipContent">片段对象</param>
		/// <param name="alignment">对齐方式</param>
		/// <param name="change">改变值</param>
		/// <returns>CommandModel</returns>
		private CommandModel Trim(AddClipContent clipContent, int alignment, int change)
		{
			// For any other alignment no time changes, but Out is still recomputed and an alter
			// command is still returned.
			switch (alignment)
			{
				case (int)TrimClipAlignment.LEFT:
					TrimSizeLeft(clipContent, change);
					break;
				case (int)TrimClipAlignment.RIGHT:
					TrimSizeRight(clipContent, change);
					break;
				default:
					break;
			}

			clipContent.Out = TimeConverter.GetOut(clipContent.Duration).ToString();

			// The clip keeps its current Index, so the alter only carries the changed times.
			return ToAlterClipCommand(clipContent, clipContent.Index);
		}

		/// <summary>
		/// 裁剪左侧
		/// </summary>
		/// <param name="clipContent">片段对象</param>
		/// <param name="change">改变值</param>
		private void TrimSizeLeft(AddClipContent clipContent, int change)
		{
			int begin = clipContent.BeginTime;
			int end = clipContent.EndTime;

			// A positive change moves the start right and shortens the clip, and only the start
			// moves. Example: begin 100, end 200 and change 80 give a new begin of 180, unless the
			// frames from 180 to 200 fall below GetMinFPS.
			int newBegin = begin + change;

			//// 当小于最小时间则改为最小持续时长
			if (TimeConverter.GetFPSLength(end - newBegin) < TimeConverter.GetMinFPS())
			{
				newBegin = end - TimeConverter.GetOut(TimeConverter.GetMinFPS());
			}

			//// tScene的blank也要设置
			clipContent.BlankLength = newBegin.ToString();
			clipContent.BeginTime = newBegin;
		}

		/// <summary>
		/// 裁剪右侧
		/// </summary>
		/// <param name="clipContent">片段对象</param>
		/// <param name="change">改变值</param>
		private void TrimSizeRight(AddClipContent clipContent, int change)
		{
			//// 当小于最小时间则改为最小持续时长
			int minBegin = clipContent.BeginTime + TimeConverter.GetOut(TimeConverter.GetMinFPS());
			// Example: begin 100, end 200 and change -150 give newEnd 50, which is raised to 100 +
			// GetOut(GetMinFPS()).
			int newEnd = clipContent.EndTime + change;
			clipContent.EndTime = Math.Max(newEnd, minBegin);
		}
	}
}
