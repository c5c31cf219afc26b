/*
 * Covers TextLogic for four kinds of text material: plain title, title over a bubble picture, text
 * template and video text, each of which sends its own sequence of engine commands. The tests
 * follow text clips through trimming, retiming, moving between tracks and reordering, and check
 * that the resize or watermark filter attached to a clip follows it. Text and Bubble build the
 * materials; the kind is chosen by the bubble argument and by TextType with Category.
 */
using System.Collections.Generic;
using System.Linq;
using MovieMaker.Models;
using MovieMaker.Models.JsonModels;
using MovieMaker.Models.Model.PropertyEditModel;
using MovieMaker.Models.Model.Text;
using MovieMaker.ProjectService.ProfessionalTrack.Logic.Text;
using MovieMaker.ProjectService.ProfessionalTrack.Logic.Text.Cmd;
using Xunit;

namespace MovieMaker.Tests
{
    public class TextTests
    {
        /// <summary>
        /// The defaults give plain text, _TextTemplate with Videos gives a template, and
        /// "VideoText" with Videos gives video text; the isInvert "1" is later read back from the
        /// template's watermark filter.
        /// </summary>
        private static MaterialModel Text(string textType = null, MediaType category = MediaType.None)
        {
            return new MaterialModel
            {
                EffectName = "Title",
                TextType = textType,
                Category = category,
                PreviewPath = "/texts/title.mov",
                FpsLength = 100,
                EffectJson = new Dictionary<string, string> { ["mlt_service"] = "qtext", ["isInvert"] = "1" },
            };
        }

        private static MaterialModel Bubble()
        {
            // The bubble carries its own "qimage" service, which the sticker commands take instead
            // of the title's "qtext".
            return new MaterialModel { SourceFileAddress = "/bubbles/round.png", EffectJson = new Dictionary<string, string> { ["mlt_service"] = "qimage" } };
        }

        [Fact]
        public void EachKindOfText_SendsItsOwnCommands()
        {
            TestProject.Open();
            var logic = new TextLogic();
            // The copied filter names Track9 and no clip; after the add it is expected to point at
            // the new clip and at Track2.
            var copied = new AddFilterContent { ID = "f", Title = "glow", TrackID = "Track9", Property = new Dictionary<object, object> { ["r"] = "1" } };

            var (plain, plainCommand) = logic.AddClipByMaterial(Text(), null, 100, 50, "Track2", new List<AddFilterContent> { copied });
            // MltService is expected to be "text" although the material's EffectJson says "qtext".
            Assert.Equal(("0", "49", 100, 149, "text"), (plain.In, plain.Out, plain.BeginTime, plain.EndTime, plain.MltService));
            Assert.Equal((plain.ID, "Track2"), (plain.EffectIds[0].ClipID, plain.EffectIds[0].TrackID));
            Assert.IsType<TextAddContent>(Assert.Single(plainCommand).Content);

            // With a bubble, three commands are sent in order: add, watermark filter, resize add.
            var (bubble, bubbleCommand) = logic.AddClipByMaterial(Text(), Bubble(), 0, 50, "Track3", null);
            Assert.Equal(new[] { typeof(StickerTextAddContent), typeof(TextWatermarkAddFilter), typeof(StickerTextResizeAdd) }, bubbleCommand.Select(a => a.Content.GetType()));
            Assert.Equal("qimage", ((StickerTextAddContent)bubbleCommand[0].Content).MltService);
            Assert.Equal("qimage", ((StickerTextAlterContent)StickerTextAlterContent.ToCommandObject(bubble, 1).Single().Content).MltService);

            // The template's watermark filter takes isInvert from the material, and its alter
            // command keeps the material's "qtext" service.
            var (template, templateCommand) = logic.AddClipByMaterial(Text(TextConstant._TextTemplate, MediaType.Videos), null, 0, 50, "Track4", null);
            Assert.Equal(new[] { typeof(TemplateTextAddContent), typeof(TextWatermarkAddFilter), typeof(TemplateTextResizeAdd) }, templateCommand.Select(a => a.Content.GetType()));
            Assert.Equal("1", ((TextWatermarkAddFilter)templateCommand[1].Content).Property["isInvert"]);
            Assert.Equal("qtext", ((TemplateTextAlterContent)TemplateTextAlterContent.ToCommandObject(template, 1).Single().Content).MltService);

            var (video, videoCommand) = logic.AddClipByMaterial(Text("VideoText", MediaType.Videos), null, 0, 50, "Track5", null);
            // Video text plays the material's PreviewPath as its VideoResource.
            Assert.Equal("/texts/title.mov", video.VideoResource);
            Assert.Equal(new[] { typeof(TextVideoAddContent), typeof(TextWatermarkAddFilter), typeof(TextAddResizeFilter) }, videoCommand.Select(a => a.Content.GetType()));

            Assert.True(logic.Exists(plain));
            Assert.Same(bubble, logic.FindClip(bubble.ID, "Track3"));
            var delete = logic.DeleteClip(template);
            // Deleting undoes the three add commands in reverse order: resize, then watermark,
            // then the clip.
            Assert.Equal(new[] { typeof(TemplateTextResizeDelete), typeof(TextWatermarkDeleteFilter), typeof(TemplateTextDeleteContent) }, delete.Select(a => a.Content.GetType()));
            Assert.False(logic.Exists(template));
            Assert.Equal(2, logic.AlterClip(plain).Count);
        }

