/*
 * Base class for professional-track logic: its constructor gets the logger and project manager
 * from the application's services, and its properties expose the current project's track and
 * aspect ratio.
 */
using MovieMaker.DataBase.ProfessionalTrack;
using MovieMaker.DependencyInjection;
using MovieMaker.Infrastructure.Interfaces;
using MovieMaker.LogFactory.ITF;
using MovieMaker.Models.Model.ProjectManagementModel;
using MovieMaker.Models.Model.ProjectManagementModel.ProfessionalTrack;
using MovieMaker.Models.Model.RatioModel;
using System.Windows;

namespace MovieMaker.ProjectService.ProfessionalTrack.Logic {
    public class BaseLogic {
        protected ILog _logger;
        private IProjectManager _projectManager;
        protected DbHelper DbHelper { get; }
        /// <summary>
        /// Read again on each access, so it follows project changes; it is null when there is no
        /// project manager or project.
        /// </summary>
        protected ProjectManagementModel CurrentProject { get => _projectManager?.CurrentProject; }
        protected ProfessionalTrackModel ProjectFile { get => CurrentProject?.ProfessionalTrack; }
        protected AspectRatioModel AspectRatio { get => CurrentProject?.AspectRatio; }

        public BaseLogic() {
            _logger = Application.Current.GetService<ILog>();
            _projectManager = Application.Current.GetService<IProjectManager>();
            // Built once from the track present at construction; if no project is open, DbHelper
            // gets a new empty model instead of null.
            DbHelper = new DbHelper(ProjectFile ?? new ProfessionalTrackModel());
        }
    }
}
