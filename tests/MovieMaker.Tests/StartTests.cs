using System.IO;
using System.Windows;
using MovieMaker.DependencyInjection;
using MovieMaker.Infrastructure.Interfaces;
using MovieMaker.LogFactory;
using MovieMaker.LogFactory.ITF;
using MovieMaker.RatioService;
using Xunit;

namespace MovieMaker.Tests
{
    public class StartTests
    {
        [Fact]
        public void App_RegistersTheRealServices_AndTheLogReachesItsFile()
        {
            new App();

            Assert.IsType<ProjectManager>(Application.Current.GetService<IProjectManager>());
            Assert.IsType<ElementConverter>(Application.Current.GetService<IElementConverter>());
            var log = Application.Current.GetService<ILog>();
            string marker = System.Guid.NewGuid().ToString();
            log.Log(LogType.INFO, marker);
            Assert.Contains("[INFO] " + marker, File.ReadAllText(FileLog.LogFilePath));
        }

        [Fact]
        public void GetService_GivesNull_WithoutApplicationOrService()
        {
            Assert.Null(ApplicationServiceExtensions.GetService<ILog>(null));
            Assert.Null(new Application().GetService<ILog>());
        }
    }
}
