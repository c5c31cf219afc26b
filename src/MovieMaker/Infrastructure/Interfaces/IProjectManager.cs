using MovieMaker.Models.Model.ProjectManagementModel;

namespace MovieMaker.Infrastructure.Interfaces
{
    /// <summary>
    /// Holds the open project; null when none is open.
    /// </summary>
    public interface IProjectManager
    {
        ProjectManagementModel CurrentProject { get; set; }
    }
}
