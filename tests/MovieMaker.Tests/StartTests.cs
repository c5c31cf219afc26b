/*
 * Starts the application as the editor does and checks that the service container returns the
 * concrete implementations, that the file log writes through to its file, and that each listed
 * professional-track and track-operation logic class can be built and disposed while a project is
 * open. A second test covers GetService on a null application and on a bare Application that has
 * no registrations.
 */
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
            // Constructing App registers the services; every lookup below reads them through
            // Application.Current.
            new App();

            Assert.IsType<ProjectManager>(Application.Current.GetService<IProjectManager>());
            Assert.IsType<ElementConverter>(Application.Current.GetService<IElementConverter>());
            var log = Application.Current.GetService<ILog>();
            // A fresh GUID makes the expected line unique, so text left in the log file by earlier
            // runs cannot satisfy the Contains check.
            string marker = System.Guid.NewGuid().ToString();
            log.Log(LogType.INFO, marker);
            Assert.Contains("[INFO] " + marker, File.ReadAllText(FileLog.LogFilePath));

            // A project is made current before any logic class is built; the test passes when
            // construction and Dispose complete without throwing.
            TestProject.Open();
            var logics = new System.IDisposable[]
            {
                new ProjectService.ProfessionalTrack.Logic.Media.MediaLogic(),
                new ProjectService.ProfessionalTrack.Logic.Audio.AudioLogic(),
                new ProjectService.ProfessionalTrack.Logic.Text.TextLogic(),
                new ProjectService.ProfessionalTrack.Logic.Animation.AnimationLogic(),
                new ProjectService.ProfessionalTrack.Logic.Effect.EffectLogic(),
                new ProjectService.ProfessionalTrack.Logic.Filter.FilterLogic(),
                new ProjectService.ProfessionalTrack.Logic.Motion.MotionLogic(),
                new ProjectService.ProfessionalTrack.Logic.Transition.TransitionLogic(),
                new ProjectService.ProfessionalTrack.Logic.Track.TrackLogic(),
                new ProjectService.ProfessionalTrack.Logic.TrackKeyFrame.TrackKeyFrameLogic(),
                new ProjectService.ProfessionalTrack.Logic.AspectRatio.AspectRatioLogic(),
                new ProjectService.ProfessionalTrack.Logic.Template.TemplateLogic(),
                new ProjectService.TrackOper.Logic.Animation.AnimationLogic(),
                new ProjectService.TrackOper.Logic.Track.TrackLogic(),
            };
            foreach (var logic in logics)
            {
                logic.Dispose();
            }
        }

        [Fact]
        public void GetService_GivesNull_WithoutApplicationOrService()
        {
            // A null application and an Application with nothing registered are both expected to
            // give null instead of throwing.
            Assert.Null(ApplicationServiceExtensions.GetService<ILog>(null));
            Assert.Null(new Application().GetService<ILog>());
        }
    }
}
