namespace MovieMaker.Models.Model.PropertyEditModel
{
    /// <summary>
    /// A clip's fade-in or fade-out.
    /// </summary>
    public class AudioEditPropertiesModel
    {
        /// <summary>
        /// Length in frames.
        /// </summary>
        public int Duration { get; set; }
    }
}
