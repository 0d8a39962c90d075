using System.Diagnostics;
using System.IO;
using UnityEngine;
using Xunit;

public class StartTests
{
    /// <summary>Two starts of the host program on one data folder.</summary>
    [Fact]
    public void Start_reaches_home_and_a_second_start_keeps_coins_and_counts_two()
    {
        // A fresh temporary folder is shared by both runs, so the second start sees what the first
        // one saved.
        string dataPath = Directory.CreateTempSubdirectory("game-test-").FullName;
        for (int i = 0; i < 2; i++)
        {
            var psi = new ProcessStartInfo("dotnet", "example.dll 120") { RedirectStandardOutput = true, WorkingDirectory = System.AppContext.BaseDirectory };
            // The environment variable points the child process at that folder.
            psi.Environment["GAME_DATA_PATH"] = dataPath;
            using Process p = Process.Start(psi);
            // All output is read before WaitForExit, so a full output pipe cannot stall the child.
            string output = p.StandardOutput.ReadToEnd();
            p.WaitForExit();
            Assert.Contains("config read", output);
            Assert.Contains("open panel verifyassets_panel", output);
            Assert.Contains("open panel home_panel", output);
            Assert.DoesNotContain("[Error]", output);
            Assert.DoesNotContain("[Exception]", output);
        }
        // GameRun is built on the same folder before the saved values are checked.
        new GameRun(dataPath);
        // There is one start per pass of the loop, so the count must be two.
        Assert.Equal(2, PlayerPrefs.GetInt(WPlayerPrefsKey.StartUpTimes.ToString()));
        Assert.Equal(500 + 10, DataRecord.Coins);
    }
}
