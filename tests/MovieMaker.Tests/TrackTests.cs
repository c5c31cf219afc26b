/*
 * Tests TrackLogic's track bookkeeping and the placement checks the editor runs before adding,
 * moving, trimming or splitting a clip. Video tracks are named Track1 to Track9 by level, and
 * audio tracks are AudioTrack0 and AudioTrack1. Deleting a track renumbers the tracks above it,
 * and putting the same object back restores the old numbers, clips and filter track IDs. The
 * placement checks return a bool plus out values: the track to use, a length shortened to fit a
 * gap, or trim amounts that stop at neighbouring clips, at frame 0 and at a ten-frame minimum.
 */
using System.Linq;
using MovieMaker.Models;
using MovieMaker.Models.JsonModels;
using MovieMaker.Models.Model.EnumType;
using MovieMaker.ProjectService.ProfessionalTrack.Logic.Audio;
using MovieMaker.ProjectService.ProfessionalTrack.Logic.Filter;
using MovieMaker.ProjectService.ProfessionalTrack.Logic.Media;
using MovieMaker.ProjectService.ProfessionalTrack.Logic.Track;
using MovieMaker.ProjectService.ProfessionalTrack.Logic.Transition;
using Xunit;

namespace MovieMaker.Tests
{
    public class TrackTests
    {
        /// <summary>
        /// The clip runs from start to start + duration - 1, so Audio(50, 100) spans 50 to 149, as
        /// the GetCurrentTimeAudioClip checks show.
        /// </summary>
        private static AddClipContent Audio(int start, int duration, string trackId = "AudioTrack0")
        {
            return new AudioLogic().AddAudio(start, TestProject.Audio(), trackId, 0, duration, 1, false).Item1;
        }

        [Fact]
        public void VideoAndAudioTracks_AreAddedCountedFoundAndDeleted()
        {
            TestProject.Open();
            var logic = new TrackLogic();

            var main = logic.Add();
            Assert.Equal(("Track1", 1), (main.ID, main.Level));
            // The loop ends at nine video tracks, where CanAddTrack turns false.
            while (logic.CanAddTrack())
            {
                logic.Add();
            }
            Assert.Equal(9, logic.GetVideoTrackCount());
            Assert.True(logic.CanDeleteEmptyTrack());
            // Deleting Track9 frees a slot, so CanAddTrack is true again.
            logic.Delete(logic.GetTrackContentByTrackId("Track9"));
            Assert.True(logic.CanAddTrack());

            Assert.Equal(new[] { "AudioTrack0", "AudioTrack1" }, Enumerable.Range(0, 2).Select(_ => logic.AddAudioTrack().ID));
            // A third audio track is refused with null.
            Assert.Null(logic.AddAudioTrack());
            var removed = logic.GetTrackContentByTrackId("AudioTrack1");
            logic.DeleteAudioTrack(removed);
            Assert.Equal(1, logic.GetAudioTrackCount());
            // Re-adding the removed track object brings the audio count back to two.
            logic.AddAudioTrack(removed);
            // Text track IDs use the same "TrackN" form as video tracks.
            Assert.Equal(("Track4", "AudioTrack1", "Track5"), (logic.GetVideoTrackId(4), logic.GetAudioTrackId(1), TrackLogic.GetTextTrackId(5)));
        }

