/*
 * Builds the REMOVE command that takes a filter off a track by filter ID and track ID. It carries
 * the RemoveFilter batch type and the same fixed Index and Type as the effect delete command.
 */
using System.Runtime.Serialization;
using MovieMaker.Communication;
using MovieMaker.Models;
using MovieMaker.Models.JsonModels;

namespace MovieMaker.ProjectService.ProfessionalTrack.Logic.Filter.Cmd;

[DataContract]
public class TrackFilterDelete
{
    [DataMember] public int Index { get; set; } = -1;

    [DataMember] public string Type = "2";

    /// <summary>
    /// The setter is private, so the batch type cannot be changed per command.
    /// </summary>
    [DataMember]
    public string Action { get; private set; } = BatchCommandType.RemoveFilter.ToString();

    [DataMember] public string FilterID { get; set; }

    [DataMember] public string TrackID { get; set; }

    public static CommandModel ToCommandObject(AddFilterContent filterContent, string id, string trackId)
    {
        var commandModel = new CommandModel();
        // Only FilterID and TrackID come from the arguments.
        var command = new TrackFilterDelete
        {
            FilterID = id,
            TrackID = trackId
        };
        //命令与json的关键字不同
        var remove = new JsonActionBase(MovieCommand.REMOVE, command);
        commandModel.Add(remove);
        return commandModel;
    }
}
