/*
 * Reads the key bound to an action from a controls.json in a temporary home, both as a key string
 * and as an object with its modifier flags, and raises Error for each action it cannot find.
 */
using BELDANOR.Core.Services;
using Xunit;

namespace ACC.Tests;

/// <summary>
/// Sharing the Home collection with HudServicesTests makes xunit run these classes one after the
/// other, not in parallel.
/// </summary>
[Collection("Home")]
public class ControlsServiceTests
{
    [Fact]
    public void FindsTheKeyBoundToAnAction()
    {
        using var home = new TempHome("Documents");
        home.Write("Documents/Assetto Corsa Competizione/Config/controls.json", """
            { "keyboardSettings": { "raceCommandButtonList": [
                { "actionType": "TTCC_PITLIMITER", "key": { "key": "L", "bAlt": true } },
                { "actionType": "TTCC_LIGHTS", "key": { "key": "K" } } ] } }
            """);
        var controls = new ControlsService();
        var errors = new List<string>();
        controls.Error += errors.Add;

        Assert.Equal("K", controls.FindKeyboardKey("TTCC_LIGHTS"));
        var pitLimiter = controls.FindKeyboardKey<object>("TTCC_PITLIMITER");
        Assert.Equal(("L", true, false), (pitLimiter!.key, pitLimiter.bAlt, pitLimiter.bShift));
        Assert.Empty(errors);

        // Each lookup of the missing action returns "NULL" and raises its own error, whichever
        // overload is used.
        Assert.Equal("NULL", controls.FindKeyboardKey("TTCC_WIPERS"));
        Assert.Equal("NULL", controls.FindKeyboardKey<object>("TTCC_WIPERS")!.key);
        Assert.Equal(["TTCC_WIPERS was not returned!", "TTCC_WIPERS was not returned!"], errors);
    }
}
