namespace MovieMaker.Models.Ext
{
    /// <summary>
    /// The number in a track id.
    /// </summary>
    public static class StringTrackExtensions
    {
        /// <summary>
        /// "Track3" gives 3.
        /// </summary>
        public static int GetTrackID(this string trackId)
        {
            return int.Parse(trackId.Substring("Track".Length));
        }

        /// <summary>
        /// "AudioTrack1" gives 1.
        /// </summary>
        public static int GetAudioTrackID(this string trackId)
        {
            return int.Parse(trackId.Substring("AudioTrack".Length));
        }
    }
}
