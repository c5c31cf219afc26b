namespace MovieMaker.Models.Model.KeyFrameModel
{
    /// <summary>
    /// A key frame of a clip or a track.
    /// </summary>
    public class KeyFrameBaseEntity
    {
        public KeyFrameType KeyFrameType { get; set; }

        /// <summary>
        /// Absolute frame on the timeline.
        /// </summary>
        public int FrameIndex { get; set; }

        /// <summary>
        /// Frames from the clip's begin.
        /// </summary>
        public int FrameOffsetFromBegin { get; set; }

        /// <summary>
        /// A frame made up by the track, not set by the user.
        /// </summary>
        public bool IsPlaceholder { get; set; }

        public void SetFrameIndex(int beginTime)
        {
            FrameIndex = beginTime + FrameOffsetFromBegin;
        }
    }
}
