using System.Collections.Generic;
using MovieMaker.Models;
using MovieMaker.Models.JsonModels;

namespace MovieMaker.Communication
{
    /// <summary>
    /// The ordered commands that an edit sends to the render engine.
    /// </summary>
    public class CommandModel : List<JsonActionBase>
    {
        public void Add(MovieCommand command, object content)
        {
            Add(new JsonActionBase(command, content));
        }
    }
}
