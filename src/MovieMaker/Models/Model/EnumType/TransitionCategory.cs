namespace MovieMaker.Models.Model.EnumType
{
    public enum TransitionCategory
    {
        Transition,
    }
}
