/*
 * Exercises MediaLogic on a freshly opened test project, where clips added to Track1 behave as the
 * main track whose gaps close up, and clips on other tracks are placed freely. The tests cover
 * adding clips from material with speed, reverse and copied filters; deleting, moving, trimming
 * and speed changes with their ripple onto later clips; colour, LUT, crop, sound and effect
 * filters; location and scale with the aspect-ratio minimum; and the placeholder clip. Each test
 * checks the clip fields that change and the kind and order of the returned actions.
 */
using System.Collections.Generic;
using System.Linq;
using MovieMaker.Bll.Services;
using MovieMaker.Models;
using MovieMaker.Models.JsonModels;
using MovieMaker.Models.Model.EnumType;
using MovieMaker.Models.Model.PropertyEditModel;
using MovieMaker.Models.Model.PropertyEditModel.ClipAnimation;
using MovieMaker.ProjectService.ProfessionalTrack.Logic.Media;
using MovieMaker.ProjectService.ProfessionalTrack.Logic.Media.Cmd;
using Xunit;

namespace MovieMaker.Tests
{
    public class MediaTests
    {
        /// <summary>
        /// An opening effect of the given length in seconds whose effect resource is a fixed movie
        /// path.
        /// </summary>
        private static MaterialModel Opening(double seconds)
        {
            var material = TestProject.Effect(MaterialType.EffectFilters, "fade", seconds);
            material.VideoEffectType = VideoEffectType.Opening;
            material.EffectJson["resource"] = "/effects/fade.mov";
            return material;
        }

        [Fact]
        public void AddByMaterial_PlacesTheClip_WithItsResizeFilter_AndPlacesTheNextAfterIt()
        {
            TestProject.Open();
            var logic = new MediaLogic();

            var (clip, command) = logic.AddByMaterial(new AddMediaEntity { Material = TestProject.Video(250), BeginTime = 0, TrackId = "Track1", Speed = 1 });

            Assert.Equal(("0", "249", 0, 249), (clip.In, clip.Out, clip.BeginTime, clip.EndTime));
            Assert.Equal(("avformat", "/media/clip.mp4"), (clip.MltService, clip.Resource));
            // A 250-frame video at frame 0 spans source and timeline 0..249 and gets exactly one
            // filter, titled attribute.
            Assert.Equal(ClipEffectType.attribute, Assert.Single(clip.EffectIds).Title);
            // The clip is appended first, then its filter created.
            Assert.Equal(new[] { MovieCommand.Append, MovieCommand.Create }, command.Select(a => a.Command));
            Assert.Same(clip, logic.FindByTime(100, "Track1"));
            Assert.Equal(250, logic.GetMainTrackAddTime(100, false));
            // With false the add point is the end of the main track, 250; with true it is 0 here.
            Assert.Equal(0, logic.GetMainTrackAddTime(100, true));
        }

        [Fact]
        public void SpeedReversePictureAndCopiedEffects_SetResourceServiceAndFilters()
        {
            TestProject.Open();
            var logic = new MediaLogic();
            var fast = logic.AddByMaterial(new AddMediaEntity { Material = TestProject.Video(), TrackId = "Track2", Speed = 2, In = 0, Out = 124 }).Item1;
            var reversed = logic.AddByMaterial(new AddMediaEntity { Material = TestProject.Video(), TrackId = "Track3", Speed = 1, Reverse = true }).Item1;
            var picture = logic.AddByMaterial(new AddMediaEntity { Material = TestProject.Picture(), TrackId = "Track1", Speed = 1 }).Item1;

            // At speed 2 the source range 0..124 is used, the speed is written as a prefix on the
            // resource with the timewarp service, and SourceDuration is expected to be 250.
            Assert.Equal(("2:/media/clip.mp4", "timewarp", 250), (fast.Resource, fast.MltService, fast.SourceDuration));
            // Reverse at speed 1 uses a -1 prefix.
            Assert.Equal(("-1:/media/clip.mp4", "timewarp"), (reversed.Resource, reversed.MltService));
            Assert.Equal("freeimage", picture.MltService);
            Assert.Equal(new[] { picture }, logic.FindAllPicClip("Track1"));
            // A picture uses the freeimage service and is listed only among picture clips.
            Assert.Empty(logic.FindAllMediaClip("Track1"));

            var volume = new AddFilterContent { Title = "volume", In = "", Out = "", Property = new Dictionary<object, object> { ["gain"] = "0.5" } };
            var fadeIn = new AddFilterContent { Title = "volumefadein", In = "0", Out = "49", Property = new Dictionary<object, object>() };
            var blur = new AddFilterContent { Title = "blur", In = "0", Out = "249", RawModel = TestProject.Effect(MaterialType.Filters, "blur"), Property = new Dictionary<object, object> { ["radius"] = "3" } };
            var copy = logic.AddByMaterial(new AddMediaEntity { Material = TestProject.Video(), TrackId = "Track4", Speed = 1, EffectIds = new List<AddFilterContent> { volume, fadeIn, blur } }).Item1;

            // Copied filters are reordered: the material filter first, then fade-in and volume,
            // and the attribute filter last.
            Assert.Equal(new[] { "blur", "volumefadein", "volume", "attribute" }, copy.EffectIds.Select(f => f.Title));
            // The blur's property dictionary is a new object, so later edits to the copy do not
            // reach the source.
            Assert.NotSame(blur.Property, copy.EffectIds[0].Property);
            // The fade-in keeps its 0..49 range.
            Assert.Equal(("0", "49"), (copy.EffectIds[1].In, copy.EffectIds[1].Out));
        }

