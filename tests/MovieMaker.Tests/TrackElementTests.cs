/*
 * Tests the professional-track logic for elements placed on a track beside media: animation
 * stickers, track effects, track filters and track motions. Each test adds one element, then
 * trims, alters, finds and deletes it, and checks the element's In, Out and time fields along with
 * the commands sent. In every trim below that would leave fewer than ten frames, the trim stops at
 * ten, and deleting an unknown ID or deleting on the wrong track returns null.
 */
using System.Linq;
using MovieMaker.Models;
using MovieMaker.Models.Model.EnumType;
using MovieMaker.Models.Model.PropertyEditModel;
using MovieMaker.ProjectService.ProfessionalTrack.Logic.Animation;
using MovieMaker.ProjectService.ProfessionalTrack.Logic.Animation.Cmd;
using MovieMaker.ProjectService.ProfessionalTrack.Logic.Effect;
using MovieMaker.ProjectService.ProfessionalTrack.Logic.Effect.Cmd;
using MovieMaker.ProjectService.ProfessionalTrack.Logic.Filter;
using MovieMaker.ProjectService.ProfessionalTrack.Logic.Filter.Cmd;
using MovieMaker.ProjectService.ProfessionalTrack.Logic.Motion;
using Xunit;

namespace MovieMaker.Tests
{
    public class TrackElementTests
    {
        /// <summary>
        /// A square sticker, 1080 by 1080 pixels, lasting 100 frames.
        /// </summary>
        private static MaterialModel Sticker()
        {
            var material = TestProject.Video(100, "sticker.mov");
            material.Width = 1080;
            return material;
        }

        [Fact]
        public void AnimationClips_AreAddedCopiedTrimmedMovedAndScaled()
        {
            TestProject.Open();
            var logic = new AnimationLogic();

            var (clip, command) = logic.AddClipByMaterial(Sticker(), 100, 50, "Track2");
            Assert.Equal(("0", "49", 100, 149), (clip.In, clip.Out, clip.BeginTime, clip.EndTime));
            Assert.Equal(new[] { MovieCommand.AddAnimationQueue, MovieCommand.AddVideo_ResizeTransformFilter }, command.Select(a => a.Command));
            Assert.Same(clip, logic.FindClip(clip.ID));

            // The resize add from the add and the resize alter from EditLocationScale are expected
            // to carry the same clip type.
            var added = (AnimationResizeAdd)command.Last().Content;
            var altered = (AnimationResizeAlter)logic.EditLocationScale(clip, new ResizeEditPropertiesModel(), new ResizeEditPropertiesModel { Scale_X = 0.5, Scale_Y = 0.5, Rotate = 90 }).Single().Content;
            Assert.Equal((altered.ClipType, altered.Property["clipType"]), (added.ClipType, added.Property["clipType"]));
            // scale.x is stored as a double of about 16/9, not the 0.5 that was requested.
            Assert.Equal(16.0 / 9, (double)clip.EffectIds[0].Property["scale.x"], 6);
            // The copy at 300 keeps the rotation of 90 as the string "90" in
            // transition.fix_rotate_x.
            var copy = logic.AddClipByMaterial(clip, 300, 50, "Track3").Item1;
            Assert.Equal("90", copy.EffectIds[0].Property["transition.fix_rotate_x"]);

            // The clip spans 100 to 149; a left trim of 45 stops at 140, leaving 10 frames.
            logic.TrimClip(clip, (int)TrimClipAlignment.LEFT, 45);
            Assert.Equal((140, "9"), (clip.BeginTime, clip.Out));
            // A right trim of 40 moves the end from 149 to 189, so 140 to 189 is 50 frames and Out
            // is "49".
            logic.TrimClip(clip, (int)TrimClipAlignment.RIGHT, 40);
            Assert.Equal((189, "49"), (clip.EndTime, clip.Out));

            // After the move to Track3 at 200 to 299, Out is "99" and the resize filter is
            // re-added last with Track3; the filter record's TrackID changes to match.
            var moved = logic.AlterClip(clip, 200, 299, "Track3");
            Assert.Equal(("Track3", "99"), (clip.TrackID, clip.Out));
            Assert.Null(logic.FindClip(clip.ID, "Track2"));
            Assert.Equal(MovieCommand.AddVideo_ResizeTransformFilter, moved.Last().Command);
            Assert.Equal("Track3", ((AnimationResizeAdd)moved.Last().Content).TrackID);
            Assert.Equal("Track3", clip.EffectIds[0].TrackID);
            // The copy moves from 300 to 0 to 49 and takes index 0, pushing the clip on Track3 to
            // index 1.
            logic.Move(copy, 0, 0, 49);
            Assert.Equal((0, 1), (copy.Index, clip.Index));

            logic.DeleteClip(copy);
            Assert.Null(logic.FindClip(copy.ID));
        }

