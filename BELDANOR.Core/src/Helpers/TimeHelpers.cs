namespace BELDANOR.Core.Helpers;

public static class TimeHelpers
{
    /// <summary>
    /// ACC's physics rate
    /// </summary>
    public const int AssettoCorsaTicksPerSecond = 400;
}
