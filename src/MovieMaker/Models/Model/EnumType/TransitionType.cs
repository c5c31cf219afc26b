namespace MovieMaker.Models.Model.EnumType
{
    /// <summary>
    /// Where a transition takes its frames: Transition (InTransition) from both clips, To
    /// (OutTransition) only from clip A, From (Fitting) only from clip B; each pair is one kind.
    /// </summary>
    public enum TransitionType
    {
        Transition,
        InTransition = Transition,
        OutTransition,
        To = OutTransition,
        From,
        Fitting = From,
    }
}