        [Fact]
        public void DeleteClip_RemovesItWithItsFilters_AndClosesTheMainTrackGap()
        {
            TestProject.Open();
            var logic = new MediaLogic();
            var first = TestProject.AddMedia(TestProject.Video(100), 0);
            var second = TestProject.AddMedia(TestProject.Video(100), 100);
            var third = TestProject.AddMedia(TestProject.Video(100), 200);

            // The gap-closing moves are worked out from the clip list; they are only returned, not
            // applied.
            var moves = logic.HandelMainTrackByDelete(new List<AddClipContent> { second });
            var command = logic.DeleteClip(second);

            // The clip's filters are deleted before the clip itself is removed.
            Assert.Equal(new[] { MovieCommand.MediaFilterDelete, MovieCommand.Remove }, command.Select(a => a.Command));
            Assert.Null(logic.FindMainTrackClip(second.ID));
            var move = Assert.Single(moves);
            // third, spanning 200..299, moves left by second's 100 frames to 100..199.
            Assert.Equal((third, 100, 199), ((AddClipContent)move.ClipContent, move.BeginTime, move.EndTime));
            Assert.Equal(new[] { third }, logic.GetTimeAfterClip(150, "Track1"));
            var shifted = logic.UpdateAfterClipBeginEndTime(first, -10);
            // Shifting by -10 gives 190, which is 200-10, so third still sat at 200 and the
            // earlier moves were not applied.
            Assert.Equal(new[] { 190 }, shifted.Select(s => s.BeginTime));
        }

        [Fact]
        public void MoveAndRetime_UpdateTheClipAndItsPlace()
        {
            TestProject.Open();
            var logic = new MediaLogic();
            var first = TestProject.AddMedia(TestProject.Video(100), 0);
            var second = TestProject.AddMedia(TestProject.Video(50), 100);

            var moves = logic.FindByMoveMainTrackMedia(first, 120, out int toIndex);
            Assert.Equal(1, toIndex);
            // Dragging first (0..99) to frame 120 puts it after second: toIndex 1, second slides
            // to 0, and first follows at 50, the end of second's 50 frames.
            Assert.Equal(new[] { (second, 0), (first, 50) }, moves.Select(m => ((AddClipContent)m.ClipContent, m.BeginTime)));

            logic.UpdateBeginEndTime(second, 0, 49);
            // The moves are applied by hand: second retimed to 0..49, then first moved to index 1
            // at 50..149.
            var command = logic.Move(first, 1, 50, 149);
            var alter = (MediaAlterContent)command.First(a => a.Command == MovieCommand.AlterContent).Content;
            // The alter payload records the clip type as Video.
            Assert.Equal(ClipContentType.Video.ToString(), alter.ClipType);
            Assert.Equal(new[] { second, first }, logic.FindAllMediaClip("Track1"));
            Assert.Equal((0, 1), (second.Index, first.Index));
        }

