namespace ACCTV.Network.Structs
{
    /// <summary>
    /// Track data sent by the broadcasting interface
    /// </summary>
    public readonly record struct TrackData
    {
        /// <summary>
        /// Null in a default instance. The type name matches ACCTV.Network.Custom.TrackData, so
        /// qualify it when both namespaces are imported.
        /// </summary>
        public string TrackName { get; init; }
    }
}
