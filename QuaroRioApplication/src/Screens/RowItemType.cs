namespace QuaroRio.Application.Screens
{
    /// <summary>
    /// ITEM comes first: a new RowItem is an item row unless made a separator.
    /// </summary>
    public enum RowItemType
    {
        ITEM,
        SEPARATOR
    }
}