        [Fact]
        public void DeletedTrack_TracksAboveMoveDown_AndMoveUpAgainWhenItIsPutBack()
        {
            TestProject.Open();
            var logic = new TrackLogic();
            for (int i = 0; i < 8; i++)
            {
                logic.Add();
            }
            var deleted = TestProject.AddMedia(TestProject.Video(100), 0, "Track5");
            var clip = TestProject.AddMedia(TestProject.Video(100), 0, "Track6");
            var track = logic.GetTrackContentByTrackId("Track5");

            // With Track5 deleted, the tracks above move down one level and take the lower IDs:
            // the clip from Track6 is found on Track5 and its filter's TrackID follows, while the
            // clip that was on Track5 is on none of the remaining tracks.
            logic.Delete(track);
            Assert.Equal(Enumerable.Range(1, 7).Select(i => "Track" + i), logic.GetAllVideoTrack().Select(t => t.ID));
            Assert.Same(clip, logic.FindClip(clip.ID, "Track5"));
            Assert.Equal(new[] { clip }, logic.GetSegments("Track5"));
            Assert.Equal("Track5", Assert.Single(clip.EffectIds).TrackID);
            // Track7, formerly Track8, is empty, so attaching at 0 to 49 lands there.
            Assert.True(logic.CalcAttachDragAdd(0, 50, "Track7", out string trackId, out _));
            Assert.Equal("Track7", trackId);

            // Putting back the same track object restores eight tracks, the deleted clip on
            // Track5, and the other clip with its filter on Track6; the next new track is Track9.
            logic.Add(track);
            Assert.Equal(Enumerable.Range(1, 8).Select(i => "Track" + i), logic.GetAllVideoTrack().Select(t => t.ID));
            Assert.Equal(new[] { deleted }, logic.GetSegments("Track5"));
            Assert.Same(clip, logic.FindClip(clip.ID, "Track6"));
            Assert.Equal(new[] { clip }, logic.GetSegments("Track6"));
            Assert.Equal("Track6", Assert.Single(clip.EffectIds).TrackID);
            Assert.Equal("Track9", logic.Add().ID);

            logic.AddAudioTrack();
            logic.AddAudioTrack();
            var audioTrack = logic.GetTrackContentByTrackId("AudioTrack0");
            // Deleting AudioTrack0 renames AudioTrack1 to AudioTrack0; putting the object back
            // makes it AudioTrack0 again and the other track AudioTrack1.
            logic.DeleteAudioTrack(audioTrack);
            Assert.Equal(new[] { "AudioTrack0" }, logic.GetAllAudioTrack().Select(t => t.ID));
            logic.AddAudioTrack(audioTrack);
            Assert.Equal(new[] { "AudioTrack0", "AudioTrack1" }, logic.GetAllAudioTrack().Select(t => t.ID));
            Assert.Same(audioTrack, logic.GetTrackContentByTrackId("AudioTrack0"));
        }

        [Fact]
        public void Lookups_FindSegmentsByTrackTimeAndId()
        {
            TestProject.Open();
            var logic = new TrackLogic();
            // a spans 0 to 99, b spans 100 to 199, and song spans 50 to 149 on AudioTrack0.
            var a = TestProject.AddMedia(TestProject.Video(100), 0);
            var b = TestProject.AddMedia(TestProject.Video(100), 100);
            var transition = new TransitionLogic().AddTransition(TestProject.Effect(MaterialType.Transition, "luma"), 1.0, TransitionType.Transition, a.ID, b.ID).Item1;
            var song = Audio(50, 100);

            // The transition is listed between the two clips it joins.
            Assert.Equal(new ContentBase[] { a, transition, b }, logic.GetSegments("Track1"));
            Assert.Equal(new ContentBase[] { a, b }, logic.GetSegmentsWithoutTransition("Track1"));
            // b comes before song even though song is asked for first, and the unknown ID is
            // skipped without error.
            Assert.Equal(new ContentBase[] { b, song }, logic.GetClipContentList(new[] { song.ID, b.ID, "missing" }));
            Assert.Same(song, logic.FindClip(song.ID, "AudioTrack0"));
            Assert.Null(logic.FindClip(song.ID, "Track1"));
            // a begins at 0, so the first clip after frame 1 is b; with b excluded, none is left.
            Assert.Same(b, logic.FirstClipAfterTime(1, "Track1"));
            Assert.Null(logic.FirstClipAfterTime(1, "Track1", b.ID));
            Assert.Equal(new ContentBase[] { b }, logic.FindAfterTimeContent(100, "Track1"));
            Assert.Same(song, logic.FirstAudioClipAfterTime(0, "AudioTrack0"));
            // Frame 149 is the song's last frame, and 150 is past it.
            Assert.Same(song, logic.GetCurrentTimeAudioClip(149, "AudioTrack0"));
            Assert.Null(logic.GetCurrentTimeAudioClip(150, "AudioTrack0"));
            // Moving a to 150 to 249 on its own track is expected to give index 1.
            Assert.Equal(1, logic.CalcSameTrackMoveIndex(a, 150, 249));
        }

