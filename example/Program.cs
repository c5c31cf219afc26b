/*
 * Starts the application and makes a new project with a new professional track the current one. It
 * then sets a 16:9 aspect ratio and adds two video clips to Track1. Finally it lists Track1's
 * clips and adds a one-second dissolve between the first two, printing each edit's render commands
 * as JSON.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using MovieMaker;
using MovieMaker.DependencyInjection;
using MovieMaker.Infrastructure.Interfaces;
using MovieMaker.Models;
using MovieMaker.Models.Model.ProjectManagementModel;
using MovieMaker.Models.Model.ProjectManagementModel.ProfessionalTrack;
using MovieMaker.Models.Model.RatioModel;
using MovieMaker.ProjectService.ProfessionalTrack.Logic.AspectRatio;
using MovieMaker.Models.Model.EnumType;
using MovieMaker.ProjectService.ProfessionalTrack.Logic.Media;
using MovieMaker.ProjectService.ProfessionalTrack.Logic.Transition;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

// The editor window's part: start the program, open a new project and edit it.
new App();
var project = new ProjectManagementModel { ProfessionalTrack = new ProfessionalTrackModel() };
// new App() above has to run first. Constructing the WPF Application sets Application.Current, and
// without it GetService returns null, so this assignment would throw.
Application.Current.GetService<IProjectManager>().CurrentProject = project;

using (var ratioLogic = new AspectRatioLogic())
{
    ratioLogic.SetAspectRatio(new AspectRatioModel { RatioX = 16, RatioY = 9 });
    var ratio = ratioLogic.CurrentAspectRatio();
    Console.WriteLine($"aspect ratio {ratio.RatioX}:{ratio.RatioY}");
}

using (var mediaLogic = new MediaLogic())
{
    // Two clips from materials, one after the other on the main track.
    foreach (var name in new[] { "beach.mp4", "sunset.mp4" })
    {
        var material = new MaterialModel
        {
            _Type = MaterialType.Videos,
            Category = MediaType.Videos,
            DisplayName = name,
            PreviewPath = "/media/" + name,
            FpsLength = 250,
            Width = 1920,
            Height = 1080,
        };
        // GetMaxTime is read again on each pass, after the previous AddByMaterial call, so the
        // second clip's start is worked out with the first one already on Track1.
        var entity = new AddMediaEntity
        {
            Material = material,
            TrackId = "Track1",
            Speed = 1,
            BeginTime = mediaLogic.GetMainTrackAddTime(mediaLogic.GetMaxTime("Track1"), false),
        };
        var (clip, command) = mediaLogic.AddByMaterial(entity);
        // StringEnumConverter writes enum values by name rather than by number.
        Console.WriteLine($"add {clip.Title}: {JsonConvert.SerializeObject(command, new StringEnumConverter())}");
    }

    // The list is kept for the transition below, which takes the first two clips' IDs from it.
    var clips = mediaLogic.FindAllMediaClip("Track1");
    foreach (var clip in clips)
    {
        Console.WriteLine($"Track1: {clip.Title} frames {clip.BeginTime}-{clip.EndTime}");
    }

    // A one-second dissolve between the two clips.
    using (var transitionLogic = new TransitionLogic())
    {
        var dissolve = new MaterialModel
        {
            _Type = MaterialType.Transition,
            EffectName = "dissolve",
            EffectJson = new Dictionary<string, string> { ["mlt_service"] = "luma" },
        };
        // Indexing needs at least two clips on Track1, which the loop above adds.
        var (transition, command) = transitionLogic.AddTransition(dissolve, 1.0, TransitionType.Transition, clips[0].ID, clips[1].ID);
        Console.WriteLine($"add transition frames {transition.BeginTime}-{transition.EndTime}: {JsonConvert.SerializeObject(command, new StringEnumConverter())}");
    }
}
