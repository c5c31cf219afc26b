/*
 * Plain data holder for one audio edit: the action, the clip content it targets, and that clip's
 * length change and begin and end times, all as public fields.
 */
using System;
using MovieMaker.Models.Model.EnumType;
using MovieMaker.Models;
using MovieMaker.Models.JsonModels;
using MovieMaker.ProjectService.ProfessionalTrack.Logic.Audio.Cmd;
using MovieMaker.LogFactory.ITF;
using MovieMaker.DependencyInjection;
using System.Windows;
using MovieMaker.Infrastructure.Helpers;
using MovieMaker.Common.Utls;
using MovieMaker.Communication;
namespace MovieMaker.ProjectService.ProfessionalTrack.Logic.Audio
{
    public class AudioOperEntity
    {
        public AudioOperAction Action;
        /// <summary>
        /// Clip data the operation applies to; nothing here checks it for null.
        /// </summary>
        public AddClipContent ClipContent;
        /// <summary>
        /// 剪辑长度变化
        /// </summary>
        public int Change;
        /// <summary>
        /// 剪辑起始时间
        /// </summary>
        public int BeginTime;
        /// <summary>
        /// 剪辑结束时间
        /// </summary>
        public int EndTime;

       
    }


}