        [Fact]
        public void AudioAdd_TakesTheFirstFreeUnlockedTrack_OrANewOne()
        {
            TestProject.Open();
            var logic = new TrackLogic();
            // first fills AudioTrack0 from 0 to 99.
            var first = Audio(0, 100);

            // 50 to 149 overlaps first, so the add goes to AudioTrack1.
            Assert.True(logic.CalcAudioPlusAdd(50, 100, "AudioTrack0", new string[0], out string trackId, out _));
            Assert.Equal("AudioTrack1", trackId);
            Audio(0, 100, "AudioTrack1");
            logic.GetTrackContentByTrackId("AudioTrack0").IsLocked = true;
            // AudioTrack0 is locked, so even at the free time 200 the add goes to AudioTrack1.
            Assert.True(logic.CalcAudioPlusAdd(200, 100, "AudioTrack0", new string[0], out trackId, out _));
            Assert.Equal("AudioTrack1", trackId);
            // With first excluded, the check is expected to fail and leave AudioTrack0 as trackId.
            Assert.False(logic.CalcAudioPlusAdd(50, 100, "AudioTrack0", new[] { first.ID }, out trackId, out _));
            Assert.Equal("AudioTrack0", trackId);

            // This adds 200 to 299 on AudioTrack0 while it is locked; the later unlocked check at
            // 150 is shortened by this clip.
            Audio(200, 100);
            // AudioTrack0 is locked, and AudioTrack1 is free from 100 on, so the full 100 frames
            // fit there.
            Assert.True(logic.CalcAudioDragAdd(150, 100, "AudioTrack0", out trackId, out int duration));
            Assert.Equal(("AudioTrack1", 100), (trackId, duration));
            Assert.True(logic.CalcAudioDragAdd(400, 100, "AudioTrack0", out trackId, out _));
            Assert.Equal("AudioTrack1", trackId);
            Audio(200, 100, "AudioTrack1");
            // With 200 to 299 taken on both tracks and AudioTrack0 locked, 150 to 249 fits
            // nowhere.
            Assert.False(logic.CalcAudioDragAdd(150, 100, "AudioTrack0", out _, out _));
            logic.GetTrackContentByTrackId("AudioTrack0").IsLocked = false;
            // Unlocked, AudioTrack0's gap from 150 to 199 is used and the length shrinks from 100
            // to 50.
            Assert.True(logic.CalcAudioDragAdd(150, 100, "AudioTrack0", out trackId, out duration));
            Assert.Equal(("AudioTrack0", 50), (trackId, duration));
            // Only 195 to 199 is free, five frames, and the add is refused.
            Assert.False(logic.CalcAudioDragAdd(195, 100, "AudioTrack0", out _, out _));

            // first is 100 frames long, so at 150 it would end at 249, over the clip at 200; it
            // keeps the track and trims its right by -50 to end at 199.
            Assert.True(logic.CalcAudioClipMove(first, 150, "AudioTrack0", out int begin, out trackId, out _, out int trimRight));
            Assert.Equal((150, "AudioTrack0", -50), (begin, trackId, trimRight));
            // At 50 the only overlap is with first itself, so it stays on AudioTrack0.
            Assert.True(logic.CalcAudioClipMove(first, 50, "AudioTrack0", out _, out trackId, out _, out _));
            Assert.Equal("AudioTrack0", trackId);
            logic.GetTrackContentByTrackId("AudioTrack0").IsLocked = true;
            // With AudioTrack0 locked, the move goes to AudioTrack1, which is free from 400 to
            // 499.
            Assert.True(logic.CalcAudioClipMove(first, 400, "AudioTrack0", out _, out trackId, out _, out _));
            Assert.Equal("AudioTrack1", trackId);
        }

        [Fact]
        public void AttachAddAndMove_LandOnTheTargetTrackWhenFree()
        {
            TestProject.Open();
            var logic = new TrackLogic();
            // Four adds create Track1 to Track4; clips then fill 0 to 99 on Track2 and on Track3.
            logic.Add();
            logic.Add();
            logic.Add();
            logic.Add();
            var clip = TestProject.AddMedia(TestProject.Video(100), 0, "Track2");
            TestProject.AddMedia(TestProject.Video(100), 0, "Track3");

            // 200 to 299 is free on Track2, so the target and the full length of 100 are kept.
            Assert.True(logic.CalcAttachDragAdd(200, 100, "Track2", out string trackId, out int duration));
            Assert.Equal(("Track2", 100), (trackId, duration));
            // 50 to 149 overlaps the clips on Track2 and Track3, and the first free track above
            // them is Track4.
            Assert.True(logic.CalcAttachDragAdd(50, 100, "Track2", out trackId, out _));
            Assert.Equal("Track4", trackId);

            // An empty target ID also yields Track4 here, with the full length.
            Assert.True(logic.CalcAttachPlusAdd(50, 100, "", new string[0], out trackId, out duration));
            Assert.Equal(("Track4", 100), (trackId, duration));
            logic.GetTrackContentByTrackId("Track4").IsLocked = true;
            // With Track4 locked, the answer is Track5, one past the four existing tracks.
            Assert.True(logic.CalcAttachPlusAdd(50, 100, "Track2", new string[0], out trackId, out _));
            Assert.Equal("Track5", trackId);

            // The clip's overlap with itself does not push it off its own track.
            Assert.True(logic.CalcAttachClipMove(clip, 20, "Track2", false, out _, out trackId, out _, out _));
            Assert.Equal("Track2", trackId);
            var main = TestProject.AddMedia(TestProject.Video(100), 0);
            // Track1 holds only main, yet the attach move targeting Track1 at 150 is expected on
            // Track2.
            Assert.True(logic.CalcAttachClipMove(main, 150, "Track1", false, out _, out trackId, out _, out _));
            Assert.Equal("Track2", trackId);
        }

