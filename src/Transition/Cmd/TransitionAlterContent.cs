namespace MovieMaker.ProjectService.ProfessionalTrack.Logic.Transition.Cmd
{
    using MovieMaker.Models;
    using MovieMaker.Models.JsonModels;
    using MovieMaker.Models.Model.EnumType;
    using System.Runtime.Serialization;
    using MovieMaker.Communication;

    /// <summary>
    /// Transition 修改命令
    /// </summary>
    [DataContract]
    public class TransitionAlterContent
    {
    }
}
