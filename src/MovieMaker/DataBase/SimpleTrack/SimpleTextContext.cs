/*
 * Removes text or animation clips from the log's shared Captions list.
 */
using System.Collections.Generic;
using MovieMaker.Models.JsonModels;
using MovieMaker.Models.Model.ProjectManagementModel;

namespace MovieMaker.DataBase.SimpleTrack
{
    /// <summary>
    /// The text tracks' clips: texts and animations.
    /// </summary>
    public class SimpleTextContext
    {
        private readonly OperationLog _log;

        public SimpleTextContext(OperationLog log)
        {
            _log = log;
        }

        public void Delete(AddClipContent clipContent)
        {
            // Removes only the first occurrence of the clip.
            _log.Captions.Remove(clipContent);
        }

        public void Delete(List<AddClipContent> clipContents)
        {
            // Removes every caption found in the list, including repeated ones.
            _log.Captions.RemoveAll(clipContents.Contains);
        }
    }
}
