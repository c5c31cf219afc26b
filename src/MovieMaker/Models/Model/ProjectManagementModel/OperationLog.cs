namespace MovieMaker.Models.Model.ProjectManagementModel
{
    /// <summary>
    /// A project's operation log: the simple track's timeline.
    /// </summary>
    public class OperationLog
    {
    }
}
