using MovieMaker.Models.Model.ProjectManagementModel.ProfessionalTrack;
using MovieMaker.Models.Model.RatioModel;

namespace MovieMaker.Models.Model.ProjectManagementModel
{
    /// <summary>
    /// The open project.
    /// </summary>
    public class ProjectManagementModel
    {
        public AspectRatioModel AspectRatio { get; set; }

        /// <summary>
        /// The professional track's timeline.
        /// </summary>
        public ProfessionalTrackModel ProfessionalTrack { get; set; }

        /// <summary>
        /// The simple track's operation logs; the first one holds its timeline.
        /// </summary>
        public OperationLogs _OperationLogs { get; set; }
    }
}
