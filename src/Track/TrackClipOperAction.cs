namespace MovieMaker.ProjectService.ProfessionalTrack.Logic.Track
{
    /// <summary>
    /// 片段操作类型
    /// </summary>
    public enum TrackClipOperAction
    {
        /// <summary>
        /// 更新起止时间
        /// </summary>
        UpdateBeginEndTime,
        /// <summary>
        /// 删除
        /// </summary>
        Delete
    }

}
