using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

// The tests share the singletons, the engine stand-in and the preferences: one at a time
[assembly: CollectionBehavior(DisableTestParallelization = true)]

// A launch of the game through its start, with a preferences file of the tests' own; what the commands print is kept
public sealed class Launch : IDisposable
{
    /// <summary>
    /// The process id keeps test runs in separate processes from sharing one preferences file.
    /// </summary>
    private static readonly string Prefs = Path.Combine(Path.GetTempPath(), "olebunny-tests-" + Environment.ProcessId + ".txt");
    private readonly TextWriter console = Console.Out;
    private readonly StringWriter output = new StringWriter();

    public Launch(bool keepPreferences = false, string lang = "en_US.UTF-8", int seed = 1)
    {
        Environment.SetEnvironmentVariable("OLEBUNNY_SEED", seed.ToString());
        // File.Delete does not throw when the file is missing, so a first launch needs no check.
        if (!keepPreferences) File.Delete(Prefs);
        Environment.SetEnvironmentVariable("OLEBUNNY_PREFS", Prefs);
        Environment.SetEnvironmentVariable("LANG", lang);
        // Everything printed from here on lands in output until Dispose puts the console back.
        Console.SetOut(output);
        Scene.Build();
    }

    public static string PreferencesFile { get { return Prefs; } }

    // Runs the commands; what they printed
    public string Run(params string[] commands)
    {
        // Cleared first, so each result holds only the output of this call's commands.
        output.GetStringBuilder().Clear();
        foreach (string command in commands)
        {
            Program.Run(command);
        }
        return output.ToString();
    }

    public string Show()
    {
        return Run("show");
    }

    // A game without the tutorial, its intro skipped with Back
    public void Play()
    {
        Run("tap OnClickSettings", "tap OnClickTutorial", "tap OnClickBack", "tap OnClickPlay", "tap OnClickPlayNoRewards", "key Escape");
    }

    // Puts the piece on the bunny's way, that many units ahead
    public static void Ahead(GameObject piece, float distance)
    {
        // Indexed by BunnyController.Direction: 0 down, 1 right, 2 up, 3 left; Direction 1 with
        // distance 5 puts the piece 5 units to the right.
        Vector2[] ways = { Vector2.down, Vector2.right, Vector2.up, Vector2.left };
        // Activated first, so a piece that is not yet in play is still put on the way.
        piece.SetActive(true);
        piece.transform.position = BunnyController.Instance.transform.position + (Vector3)(ways[BunnyController.Instance.Direction] * distance);
    }

    // A bull runs into the bunny; the game is over after the bunny's fall and the curtain
    public void Die()
    {
        Ahead(GameController.Instance.Bulls[0], 1);
        // 4.5 seconds covers the fall and the curtain before the game-over screen.
        Run("wait 4.5");
    }

    // Carrots until the power-up of that type is the next one, then it is used (none is gathered underground)
    public void PowerUp(int type)
    {
        // At most 40 rounds, then the test fails instead of looping.
        for (int i = 0; i < 40; i++)
        {
            Sprite next = UIController.Instance.powerUpButton.GetComponent<UnityEngine.UI.Image>().sprite;
            if (next == UIController.Instance.powerUpSprites[type])
            {
                Run("tap BunnyGamePowerUpButton");
                return;
            }
            // powerUpSprites[0] is the sprite for holding no power-up, so a carrot is fed in.
            if (next == UIController.Instance.powerUpSprites[0])
            {
                Ahead(GameController.Instance.Carrots[0], 2);
                Run("wait 1");
            }
            else
            {
                // Using the held power-up of another type brings up the next one.
                Run("tap BunnyGamePowerUpButton");
            }
        }
        Assert.Fail("no power-up " + type);
    }

    public void Dispose()
    {
        Console.SetOut(console);
    }
}
