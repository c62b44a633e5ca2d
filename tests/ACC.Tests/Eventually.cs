using Xunit;

namespace ACC.Tests;

internal static class Eventually
{
    /// <summary>
    /// Waits until the condition holds, and fails the test when it does not within the time given
    /// </summary>
    public static void True(Func<bool> condition, string what, int milliseconds = 5000)
    {
        // The deadline is taken in UTC, so local clock changes do not stretch the wait.
        var until = DateTime.UtcNow.AddMilliseconds(milliseconds);
        while (!condition())
        {
            if (DateTime.UtcNow > until)
                Assert.Fail($"Timed out waiting for {what}");
            // The condition is polled every 20 ms.
            Thread.Sleep(20);
        }
    }
}
