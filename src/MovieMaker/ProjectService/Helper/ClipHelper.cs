using System;
using System.Collections.Generic;
using System.Linq;
using MovieMaker.Infrastructure.Helpers;
using MovieMaker.Models;
using MovieMaker.Models.JsonModels;
using MovieMaker.Models.Model.PropertyEditModel;

namespace MovieMaker.ProjectService.Helper
{
    /// <summary>
    /// A clip's speed, source range, fades and transform.
    /// </summary>
    public static class ClipHelper
    {
        /// <summary>
        /// The speed before the first ':' of a "[-]speed:path" resource; 1 where that part is
        /// not a number, as with a plain path.
        /// </summary>
        public static double GetSpeed(string resource)
        {
            var firstValue = resource.Split(':')[0];
            if (resource.StartsWith("-"))
            {
                firstValue = firstValue.TrimStart('-');
            }
            return double.TryParse(firstValue, out var speed) ? speed : 1;
        }

        /// <summary>
        /// Recomputes SourceStart and SourceDuration from In/Out at the clip's effective speed.
        /// The start is truncated and the duration is rounded.
        /// </summary>
        public static void CalculateMediaClipSource(AddClipContent clipContent)
        {
            var sourceIn = int.Parse(clipContent.In);
            var sourceDuration = TimeConverter.GetFPSLength(int.Parse(clipContent.Out) - sourceIn);
            var actualSpeed = CalculationActualSpeed(clipContent.RawModel.FpsLength, GetSpeed(clipContent.Resource));
            clipContent.SourceStart = (int)(sourceIn * actualSpeed);
            clipContent.SourceDuration = (int)Math.Round(sourceDuration * actualSpeed, MidpointRounding.AwayFromZero);
        }

        /// <summary>
        /// The effective speed: the material's length over its rounded length at that speed,
        /// rounded to two decimals.
        /// </summary>
        public static double CalculationActualSpeed(int fpsLength, double speed)
        {
            var newFpsLength = Math.Round(fpsLength / speed, MidpointRounding.AwayFromZero);
            return Math.Round(fpsLength / newFpsLength, 2);
        }

        /// <summary>
        /// The longest the clip can be, in frames, at the given speed (0: the clip's own speed).
        /// Playing backward does not change it.
        /// </summary>
        public static int GetSpeedPropertyLength(AddClipContent clipContent, double speed = 0, bool reverse = false)
        {
            if (speed == 0)
            {
                speed = GetSpeed(clipContent.Resource);
            }
            return (int)Math.Round(clipContent.RawModel.FpsLength / speed, MidpointRounding.AwayFromZero);
        }

        /// <summary>
        /// The shortest the clip can be, in frames: the global minimum, more for a slowed clip.
        /// </summary>
        public static int GetClipContentMinFPS(AddClipContent clipContent)
        {
            var minFps = TimeConverter.GetMinFPS();
            return Math.Max(minFps, (int)Math.Floor(minFps / GetSpeed(clipContent.Resource)));
        }

        /// <summary>
        /// Reads fade lengths and gain back from the volume filters; defaults 0, 0 and 1. If a
        /// title repeats, the last filter of that title wins.
        /// </summary>
        public static void GetAudioEffect(IList<AddFilterContent> filterContentList, out int fadeIn, out int fadeOut, out double volume)
        {
            fadeIn = 0;
            fadeOut = 0;
            volume = 1;
            foreach (var filterContent in filterContentList)
            {
                switch (filterContent.Title)
                {
                    case ClipEffectType.volumefadein:
                        fadeIn = int.Parse(filterContent.Out) - int.Parse(filterContent.In) + 1;
                        break;
                    case ClipEffectType.volume:
                        volume = double.Parse(filterContent.Property["gain"].ToString());
                        break;
                    case ClipEffectType.volumefadeout:
                        fadeOut = int.Parse(filterContent.Out) - int.Parse(filterContent.In) + 1;
                        break;
                }
            }
        }

        /// <summary>
        /// The clip's fade-in and fade-out fitted into the new In/Out: the fade-in is cut to the
        /// new length, and the fade-out, where refitFadeOut is set, to what the fade-in leaves.
        /// </summary>
        public static Tuple<AudioEditPropertiesModel, AudioEditPropertiesModel> CalcFadeInOutByClipInOut(AddClipContent clipContent, int newIn, int newOut, bool refitFadeOut)
        {
            GetAudioEffect(clipContent.EffectIds, out var fadeIn, out var fadeOut, out _);
            var clipDuration = newOut - newIn;
            if (fadeIn > clipDuration)
            {
                fadeIn = clipDuration;
                fadeOut = 0;
            }
            else if (refitFadeOut && fadeOut > clipDuration - fadeIn)
            {
                fadeOut = clipDuration - fadeIn;
            }
            return Tuple.Create(new AudioEditPropertiesModel { Duration = fadeIn }, new AudioEditPropertiesModel { Duration = fadeOut });
        }

        /// <summary>
        /// The transform held by the clip's "attribute" filter; the identity where it has none.
        /// </summary>
        public static ResizeEditPropertiesModel GetProperty(this AddClipContent clipContent)
        {
            var model = new ResizeEditPropertiesModel();
            var property = clipContent.EffectIds.FirstOrDefault(t => t.Title == ClipEffectType.attribute)?.Property;
            if (property == null)
            {
                return model;
            }
            double Read(string key, double value) => property.TryGetValue(key, out var text) ? double.Parse(text.ToString()) : value;
            model.Scale_X = Read("scale.x", model.Scale_X);
            model.Scale_Y = Read("scale.y", model.Scale_Y);
            model.Transform_X = Read("transform.x", model.Transform_X);
            model.Transform_Y = Read("transform.y", model.Transform_Y);
            model.Rotate = Read("transition.fix_rotate_x", model.Rotate);
            model.Alpha = Read("alpha", model.Alpha);
            model.Flip_H = Read("avfilter.hflip", 0) == 1;
            model.Flip_V = Read("avfilter.vflip", 0) == 1;
            return model;
        }
    }
}
