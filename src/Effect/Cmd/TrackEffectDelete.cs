/*
 * Builds the REMOVE command that takes an effect off a track, naming it by filter ID and track ID
 * and tagging it with the RemoveFilter batch type.
 */
using System.Runtime.Serialization;
using MovieMaker.Communication;
using MovieMaker.Models;
using MovieMaker.Models.JsonModels;

namespace MovieMaker.ProjectService.ProfessionalTrack.Logic.Effect.Cmd;

[DataContract]
public class TrackEffectDelete
{
    [DataMember] public int Index { get; set; } = -1;

    [DataMember] public string Type = "2";

    /// <summary>
    /// The private setter keeps every delete command on RemoveFilter.
    /// </summary>
    [DataMember]
    public string Action { get; private set; } = BatchCommandType.RemoveFilter.ToString();

    [DataMember] public string FilterID { get; set; }

    [DataMember] public string TrackID { get; set; }

    public static CommandModel ToCommandObject(AddFilterContent filterContent, string id, string trackId)
    {
        var commandModel = new CommandModel();
        // Index and Type keep their defaults; only FilterID and TrackID change from call to call.
        var command = new TrackEffectDelete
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
