namespace MovieMaker.Models.JsonModels
{
    /// <summary>
    /// The Action field of a command payload.
    /// </summary>
    public enum BatchCommandType
    {
        Add,
        AddClip,
        AddFilter,
        AlterResizeContent,
        AnimationAdd,
        AnimationAlter,
        AnimationResizeAdd,
        Change,
        CreateAppend,
        CreateColor,
        Delete,
        DeleteClip,
        DeleteFilter,
        DeleteResizeContent,
        Filter,
        MltFilterAdd,
        MltFilterAltert,
        MltFilterDelete,
        Move,
        PasteAddClip,
        PasteAddFilter,
        PasteAlterClip,
        PasteDelete,
        PasteDeleteFilter,
        RedundancyAlterClip,
        RedundancyAlterFilter,
        Remove,
        RemoveFilter,
        add,
        addFilter,
        remove,
        removeFilter,
        replace,
        replaceFilter,
        updateFilter,
    }
}
