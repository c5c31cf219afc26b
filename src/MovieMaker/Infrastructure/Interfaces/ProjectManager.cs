/*
 * Holds the open project; App registers it as one shared singleton.
 */
using MovieMaker.Models.Model.ProjectManagementModel;

namespace MovieMaker.Infrastructure.Interfaces
{
    public class ProjectManager : IProjectManager
    {
        public ProjectManagementModel CurrentProject { get; set; }
    }
}
