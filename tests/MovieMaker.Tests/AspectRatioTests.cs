/*
 * Checks that setting an aspect ratio equal to the project's current one is refused and leaves the
 * stored object in place, while a different ratio, or any ratio when the project has none, is
 * stored by reference.
 */
using MovieMaker.Models.Model.RatioModel;
using MovieMaker.ProjectService.ProfessionalTrack.Logic.AspectRatio;
using Xunit;

namespace MovieMaker.Tests
{
    public class AspectRatioTests
    {
        [Fact]
        public void SetAspectRatio_StoresOnlyADifferentRatio()
        {
            var project = TestProject.Open();
            var original = project.AspectRatio;
            var logic = new AspectRatioLogic();

            // The freshly opened project is expected to hold 16:9 already, so an equal ratio
            // returns false.
            Assert.False(logic.SetAspectRatio(new AspectRatioModel { RatioX = 16, RatioY = 9 }));
            Assert.Same(original, project.AspectRatio);

            var square = new AspectRatioModel { RatioX = 1, RatioY = 1 };
            Assert.True(logic.SetAspectRatio(square));
            Assert.Same(square, logic.CurrentAspectRatio());
            // Equality is decided by the RatioX and RatioY values, not by instance.
            Assert.True(logic.IsRatioEquals(new AspectRatioModel { RatioX = 1, RatioY = 1 }));
            Assert.False(logic.IsRatioEquals(original));
        }

        [Fact]
        public void SetAspectRatio_ProjectWithoutRatio_TakesTheNewOne()
        {
            var project = TestProject.Open();
            project.AspectRatio = null;
            var ratio = new AspectRatioModel { RatioX = 9, RatioY = 16 };

            // With no ratio stored, IsRatioEquals is false for every ratio, so SetAspectRatio
            // accepts the new one.
            Assert.False(new AspectRatioLogic().IsRatioEquals(ratio));
            Assert.True(new AspectRatioLogic().SetAspectRatio(ratio));
            Assert.Same(ratio, project.AspectRatio);
        }
    }
}
