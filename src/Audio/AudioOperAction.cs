namespace MovieMaker.ProjectService.ProfessionalTrack.Logic.Audio {
    /// <summary>
    /// Kinds of edit applied to an audio clip: moving its start, moving its end, or deleting it.
    /// </summary>
    public enum AudioOperAction {
        /// <summary>
        /// 更新起始时间
        /// </summary>
        UpdateBeginTime,
        /// <summary>
        /// 更新结束时间
        /// </summary>
        UpdateEndTime,
        /// <summary>
        /// 删除
        /// </summary>
        Delete
    }

}
