/*
 * Checks how clips and filters become outgoing command actions: material marked as not found is
 * sent as a placeholder image chosen by UI language, a colour filter is renamed piceq with its
 * properties copied, a filter of missing material yields nothing, and Combine appends actions in
 * order.
 */
using System.Collections.Generic;
using System.IO;
using MovieMaker.Common.Utls;
using MovieMaker.Communication;
using MovieMaker.Models;
using MovieMaker.Models.JsonModels;
using MovieMaker.ProjectService.ProfessionalTrack.Logic.Audio.Cmd;
using MovieMaker.ProjectService.ProfessionalTrack.Logic.Media.Cmd;
using MovieMaker.Translation;
using Xunit;

namespace MovieMaker.Tests
{
    public class CommandTests
    {
        private static AddClipContent MissingClip()
        {
            var material = TestProject.Video();
            material.IsNotFound = true;
            // A clip at timeline 100..149 reading source 10..59 from material flagged as not
            // found.
            return new AddClipContent { RawModel = material, In = "10", Out = "59", BeginTime = 100, EndTime = 149, Resource = "/media/clip.mp4", MltService = "avformat" };
        }

        [Fact]
        public void MissingMaterial_IsSentAsThePlaceholderImageOfTheUiLanguage()
        {
            TestProject.Open();
            // LanguageLoader keeps the language in a static field shared by every test, so it is
            // restored to en in the finally block.
            LanguageLoader.SetCurrentLanguage("ja");
            try
            {
                var clip = MissingClip();
                var media = (MediaAddContent)MediaAddContent.ToCommandObject(clip)[0].Content;
                Assert.Equal(Path.Combine(PathUtils.ImagesAppPath, "not found_ja.png"), media.Resource);
                Assert.Equal("freeimage", media.MltService);
                // The image name gains a _ja suffix, the source range restarts at 0..49 with the
                // same 50 frames, and BlankLength carries the begin time 100.
                Assert.Equal(("0", "49", "100"), (media.In, media.Out, media.BlankLength));
                // The clip's own Resource is left unchanged; only the command carries the image.
                Assert.Equal("/media/clip.mp4", clip.Resource);
            }
            finally
            {
                LanguageLoader.SetCurrentLanguage("en");
            }

            var action = AudioAddContent.ToCommandObject(MissingClip())[0];
            var audio = (AudioAddContent)action.Content;
            Assert.Equal(MovieCommand.CmdType_Audio_Add, action.Command);
            // With the language back to en the image name has no suffix.
            Assert.Equal(Path.Combine(PathUtils.ImagesAppPath, "not found.png"), audio.Resource);
            Assert.Equal(("freeimage", "0", "49"), (audio.MltService, audio.In, audio.Out));
        }

        [Fact]
        public void ColourFilter_IsRenamedPiceq_AndItsPropertiesCopied()
        {
            var filter = new AddFilterContent { Title = "colour", Property = new Dictionary<object, object> { ["av.contrast"] = "1.2" } };

            var action = MediaColorAdd.ToCommandObject(null, filter)[0];
            var payload = (MediaColorAdd)action.Content;
            // Changing the source filter after conversion leaves the payload at 1.2, so the
            // properties were copied, while the Title rename also lands on the source filter.
            filter.Property["av.contrast"] = "2";

            Assert.Equal(MovieCommand.Create, action.Command);
            Assert.Equal("piceq", filter.Title);
            Assert.Equal("piceq", payload.Title);
            Assert.Equal("1.2", payload.Property["av.contrast"]);
        }

        [Fact]
        public void FilterOfMissingMaterial_GivesAnEmptyCommand()
        {
            var filter = new AddFilterContent { RawModel = new MaterialModel { IsNotFound = true }, Property = new Dictionary<object, object>() };

            Assert.Empty(MediaFilterAdd.ToCommandObject(new AddClipContent { In = "0", Out = "9" }, filter));
            // No action is produced, and the filter's range stays unset.
            Assert.Null(filter.In);
        }

        [Fact]
        public void Combine_AppendsInOrder_AndSkipsNull()
        {
            var first = new CommandModel();
            first.Add(MovieCommand.AddClip, "a");
            var second = new CommandModel();
            second.Add(MovieCommand.AddFilter, "b");
            second.Add(new JsonActionBase(MovieCommand.Update, "c"));

            first.Combine(second);
            // A null argument is skipped rather than appended.
            first.Combine(null, true);

            Assert.Equal(new object[] { "a", "b", "c" }, first.ConvertAll(a => a.Content));
        }
    }
}
