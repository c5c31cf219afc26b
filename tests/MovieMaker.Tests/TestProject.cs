/*
 * Builds the shared fixture. Open starts App and installs a fresh 16:9 project as the project
 * manager's current project, and the factory methods make materials timed at 25 frames per second.
 * Every logic class created afterwards works on that current project, so tests call Open before
 * creating any logic, and a second Open replaces the project rather than adding to it.
 */
using System.Collections.Generic;
using System.Windows;
using MovieMaker.DependencyInjection;
using MovieMaker.Infrastructure.Interfaces;
using MovieMaker.Models;
using MovieMaker.Models.Model.ProjectManagementModel;
using MovieMaker.Models.Model.ProjectManagementModel.ProfessionalTrack;
using MovieMaker.Models.Model.RatioModel;
using MovieMaker.ProjectService.ProfessionalTrack.Logic.Media;

namespace MovieMaker.Tests
{
    /// <summary>
    /// Starts the program as the editor does and opens a new project on it; makes materials.
    /// </summary>
    public static class TestProject
    {
        public static ProjectManagementModel Open()
        {
            // App has to exist before GetService below, which reads the services off
            // Application.Current.
            new App();
            // The project starts with one empty operation log and an empty professional track;
            // SimpleTrackTests fills _OperationLogs[0] by hand.
            var project = new ProjectManagementModel
            {
                AspectRatio = new AspectRatioModel { RatioX = 16, RatioY = 9 },
                ProfessionalTrack = new ProfessionalTrackModel(),
                _OperationLogs = new OperationLogs { new OperationLog() },
            };
            Application.Current.GetService<IProjectManager>().CurrentProject = project;
            return project;
        }

        /// <summary>
        /// A 16:9 video of the given length in frames.
        /// </summary>
        public static MaterialModel Video(int frames = 250, string name = "clip.mp4")
        {
            // Duration is FpsLength divided by 25, so the default 250 frames give 10 seconds.
            return new MaterialModel
            {
                _Type = MaterialType.Videos,
                Category = MediaType.Videos,
                DisplayName = name,
                PreviewPath = "/media/" + name,
                SourceFileAddress = "/media/" + name,
                FpsLength = frames,
                Duration = frames / 25.0,
                Width = 1920,
                Height = 1080,
            };
        }

        public static MaterialModel Picture(string name = "photo.png")
        {
            // Reuses Video with 125 frames, which is 5 seconds, and keeps the 1920 by 1080 size;
            // only the type and the category change.
            var material = Video(125, name);
            material._Type = MaterialType.Image;
            material.Category = MediaType.Pictures;
            return material;
        }

        public static MaterialModel Audio(int frames = 500, string name = "song.mp3")
        {
            // Audio gets no width, height or category, unlike Video.
            return new MaterialModel
            {
                _Type = MaterialType.Audio,
                DisplayName = name,
                PreviewPath = "/media/" + name,
                SourceFileAddress = "/media/" + name,
                FpsLength = frames,
                Duration = frames / 25.0,
            };
        }

        /// <summary>
        /// An effect, filter, motion or transition material with its engine properties.
        /// </summary>
        public static MaterialModel Effect(MaterialType type, string name, double seconds = 2)
        {
            // FpsLength truncates seconds times 25, so the default 2 seconds give 50 frames;
            // EffectJson starts with mlt_service set to the name, and callers add further keys to
            // it.
            return new MaterialModel
            {
                _Type = type,
                DisplayName = name,
                EffectName = name,
                Duration = seconds,
                FpsLength = (int)(seconds * 25),
                EffectJson = new Dictionary<string, string> { ["mlt_service"] = name },
            };
        }

        /// <summary>
        /// Adds a clip of the material to the track through MediaLogic, as the editor does.
        /// </summary>
        public static Models.JsonModels.AddClipContent AddMedia(MaterialModel material, int beginTime, string trackId = "Track1")
        {
            // The MediaLogic is disposed when the method returns, yet the returned clip stays in
            // the project and other logic instances find it.
            using var logic = new MediaLogic();
            return logic.AddByMaterial(new AddMediaEntity { Material = material, BeginTime = beginTime, TrackId = trackId, Speed = 1 }).Item1;
        }
    }
}
