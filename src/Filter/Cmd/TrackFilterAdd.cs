/*
 * Builds the ADD command that places a filter on a track. ToCommandObject copies an
 * AddFilterContent's time range, title and properties into a serializable TrackFilterAdd and wraps
 * it in a one-entry CommandModel. Unlike the effect version, the properties are passed on without
 * any distort rewrite. A material marked not found is logged and yields an empty CommandModel.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Windows;
using MovieMaker.Communication;
using MovieMaker.DependencyInjection;
using MovieMaker.LogFactory;
using MovieMaker.LogFactory.ITF;
using MovieMaker.Models;
using MovieMaker.Models.JsonModels;

namespace MovieMaker.ProjectService.ProfessionalTrack.Logic.Filter.Cmd;

[DataContract]
public class TrackFilterAdd
{
    [DataMember] public int Level { get; set; }
    /// <summary>
    /// Stays -1 in every command, since ToCommandObject does not set it.
    /// </summary>
    [DataMember] public int Index { get; set; } = -1;

    [DataMember] public Dictionary<object, object> Property { get; set; }

    [DataMember] public string ID { get; set; }

    [DataMember] public string In { get; set; }

    [DataMember] public string Out { get; set; }

    [DataMember] public string Title { get; set; }

    [DataMember] public string TrackID { get; set; }

    [DataMember] public string Action = BatchCommandType.Filter.ToString();


    public static CommandModel ToCommandObject(AddFilterContent filterContent, string id, string trackId, int level)
    {
        var commandModel = new CommandModel();
        // RawModel must be non-null. The log service is looked up through the running Application;
        // if there is no Application or no ILog, the message is skipped silently.
        if (filterContent.RawModel.IsNotFound)
        {
            var log = Application.Current?.GetService<ILog>();
            log?.Log(LogType.INFO, $"Filter:{filterContent.RawModel.DisplayName},ID:{filterContent.RawModel.ID}, Not found.");
            return commandModel;
        }

        var cmd = new TrackFilterAdd();

        cmd.Level = level;
        // The properties are copied into a new dictionary so the command does not share the stored
        // record's dictionary. A null filterContent.Property makes the loop throw.
        cmd.Property = new Dictionary<object, object>();
        foreach (var kv in filterContent.Property)
            cmd.Property[kv.Key] = kv.Value;
        cmd.ID = id;
        cmd.In = filterContent.In;
        cmd.Out = filterContent.Out;
        cmd.Title = filterContent.Title;
        cmd.TrackID = trackId;
        //命令与json的关键字不同
        var add = new JsonActionBase(MovieCommand.ADD, cmd);
        commandModel.Add(add);
        return commandModel;
    }
}
