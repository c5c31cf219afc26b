/*
 * Exercises transition and track keyframe logic against a test project holding video clips on
 * Track1. Most tests open the project, add clips at chosen frame positions and lengths, then check
 * the windows, commands and lookups the logic returns; the asserted frame numbers follow from
 * those positions and lengths. TransitionLogic is checked for fitting, shortening, refusing,
 * finding, editing, moving and deleting transitions and for thumbnail paths. TrackKeyFrameLogic is
 * checked for how clip animation frames are spread onto the track.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using MovieMaker.Common.Utls;
using MovieMaker.Models;
using MovieMaker.Models.JsonModels;
using MovieMaker.Models.Model.EnumType;
using MovieMaker.Models.Model.KeyFrameModel;
using MovieMaker.ProjectService.ProfessionalTrack.Logic.Transition;
using MovieMaker.ProjectService.ProfessionalTrack.Logic.Transition.Cmd;
using MovieMaker.ProjectService.ProfessionalTrack.Logic.TrackKeyFrame;
using Xunit;

namespace MovieMaker.Tests
{
    public class TransitionTests
    {
        /// <summary>
        /// Builds a dissolve transition material whose thumbnail path names a file that does not
        /// exist, so CreateThumbImage has to rebase it.
        /// </summary>
        private static MaterialModel Dissolve()
        {
            var material = TestProject.Effect(MaterialType.Transition, "dissolve");
            material.ThumImagePath = "/nowhere/Configs/Transitions/dissolve.png";
            return material;
        }

        [Fact]
        public void Transition_FitsBetweenTwoClips_AndIsFoundEditedAndDeleted()
        {
            TestProject.Open();
            var logic = new TransitionLogic();
            var a = TestProject.AddMedia(TestProject.Video(100), 0);
            var b = TestProject.AddMedia(TestProject.Video(100), 100);

            Assert.True(logic.CanApplyTransionType("Track1", 1.0, TransitionType.Transition, a.ID, b.ID));
            var (transition, command) = logic.AddTransition(Dissolve(), 1.0, TransitionType.Transition, a.ID, b.ID);
            // The clips meet at frame 100, and a one-second Transition type straddles that cut
            // from 88 to 112, twelve frames on either side.
            Assert.Equal(("12", "13", 88, 112), (transition.In, transition.Out, transition.BeginTime, transition.EndTime));
            var add = (TransitionAddContent)Assert.Single(command).Content;
            Assert.Equal((0, 1, "dissolve"), (add.Index_A, add.Index_B, (string)add.Property["mlt_service"]));

            Assert.Same(transition, logic.FindTransition(transition.ID, "Track1"));
            // Lookup succeeds with only the B clip or with both clip IDs, but with neither ID it
            // finds nothing.
            Assert.Same(transition, logic.FindTransition("Track1", null, b.ID));
            Assert.Same(transition, logic.FindTransition("Track1", a.ID, b.ID));
            Assert.Null(logic.FindTransition("Track1", null, null));
            Assert.Equal((a, b), logic.FindTransitionABClip(transition).ToValueTuple());
            Assert.Equal(new[] { transition }, logic.GetAllTransition());
            Assert.True(logic.CanMoveTransition(transition, "Track1", a.ID, b.ID));

            // A two-second To transition lies wholly at the end of clip A, running from frame 50
            // up to its last frame 99, with Out "0".
            var longer = logic.CreateTransitionOfProperty(transition, 2.0, TransitionType.To);
            Assert.Equal(("50", "0", 50, 99), (longer.In, longer.Out, longer.BeginTime, longer.EndTime));
            // Editing yields a delete command followed by an add command; the new values are
            // copied onto the existing transition, and the new transition takes over its ID.
            var edit = logic.EditProperty(transition, longer);
            Assert.Equal(new[] { MovieCommand.TransitionDelete, MovieCommand.TransitionAdd }, edit.Select(c => c.Command));
            Assert.Equal((transition.ID, "50"), (longer.ID, transition.In));

            // Moving the window to frames 40 through 99 produces two commands.
            Assert.Equal(2, logic.UpdateBeginEndTime(transition, 40, 99).Count);
            Assert.Equal(MovieCommand.TransitionDelete, Assert.Single(logic.DeleteTransition(transition)).Command);
            Assert.Empty(logic.GetAllTransition("Track1"));
        }

        [Fact]
        public void TooLongForItsClips_IsShortenedOrRefused()
        {
            TestProject.Open();
            var logic = new TransitionLogic();
            var a = TestProject.AddMedia(TestProject.Video(26), 0);
            var b = TestProject.AddMedia(TestProject.Video(20), 26);

            // Clip A is only 26 frames long, so the one-second To request is halved to 0.5 seconds
            // rather than failing.
            var shortened = logic.AddTransition(Dissolve(), 1.0, TransitionType.To, a.ID, b.ID).Item1;
            Assert.Equal((0.5, "12"), (shortened.TranTime, shortened.In));
            // A two-second From is refused both by the check and by AddTransition, which returns
            // null rather than a tuple.
            Assert.False(logic.CanApplyTransionType("Track1", 2.0, TransitionType.From, a.ID, b.ID));
            Assert.Null(logic.AddTransition(Dissolve(), 2.0, TransitionType.From, a.ID, b.ID));
            // An unknown clip ID also makes AddTransition return null.
            Assert.Null(logic.AddTransition(Dissolve(), 1.0, TransitionType.To, a.ID, "missing"));

            var c = TestProject.AddMedia(TestProject.Video(9), 46);
            var d = TestProject.AddMedia(TestProject.Video(100), 55);
            // Even a 0.3-second To is refused when clip C has only 9 frames.
            Assert.Null(logic.AddTransition(Dissolve(), 0.3, TransitionType.To, c.ID, d.ID));
        }

        [Fact]
        public void CanMoveTransition_RetriesFromTheStoredTypeAndTime()
        {
            TestProject.Open();
            var logic = new TransitionLogic();
            var a = TestProject.AddMedia(TestProject.Video(200), 0);
            var b = TestProject.AddMedia(TestProject.Video(150), 200);
            var c = TestProject.AddMedia(TestProject.Video(14), 350);
            var d = TestProject.AddMedia(TestProject.Video(20), 364);
            var transition = logic.AddTransition(Dissolve(), 1.0, TransitionType.Transition, a.ID, b.ID).Item1;

            // C and D are short, at 14 and 20 frames, yet still accept the one-second Transition
            // stored on the A/B transition, so the move check succeeds.
            Assert.True(logic.CanApplyTransionType("Track1", 1.0, TransitionType.Transition, c.ID, d.ID));
            Assert.True(logic.CanMoveTransition(transition, "Track1", c.ID, d.ID));
        }

        [Fact]
        public void ThumbImage_IsRebasedOntoTheConfigPath_WhenMissing()
        {
            var logic = new TransitionLogic();
            var material = Dissolve();
            // The thumbnail path does not exist, so the part after the Configs folder is kept and
            // placed under PathUtils.ConfigAppPath.
            Assert.Equal(PathUtils.ConfigAppPath + "/Transitions/dissolve.png", logic.CreateThumbImage(material));

            // A path to an existing file is returned unchanged, and the temporary file is removed
            // afterwards.
            material.ThumImagePath = Path.GetTempFileName();
            Assert.Equal(material.ThumImagePath, logic.CreateThumbImage(material));
            File.Delete(material.ThumImagePath);
        }

        [Fact]
        public void KeyFrames_AreAddedDeleted_AndSpreadOnTheTrack()
        {
            TestProject.Open();
            var logic = new TrackKeyFrameLogic();
            var clip = TestProject.AddMedia(TestProject.Video(100), 50);
            var track = new ProjectService.ProfessionalTrack.Logic.Track.TrackLogic().GetTrackContentByTrackId("Track1");

            logic.Add("Track1", new KeyFrameBaseEntity { FrameIndex = 7 });
            logic.Delete("Track1", new KeyFrameBaseEntity { FrameIndex = 7 });
            // Deleting by the same FrameIndex as the add leaves the track list empty.
            Assert.Empty(track.KeyFrameBaseEntities);

            var frames = new List<CustomAnimationKeyFrameEntity>
            {
                new CustomAnimationKeyFrameEntity { FrameOffsetFromBegin = 10, Left = 5, Width = 50, Height = 50 },
                new CustomAnimationKeyFrameEntity { FrameOffsetFromBegin = 50, Left = 20, Width = 80, Height = 80 },
            };
            Assert.Empty(logic.UpdateClipCustomAnimationKeyFrameModel(clip, frames));
            // The clip spans frames 50 to 149, so offsets 10 and 50 land on track frames 60 and
            // 100. Placeholders at 50 and 149 repeat the nearest Left values of 5 and 20, while
            // those at 49 and 150 reset Left to 0.
            Assert.Equal(new[] { (49, 0.0, true), (50, 5, true), (60, 5, false), (100, 20, false), (149, 20, true), (150, 0, true) },
                track.KeyFrameBaseEntities.Cast<CustomAnimationKeyFrameEntity>().OrderBy(k => k.FrameIndex).Select(k => (k.FrameIndex, k.Left, k.IsPlaceholder)));

            var newer = new AddClipContent { ID = clip.ID, TrackID = "Track1" };
            newer.KeyFrameBaseEntities.Add(frames[1]);
            newer.KeyFrameBaseEntities.Add(new CustomAnimationKeyFrameEntity { FrameOffsetFromBegin = 90 });
            // The clip's keyframes are replaced by the incoming list, which leaves offsets 50 and
            // 90.
            Assert.Null(logic.UpdateClipKeyFrameEntity(newer));
            Assert.Equal(new[] { 50, 90 }, clip.KeyFrameBaseEntities.Select(k => k.FrameOffsetFromBegin).OrderBy(o => o));
            logic.UpdateAllTrackTransition("Track1");
            // Rebuilding the track turns offset 90 into frame 140 (50 + 90) and keeps the same
            // four boundary placeholders.
            Assert.Equal(new[] { 49, 50, 100, 140, 149, 150 }, track.KeyFrameBaseEntities.Select(k => k.FrameIndex).OrderBy(f => f));
            Assert.Empty(logic.UpdateAllCustomAnimationKeyFrame("Track1"));
        }
    }
}
