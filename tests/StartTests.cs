using Xunit;

public class StartTests
{
    [Fact]
    public void LoadingShowsPercentageThenMainReplacesIt()
    {
        using var host = new HostRun();
        var output = host.Run("show");
        Assert.Contains("Canvas/Loading/progress \"40%\"", output);
        var screen = output.Substring(output.IndexOf("$ show"));
        Assert.DoesNotContain("Loading", screen);
        Assert.DoesNotContain("[error]", host.Errors);
    }
}
