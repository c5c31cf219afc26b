using System;
using System.Windows;
using MovieMaker;
using MovieMaker.DependencyInjection;
using MovieMaker.Infrastructure.Interfaces;
using MovieMaker.Models.Model.ProjectManagementModel;
using MovieMaker.Models.Model.ProjectManagementModel.ProfessionalTrack;
using MovieMaker.Models.Model.RatioModel;
using MovieMaker.ProjectService.ProfessionalTrack.Logic.AspectRatio;

// The editor window's part: start the program, open a new project and edit it.
new App();
var project = new ProjectManagementModel { ProfessionalTrack = new ProfessionalTrackModel() };
Application.Current.GetService<IProjectManager>().CurrentProject = project;

using (var ratioLogic = new AspectRatioLogic())
{
    ratioLogic.SetAspectRatio(new AspectRatioModel { RatioX = 16, RatioY = 9 });
    var ratio = ratioLogic.CurrentAspectRatio();
    Console.WriteLine($"aspect ratio {ratio.RatioX}:{ratio.RatioY}");
}