        [Fact]
        public void TrimAndSplitChecks_KeepTheMinimumAndTheNeighbours()
        {
            TestProject.Open();
            var logic = new TrackLogic();
            // a is a 125-frame picture at 0 to 124 on Track2, b spans 150 to 249, and the filter
            // spans 0 to 49 on Track3.
            var a = TestProject.AddMedia(TestProject.Picture(), 0, "Track2");
            var b = TestProject.AddMedia(TestProject.Video(100), 150, "Track2");
            var filter = new FilterLogic().AddTrackFilter(TestProject.Effect(MaterialType.Filters, "blur"), "Track3", 0, 50).Item1;

            // b already uses all 100 frames of its video; the right extension of 100 is expected
            // back as 0, while the left trim of 20 passes.
            Assert.True(logic.CanTrim(b, 100, 20, 100, out int left, out int right));
            Assert.Equal((20, 0), (left, right));
            // A left trim of 95 stops at 90, leaving 10 frames.
            Assert.True(logic.CanTrim(b, 100, 95, 0, out left, out _));
            Assert.Equal(90, left);
            // a ends at 124 and b begins at 150, so the right extension stops at 25, ending a at
            // 149.
            Assert.True(logic.AttachElementCanTrim(a, 0, 100, out _, out right));
            Assert.Equal(25, right);
            // The filter starts at frame 0 on an otherwise empty Track3: left -10 clamps to 0 and
            // right 500 passes.
            Assert.True(logic.AttachElementCanTrim(filter, -10, 500, out left, out right));
            Assert.Equal((0, 500), (left, right));
            // A left trim of 45 would leave 5 of the filter's 50 frames and is refused.
            Assert.False(logic.AttachElementCanTrim(filter, 45, 0, out _, out _));

            Assert.True(logic.CheckCanSplit(50, a));
            // Frame 5 is only five frames into a, and the split is refused.
            Assert.False(logic.CheckCanSplit(5, a));
            Assert.True(logic.CanShowSplit(50));
            // Frame 130 falls between a, which ends at 124, and b, which begins at 150, after the
            // filter ends at 49, so there is nothing to split.
            Assert.False(logic.CanShowSplit(130));
            Assert.Equal(new ContentBase[] { a, filter }, logic.GetFrameClip(20).OrderBy(c => c.TrackID));

            // Adding at 50 on Track2 trims a's right by -75, from 124 to 49; adding at 155 falls
            // inside b, which is returned for deletion.
            var trim = logic.FindTrimDeleteSegmentsByAddClipContent(50, "Track2");
            Assert.Equal((a, -75), (trim.TrimSegment, trim.TrimRight));
            var delete = logic.FindTrimDeleteSegmentsByAddClipContent(155, "Track2");
            Assert.Same(b, delete.DeleteSegment);

            // GetMaxTime is 0 while only Track2 and Track3 hold clips, and it becomes 249 once
            // AppendPlaceholder has run.
            Assert.Equal(0, logic.GetMaxTime());
            new MediaLogic().AppendPlaceholder();
            Assert.Equal(249, logic.GetMaxTime());
        }

        [Fact]
        public void VideoClipRules_CountTheTransitionFrames_AndPicturesExtendLeft()
        {
            TestProject.Open();
            var logic = new TrackLogic();
            // a spans 0 to 199, b spans 200 to 349, the picture spans 30 to 154 on Track2, and the
            // transition joins a and b.
            var a = TestProject.AddMedia(TestProject.Video(200), 0);
            var b = TestProject.AddMedia(TestProject.Video(150), 200);
            var picture = TestProject.AddMedia(TestProject.Picture(), 30, "Track2");
            new TransitionLogic().AddTransition(TestProject.Effect(MaterialType.Transition, "luma"), 1.0, TransitionType.Transition, a.ID, b.ID);

            // Splits at 185, 15 frames before a ends, and at 210, 10 frames into b, are refused
            // while the transition is in place.
            Assert.False(logic.CheckCanSplit(185, a));
            Assert.False(logic.CheckCanSplit(210, b));
            // A right trim of -195 would leave 5 of a's 200 frames; it is expected to stop at
            // -178, leaving 22.
            logic.CanTrim(a, 200, 0, -195, out _, out int right);
            Assert.Equal(-178, right);
            // The picture begins at 30 with In 0, yet a left extension of 20 is allowed; with In
            // "10", a left extension of 30 back to frame 0 is allowed too.
            Assert.True(logic.CanTrim(picture, 125, -20, 0, out int left, out _));
            Assert.Equal(-20, left);
            picture.In = "10";
            Assert.True(logic.CanTrim(picture, 125, -30, 0, out left, out _));
            Assert.Equal(-30, left);
        }
    }
}
