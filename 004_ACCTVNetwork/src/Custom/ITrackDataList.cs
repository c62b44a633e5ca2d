namespace ACCTV.Network.Custom
{
    public interface ITrackDataList
    {
        IReadOnlyList<TrackData> Tracks { get; }
    }
}
