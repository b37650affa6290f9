namespace RaceCentral.Trackeditor
{
    /// <summary>
    /// Surface of the track blocks; the value is the block type and the sprite variant (0 or 1).
    /// </summary>
    public enum TrackBlockCategory { Asphalt, Gravel }
}
