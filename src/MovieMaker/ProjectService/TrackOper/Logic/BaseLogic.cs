/*
 * A base class for track logic that gives subclasses a logger, the current project and a
 * `DbHelper` built over that project's first operation log. The constructor resolves the logger
 * and project manager from the application's service container. It then reads `ProjectFile`, which
 * goes through `CurrentProject` and so needs the project manager to be resolved first. When no
 * project or log exists at construction time, `_DbHelper` stays null.
 */
using MovieMaker.DataBase.SimpleTrack;
using System.Linq;
using MovieMaker.Models.Model.ProjectManagementModel;
using MovieMaker.Infrastructure.Interfaces;
using System.Windows;
using MovieMaker.DependencyInjection;
using MovieMaker.LogFactory.ITF;

namespace MovieMaker.ProjectService.TrackOper.Logic
{
    public class BaseLogic
    {
        /// <summary>
        /// Set only in the constructor, and only when `ProjectFile` is non-null at that moment. It
        /// is never rebuilt, so it keeps pointing at the log that was current when the object was
        /// created.
        /// </summary>
        protected DbHelper _DbHelper;
        /// <summary>
        /// 对应的工程的日志文件
        /// </summary>
        protected ILog _logger;
        private IProjectManager _projectManager;
        protected ProjectManagementModel CurrentProject
        {
            get
            {
                // Yields null both when no project manager was resolved and when it has no current
                // project.
                return this._projectManager?.CurrentProject;
            }
        }
        /// <summary>
        /// 我们的工程操作记录 在日志的不二选择
        /// </summary>
        protected OperationLog ProjectFile
        {
            get
            {
                // Each access walks project to `_OperationLogs` to its first entry and returns
                // null when either link is missing. An empty log collection gives
                // `FirstOrDefault`'s default.
                ProjectManagementModel currentProject = this.CurrentProject;
                if (currentProject == null)
                {
                    return null;
                }
                OperationLogs operationLogs = currentProject._OperationLogs;
                if (operationLogs == null)
                {
                    return null;
                }
                return operationLogs.FirstOrDefault<OperationLog>();
            }
        }
        public BaseLogic()
        {
            this._logger = Application.Current.GetService<ILog>();
            // Must run before `ProjectFile` is read on the next line, because `ProjectFile`
            // depends on `_projectManager` through `CurrentProject`.
            this._projectManager = Application.Current.GetService<IProjectManager>();
            if (this.ProjectFile != null)
            {
                this._DbHelper = new DbHelper(this.ProjectFile);
            }
        }
    }
}