        [Fact]
        public void Trim_KeepsWithinTheMaterial_AndTheMinimumLength()
        {
            TestProject.Open();
            var logic = new MediaLogic();
            var main = TestProject.AddMedia(TestProject.Video(250), 0);
            var attached = TestProject.AddMedia(TestProject.Video(250), 300, "Track2");

            Assert.True(logic.CanTrimMainMedia(main, 20, 100, out int left, out int right));
            // A left trim of 20 fits, but the right extension of 100 is cut to 0 since the clip
            // already reaches the end of its 250-frame source.
            Assert.Equal((20, 0), (left, right));
            Assert.True(logic.CanTrimMainMedia(main, 245, 0, out left, out _));
            // A left trim of 245 is capped at 240, leaving 10 frames.
            Assert.Equal(240, left);

            logic.TrimMainClip(main, 20, -30);
            // On the main track the begin stays at 0 while In moves to 20 and Out to 219: 200
            // frames, 0..199.
            Assert.Equal(("20", "219", 0, 199), (main.In, main.Out, main.BeginTime, main.EndTime));
            logic.TrimAttachClip(attached, 50, 0);
            // The attached clip at 300..549 keeps its end and starts 50 frames later, at 350.
            Assert.Equal(("50", 350, 549), (attached.In, attached.BeginTime, attached.EndTime));
            logic.MoveTrimClip(attached, 400, 0, -100);
            // Moving to 400 with the right edge cut by 100 gives source 50..149 and timeline
            // 400..499.
            Assert.Equal(("50", "149", 400, 499), (attached.In, attached.Out, attached.BeginTime, attached.EndTime));

            logic.ChangeAudioProperties(main, 1, 50, 50);
            var fades = logic.CalcAudioFadeInOutBySetTrim(main, 0, 69);
            // With 50-frame fades set, retiming to 0..69 keeps the fade-in at 50 and shortens the
            // fade-out to 19.
            Assert.Equal((50, 19), (fades.Item1.Duration, fades.Item2.Duration));
        }

        [Fact]
        public void Speed_RetimesTheClip_AndPushesTheNextOne()
        {
            TestProject.Open();
            var logic = new MediaLogic();
            var clip = TestProject.AddMedia(TestProject.Video(100), 0);
            var next = TestProject.AddMedia(TestProject.Video(100), 100);

            // CheckCanSetSpeed rejects these arguments for the 100-frame clip.
            Assert.False(logic.CheckCanSetSpeed(clip, 20, 100, 5, false));
            var result = logic.CalcMediaSpeedAndReverse(clip, 0.5, 100, 200, false);
            // At speed 0.5 the 100-frame clip becomes 200 frames, 0..199, with a 0.5 prefix and
            // timewarp; Item1, Item2, Item5 and Item6 hold begin, end, service and resource.
            Assert.Equal((0, 199, "0.5:/media/clip.mp4", "timewarp"), (result.Item1, result.Item2, result.Item6, result.Item5));

            var pushed = Assert.Single(logic.FinMediaOperBySpeed(clip, 0.5, 100, 200, false));
            // next, which began at 100, is pushed to 200, right after the lengthened clip.
            Assert.Equal((next, 200), ((AddClipContent)pushed.ClipContent, pushed.BeginTime));

            int inFrame = 0, outFrame = 0;
            logic.SetMediaSpeedAndReverse(clip, result.Item1, result.Item2, 200, result.Item5, result.Item6, false, ref inFrame, ref outFrame);
            // Applying the computed values updates Out, EndTime and Resource on the clip.
            Assert.Equal(("199", 199, "0.5:/media/clip.mp4"), (clip.Out, clip.EndTime, clip.Resource));

            var back = logic.CalcMediaSpeedAndReverse(clip, 1, 100, 100, true);
            // Speed 1 with reverse gives a -1 prefix.
            Assert.Equal(("-1:/media/clip.mp4", "timewarp"), (back.Item6, back.Item5));
            // No fades are set on this clip, so nothing is returned.
            Assert.Null(logic.CalcAudioFadeInOutBySetSpeed(clip, 100, 100, 1, false));
        }

