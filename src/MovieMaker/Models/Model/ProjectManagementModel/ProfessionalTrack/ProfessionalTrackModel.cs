namespace MovieMaker.Models.Model.ProjectManagementModel.ProfessionalTrack
{
    /// <summary>
    /// The professional track's timeline data of a project.
    /// </summary>
    public class ProfessionalTrackModel
    {
    }
}
