using System.Windows;
using MovieMaker.DependencyInjection;
using MovieMaker.Infrastructure.Interfaces;
using MovieMaker.Models.Model.ProjectManagementModel;
using MovieMaker.Models.Model.ProjectManagementModel.ProfessionalTrack;
using MovieMaker.Models.Model.RatioModel;

namespace MovieMaker.Tests
{
    /// <summary>
    /// Starts the program as the editor does and opens a new project on it.
    /// </summary>
    public static class TestProject
    {
        public static ProjectManagementModel Open()
        {
            new App();
            var project = new ProjectManagementModel
            {
                AspectRatio = new AspectRatioModel { RatioX = 16, RatioY = 9 },
                ProfessionalTrack = new ProfessionalTrackModel(),
                _OperationLogs = new OperationLogs { new OperationLog() },
            };
            Application.Current.GetService<IProjectManager>().CurrentProject = project;
            return project;
        }
    }
}
