/*
 * Builds the ADD command that places an effect on a track. ToCommandObject copies an
 * AddFilterContent's time range, title and properties into a serializable TrackEffectAdd, passes
 * the copied properties through EffectPropertyFix.FixDistort, and wraps the result in a one-entry
 * CommandModel. If the effect's source material is marked not found, it logs the fact and returns
 * an empty CommandModel instead.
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

namespace MovieMaker.ProjectService.ProfessionalTrack.Logic.Effect.Cmd;

[DataContract]
public class TrackEffectAdd
{
    [DataMember] public int Level { get; set; }
    /// <summary>
    /// Defaults to -1, and ToCommandObject never sets it, so every add command carries -1.
    /// </summary>
    [DataMember] public int Index { get; set; } = -1;

    [DataMember] public Dictionary<object, object> Property { get; set; }

    [DataMember] public string ID { get; set; }

    [DataMember] public string In { get; set; }

    [DataMember] public string Out { get; set; }

    [DataMember] public string Title { get; set; }

    [DataMember] public string TrackID { get; set; }

    /// <summary>
    /// This is a serialized public field, not a property, and every add command names the Filter
    /// batch type.
    /// </summary>
    [DataMember] public string Action = BatchCommandType.Filter.ToString();


    public static CommandModel ToCommandObject(AddFilterContent filterContent, string id, string trackId, int level)
    {
        var commandModel = new CommandModel();
        // RawModel must be non-null here. A missing material yields an empty command, so the
        // caller's Combine adds nothing to its batch.
        if (filterContent.RawModel.IsNotFound)
        {
            var log = Application.Current?.GetService<ILog>();
            log?.Log(LogType.INFO, $"Effect:{filterContent.RawModel.DisplayName},ID:{filterContent.RawModel.ID}, Not found.");
            return commandModel;
        }

        var cmd = new TrackEffectAdd();

        cmd.Level = level;
        // A fresh dictionary is used so that FixDistort's rewrite of distort reaches only the
        // command and leaves filterContent.Property as stored. filterContent.Property itself must
        // not be null, or the loop throws.
        cmd.Property = new Dictionary<object, object>();
        foreach (var kv in filterContent.Property)
            cmd.Property[kv.Key] = kv.Value;

        EffectPropertyFix.FixDistort(cmd.Property);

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