        [Fact]
        public void TrackEffect_IsTimedToItsMaterial_AndIsTrimmedAlteredAndDeleted()
        {
            TestProject.Open();
            var logic = new EffectLogic();
            var material = TestProject.Effect(MaterialType.EffectFilters, "flash", 4);
            material.VideoEffectType = VideoEffectType.InOut;
            material.EffectJson["resource"] = "/effects/flash.mov";
            material.EffectJson["distort"] = "1";

            // The default duration is the material's FpsLength, 4 seconds times 25 giving 100; a
            // material without a length gets 125.
            Assert.Equal(100, logic.CalcTrackEffectDefaultDuration(material));
            Assert.Equal(125, logic.CalcTrackEffectDefaultDuration(new MaterialModel()));
            var (effect, command) = logic.AddTrackEffect(material, "Track2", 0, 50);
            var add = (TrackEffectAdd)Assert.Single(command).Content;
            // The stored effect's resource gains a "timewarp:2:" prefix, the level 2 comes from
            // Track2, and the add command sends distort "0" while the effect keeps "1".
            Assert.Equal(("timewarp:2:/effects/flash.mov", 2, "0", "49", "0"), (effect.Property["resource"], add.Level, add.In, add.Out, add.Property["distort"]));
            Assert.Equal("1", effect.Property["distort"]);

            // The trim is sent as REMOVE then ADD; a right trim of 50 takes Out from 49 to 99, and
            // the resource goes back to the plain path.
            var trim = logic.TrimClip(effect, 1, 50);
            Assert.Equal(new[] { MovieCommand.REMOVE, MovieCommand.ADD }, trim.Select(a => a.Command));
            Assert.Equal(("99", "/effects/flash.mov"), (effect.Out, effect.Property["resource"]));
            // A left trim of 95 on 0 to 99 stops at 90, leaving 10 frames.
            logic.TrimClip(effect, 0, 95);
            Assert.Equal(90, effect.BeginTime);
            logic.AlterTrackEffect(effect, 10, 19);
            Assert.Equal(("10", "19"), (effect.In, effect.Out));

            Assert.Same(effect, logic.FindClip(effect.ID, "Track2"));
            Assert.Null(logic.DeleteTrackEffect(effect.ID, "Track3"));
            Assert.Equal(MovieCommand.REMOVE, Assert.Single(logic.DeleteTrackEffect(effect.ID, "Track2")).Command);
            Assert.Null(logic.FindClip(effect.ID, "Track2"));
        }

        [Fact]
        public void TrackFilter_IsAddedTrimmedAlteredAndDeleted()
        {
            TestProject.Open();
            var logic = new FilterLogic();

            var (filter, command) = logic.AddTrackFilter(TestProject.Effect(MaterialType.Filters, "blur"), "Track3", 20, 30);
            var add = (TrackFilterAdd)Assert.Single(command).Content;
            // Here In and Out are timeline frames: begin 20 with 30 frames gives Out 20 + 30 - 1 =
            // 49, and Track3 gives level 3.
            Assert.Equal((3, "20", "49"), (add.Level, add.In, add.Out));

            // A left trim of 25 would leave 45 to 49, five frames, so In stops at 40.
            logic.TrimClip(filter, 0, 25);
            Assert.Equal(("40", "49"), (filter.In, filter.Out));
            logic.AlterTrackFilter(filter, 0, 99);
            Assert.Equal(("0", "99"), (filter.In, filter.Out));

            Assert.Null(logic.DeleteTrackFilter("missing", "Track3"));
            Assert.NotNull(logic.DeleteTrackFilter(filter.ID, "Track3"));
            Assert.Null(logic.FindClip(filter.ID, "Track3"));
        }

        [Fact]
        public void TrackMotion_IsAddedTrimmedAlteredAndDeleted()
        {
            TestProject.Open();
            var logic = new MotionLogic();

            var (motion, command) = logic.AddTrackMotion(TestProject.Effect(MaterialType.Motions, "zoom"), "Track2", 0, 50);
            Assert.Equal(MovieCommand.cmd_video_clip_add_filter, Assert.Single(command).Command);

            // A right trim of -45 on 0 to 49 stops at Out 9, leaving 10 frames.
            logic.TrimClip(motion, 1, -45);
            Assert.Equal(("0", "9"), (motion.In, motion.Out));
            // Retiming the motion is sent as removing the filter and adding it again.
            var alter = logic.AlterTrackMotion(motion, 100, 149);
            Assert.Equal(new[] { MovieCommand.cmd_video_clip_remove_filter, MovieCommand.cmd_video_clip_add_filter }, alter.Select(a => a.Command));

            Assert.Same(motion, logic.FindClip(motion.ID, "Track2"));
            Assert.Null(logic.DeleteTrackMotion(motion.ID, "Track4"));
            Assert.NotNull(logic.DeleteTrackMotion(motion.ID, "Track2"));
            Assert.Null(logic.FindClip(motion.ID, "Track2"));
            // Re-adding through a new MotionLogic puts the motion back where the first instance
            // finds it, since both read the current project.
            Assert.Single(new MotionLogic().AddTrackMotion(motion));
            Assert.Same(motion, logic.FindClip(motion.ID, "Track2"));
        }
    }
}