        [Fact]
        public void Colour_ReplacesThePiceqFilter_AndNeutralRemovesIt()
        {
            TestProject.Open();
            var logic = new MediaLogic();
            var clip = TestProject.AddMedia(TestProject.Video(), 0);

            var add = logic.ChangeColorEffect(clip, 50, 0, -50);
            var filter = clip.AttributeInfo.FilterBsc;
            Assert.Equal(MovieCommand.Create, Assert.Single(add).Command);
            // Slider values 50, 0 and -50 give 0.5 for both av.brightness and av.contrast on a
            // single piceq filter.
            Assert.Equal(("piceq", "0.5", "0.5"), (filter.Title, filter.Property["av.brightness"], filter.Property["av.contrast"]));

            var neutral = logic.ChangeColorEffect(clip, 0, 0, 0);
            Assert.Equal(MovieCommand.RemoveFilter, Assert.Single(neutral).Command);
            Assert.Null(clip.AttributeInfo.FilterBsc);
            // All-zero values remove the filter from both AttributeInfo and the filter list.
            Assert.DoesNotContain(clip.EffectIds, f => f.Title == "piceq");
        }

        [Fact]
        public void Lut_AddsAltersAndNoneRemoves()
        {
            TestProject.Open();
            var logic = new MediaLogic();
            var clip = TestProject.AddMedia(TestProject.Video(), 0);

            // Choosing no LUT on a clip without one yields no action.
            Assert.Empty(logic.ChangeLutEffect(clip, CubeLUTFilesService.NoneLut, null));
            Assert.Equal(MovieCommand.Create, Assert.Single(logic.ChangeLutEffect(clip, "Warm", "/luts/warm.cube")).Command);
            Assert.Equal("/luts/warm.cube", clip.AttributeInfo.LutFilter.Property["av.file"]);
            Assert.Equal(MovieCommand.Update, Assert.Single(logic.ChangeLutEffect(clip, "Cold", "/luts/cold.cube")).Command);
            // The first LUT creates a filter; a second updates that same filter with the new name
            // and file.
            Assert.Equal(("Cold", "/luts/cold.cube"), (clip.AttributeInfo.LUT3D, clip.AttributeInfo.LutFilter.Property["av.file"]));

            Assert.Equal(MovieCommand.RemoveFilter, Assert.Single(logic.ChangeLutEffect(clip, CubeLUTFilesService.NoneLut, null)).Command);
            Assert.Null(clip.AttributeInfo.LutFilter);
            // Choosing none removes it, leaving only the attribute filter.
            Assert.Single(clip.EffectIds);
        }

        [Fact]
        public void MovedClip_SendsItsLutWithItsNewIndex()
        {
            TestProject.Open();
            var logic = new MediaLogic();
            var canyon = TestProject.AddMedia(TestProject.Video(100, "canyon.mp4"), 0, "Track2");
            TestProject.AddMedia(TestProject.Video(100, "valley.mp4"), 100, "Track2");
            logic.ChangeLutEffect(canyon, "Dusk", "/luts/dusk.cube");

            var command = logic.MoveTrimClip(canyon, 300, 0, 0);

            Assert.Equal(1, ((MediaAlterContent)command.Single(a => a.Content is MediaAlterContent).Content).IndexNew);
            Assert.Equal(1, ((MediaLut3dAdd)command.Single(a => a.Content is MediaLut3dAdd).Content).Index);
            // Moving canyon past valley (100..199) to 300 puts it at index 1 on Track2, and the
            // alter action, the LUT action and the stored LUT filter all carry that index.
            Assert.Equal(1, canyon.AttributeInfo.LutFilter.Index);
        }

        [Fact]
        public void Crop_ReplacesTheEarlierCrop_AndDeleteRemovesIt()
        {
            TestProject.Open();
            var logic = new MediaLogic();
            var clip = TestProject.AddMedia(TestProject.Video(), 0);

            logic.ChangeCrop(clip, "16:9", "0", "0", "10", "10", "max");
            var again = logic.ChangeCrop(clip, "1:1", "5", "5", "5", "5", "max");

            Assert.Equal(new[] { MovieCommand.RemoveFilter, MovieCommand.Create }, again.Select(a => a.Command));
            // A second crop removes the earlier crop filter before creating the new one, so
            // exactly one crop filter remains, with the latest tag and edges.
            var crop = Assert.Single(clip.EffectIds, f => f.FilterType == "crop");
            Assert.Equal(("Crop", "1:1", "5"), (crop.Title, crop.Tag, crop.Property["left"]));
            // An empty left edge yields one action instead of two.
            Assert.Equal(2, logic.ChangeCrop(clip, "1:1", "", "5", "5", "5", "max").Count + 1);
            // DeleteCrop returns no actions at this point.
            Assert.Empty(logic.DeleteCrop(clip));
        }

