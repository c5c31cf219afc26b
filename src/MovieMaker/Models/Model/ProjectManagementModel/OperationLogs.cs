using System.Collections.Generic;

namespace MovieMaker.Models.Model.ProjectManagementModel
{
    public class OperationLogs : List<OperationLog>
    {
    }
}
