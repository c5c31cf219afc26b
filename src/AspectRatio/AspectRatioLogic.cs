/*
 * Reads and replaces the aspect ratio on the inherited CurrentProject, writing only when the new
 * ratio differs from the stored one.
 */
using System;
using MovieMaker.DependencyInjection;
using MovieMaker.LogFactory.ITF;
using MovieMaker.Models.JsonModels;
using MovieMaker.Models.Model.RatioModel;
using MovieMaker.RatioService;

namespace MovieMaker.ProjectService.ProfessionalTrack.Logic.AspectRatio
{
    public class AspectRatioLogic : BaseLogic, IDisposable
    {
        public AspectRatioModel CurrentAspectRatio()
        {
            return CurrentProject?.AspectRatio;
        }

        /// <summary>
        /// Returns false without touching the project on a match; otherwise stores the given object
        /// and returns true, which needs a non-null CurrentProject.
        /// </summary>
        public bool SetAspectRatio(AspectRatioModel aspectRatio)
        {
            var srcRatio = CurrentAspectRatio();
        
            if (IsRatioEquals(srcRatio, aspectRatio)) return false;

            CurrentProject.AspectRatio = aspectRatio;

            return true;
        }

        /// <summary>
        /// Compares the given ratio with the project's current one; false when there is none.
        /// </summary>
        public bool IsRatioEquals(AspectRatioModel destRatioModel)
        {
            return IsRatioEquals(CurrentAspectRatio(), destRatioModel);
        }

        bool IsRatioEquals(AspectRatioModel srcRatioModel, AspectRatioModel destRatioModel)
        {
            // A null stored ratio never matches, so the first set always writes.
            return null != srcRatioModel && srcRatioModel.Equals(destRatioModel);
        }

        public void Dispose()
        {
        }

    }
}