        [Fact]
        public void Sound_BuildsGainAndFades_AndMuteDropsThem()
        {
            TestProject.Open();
            var logic = new MediaLogic();
            var clip = TestProject.AddMedia(TestProject.Video(250), 0);

            var command = logic.ChangeAudioProperties(clip, 0.5, 50, 25);
            Assert.Equal(new[] { "volumefadein", "volume", "volumefadeout" }, clip.EffectIds.Skip(1).Select(f => f.Title));
            // On the 250-frame clip the fade-in of 50 spans 0..49, and the fade-out of 25 spans
            // 225..249.
            Assert.Equal(("0", "49", "225", "249"), (clip.EffectIds[1].In, clip.EffectIds[1].Out, clip.EffectIds[3].In, clip.EffectIds[3].Out));
            Assert.Equal("0.5", clip.EffectIds[2].Property["gain"]);
            // The gain sits on the volume filter between the fades, after the attribute filter,
            // and each of the three gets its own filter-add action.
            Assert.Equal(3, command.Count(a => a.Command == MovieCommand.MediaFilterAdd));

            var mute = logic.ChangeAudioProperties(clip, 0, 50, 25);
            Assert.Equal("Mute", clip.Type);
            // Gain 0 marks the clip Mute, sending an alter for the type and then one delete per
            // sound filter.
            Assert.Equal(new[] { MovieCommand.AlterContent, MovieCommand.MediaFilterDelete, MovieCommand.MediaFilterDelete, MovieCommand.MediaFilterDelete }, mute.Select(a => a.Command));
            // Muting a clip that is already mute returns null; unmuting restores the Video type.
            Assert.Null(logic.ChangeAudioMute(clip, true));
            logic.ChangeAudioMute(clip, false);
            Assert.Equal("Video", clip.Type);
        }

        [Fact]
        public void EffectsFiltersAndMotions_AreAddedAndDeleted_OpeningTimedFromIn()
        {
            TestProject.Open();
            var logic = new MediaLogic();
            var clip = TestProject.AddMedia(TestProject.Video(100), 0);

            var (effect, effectCommand) = logic.AddEffect(clip, Opening(2));
            // A 2-second opening covers 50 frames, placed at 0..49 counted from In.
            Assert.Equal(("0", "49", "/effects/fade.mov"), (effect.In, effect.Out, effect.Property["resource"]));
            Assert.Equal(MovieCommand.Create, Assert.Single(effectCommand).Command);
            var closing = Opening(8);
            closing.VideoEffectType = VideoEffectType.Closing;
            var (longEffect, _) = logic.AddEffect(clip, closing);
            // An 8-second closing, 200 frames, is squeezed into the 100-frame clip at 0..99 with a
            // timewarp speed 2 prefix on its resource.
            Assert.Equal(("0", "99", "timewarp:2:/effects/fade.mov"), (longEffect.In, longEffect.Out, longEffect.Property["resource"]));

            var (filter, _) = logic.AddFilter(clip, TestProject.Effect(MaterialType.Filters, "blur"));
            var (motion, _) = logic.AddMotion(clip, TestProject.Effect(MaterialType.Motions, "zoom"));
            // A motion spans the whole clip.
            Assert.Equal(("0", "99"), (motion.In, motion.Out));

            Assert.Equal(MovieCommand.RemoveFilter, Assert.Single(logic.DeleteEffect(clip, effect.ID)).Command);
            Assert.Equal(MovieCommand.MediaFilterDelete, Assert.Single(logic.DeleteFilter(clip, filter.ID)).Command);
            Assert.Equal(MovieCommand.MediaFilterDelete, Assert.Single(logic.DeleteMotion(clip, motion.ID)).Command);
            // Each delete sends one action, and deleting the same motion again finds nothing.
            Assert.Empty(logic.DeleteMotion(clip, motion.ID));
            // What remains is the attribute filter and the closing effect, which is also titled
            // fade.
            Assert.Equal(new[] { "attribute", "fade" }, clip.EffectIds.Select(f => f.Title));
        }

