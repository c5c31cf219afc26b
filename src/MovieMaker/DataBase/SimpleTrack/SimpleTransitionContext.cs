using System;
using System.Collections.Generic;
using MovieMaker.Models;
using MovieMaker.Models.JsonModels;
using MovieMaker.Models.Model.ProjectManagementModel;

namespace MovieMaker.DataBase.SimpleTrack
{
    /// <summary>
    /// Transitions that blend an attached track onto the track under it.
    /// </summary>
    public class SimpleTransitionContext
    {
        private readonly OperationLog _log;

        public SimpleTransitionContext(OperationLog log)
        {
            _log = log;
        }

        /// <summary>
        /// Mixes the audio of the attached track into the main one, for tranOut frames.
        /// </summary>
        public AddTransitionContent CreateAudioTrackTransition(string mainTrackId, string trackId, int tranOut)
        {
            return Create(mainTrackId, trackId, tranOut, "mix");
        }

        /// <summary>
        /// Blends the picture of the attached track over the main one, for tranOut frames.
        /// </summary>
        public AddTransitionContent CreateTrackTransition(string mainTrackId, string trackId, int tranOut)
        {
            return Create(mainTrackId, trackId, tranOut, "composite");
        }

        private AddTransitionContent Create(string mainTrackId, string trackId, int tranOut, string service)
        {
            var transition = new AddTransitionContent
            {
                ID = Guid.NewGuid().ToString(),
                TrackID = trackId,
                MainTrackID = mainTrackId,
                BeginTime = 0,
                EndTime = tranOut,
                RawModel = new MaterialModel { EffectJson = new Dictionary<string, string> { ["mlt_service"] = service } },
            };
            _log.Transitions.Add(transition);
            return transition;
        }
    }
}
