/*
 * Loads the template's segments by reading AddClipContent segments from DbHelper's media context
 * and text context. It concatenates them into one new list, with all media segments first and text
 * segments after them.
 */
using System;
using System.Collections.Generic;
using MovieMaker.Models.JsonModels;
using MovieMaker.DataBase.ProfessionalTrack.DbContext;

namespace MovieMaker.ProjectService.ProfessionalTrack.Logic.Template
{
    public class TemplateLogic : BaseLogic, IDisposable
    {
        public List<AddClipContent> LoadTemplateMediaTextSegments()
        {
            List<AddClipContent> result = new List<AddClipContent>();
            List<AddClipContent> segments_video = DbHelper.MediaContext.GetSegments<AddClipContent>("");
            result.AddRange(segments_video);
            List<AddClipContent> segments_text = DbHelper.TextContext.GetSegments<AddClipContent>("");
            result.AddRange(segments_text);
            return result;
        }

        public void Dispose()
        {

        }
    }
}
