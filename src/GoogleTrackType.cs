/// <summary>
/// Lists three tracking kinds: GALevel, GAEvent and GATiming.
/// </summary>
public enum GoogleTrackType {
    GALevel,
    GAEvent,
    GATiming
}
