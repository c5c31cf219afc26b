using System.Runtime.Serialization;

namespace MovieMaker.Models.JsonModels
{
    /// <summary>
    /// One command for the render engine: its kind and its payload.
    /// </summary>
    [DataContract]
    public class JsonActionBase
    {
        public JsonActionBase(MovieCommand command, object content)
        {
            Command = command;
            Content = content;
        }

        [DataMember] public MovieCommand Command { get; set; }
        [DataMember] public object Content { get; set; }
    }
}
