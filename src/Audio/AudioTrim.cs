/*
 * Internal class with only an empty constructor and no state.
 */
namespace MovieMaker.ProjectService.ProfessionalTrack.Logic.Audio
{
    class AudioTrim
    {
        public AudioTrim()
        {

        }
    }
}
