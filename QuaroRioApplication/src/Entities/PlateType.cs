namespace QuaroRio.Application.Entities
{
    /// <summary>
    /// TRACK for a level's plates, END_GAME for the plate that finishes it.
    /// </summary>
    public enum PlateType
    {
        TRACK,
        END_GAME
    }
}
