/*
 * Checks that the logic classes share one store of clips for the current project. A clip added
 * through one logic instance is the same object when read through another, segment lists come back
 * in begin-time order, and the template listing puts media before text.
 */
using System.Linq;
using MovieMaker.Models;
using MovieMaker.Models.JsonModels;
using MovieMaker.ProjectService.ProfessionalTrack.Logic.Filter;
using MovieMaker.ProjectService.ProfessionalTrack.Logic.Media;
using MovieMaker.ProjectService.ProfessionalTrack.Logic.Template;
using MovieMaker.ProjectService.ProfessionalTrack.Logic.Text;
using MovieMaker.ProjectService.ProfessionalTrack.Logic.Track;
using Xunit;

namespace MovieMaker.Tests
{
    public class StoreTests
    {
        [Fact]
        public void TemplateLogic_ListsMediaThenText()
        {
            TestProject.Open();
            var text = new TextLogic().AddClipByMaterial(new MaterialModel { EffectName = "Title" }, null, 0, 50, "Track2", null).Item1;
            var media = TestProject.AddMedia(TestProject.Video(), 100);

            var segments = new TemplateLogic().LoadTemplateMediaTextSegments();

            // The text begins at 0 and the media at 100, yet media is expected first, so this
            // listing does not follow time.
            Assert.Equal(new[] { media, text }, segments);
        }

        [Fact]
        public void ClipAddedThroughOneLogic_IsFoundThroughAnotherOfTheSameProject()
        {
            TestProject.Open();
            var clip = TestProject.AddMedia(TestProject.Video(), 0);

            Assert.Same(clip, new MediaLogic().FindClip(clip.ID, "Track1"));
            Assert.Same(clip, new TrackLogic().FindClip(clip.ID, "Track1"));
        }

        [Fact]
        public void GetSegments_KeepsBeginTimeOrder_AndFiltersByType()
        {
            TestProject.Open();
            var late = TestProject.AddMedia(TestProject.Video(), 300);
            var early = TestProject.AddMedia(TestProject.Video(), 0);
            var filter = new FilterLogic().AddTrackFilter(TestProject.Effect(MaterialType.Filters, "blur"), "Track1", 100, 50).Item1;

            var track = new TrackLogic();
            // The late clip was added before the early one, yet segments come back by begin time;
            // the track filter at 100 counts as a Track1 segment, while FindAllMediaClip leaves it
            // out.
            Assert.Equal(new ContentBase[] { early, filter, late }, track.GetSegments("Track1"));
            Assert.Equal(new[] { early, late }, new MediaLogic().FindAllMediaClip("Track1"));
            Assert.Empty(track.GetSegments("Track2"));
        }
    }
}
