/*
 * Exercises AudioLogic on a freshly opened test project: adding clips from material with copied
 * fade and volume filters, the minimum length, trimming and moving clips while the track stays
 * sorted, rebuilding and reading back volume and fades, and speed changes that rewrite the
 * resource and push later clips. Each test checks both the clip fields that change and the kind
 * and order of the returned command actions.
 */
using System.Collections.Generic;
using System.Linq;
using MovieMaker.Models;
using MovieMaker.Models.JsonModels;
using MovieMaker.ProjectService.ProfessionalTrack.Logic.Audio;
using MovieMaker.ProjectService.ProfessionalTrack.Logic.Audio.Cmd;
using Xunit;

namespace MovieMaker.Tests
{
    public class AudioTests
    {
        /// <summary>
        /// Builds the filters a material carries: a fade-in over clip-relative frames 0 to fadeIn-1
        /// (50 gives "0".."49") and a volume gain with no range.
        /// </summary>
        private static List<AddFilterContent> Fades(int fadeIn, double gain)
        {
            return new List<AddFilterContent>
            {
                new AddFilterContent { Title = "volumefadein", In = "0", Out = (fadeIn - 1).ToString() },
                new AddFilterContent { Title = "volume", Property = new Dictionary<object, object> { ["gain"] = gain.ToString() } },
            };
        }

        /// <summary>
        /// Adds a clip of the given duration at start, reading the source from clipIn, with the
        /// trailing arguments fixed at 1 and false, and keeps only the clip.
        /// </summary>
        private static AddClipContent Add(AudioLogic logic, int start, int duration, int clipIn = 0)
        {
            return logic.AddAudio(start, TestProject.Audio(), "AudioTrack0", clipIn, duration, 1, false).Item1;
        }

        [Fact]
        public void AddAudio_FromMaterialWithItsFilters_AndDeleteIt()
        {
            TestProject.Open();
            var logic = new AudioLogic();

            var (clip, command) = logic.AddAudio(100, TestProject.Audio(), "AudioTrack0", 0, 200, 1, false, Fades(50, 0.5));

            Assert.Equal(("0", "199", 100, 299, "avformat", "/media/song.mp3"), (clip.In, clip.Out, clip.BeginTime, clip.EndTime, clip.MltService, clip.Resource));
            // Clip-relative filter ranges become timeline frames: at begin 100 the fade-in 0..49
            // becomes 100..149, and the volume runs from 149 to the clip end 299.
            Assert.Equal(new[] { ("volumefadein", "100", "149"), ("volume", "149", "299") }, clip.EffectIds.Select(f => (f.Title, f.In, f.Out)));
            // One add action, then one filter-add per copied filter, in list order.
            Assert.Equal(new[] { MovieCommand.CmdType_Audio_Add, MovieCommand.CmdType_Audio_FilterAdd, MovieCommand.CmdType_Audio_FilterAdd }, command.Select(a => a.Command));
            Assert.Equal((0, 200), (clip.SourceStart, clip.SourceDuration));
            Assert.Same(clip, logic.FindClip(clip.ID, "AudioTrack0"));

            var delete = logic.DeleteAudio(clip);
            Assert.Equal(MovieCommand.CmdType_Audio_Delete, delete.Last().Command);
            Assert.Empty(logic.GetSegments("AudioTrack0"));
        }

        [Fact]
        public void AddAudio_TooShort_GivesNull_AndAClipIsAddedAsItIs()
        {
            TestProject.Open();
            var logic = new AudioLogic();
            // A 5-frame duration is below the accepted minimum, so nothing is returned.
            Assert.Null(logic.AddAudio(0, TestProject.Audio(), "AudioTrack0", 0, 5, 1, false));

            var missing = TestProject.Audio();
            missing.IsNotFound = true;
            var clip = new AddClipContent { RawModel = missing, In = "0", Out = "99", BlankLength = "0", Resource = "/media/song.mp3", TrackID = "AudioTrack1" };
            var command = logic.AddAudio(clip);
            // Missing material is sent with the freeimage service, and the same clip object is the
            // one placed on the track.
            Assert.Equal("freeimage", ((AudioAddContent)Assert.Single(command).Content).MltService);
            Assert.Equal(new[] { clip }, logic.GetSegments("AudioTrack1"));
        }

