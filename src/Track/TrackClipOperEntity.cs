/*
 * Holds one clip operation: its action, the clip content it affects, and the begin and end times
 * that clip occupies.
 */
using MovieMaker.Models.JsonModels;

namespace MovieMaker.ProjectService.ProfessionalTrack.Logic.Track
{
    /// <summary>
    /// 操作片段信息
    /// </summary>
    public class TrackClipOperEntity
    {
        // 操作类型
        public TrackClipOperAction Action;

        // 片段
        public ContentBase ClipContent;

        // 片段时间
        public int BeginTime;
        public int EndTime;
    }
}