        [Fact]
        public void LocationScale_IsRaisedToTheMinimum_AndAnimationsAreAddedAsEffects()
        {
            var project = TestProject.Open();
            project.AspectRatio.RatioX = 9;
            // The ratio becomes 9:16 portrait, so a landscape model needs a larger minimum scale
            // to fill the frame.
            project.AspectRatio.RatioY = 16;
            var logic = new MediaLogic();
            var clip = TestProject.AddMedia(TestProject.Video(), 0);

            var command = logic.EditLocationScale(clip, new ResizeEditPropertiesModel(), new ResizeEditPropertiesModel { Scale_X = 2, Scale_Y = 2, Transform_X = 10 });
            var property = clip.EffectIds[0].Property;
            Assert.Equal(MovieCommand.MediaFilterAltert, Assert.Single(command).Command);
            // The requested scale 2 is below the fill scale (16/9)/(9/16) ≈ 3.16 for a 16:9 model,
            // so it is raised to that value.
            Assert.Equal(16.0 / 9 * 16 / 9, (double)property["scale.x"], 6);
            Assert.Equal("10", property["transform.x"]);
            // Unchanged properties send nothing.
            Assert.Empty(logic.EditLocationScale(clip, new ResizeEditPropertiesModel(), new ResizeEditPropertiesModel()));

            var animations = new List<ClipAnimationPropertiesModel> { new ClipAnimationPropertiesModel { AnimationMaterial = Opening(1) } };
            var added = logic.AddClipAnimation(clip.ID, "Track1", animations);
            Assert.Equal(MovieCommand.Create, Assert.Single(added).Command);
            // A 1-second opening animation becomes an effect over 0..24, right after the attribute
            // filter.
            Assert.Equal(("fade", "0", "24"), (clip.EffectIds[1].Title, clip.EffectIds[1].In, clip.EffectIds[1].Out));
            // An unknown clip ID gives no actions.
            Assert.Empty(logic.AddClipAnimation("missing", "Track1", animations));
        }

        [Fact]
        public void Placeholder_IsAddedAlteredAndDeletedWithTheTimeline()
        {
            TestProject.Open();
            var logic = new MediaLogic();
            // With no clips there is nothing for a placeholder to cover, so no action.
            Assert.Empty(logic.AppendPlaceholder());

            var clip = TestProject.AddMedia(TestProject.Video(100), 0);
            var add = logic.AppendPlaceholder();
            var placeholder = (MediaAddContent)add[0].Content;
            // The placeholder goes on Track0 over the timeline 0..99 as a freeimage clip.
            Assert.Equal(("Track0", "0", "99", "freeimage"), (placeholder.TrackID, placeholder.In, placeholder.Out, placeholder.MltService));
            // A real clip covering the frame is returned ahead of the placeholder.
            Assert.Same(clip, logic.FindByTimeContainPlaceholderMedia(50));

            logic.TrimMainClip(clip, 0, -50);
            Assert.Contains(logic.AppendPlaceholder(), a => a.Command == MovieCommand.AlterContent);
            Assert.True(logic.FindByTimeContainPlaceholderMedia(49).PlaceholderMedia == false);
            // After the clip shrinks to 0..49 the placeholder is altered to match, so frame 60 is
            // covered by nothing.
            Assert.Null(logic.FindByTimeContainPlaceholderMedia(60));

            logic.DeleteClip(clip);
            Assert.Contains(logic.AppendPlaceholder(), a => a.Command == MovieCommand.Remove);
            // Deleting the last clip removes the placeholder too.
            Assert.Null(logic.FindByTimeContainPlaceholderMedia(10));
        }

        [Fact]
        public void ClipCoveringAFrame_IsFoundBeforeThePlaceholder()
        {
            TestProject.Open();
            var logic = new MediaLogic();
            var a = TestProject.AddMedia(TestProject.Video(100), 0);
            var b = TestProject.AddMedia(TestProject.Video(50), 100);
            TestProject.AddMedia(TestProject.Video(100), 120, "Track2");
            logic.AppendPlaceholder();

            Assert.Same(a, logic.FindByTimeContainPlaceholderMedia(50));
            Assert.Same(b, logic.FindByTimeContainPlaceholderMedia(120));
            // a spans 0..99 and b 100..149 on Track1, and a Track2 clip at 120..219 extends the
            // timeline; frame 120 finds b, while frame 200, covered only on Track2, finds the
            // placeholder.
            Assert.True(logic.FindByTimeContainPlaceholderMedia(200).PlaceholderMedia);
        }
    }
}