        [Fact]
        public void TrimMoveRetimeAndTrack_KeepTheTextLengthInStep()
        {
            TestProject.Open();
            var logic = new TextLogic();
            var clip = logic.AddClipByMaterial(Text(), null, 100, 50, "Track2", null).Item1;

            // The clip spans 100 to 149; a left trim of 45 would leave 5 frames, but the begin
            // stops at 140, keeping 10 frames with Out "9".
            logic.TrimClip(clip, 0, 45);
            Assert.Equal((140, 149, "9"), (clip.BeginTime, clip.EndTime, clip.Out));
            // A right trim of 90 moves the end from 149 to 239, so 140 to 239 is 100 frames and
            // Out is "99".
            logic.TrimClip(clip, 1, 90);
            Assert.Equal((239, "99"), (clip.EndTime, clip.Out));

            // AlterClip with a range resets In and Out to the new length, here 200 frames as 0 to
            // 199.
            logic.AlterClip(clip, 0, 199);
            Assert.Equal(("0", "199"), (clip.In, clip.Out));
            // Moving to Track3 at 300 to 349 gives Out "49"; the clip leaves Track2's list for
            // Track3's, which is sent as a delete followed by an add.
            var moved = logic.AlterClip(clip, 300, 349, "Track3");
            Assert.Equal(("Track3", "49"), (clip.TrackID, clip.Out));
            Assert.Same(clip, logic.FindClip(clip.ID, "Track3"));
            Assert.Null(logic.FindClip(clip.ID, "Track2"));
            Assert.Equal(new[] { typeof(TextDeleteContent), typeof(TextAddContent) }, moved.Select(a => a.Content.GetType()));

            var other = logic.AddClipByMaterial(Text(), null, 0, 50, "Track3", null).Item1;
            // Index follows the position given to Move, 0 for clip and 1 for other on Track3.
            logic.Move(clip, 0, 0, 49);
            logic.Move(other, 1, 100, 149);
            Assert.Equal((0, 1), (clip.Index, other.Index));

            // Level 5 maps to the ID "Track5".
            logic.AlterTrack(clip, 5);
            Assert.Same(clip, logic.FindClip(clip.ID, "Track5"));
        }

        [Fact]
        public void TextMovedToAnotherTrack_TakesItsResizeFilterAlong()
        {
            TestProject.Open();
            var logic = new TextLogic();
            var video = logic.AddClipByMaterial(Text("VideoText", MediaType.Videos), null, 0, 50, "Track3", null).Item1;

            // The re-sent resize filter names the new track, Track7.
            var moved = logic.AlterClip(video, 100, 149, "Track7");
            Assert.Equal("Track7", ((TextAddResizeFilter)moved.Single(a => a.Content is TextAddResizeFilter).Content).TrackID);
            logic.AlterTrack(video, 4);
            // After AlterTrack, the one filter's TrackID matches the clip's new track.
            Assert.Equal(video.TrackID, Assert.Single(video.EffectIds).TrackID);
        }

        [Fact]
        public void PositionAndBackgrounds_UpdateTheResizeFilter()
        {
            TestProject.Open();
            var logic = new TextLogic();
            var video = logic.AddClipByMaterial(Text("VideoText", MediaType.Videos), null, 0, 50, "Track2", null).Item1;
            var template = logic.AddClipByMaterial(Text(TextConstant._TextTemplate, MediaType.Videos), null, 0, 50, "Track3", null).Item1;
            var plain = logic.AddClipByMaterial(Text(), null, 0, 50, "Track4", null).Item1;
            // Transform_X 20 is stored in the filter properties as the string "20".
            var moved = new ResizeEditPropertiesModel { Transform_X = 20 };

            Assert.IsType<TextAlterResizeFilter>(Assert.Single(logic.EditLocationScale(video, new ResizeEditPropertiesModel(), moved)).Content);
            Assert.Equal("20", video.EffectIds[0].Property["transform.x"]);
            Assert.IsType<TemplateTextResizeAlter>(Assert.Single(logic.EditTemplateTextBackground(template, new ResizeEditPropertiesModel(), moved)).Content);
            // Equal old and new values give an empty command list rather than null.
            Assert.Empty(logic.EditTemplateTextBackground(template, moved, moved));

            // A bubble background edit on a plain text clip writes transform.x into its first
            // filter and tags it with clipType "Text"; a second call that changes only Alpha
            // stores "0.5".
            logic.EditBubbleTextBackground(plain, Bubble(), new ResizeEditPropertiesModel(), moved);
            Assert.Equal(("20", "Text"), (plain.EffectIds[0].Property["transform.x"], plain.EffectIds[0].Property["clipType"]));
            logic.EditBubbleTextBackground(plain, Bubble(), moved, new ResizeEditPropertiesModel { Alpha = 0.5 });
            Assert.Equal("0.5", plain.EffectIds[0].Property["alpha"]);
        }
    }
}
