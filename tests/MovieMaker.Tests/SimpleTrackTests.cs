/*
 * Exercises the track-operation animation logic and the TrackUtil helpers against the project that
 * TestProject opens. The animation test takes one clip through add, property copy, trim, move,
 * track change and delete in sequence, so each step starts from the clip state the step before
 * left; reordering them changes the expected numbers. Open fills the operation log directly with
 * three tracks and one media clip spanning frames 0 to 199, and the move and track checks depend
 * on both.
 */
using System.Collections.Generic;
using System.Linq;
using MovieMaker.Models;
using MovieMaker.Models.JsonModels;
using MovieMaker.Models.Model.EnumType;
using MovieMaker.Models.Model.ProjectManagementModel;
using MovieMaker.Models.Model.PropertyEditModel;
using MovieMaker.ProjectService.TrackOper;
using MovieMaker.ProjectService.TrackOper.Logic.Animation;
using Xunit;

namespace MovieMaker.Tests
{
    public class SimpleTrackTests
    {
        /// <summary>
        /// A project whose operation log holds tracks 1 to 3 and a media clip over frames 0-199.
        /// </summary>
        private static OperationLog Open()
        {
            var log = TestProject.Open()._OperationLogs[0];
            // Tracks go straight into the first operation log as levels 1 to 3 with IDs "Track1"
            // to "Track3", not through a logic class.
            log.Tracks.AddRange(new[] { 1, 2, 3 }.Select(level => new AddTrackContent { ID = "Track" + level, Level = level }));
            log.Medias.Add(new AddClipContent { BeginTime = 0, EndTime = 199 });
            return log;
        }

        [Fact]
        public void AnimationClips_AreAddedTrimmedMovedAndDeleted()
        {
            var log = Open();
            var logic = new AnimationLogic();

            // Level 2 gives "Track2"; 50 frames from frame 100 end at 100 + 50 - 1 = 149, with In
            // and Out running 0 to 49.
            var (clip, command) = logic.AddClipByMaterial(TestProject.Video(), 100, 50, 2);
            Assert.Equal(("Track2", "0", "49", 100, 149), (clip.TrackID, clip.In, clip.Out, clip.BeginTime, clip.EndTime));
            Assert.Equal(new[] { MovieCommand.InsertClip, MovieCommand.AddFilter }, command.Select(a => a.Command));
            Assert.True(logic.Exists(clip));

            logic.EditProperty(clip, new ResizeEditPropertiesModel(), new ResizeEditPropertiesModel { Scale_X = 2 });
            var copy = logic.AddClipByMaterial(clip, 300, 50, 3).Item1;
            // The Scale_X of 2 set on clip reappears on the copy as the string "2", so a copy made
            // from a clip carries its filter properties; an edit whose old and new values are
            // equal returns null.
            Assert.Equal("2", copy.EffectIds[0].Property["scale.x"]);
            Assert.Null(logic.EditProperty(copy, new ResizeEditPropertiesModel(), new ResizeEditPropertiesModel()));

            // A left trim of 20 moves the begin from 100 to 120; In stays "0" and Out drops to
            // "29", leaving 30 frames.
            logic.TrimClip(clip, 0, 20);
            Assert.Equal((120, "0", "29"), (clip.BeginTime, clip.In, clip.Out));
            // The copy sits at 300 to 349 and its begin is expected to stay at 300 after the same
            // left trim.
            logic.TrimClip(copy, 0, 20);
            Assert.Equal(300, copy.BeginTime);
            // The clip covers 120 to 149, and a right trim of -100 is expected to stop with ten
            // frames left: end 129, Out "9".
            logic.TrimClip(clip, 1, -100);
            Assert.Equal((129, "9"), (clip.EndTime, clip.Out));

            logic.MoveClip(clip, 180, "Track3");
            Assert.Equal(("Track3", 180, 189), (clip.TrackID, clip.BeginTime, clip.EndTime));
            // Ten frames from 195 would end at 204; the end is expected at 199, the last frame of
            // the media clip Open adds.
            logic.MoveClip(clip, 195, "Track3");
            Assert.Equal(199, clip.EndTime);
            // Track9 is not one of the tracks Open adds, and the move is expected to return no
            // commands.
            Assert.Empty(logic.MoveClip(clip, 0, "Track9"));

            // The command list starts with removals, and the first command after them is the
            // insert on the new track.
            var alter = logic.AlterClip(clip, "Track1");
            Assert.Equal(MovieCommand.InsertClip, alter.First(a => a.Command != MovieCommand.RemoveFilter && a.Command != MovieCommand.RemoveClip).Command);
            logic.AlterTrack(copy, 1);
            // Both clips are expected in log.Captions with Track1, so that list is where these
            // animation clips are stored.
            Assert.Equal(new[] { "Track1", "Track1" }, log.Captions.Select(c => c.TrackID));

            // Commands come in list order, one clip at a time, with each filter removed before its
            // clip.
            var delete = logic.DeleteClip(new List<AddClipContent> { clip, copy });
            Assert.Equal(new[] { MovieCommand.RemoveFilter, MovieCommand.RemoveClip, MovieCommand.RemoveFilter, MovieCommand.RemoveClip }, delete.Select(a => a.Command));
            Assert.False(logic.Exists(copy));
            Assert.Single(logic.AddClip(new List<AddClipContent> { new AddClipContent { TrackID = "Track2", BeginTime = 0, EndTime = 9 } }));
        }

        [Fact]
        public void TrackUtil_MakesTracksAndTrackTransitions()
        {
            var util = new TrackUtil();

            var track = util.AddTrackContent(TrackType.VideoTrack, "Track2", 2);
            Assert.Equal(("Track2", 2, false), (track.ID, track.Level, track.IsMain));
            // The first argument becomes MainTrackID and the second becomes TrackID.
            var video = util.CreateTrackTransition("Track1", "Track2", 100);
            var audio = util.CreateAudioTrackTransition("AudioTrack0", "AudioTrack1", 50);
            Assert.Equal(("Track2", "Track1", 100), (video.TrackID, video.MainTrackID, video.EndTime));
            // The audio transition's engine service is "mix", and its ID differs from the video
            // transition's.
            Assert.Equal(("AudioTrack1", "mix"), (audio.TrackID, audio.RawModel.EffectJson["mlt_service"]));
            Assert.NotEqual(video.ID, audio.ID);
            Assert.Equal("Track3", TrackUtil.GetTextTrackID(3));
        }
    }
}
