/*
 * Response shape for a track's corners: a track name plus one entry per corner holding entry, exit
 * and speed-trap values and optional names.
 */
using System.Collections.Generic;
using ACC_DRIVE.Interfaces;
using ACC_DRIVE.Types.Interfaces;

namespace ACC_DRIVE.Types.Responses;

public sealed class CornernameResponse : ICornerName
{
    public float SpeedTrap { get; set; }
    public float Entry { get; set; }
    public float Exit { get; set; }
    public string? Name { get; set; }
    public string? CommonName { get; set; }
}

public sealed class CornernamesResponse
{
    public string TrackName { get; init; } = null!;
    public List<CornernameResponse> Corners { get; init; } = null!;
}