        [Fact]
        public void TrimMoveAndRetime_KeepTheTrackInOrder()
        {
            TestProject.Open();
            var logic = new AudioLogic();
            var first = Add(logic, 0, 100);
            var second = Add(logic, 150, 100, 100);

            Assert.True(logic.CanTrim(second, -150, 500, out int left, out int right));
            // first spans 0..99 and second 150..249, so extending second's left edge by 150 is
            // limited to the 50-frame gap; the right request of 500 is cut to 300.
            Assert.Equal((-50, 300), (left, right));
            Assert.True(logic.CanTrim(first, 0, 100, out _, out right));
            Assert.Equal(50, right);
            // Extending first's left edge by 10 would go before source frame 0, so it is refused.
            Assert.False(logic.CanTrim(first, -10, 0, out _, out _));

            logic.TrimAudio(first, 20, -30);
            // Trimming +20 on the left and -30 on the right: In 0→20, Out 99→69, and the span
            // becomes 20..69.
            Assert.Equal(("20", "69", 20, 69), (first.In, first.Out, first.BeginTime, first.EndTime));

            logic.MoveTrimAudio(first, 400, -10, 10);
            // Moved to 400 with In 20→10 and Out 69→79, the 70-frame clip spans 400..469; the
            // track is re-sorted by begin time and Index renumbered.
            Assert.Equal(("10", "79", 400, 469), (first.In, first.Out, first.BeginTime, first.EndTime));
            Assert.Equal(new[] { second, first }, logic.GetSegments("AudioTrack0"));
            Assert.Equal((0, 1), (second.Index, first.Index));

            var command = logic.UpdateBeginEndTime(first, 0, 69);
            Assert.Equal((0, 1), (first.Index, second.Index));
            Assert.Equal(MovieCommand.CmdType_Audio_Alter, Assert.Single(command).Command);

            logic.TrimAudio(first, 0, 1000);
            // A right trim of 1000 stops at source frame 499, so 490 frames from begin 0 end at
            // 489.
            Assert.Equal(("10", "499", 489), (first.In, first.Out, first.EndTime));
        }

        [Fact]
        public void VolumeAndFades_AreRebuiltAndReadBack()
        {
            TestProject.Open();
            var logic = new AudioLogic();
            var clip = Add(logic, 100, 200);

            var change = logic.ChangeAudioProperties(clip, 0.5, 30, 40);
            Assert.Equal(new[] { "volumefadein", "volume", "volumefadeout" }, clip.EffectIds.Select(f => f.Title));
            Assert.Equal(3, change.Count);
            logic.GetAudioEffect(clip.EffectIds, out int fadeIn, out int fadeOut, out double volume);
            // GetAudioEffect reads the fade lengths and gain back from the three rebuilt filters.
            Assert.Equal((30, 40, 0.5), (fadeIn, fadeOut, volume));

            var update = logic.UpdateAudioEffects(clip, 300, 10, 1);
            Assert.Equal(new[] { "volumefadein", "volumefadeout" }, clip.EffectIds.Select(f => f.Title));
            Assert.Equal(("100", "399"), (clip.EffectIds[0].In, clip.EffectIds[0].Out));
            // Gain 1 drops the volume filter; the 300-frame fade-in on the clip at 100 spans
            // 100..399.
            Assert.Equal(5, update.Count);

            logic.UpdateAudioEffects(clip, false);
            // Passing false fits the fade-in back inside the clip, ending at 298.
            Assert.Equal(("100", "298"), (clip.EffectIds[0].In, clip.EffectIds[0].Out));
            logic.UpdateAudioEffects(clip, 30, 20, 1);
            logic.UpdateAudioEffects(clip, true);
            // With fades 30 and 20, passing true keeps only the fade-in.
            Assert.Equal(new[] { "volumefadein" }, clip.EffectIds.Select(f => f.Title));
        }

        [Fact]
        public void Speed_ChangesLengthAndResource_AndPushesLaterClips()
        {
            TestProject.Open();
            var logic = new AudioLogic();
            var clip = Add(logic, 0, 200);
            var next = Add(logic, 250, 100);

            Assert.False(logic.CheckUseSpeed(clip, 40));
            var pushed = logic.FinAudioOperBySpeed(clip, 0.5, 1000);
            // At half speed the 200-frame clip grows to 400 frames, 0..399, so next, which began
            // at 250, is pushed to 400 keeping its 100 frames.
            Assert.Equal(new[] { (next, 400, 499) }, pushed.Select(p => (p.ClipContent, p.BeginTime, p.EndTime)));
            // At double speed the clip shrinks and nothing needs pushing.
            Assert.Empty(logic.FinAudioOperBySpeed(clip, 2, 1000));

            var command = logic.SpeedAudio(clip, 1000, 2, 2, true);
            Assert.Equal(("-2:/media/song.mp3", "timewarp"), (clip.Resource, clip.MltService));
            // Speed 2 reversed puts a -2: prefix on the path with the timewarp service; the clip
            // becomes 100 frames, 0..99, read from source 150..249.
            Assert.Equal(("150", "249", 99), (clip.In, clip.Out, clip.EndTime));
            Assert.Equal(MovieCommand.CmdType_Audio_Alter, Assert.Single(command).Command);
            Assert.True(logic.GetIsReverse(clip.Resource));
            Assert.Equal(2, logic.GetSpeedValue(clip.Resource));
            // GetIsReverse and GetSpeedValue parse that prefix; a plain path reads as speed 1.
            Assert.Equal(1, logic.GetSpeedValue("/media/song.mp3"));
        }
    }
}
