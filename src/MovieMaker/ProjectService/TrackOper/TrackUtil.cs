/*
 * A thin wrapper over a `DbHelper` that each instance creates for itself through the parameterless
 * constructor. Track creation goes to that helper's `TrackContext`, and both kinds of track
 * transition go to its `TransitionContext`, with arguments passed through unchanged. The static
 * `GetTextTrackID` builds track IDs without needing an instance.
 */
using MovieMaker.DataBase.SimpleTrack;
using MovieMaker.Models.JsonModels;
using MovieMaker.Models.Model.EnumType;

namespace MovieMaker.ProjectService.TrackOper
{
    public class TrackUtil
    {
        public TrackUtil()
        {
            this.m_stDbHelper = new MovieMaker.DataBase.SimpleTrack.DbHelper();
        }
        public static string GetTextTrackID(int level)
        {
            // The level is inserted after "Track"; for example, level 3 gives "Track3" and level
            // -1 gives "Track-1", since the value is not range-checked.
            return string.Format("Track{0}", level);
        }
        /// <summary>
        /// 添加轨道
        /// </summary>
        /// <returns></returns>
        public AddTrackContent AddTrackContent(TrackType trackType, string trackID, int in_iLevel, bool isMain = false)
        {
            // `isMain` defaults to false, so callers must pass true explicitly to create the main
            // track.
            return this.m_stDbHelper.TrackContext.AddTrackContent(trackType, trackID, in_iLevel, isMain);
        }
        /// <summary>
        /// 以附属轨道创建音频轨转场。
        /// </summary>
        /// <param name="mainTrackID">主要的轨道ID。</param>
        /// <param name="trackID">附属的轨道ID。</param>
        /// <param name="tranOut">转场的持续时间。</param>
        /// <returns>音频轨转场剪辑的添加内容。</returns>
        public AddTransitionContent CreateAudioTrackTransition(string mainTrackID, string trackID, int tranOut)
        {
            // Audio variant; apart from the called method it is identical to
            // `CreateTrackTransition`.
            return this.m_stDbHelper.TransitionContext.CreateAudioTrackTransition(mainTrackID, trackID, tranOut);
        }
        /// <summary>
        /// 轨道转场
        /// </summary>
        /// <param name="mainTrackID">参照轨道的</param>
        /// <param name="mainTrackID">参照轨道的</param>
        /// <returns></returns>
        public AddTransitionContent CreateTrackTransition(string mainTrackID, string trackID, int tranOut)
        {
            return this.m_stDbHelper.TransitionContext.CreateTrackTransition(mainTrackID, trackID, tranOut);
        }
        /// <summary>
        /// Assigned once in the constructor and not shared between `TrackUtil` instances.
        /// </summary>
        private MovieMaker.DataBase.SimpleTrack.DbHelper m_stDbHelper;
        private const string KEY_TRACK_ID = "Track{0}";
        private const int MAX_TEXT_TRACK = 9;
    }
}
