namespace MovieMaker.Models.Model.EnumType
{
    public enum TransitionType
    {
        Transition,
        InTransition,
        OutTransition,
        From,
        To,
        Fitting,
    }
}
