using System.Text.RegularExpressions;
using Xunit;

// The start: the host builds the scenes and runs them from a player's typed commands.
public class HostTests
{
    [Fact]
    public void LaunchShowsTheMenuAndPlayStartsARun()
    {
        GameHost.Start(World.NewSaveFolder());
        string menu = Play.Run("wait 15", "show");
        Assert.Contains("[MenuUI]", menu);
        Assert.Contains("TotalGold: 0", menu);

        string game = Play.Run("click DayOne", "click Play", "wait 10", "show");
        Assert.Contains("[GameUI]", game);
        Assert.True(int.Parse(Regex.Match(game, @"Distance: Distance: (\d+)").Groups[1].Value) > 0);
    }
}
