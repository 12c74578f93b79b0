/*
 * Calls the helper classes directly, with no host program or scene, and checks each one's results
 * on small inputs.
 */
using MaterialUI;
using TMPro;
using UnityEngine;
using Xunit;

/// <summary>Job 43: the plugin helpers the app holds in src.</summary>
public class PluginHelperTests
{
    [Fact]
    public void IconDecoderTurnsUnicodeEscapesIntoCharacters()
    {
        // Each backslash, u and four hex digits become one character and other text passes
        // through. Null gives an empty string, and non-hex digits throw FormatException.
        Assert.Equal("\ue5cd close \u0041", IconDecoder.Decode("\\ue5cd close \\u0041"));
        Assert.Equal(string.Empty, IconDecoder.Decode(null));
        Assert.Throws<System.FormatException>(() => IconDecoder.Decode("\\uzzzz"));
    }

    [Fact]
    public void ScreenDiagonalIsThePixelDiagonalOverTheDpi()
    {
        // The diagonal of 1920 by 1080 is about 2202.9 pixels, and 2202.9 / 441 is about 4.995,
        // compared to three decimals.
        Assert.Equal(4.995, Utils.GetScreenDiagonal(new Vector2(1920, 1080), 441), 3);
    }

    [Fact]
    public void SetBoolValueIfTrueNeverClearsTheFlag()
    {
        bool flag = false;
        Utils.SetBoolValueIfTrue(ref flag, false);
        Assert.False(flag);
        Utils.SetBoolValueIfTrue(ref flag, true);
        Utils.SetBoolValueIfTrue(ref flag, false);
        Assert.True(flag);
    }

    [Fact]
    public void FastActionAddsEachHandlerOnceRemovesAndCallsInOrder()
    {
        var calls = new System.Collections.Generic.List<string>();
        var action = new FastAction<string>();
        System.Action<string> a = s => calls.Add("a" + s), b = s => calls.Add("b" + s);
        action.Add(a);
        action.Add(b);
        // Adding a twice keeps one entry and removing it twice is harmless, so a1, b1, b2 is the
        // whole call list.
        action.Add(a);
        action.Call("1");
        action.Remove(a);
        action.Remove(a);
        action.Call("2");
        Assert.Equal(new[] { "a1", "b1", "b2" }, calls);

        // A handler that removes itself while called does not stop the ones after it.
        var once = new FastAction();
        int after = 0;
        System.Action self = null;
        // self is declared first and assigned afterwards so the lambda can refer to itself.
        self = () => once.Remove(self);
        once.Add(self);
        once.Add(() => after++);
        once.Call();
        Assert.Equal(1, after);
    }
}
