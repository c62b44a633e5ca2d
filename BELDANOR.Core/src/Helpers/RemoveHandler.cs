namespace BELDANOR.Core.Helpers;

public static class RemoveHandler
{
    /// <summary>
    /// Drops every handler of an event
    /// </summary>
    public static void RemoveHandlers<T>(ref T? handler) where T : Delegate
    {
        // Clears only the variable passed by ref. An event can be passed this way only from inside
        // its declaring class.
        handler = null;
    }
}
